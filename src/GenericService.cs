/*
 * Exposes a query operation that assembles a SELECT statement from caller-supplied clauses,
 * optionally wraps it in a ROWNUM window for paging, runs it through APIOracleDataAccess.GetData
 * and returns the first result table as JSON inside an MLServiceRetObject. The authorization check
 * runs before any input is examined.
 */
using System.Data;
using System.Reflection;

namespace LANVIREN
{
	public class GenericService : IGenericService
	{
		private string KEY_NUM_ROWS_RETRIEVED = "Number_Of_Rows_Retrieved";
		private string KEY_GENERATED_QUERY = "Generated_Query";

		/// <summary>
		/// strSelect, strFrom and strWhere are required, while the group-by and order-by clauses
		/// are appended only when they are non-blank. The generated query is returned in the
		/// key-value list both on success and when no table comes back.
		/// </summary>
		public MLServiceRetObject GetData(string strSelect, string strFrom, string strWhere, string strGroupBy, string strOrderBy, int minRowNumber, int maxRowNumber)
		{
			APIExtendedData apiExtendedData = APIExtendedData.GetExtendedData();
			if (APIExtendedData.IsAuthorizedCall(apiExtendedData) == false)
			{
				return new MLServiceRetObject(APIReturnCode.UnauthorizedAccess, "Unauthorized access.");
			}

			MLServiceRetObject objRetVal = null;

			try
			{
				if (string.IsNullOrWhiteSpace(strSelect) == true
						|| string.IsNullOrWhiteSpace(strFrom) == true
						|| string.IsNullOrWhiteSpace(strWhere) == true
						)
				{
					objRetVal = new MLServiceRetObject(APIReturnCode.InvalidData, "Empty query.");
					return objRetVal;
				}

				bool bRetVal = false;
				string strQuery = "Select " + strSelect + " From " + strFrom + " where " + strWhere;

				if (string.IsNullOrWhiteSpace(strGroupBy) == false)
				{
					strQuery = strQuery + " Group By " + strGroupBy;
				}

				if (string.IsNullOrWhiteSpace(strOrderBy) == false)
				{
					strQuery = strQuery + " Order By " + strOrderBy;
				}

				// Paging applies only when both bounds are non-negative and not both zero. ROWNUM
				// starts at 1 and the window is inclusive, so min 1, max 10 returns rows 1 to 10,
				// while min 11, max 5 puts max below min and returns rows 11 onward. Any ordering
				// is applied inside the subquery first, and the wrapped result carries an extra
				// allalio_row_num column.
				if (minRowNumber >= 0 && maxRowNumber >= 0)
				{
					if (maxRowNumber == minRowNumber && minRowNumber == 0)
					{
					}
					else
					{

						if (maxRowNumber < minRowNumber)
						{
							strQuery = "Select * from (Select ALLALIO_TABLE.*, ROWNUM as allalio_row_num from (" + strQuery + ") ALLALIO_TABLE ) WHERE allalio_row_num >= " + minRowNumber;
						}
						else
						{
							strQuery = "Select * from (Select ALLALIO_TABLE.*, ROWNUM as allalio_row_num from (" + strQuery + ") ALLALIO_TABLE) WHERE allalio_row_num >= " + minRowNumber + " AND allalio_row_num <= " + maxRowNumber;
						}
					}
				}
				MLLogger.LogInfo(MethodBase.GetCurrentMethod(), strQuery);
				DataSet dsRetVal = APIOracleDataAccess.GetData(strQuery, out bRetVal, null);
				if (dsRetVal != null && dsRetVal.Tables.Count > 0)
				{
					objRetVal = new MLServiceRetObject(APIReturnCode.Ok, dsRetVal.Tables[0].Rows.Count + " rows retrieved successfully.");
					objRetVal.AddKeyValue(KEY_NUM_ROWS_RETRIEVED, dsRetVal.Tables[0].Rows.Count.ToString());
					objRetVal.AddKeyValue(KEY_GENERATED_QUERY, strQuery);

					objRetVal.JsonDataTable = MLConvert.DataTableToJSon(dsRetVal.Tables[0]);
				}
				else
				{
					objRetVal = new MLServiceRetObject(APIReturnCode.Error, "Unkown error");
					objRetVal.AddKeyValue(KEY_GENERATED_QUERY, strQuery);
				}

				return objRetVal;
			}
			catch (System.Exception ex)
			{
				MLLogger.LogException(null, MethodBase.GetCurrentMethod(), ex);
				return new MLServiceRetObject(APIReturnCode.Error, "Unable to invoke API");
			}
		}
	}
}

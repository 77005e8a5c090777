/*
 * Declares the single web operation, GetData, reached by HTTP GET; the UriTemplate binds its seven
 * query-string parameters, and its reply is serialized as JSON.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace LANVIREN
{
	[ServiceContract]
	public interface IGenericService
	{
		[OperationContract]
		[WebGet(UriTemplate = "GetData?strSelect={strSelect}&strFrom={strFrom}&strWhere={strWhere}&strGroupBy={strGroupBy}&strOrderBy={strOrderBy}&minRowNumber={minRowNumber}&maxRowNumber={maxRowNumber}", ResponseFormat = WebMessageFormat.Json)]
		MLServiceRetObject GetData(string strSelect, string strFrom, string strWhere, string strGroupBy, string strOrderBy, int minRowNumber, int maxRowNumber);
	}
}

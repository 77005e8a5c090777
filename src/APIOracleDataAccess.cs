/*
 * Runs SQL queries against Oracle and returns their results as a DataSet. GetData opens a fresh
 * connection through GetConnection for each call, binds the typed QueryParamML values to the
 * adapter's select command, fills the DataSet and then closes the connection through
 * CloseConnection. Connection settings are read from ServerLocalStaticData.ServerConfiguration on
 * every call, so a changed setting applies to the next query. Failures are logged through MLLogger
 * and come back as a null result rather than as an exception.
 */
using System.Data;
using System.Data.OracleClient;
using System.Reflection;

namespace LANVIREN
{
    internal class APIOracleDataAccess
    {
        /// <summary>
        /// Composite format string whose slots GetConnection fills in this order: {0} password, {1}
        /// user ID, {2} host, {3} port and {4} service name.
        /// </summary>
        private static string m_ConnectionString = "Password={0};Persist Security Info=True;" +
            "User ID={1};Data Source=" +
            "(DESCRIPTION = " +
            "(ADDRESS = (PROTOCOL = TCP)(HOST = {2})(PORT = {3}))" +
            "(CONNECT_DATA =" +
            "(SERVER = DEDICATED)(SERVICE_NAME = {4})));";

        /// <summary>
        /// Returns a connection that is already open, or null if building or opening it throws; the
        /// caller must check for null and is responsible for closing it.
        /// </summary>
        private static OracleConnection GetConnection()
        {
            OracleConnection objConnection = null;
            try
            {
                string strConnection = string.Format(
                    m_ConnectionString,
                    ServerLocalStaticData.ServerConfiguration.OracleDBUserPassword,
                    ServerLocalStaticData.ServerConfiguration.OracleDBUserName,
                    ServerLocalStaticData.ServerConfiguration.OracleDBHost,
                    ServerLocalStaticData.ServerConfiguration.OracleDBHostPort,
                    ServerLocalStaticData.ServerConfiguration.OracleDBService);

                objConnection = new OracleConnection(strConnection);
                objConnection.Open();
            }
            catch (System.Exception ex)
            {
                MLLogger.LogException(null, MethodBase.GetCurrentMethod(), ex);
                return null;
            }

            return objConnection;
        }
        /// <summary>
        /// A null argument is ignored and a failing Close is only logged, so cleanup paths can call
        /// this without risking a new exception.
        /// </summary>
        private static void CloseConnection(OracleConnection oracleConnection)
        {
            if (oracleConnection == null)
                return;
            try
            {
                oracleConnection.Close();
            }
            catch (System.Exception ex)
            {
                MLLogger.LogException(null, MethodBase.GetCurrentMethod(), ex);
                return;
            }
        }

        /// <summary>
        /// bRetVal becomes true only after Fill completes; on every other path it stays false and
        /// the method returns null, whether the query is blank, the connection fails, the parameter
        /// check returns false or anything throws.
        /// </summary>
        internal static DataSet GetData(string strQuery, out bool bRetVal, params QueryParamML[] objParameters)
        {
            OracleConnection objConnection = null;
            bRetVal = false;

            try
            {
                // The connection is opened before the inputs are checked, so the rejection branch
                // below has to close it itself.
                objConnection = GetConnection();
                bool bParamRetVal = QueryParamML.CheckAndModifyParametersForQuery(objParameters);

                if (objConnection == null || string.IsNullOrWhiteSpace(strQuery) == true || bParamRetVal == false)
                {
                    if (objConnection == null)
                        MLLogger.LogError(MethodBase.GetCurrentMethod(), "Unable to connect to data base");

                    if (string.IsNullOrWhiteSpace(strQuery) == true)
                        MLLogger.LogError(MethodBase.GetCurrentMethod(), "Empty Query");

                    if (bParamRetVal == false)
                        MLLogger.LogError(MethodBase.GetCurrentMethod(), "Problem with input parameters.");

                    if (objConnection != null)
                        CloseConnection(objConnection);
                    return null;
                }

                // Parameters go onto the adapter's SelectCommand because that is the command Fill
                // executes.
                OracleDataAdapter objOracleDataAdpater = new OracleDataAdapter(strQuery, objConnection);

                if (objParameters != null)
                {
                    foreach (QueryParamML objParam in objParameters)
                    {
                        // The ParamTypeML values fold onto four Oracle types; Bool and Binary fall
                        // to the default branch, which logs them and leaves that parameter
                        // unbound.
                        switch (objParam.m_ParamType)
                        {
                            case ParamTypeML.Name:
                            case ParamTypeML.Password:
                            case ParamTypeML.Email:
                            case ParamTypeML.String:
                            case ParamTypeML.Guid:
                                objOracleDataAdpater.SelectCommand.Parameters.Add(objParam.m_ParamName, OracleType.VarChar).Value = objParam.m_ParamValue;
                                break;

                            case ParamTypeML.DateTime:
                            case ParamTypeML.Date:
                                objOracleDataAdpater.SelectCommand.Parameters.Add(objParam.m_ParamName, OracleType.DateTime).Value = objParam.m_ParamValue;
                                break;

                            case ParamTypeML.Int:
                            case ParamTypeML.UInt:
                                objOracleDataAdpater.SelectCommand.Parameters.Add(objParam.m_ParamName, OracleType.Int32).Value = objParam.m_ParamValue;
                                break;

                            case ParamTypeML.Decimal:
                                objOracleDataAdpater.SelectCommand.Parameters.Add(objParam.m_ParamName, OracleType.Double).Value = objParam.m_ParamValue;
                                break;

                            default:
                                MLLogger.LogError(MethodBase.GetCurrentMethod(), objParam.m_ParamType + " Not handled.");
                                break;
                        }
                    }
                }

                DataSet dsRetVal = new DataSet();
                objOracleDataAdpater.Fill(dsRetVal);
                // Clearing the variable after closing tells the finally block that the connection
                // has already been handled.
                CloseConnection(objConnection);
                objConnection = null;
                bRetVal = true;
                return dsRetVal;
            }
            catch (System.Exception ex)
            {

                MLLogger.LogException(null, MethodBase.GetCurrentMethod(), ex, strQuery);
                return null;
            }
            finally
            {
                // Covers the exception path, where the connection was opened but never reached the
                // close above.
                if (objConnection != null)
                    CloseConnection(objConnection);
            }
        }
    }
}

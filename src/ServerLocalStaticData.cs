/*
 * Holds process-wide settings. MLConfiguration mirrors an XML file of database and
 * remote-connection settings. ServerLocalStaticData loads that file from
 * mlconf\LocalServerConfiguration.xml under the service execution directory on first access and
 * caches the result. It also exposes lock names and expiry durations used elsewhere.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace LANVIREN
{    
    /// <summary>
    /// XmlSerializer maps these public fields, so each field name must match an element name in the
    /// configuration XML; elements missing from the file keep the empty-string defaults.
    /// </summary>
    public class MLConfiguration
    {
        public string OracleDBHost = string.Empty;
        public string OracleDBHostPort = string.Empty;
        public string OracleDBService = string.Empty;
        public string OracleDBUserName = string.Empty;
        public string OracleDBUserPassword = string.Empty;
        
        public string GinesysUserName = string.Empty;
        public string GinesysUserPassword = string.Empty;
        public string GinesysCloudConnectIP = string.Empty;
        public string GinesysCloudConnectURL = string.Empty;
    }

    // Only valid within process execuion    
    static class ServerLocalStaticData
    {
        // Add static lock objects to avoid double init
        internal const string LockLoggerObject = "ResurgentEWSServer.Logger.LockObject";        
        /// <summary>
        /// Lock names are string constants; identical literals are interned, so every lock on the
        /// same name shares one object.
        /// </summary>
        internal const string LockServerLocalStaticDataObject = "LANVIREN.ServerLocalStaticData.LockObject";        

        /// <summary>
        /// Null until the first successful load. A failed load leaves it null, so the next access
        /// reads the file again.
        /// </summary>
        private static MLConfiguration m_ServerConfiguration = null;

        internal const int VerificationNewSubscriptionMailLinkExpiryInHours = 24;
        internal const int VerificationResetPasswordMailLinkExpiryInHours = 2;
        /// <summary>
        /// 120 minutes.
        /// </summary>
        internal const int IdleSessionExpiryInMinutes = 2 * 60;

        internal static MLConfiguration ServerConfiguration
        {
            get
            {
                if (m_ServerConfiguration == null)
                {
                    string configurationFilePath = MLUtilityFunctions.GetServiceExecutionDirectory() +"\\mlconf\\LocalServerConfiguration.xml";

                    // The path is logged on each load attempt, which helps when the file is not
                    // found.
                    MLLogger.LogInfo(System.Reflection.MethodBase.GetCurrentMethod(), "Path for db configuration " + configurationFilePath);

                    try
                    {
                        using (FileStream fileStreamReader = new FileStream(configurationFilePath, FileMode.Open, FileAccess.Read))
                        {
                            // Create an instance of StreamReader to read from a file.  
                            TextReader textReader = new StreamReader(fileStreamReader);
                            XmlSerializer serializer = new XmlSerializer(typeof(MLConfiguration));

                            // use Deserialize method to restore the object's state with data from the XML document.  
                            m_ServerConfiguration = (MLConfiguration)serializer.Deserialize(textReader);
                        }
                    }
                    catch (Exception ex)
                    {
                        MLLogger.LogException(null, System.Reflection.MethodBase.GetCurrentMethod(), ex, ex.Message);
                        // On failure callers receive null, and the exception is logged together
                        // with its message.
                        return null;
                    }
                }

                return m_ServerConfiguration;
            }
        }
    }
}

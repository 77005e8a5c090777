/*
 * Appends one-line log entries to a text file per UTC day. The public Log* methods pass the
 * message type, the calling method and an optional exception to LogMessage. LogMessage queues
 * LogMessageAsync through a delegate's BeginInvoke, with the timestamp taken at call time. The
 * worker formats the line and appends it to the file while holding a process-wide lock.
 */
using System;
using System.IO;
using System.Reflection;

namespace LANVIREN
{
    class MLLogger
    {
        #region Private Members & Functions

        // Private members
        internal enum MessageType
        {
            Error = 0,
            Info,
            Exception
        }

        private delegate void LogMessageAsyncDelegate(MessageType messageType, MethodBase methodBase, string message, Exception ex, DateTime dateTime);

        private static void LogMessage(MessageType messageType, MethodBase methodBase, string message, Exception ex)
        {
            LogMessageAsyncDelegate logMessageAsyncDelegate = new LogMessageAsyncDelegate(LogMessageAsync);
            // Because the time is captured before queuing, entries carry the call time rather than
            // the write time. The caller neither waits for the write nor sees its outcome.
            logMessageAsyncDelegate.BeginInvoke(messageType, methodBase, message, ex, DateTime.UtcNow, null, null);
        }

        private static void LogMessageAsync(MessageType messageType, MethodBase methodBase, string message, Exception ex, DateTime dateTime)
        {
            // ReflectedType is the class the MethodBase was obtained through, giving names such as
            // "MLConvert.JsonToDictionary".
            string methodName = methodBase.ReflectedType.Name + "." + methodBase.Name;
            message = string.IsNullOrWhiteSpace(message) ? string.Empty : message;

            // The file name ends with the UTC day of the call as ddMMyyyy. AppendAllLines creates
            // the file but not the mllogs folder, which must already exist.
            string filePath = MLUtilityFunctions.GetServiceExecutionDirectory() + "\\mllogs\\LogFilePath" + dateTime.ToString("ddMMyyyy") + ".txt";
            string messageTypeString = "";
            switch (messageType)
            {
                case MessageType.Error:
                    messageTypeString = "Error";
                    break;
                case MessageType.Exception:
                    messageTypeString = "Exception";
                    break;
                case MessageType.Info:
                    messageTypeString = "Info";
                    break;
            }

            string messageToWriteInLog = dateTime.ToString("dd-MM-yyyy HH:mm:ss") +
                " : " + messageTypeString + " : " + methodName + " : " + message + " : " +
                ((ex == null) ? string.Empty : ex.Message + ".Stack Trace: " + ex.StackTrace + " .TargetSite: " + ex.TargetSite);

            // Several queued entries can run at once on pool threads, so the lock keeps their
            // appends to the shared file one at a time.
            lock (ServerLocalStaticData.LockLoggerObject)
            {
                File.AppendAllLines(filePath, new string[] { messageToWriteInLog });
            }
        }

        #endregion

        #region Public Members & Functions

        // Public members
        internal static void LogError(MethodBase methodBase, string message)
        {
            LogMessage(MessageType.Error, methodBase, message, null);
        }

        internal static void LogInfo(MethodBase methodBase, string message)
        {
            LogMessage(MessageType.Info, methodBase, message, null);
        }

        internal static void LogException(APIExtendedData apiData, MethodBase methodBase, Exception ex)
        {
            LogMessage(MessageType.Exception, methodBase, string.Empty, ex);
        }

        internal static void LogException(APIExtendedData apiData, MethodBase methodBase, Exception ex, string message)
        {
            LogMessage(MessageType.Exception, methodBase, message, ex);
        }

        #endregion
    }
}

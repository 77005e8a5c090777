/*
 * Shared helpers used across the service. They build a key/value dictionary from parallel arrays,
 * check emails and lengths through EmailValidator, measure a database timestamp against the
 * current UTC time, and find the folder the service runs from. The LANVIRENIsLocalServer app
 * setting chooses that folder, and MLLogger and ServerLocalStaticData build their log and
 * configuration paths from it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace LANVIREN
{
    static class MLUtilityFunctions
    {
        /// <summary>
        /// The arrays must have equal length. Blank keys are skipped along with their values, and
        /// keys are trimmed in the caller's own array and lower-cased when allKeysSmall is set. A
        /// key that repeats after this makes Add throw, so the call returns null.
        /// </summary>
        internal static Dictionary<string, string> GetDictionaryForKeyValue(string[] keys, string[] values, bool allKeysSmall = false)
        {
            if (keys == null || values == null || keys.Length != values.Length)
            {
                return null;
            }

            Dictionary<string, string> dictKeyValue = new Dictionary<string, string>();

            int count = keys.Length;

            try
            {
                for (int index = 0; index < count; index++)
                {
                    if (string.IsNullOrWhiteSpace(keys[index]))
                    {
                        continue;
                    }

                    keys[index] = keys[index].Trim();

                    if (allKeysSmall)
                    {
                        dictKeyValue.Add(keys[index].ToLower(), values[index]);
                    }
                    else
                    {
                        dictKeyValue.Add(keys[index], values[index]);
                    }
                }
            }
            catch (Exception )
            {
                return null;
            }

            return dictKeyValue;
        }

        internal static bool IsValidEmail(string strInput)
        {
            EmailValidator emailValidator = new EmailValidator();
            return emailValidator.IsValidEmail(strInput);
        }

        /// <summary>
        /// Blank names pass and only the length is checked: with maxLength 5, "abcde" is accepted
        /// and "abcdef" is rejected.
        /// </summary>
        internal static bool IsValidName(string strName, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(strName))
            {
                return true;
            }

            if (strName.Length > maxLength)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws for null or non-DateTime input. The stored value is taken as UTC whatever its
        /// kind, with sub-seconds dropped. A positive result means the stored time is in the past:
        /// a stored 10:00:00 against a current 12:30:00 gives 02:30:00.
        /// </summary>
        internal static TimeSpan GetDiffInDBDateTimeAndNow(Object dtFromDB)
        {
            if ((dtFromDB == null) || (dtFromDB.GetType() != typeof(DateTime)))
            {
                throw new Exception("ResurgentEWS : Invalid DateTime Time from Data Base");
            }

            TimeSpan timeSpanExpiry = TimeSpan.Zero;

            try
            {
                DateTime dtExpiryTime = (DateTime)dtFromDB;
                dtExpiryTime = new DateTime(dtExpiryTime.Year, dtExpiryTime.Month, dtExpiryTime.Day, dtExpiryTime.Hour, dtExpiryTime.Minute, dtExpiryTime.Second, DateTimeKind.Utc); // Convert to UTC for comparision            

                timeSpanExpiry = DateTime.UtcNow - dtExpiryTime;
            }
            catch (Exception )
            {
                throw new Exception("ResurgentEWS : Invalid DateTime Time from Data Base");
            }

            return timeSpanExpiry;
        }

        internal static bool IsLocalHostServer
        {
            get
            {
                string strIsLocalServer = ConfigurationManager.AppSettings["LANVIRENIsLocalServer"];
                // A missing setting gives false through MLConvert.ToBool, so "true" or "1" is
                // needed to select the local-server path.
                return MLConvert.ToBool(strIsLocalServer);
            }
        }

        internal static string GetServiceExecutionDirectory()
        {
            // A locally run server uses the process's current directory. Otherwise the hosted
            // application's physical path plus "\bin" is used.
            if (IsLocalHostServer)
            {
                return Directory.GetCurrentDirectory();
                
            }
            else
            {                
                return HostingEnvironment.ApplicationPhysicalPath + "\\bin";
            }
        }
    }
}

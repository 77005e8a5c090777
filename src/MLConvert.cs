/*
 * Lenient conversions used across the service. Most To* methods turn null, blank or unparsable
 * input into a fixed fallback (0, false, Guid.Empty, empty string or the current UTC time) by
 * catching the exception from Convert instead of rethrowing it. The object overloads convert a few
 * boxed types directly and send the rest through the string overloads via ToString. The class also
 * holds DataSet/DataTable helpers, JSON conversions built on DataContractJsonSerializer or
 * Json.NET, and GUID string helpers. The JSON readers log failures through MLLogger with the
 * caller's APIExtendedData.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace LANVIREN
{
    class MLConvert
    {
        #region Properties

        private static string m_displayDateFormat;
        public static string DisplayDateFormat
        {
            get { return m_displayDateFormat; }
            set { m_displayDateFormat = value; }
        }

        #endregion

        /// <summary>
        /// Sets the display format before the class is first used.
        /// </summary>
        static MLConvert()
        {
            DisplayDateFormat = "dd MMM yyyy";
        }
        /// <summary>
        /// True for a null set, a set with no tables, or a first table with no rows. Rows in later
        /// tables are not considered.
        /// </summary>
        public static bool IsEmptyDataSet(DataSet dataSet)
        {
            if (!(dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0))
            {
                return true;
            }
            return false;
        }

        public static double ToDouble(string strInput)
        {
            double dblReturnVal = 0;

            if (string.IsNullOrWhiteSpace(strInput))
            {
                return dblReturnVal;
            }

            try
            {
                return Convert.ToDouble(strInput);
            }
            catch (Exception)
            {
                return dblReturnVal;
            }
        }

        public static double ToDouble(object objInput)
        {
            double dblReturnVal = 0;
            if (objInput == null)
            {
                return dblReturnVal;
            }

            try
            {
                return ToDouble(objInput.ToString());
            }
            catch (Exception)
            {
                return dblReturnVal;
            }
        }

        public static uint ToUInt32(string strInput)
        {
            uint uiRetuenVal = 0;

            if (string.IsNullOrWhiteSpace(strInput))
            {
                return uiRetuenVal;
            }

            try
            {
                // Negative text such as "-1" overflows uint and gives 0. Text with a fractional
                // part such as "2.5" is not an integer string, so it also gives 0.
                return Convert.ToUInt32(strInput);
            }
            catch (Exception)
            {
                return uiRetuenVal;
            }
        }

        public static uint ToUInt32(object objInput)
        {
            uint uiRetuenVal = 0;
            if (objInput == null)
            {
                return uiRetuenVal;
            }

            try
            {
                // Boxed decimal and double are converted numerically, rounding to nearest with
                // ties to even (2.5 gives 2, 3.5 gives 4). Other types go through their string
                // form, where "2.5" fails and gives 0.
                if (objInput.GetType() == typeof(decimal) || objInput.GetType() == typeof(double))
                {
                    return Convert.ToUInt32(objInput);
                }

                return ToUInt32(objInput.ToString());
            }
            catch (Exception)
            {
                return uiRetuenVal;
            }
        }
        public static int ToInt32(string strInput)
        {
            int iRetuenVal = 0;

            if (string.IsNullOrWhiteSpace(strInput))
            {
                return iRetuenVal;
            }

            try
            {
                return Convert.ToInt32(strInput);
            }
            catch (Exception)
            {
                return iRetuenVal;
            }
        }

        public static int ToInt32(object objInput)
        {
            int iRetuenVal = 0;
            if (objInput == null)
            {
                return iRetuenVal;
            }

            try
            {
                // A bool converts to 1 or 0 here. Its string form "True" would fail
                // Convert.ToInt32 and give 0.
                if (objInput.GetType() == typeof(bool) || objInput.GetType() == typeof(decimal) || objInput.GetType() == typeof(double))
                {
                    return Convert.ToInt32(objInput);
                }

                return ToInt32(objInput.ToString());
            }
            catch (Exception)
            {
                return iRetuenVal;
            }
        }

        public static Int64 ToInt64(string strInput)
        {
            Int64 iRetuenVal = 0;

            if (string.IsNullOrWhiteSpace(strInput))
            {
                return iRetuenVal;
            }

            try
            {
                return Convert.ToInt64(strInput);
            }
            catch (Exception)
            {
                return iRetuenVal;
            }
        }

        public static Int64 ToInt64(object objInput)
        {
            Int64 iRetuenVal = 0;
            if (objInput == null)
            {
                return iRetuenVal;
            }

            try
            {
                // As in ToUInt32, boxed decimal and double are rounded to even (2.5 gives 2),
                // while any other type is parsed from its string.
                if (objInput.GetType() == typeof(decimal) || objInput.GetType() == typeof(double))
                {
                    return Convert.ToInt64(objInput);
                }

                return ToInt64(objInput.ToString());
            }
            catch (Exception)
            {
                return iRetuenVal;
            }
        }

        public static string ToString(object obj)
        {
            // Null maps to an empty string, so callers can test the result with
            // IsNullOrWhiteSpace.
            if (obj == null)
                return string.Empty;

            return obj.ToString();
        }

        public static Guid ToGuid(object objGuid)
        {
            if (objGuid == null)
            {
                return Guid.Empty;
            }

            // Only Guid and string inputs are recognised; every other type yields Guid.Empty.
            if (objGuid.GetType() == typeof(Guid))
            {
                return (Guid)objGuid;
            }

            if (objGuid.GetType() == typeof(string))
            {
                if (string.IsNullOrWhiteSpace(objGuid.ToString()))
                {
                    return Guid.Empty;
                }

                // A non-blank string that is not a GUID makes the Guid constructor throw
                // FormatException, and this method does not catch it.
                return new Guid(objGuid.ToString());
            }

            return Guid.Empty;
        }

        public static bool ToBool(string strVal)
        {
            bool bReturnVal = false;

            try
            {
                if (!string.IsNullOrWhiteSpace(strVal))
                {
                    // "true" and "false" in any letter case go through Convert.ToBoolean, and "1"
                    // gives true. Any other text, including "0" and "yes", gives false.
                    if (string.Compare(strVal, bool.TrueString, true) == 0 || string.Compare(strVal, bool.FalseString, true) == 0)
                    {
                        bReturnVal = Convert.ToBoolean(strVal);
                    }
                    else if (string.Compare(strVal, "1", true) == 0)
                    {
                        bReturnVal = true;
                    }
                    else if (string.Compare(strVal, "true", true) == 0)
                    {
                        bReturnVal = true;
                    }
                }
            }
            catch (Exception)
            {
                return bReturnVal;
            }

            return bReturnVal;
        }

        public static bool ToBool(object obj)
        {
            bool bReturnVal = false;

            try
            {
                if (obj != null)
                {
                    // Works from the object's string form, so a boxed true becomes "True" and an
                    // int 1 becomes "1", and both give true.
                    bReturnVal = ToBool(obj.ToString());
                }
            }
            catch (Exception)
            {
                return bReturnVal;
            }

            return bReturnVal;
        }

        public static DateTime ToDateTime(object utcDate)
        {
            // The current UTC time is returned for null input, for types other than DateTime or
            // string, and for strings that fail to parse.
            DateTime dateTime = DateTime.UtcNow;

            try
            {
                if (utcDate == null)
                {
                    return dateTime;
                }

                if (utcDate.GetType() == typeof(DateTime))
                {
                    dateTime = (DateTime)utcDate;
                    // Rebuilding drops the sub-second part and relabels the kind as Utc without
                    // shifting the clock, so a Local 10:00:00.750 becomes 10:00:00 Utc.
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc); // Convert to UTC for comparision
                }
                else if (utcDate.GetType() == typeof(string))
                {
                    // Only the exact "yyyy-MM-dd HH:mm:ss" layout parses, the same layout as
                    // QueryParamML.DATE_TIME_FORMAT. The null provider means the current culture
                    // is used.
                    dateTime = DateTime.ParseExact(utcDate.ToString(), "yyyy-MM-dd HH:mm:ss", null);
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc); // Convert to UTC for comparision
                }
            }
            catch (Exception)
            {
                return dateTime;
            }

            return dateTime;
        }

        public static DataSet RowsToDataSet(DataRow[] dataRows)
        {
            // Null or empty input returns null rather than an empty set.
            if (dataRows == null || dataRows.Count() <= 0)
            {
                return null;
            }

            DataSet dataSet = new DataSet("RowToDataSet");

            // The schema is copied from the first row's table by column name and type only,
            // without keys, constraints or expressions, so every row is expected to share that
            // table's layout.
            DataTable dataTable = new DataTable(dataRows[0].Table.TableName);

            // Add all columns
            DataColumnCollection columnCollection = dataRows[0].Table.Columns;

            foreach (DataColumn col in columnCollection)
            {
                dataTable.Columns.Add(col.ColumnName, col.DataType);
            }

            for (int index = 0; index < dataRows.Length; index++)
            {
                // ImportRow copies values and row state into the new table; the source rows stay
                // attached to their own table.
                dataTable.ImportRow(dataRows[index]);
            }

            dataSet.Tables.Add(dataTable);
            return dataSet;
        }
               
        public static string GetFormatedNumeric(double dblvalue, int decimalPadding)
        {
            NumberFormatInfo formatInfo = new NumberFormatInfo();

            // Atttributes decides the number of numbers after decimal
            formatInfo.NumberDecimalDigits = decimalPadding;

            // To remove comma seperator after 1000s
            formatInfo.NumberGroupSeparator = string.Empty;

            // Use '.' as decimal separator
            formatInfo.NumberDecimalSeparator = ".";

            formatInfo.CurrencyNegativePattern = 1;

            // "N" with these settings, for example 1234.567 with a padding of 2, gives "1234.57",
            // and -1234.567 gives "-1234.57".
            return string.Format(formatInfo, "{0:N}", dblvalue);
        }

        // Convert Dictionary to Json string
        public static string DictionaryToJson(Dictionary<string, string> dicInput)
        {
            if (dicInput == null)
            {
                return string.Empty;
            }

            // DataContractJsonSerializer writes a Dictionary as an array of {"Key":…,"Value":…}
            // objects rather than a plain JSON object, and JsonToDictionary expects that same
            // shape.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Dictionary<string, string>));
            string strResult = string.Empty;
            MemoryStream msout = new MemoryStream();
            try
            {
                ser.WriteObject(msout, dicInput);
                // ToArray is taken after WriteObject returns, so the whole document is decoded as
                // UTF-8 in one piece.
                strResult = Encoding.UTF8.GetString(msout.ToArray());
            }
            finally
            {
                if (msout != null)
                    msout.Dispose();
            }

            return strResult;
        }

        // Convert Json string to Dictionary
        public static Dictionary<string, string> JsonToDictionary(APIExtendedData apiData, string strInput)
        {
            Dictionary<string, string> dicReturn = null;
            if (string.IsNullOrWhiteSpace(strInput))
            {
                return dicReturn;
            }

            try
            {
                DataContractJsonSerializer des = new DataContractJsonSerializer(typeof(Dictionary<string, string>));
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(strInput));
                try
                {
                    // Text that is not valid JSON or not in the Key/Value array shape throws here;
                    // the outer catch logs it and returns null.
                    dicReturn = (Dictionary<string, string>)des.ReadObject(ms);
                }
                finally
                {
                    if (ms != null)
                        ms.Dispose();
                }
            }
            catch (Exception ex)
            {
                MLLogger.LogException(apiData, System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return null;
            }

            return dicReturn;
        }

        public static string DataTableToJSon(DataTable dataTable) // Convert data table to json
        {
            // Json.NET writes a DataTable as an array of row objects keyed by column name.
            return JsonConvert.SerializeObject(dataTable);
        }

        public static DataTable JsonToDataTable(APIExtendedData apiData, string strJson) 
        {
            if (string.IsNullOrWhiteSpace(strJson))
            {
                return null;
            }

            try
            {
                // Json.NET infers column types from the values it reads, so the resulting types
                // can differ from those of the table that was serialized.
                return JsonConvert.DeserializeObject<DataTable>(strJson);
            }
            catch (Exception ex)
            {
                MLLogger.LogException(apiData, System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return null;
            }
        }

        public static DataTable ListToDataTable<T>(List<T> items)
        {
            // Only public instance fields become columns and properties are ignored, so a type
            // that exposes only properties yields a table with no columns.
            DataTable dataTable = new DataTable(typeof(T).Name);

            // Get all the public instance fields
            System.Reflection.FieldInfo[] fields = typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.FieldInfo info in fields)
            {
                // Setting column names as field names
                dataTable.Columns.Add(info.Name, info.FieldType);
            }

            // A null list throws here. An empty list gives a table with columns but no rows.
            foreach (T t in items)
            {
                object[] values = new object[fields.Length];

                for (int index = 0; index < fields.Length; index++)
                {
                    // Inserting field values to datatable rows
                    values[index] = fields[index].GetValue(t);
                }

                dataTable.Rows.Add(values);
            }

            return dataTable;
        }

        public static string NewGuid()
        {
            // Gives the lower-case 36-character "D" form, the same form QueryParamML produces for
            // Guid parameters.
            return Guid.NewGuid().ToString().ToLower();
        }

        public static string EmptyGuid
        {
            get
            {
                // Lower-case "D" form of the all-zero GUID, matching the format of NewGuid.
                return Guid.Empty.ToString().ToLower();
            }
        }
    }
}

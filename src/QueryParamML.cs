/*
 * Describes one query parameter (an optional name, a type and a value) and normalizes parameter
 * arrays before a query runs. CheckAndModifyParametersForQuery rewrites values in place. Guid
 * values become lower-case "D"-form strings or "Null". Date and DateTime values become formatted
 * strings, with the database minimum and DateTime.MinValue mapped to zero dates. The static
 * constructor sets DBMinimumDate once from SqlDateTime.MinValue.
 */
using System;

namespace LANVIREN
{    
    class QueryParamML
    {
        #region Member Varibales
        internal const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        internal const string DATE_FORMAT = "yyyy-MM-dd";

        /// <summary>
        /// SqlDateTime's smallest value. It is treated the same as DateTime.MinValue, as "no date".
        /// </summary>
        public static DateTime DBMinimumDate;

        internal ParamTypeML m_ParamType = ParamTypeML.String;
        internal String m_ParamName = string.Empty;
        internal object m_ParamValue = null;

        #endregion
        
        #region Constructor
        internal QueryParamML(ParamTypeML paramType, object paramValue)
        {
            m_ParamType = paramType;
            m_ParamValue = paramValue;
        }
       

        internal QueryParamML(String paramName, ParamTypeML paramType, object paramValue)
        {
            m_ParamName = paramName;
            m_ParamType = paramType;
            m_ParamValue = paramValue;
        }

        #endregion

       /// <summary>
       /// Mutates each element in place. It returns false at the first invalid Guid, leaving later
       /// parameters unconverted, and returns true otherwise, including for a null array. A null
       /// element, a non-DateTime value in a date parameter, or a non-Utc DateTime throws instead.
       /// </summary>
       internal static bool CheckAndModifyParametersForQuery(QueryParamML[] objParameters)
       {
            if (objParameters == null)
            {
                return true;
            }
                        
            foreach (QueryParamML paramObj in objParameters)
            {
                switch (paramObj.m_ParamType)
                {
                    case ParamTypeML.Guid:
                        {
                            string strVal = MLConvert.ToString(paramObj.m_ParamValue);
                            if (string.IsNullOrWhiteSpace(strVal))
                            {
                                // A blank GUID becomes the literal text "Null" rather than a null
                                // reference.
                                paramObj.m_ParamValue = "Null";                                
                            }
                            else
                            {
                                Guid guidVal;
                                // "D" requires 32 hex digits in hyphenated 8-4-4-4-12 groups
                                // without braces. The failing parameter is also set to "Null"
                                // before returning.
                                if (!Guid.TryParseExact(strVal, "D", out guidVal))
                                {
                                    paramObj.m_ParamValue = "Null";
                                    return false;
                                }

                                // Lower-casing gives the same form as MLConvert.NewGuid.
                                paramObj.m_ParamValue = strVal.Replace("'", "").Trim().ToLower();
                            }
                        }
                        break;
                    case ParamTypeML.DateTime: // Usually fields allowing null datetime should be passed as 'MinValue.'. [0000-00-00'
                    case ParamTypeML.Date:      // But still this will also defend 'SqlDateTime.MinValue' and 'DateMinValue'
                        {
                            // The value must be a boxed DateTime; any other type throws
                            // InvalidCastException.
                            DateTime dtVal = (DateTime)paramObj.m_ParamValue;

                            // Both sentinels map to zero-date text, so callers can mark a missing
                            // date with either value.
                            if (dtVal == DBMinimumDate || dtVal == DateTime.MinValue)
                            {
                                if (paramObj.m_ParamType == ParamTypeML.DateTime)
                                {
                                    paramObj.m_ParamValue = "0000-00-00 00:00:00"; // For both datetime and varchar fields
                                }
                                else if (paramObj.m_ParamType == ParamTypeML.Date)
                                {
                                    paramObj.m_ParamValue = "0000-00-00"; // For both date and varchar fields
                                }
                            }
                            else
                            {
                                // Values other than the sentinels must have Kind Utc, as
                                // MLConvert.ToDateTime produces; Local or Unspecified values throw
                                // rather than being formatted.
                                if (dtVal.Kind != DateTimeKind.Utc)
                                {
                                    throw new Exception("DateTime kind is not UTC");
                                }
                                
                                if (paramObj.m_ParamType == ParamTypeML.DateTime)
                                {
                                    paramObj.m_ParamValue = dtVal.ToString(DATE_TIME_FORMAT);
                                }
                                else if (paramObj.m_ParamType == ParamTypeML.Date)
                                {
                                    paramObj.m_ParamValue = dtVal.ToString(DATE_FORMAT);
                                }
                            }
                        }
                        break;
                    // Bool values pass through unchanged, as do String values and any other types
                    // not listed.
                    case ParamTypeML.Bool:
                        break;
                }
            }

            return true;
        }

        static QueryParamML()
        {
            DBMinimumDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
        }
        

    }
}

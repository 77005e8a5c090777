/*
 * Defines the serializable data contracts the service returns, plus the enums and constants shared
 * with the data access code. MLServiceRetObject carries a return code, a message, JSON payload
 * strings and a list of MLKeyValue pairs added through AddKeyValue, while ParamTypeML chooses the
 * Oracle parameter type inside APIOracleDataAccess.GetData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANVIREN
{
    [DataContractAttribute]
    public class MLKeyValue 
    {
        [DataMemberAttribute]
        public string key = null;

        [DataMemberAttribute]
        public string key_value = null;

        public MLKeyValue(string strKey, string strKeyValue)
        {
            key = strKey;
            key_value = strKeyValue;
        }
    }

    [DataContractAttribute]
    public class MLServiceRetObject       
    {
        [DataMemberAttribute]
        public APIReturnCode ReturnCode = APIReturnCode.Error;

        [DataMemberAttribute]
        public string Message = string.Empty;

        [DataMemberAttribute]
        public string JsonDataTable = null;

        [DataMemberAttribute]
        public string JsonDataTableExtn = null;

        [DataMemberAttribute]
        public string JsonDataTableExtn2 = null;

        [DataMemberAttribute]
        public string IDValue = null;

        /// <summary>
        /// Initialised here so AddKeyValue can append without a null check; entries keep insertion
        /// order, and a repeated key is stored as a second entry instead of replacing the first.
        /// </summary>
        [DataMemberAttribute]
        public List<MLKeyValue> KeyValue = new List<MLKeyValue>();

        public MLServiceRetObject(APIReturnCode returnCode, string strMessage)
        {
            ReturnCode = returnCode;
            Message = strMessage;
        }
        public void AddKeyValue(string key, string value)
        {
            KeyValue.Add(new MLKeyValue(key, value));
        }
    }
}

/// <summary>
/// Declared outside the LANVIREN namespace, so the enum lives in the global namespace; the
/// DataContract Name fixes the contract name clients see.
/// </summary>
[DataContract(Name = "ActionType")]
public enum ActionType
{
    [EnumMember]
    None = 0,
    [EnumMember]
    New = 1,
    [EnumMember]
    Delete = 2,
    [EnumMember]
    Update = 3,
    [EnumMember]
    View = 4
}

[DataContract(Name = "EntityObjectType")]
public enum EntityObjectType
{
    [EnumMember]
    None = 0,
    [EnumMember]
    Enterprise = 1,
    [EnumMember]
    UserGroup = 2,
    [EnumMember]
    User = 3,
    [EnumMember]
    APIUsageReport = 4,
    [EnumMember]
    APIKeyConfig = 5
}

namespace LANVIREN
{
    /// <summary>
    /// The numeric values are what clients receive, so renumbering a member changes the contract;
    /// GenericService returns Ok on success and Error, InvalidData or UnauthorizedAccess from the
    /// 5000 range on failure.
    /// </summary>
    [DataContract(Name = "APIReturnCode")]
    public enum APIReturnCode
    {
        [EnumMember]
        Ok = 0,
        [EnumMember]
        UserAlreadyRegistered = 1,
        [EnumMember]
        DefaultData = 2,

        [EnumMember]
        Error = 5000,
        [EnumMember]
        InvalidData = 5001,
        [EnumMember]
        InvalidEmail = 5002,
        [EnumMember]
        InvalidPassword = 5003,
        [EnumMember]
        TokenExpired = 5004,
        [EnumMember]
        UnauthorizedAccess = 5005,
        [EnumMember]
        KeyExpired = 5006,
        [EnumMember]
        KeyExhausted = 5007,
        [EnumMember]
        InValidOrInActiveKey = 5008,
        [EnumMember]
        InValidOrInActiveVendor = 5009,
        [EnumMember]
        InValidOrInActiveAPI = 5010,
        [EnumMember]
        InValidOrdisabledOnOffConfig = 5011
    }

    internal static class DBColumSizes
    {
        public const int NAME_SIZE = 100;
        public const int EMAIL_SIZE = 250;
        public const int DESCRIPTION_SIZE = 1000;
    }

    #region Basic
    /// <summary>
    /// APIOracleDataAccess.GetData maps Name, Password, Email, String and Guid to VarChar, DateTime
    /// and Date to DateTime, Int and UInt to Int32, and Decimal to Double, and has no mapping for
    /// Bool or Binary.
    /// </summary>
    enum ParamTypeML
    {
        Name,
        Password,
        Email,
        String,
        Guid,
        Bool,
        DateTime,
        Int,
        UInt,
        Decimal,
        Binary,
        Date
    }
    #endregion Basic
}

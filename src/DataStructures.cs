using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Data.OracleClient;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.Web;
using System.Net.Mail;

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

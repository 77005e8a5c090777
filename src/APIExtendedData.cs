/*
 * Captures details of the current WCF web request into an APIExtendedData instance and gates API
 * calls on it. GetExtendedData reads the current WebOperationContext and OperationContext to fill
 * the message body, the remote address and port, and a base-URI text. Each of these stays empty
 * when its source is missing. IsAuthorizedCall takes that instance, queues a log line with the
 * captured details through MLLogger, and rejects only a null instance.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace LANVIREN
{
    // This will be given as first parameter to all API calls
   
    class APIExtendedData
    {
        /// <summary>
        /// Trimmed, lower-cased remote address. It stays empty when the request carries no remote
        /// endpoint property.
        /// </summary>
        internal string InComingIPAddress = string.Empty;
        internal string InComingPort = string.Empty;
        internal string InComingURI = string.Empty;
        internal string MessageBody = string.Empty;

        // Common Method
        internal static APIExtendedData GetExtendedData()
        {
            APIExtendedData apiData = null;
            // Without a web operation context no instance is built, so callers get null and
            // IsAuthorizedCall then returns false.
            if (WebOperationContext.Current == null)
            {
                return null; // For testing from localhost
            }

            apiData = new APIExtendedData();

            OperationContext operationContext = OperationContext.Current;
            if (operationContext != null)
            {
                if (operationContext.RequestContext != null && !operationContext.RequestContext.RequestMessage.IsEmpty)
                { 
                    // Read only for a non-empty request message; the text is the message's
                    // ToString rendering.
                    apiData.MessageBody = OperationContext.Current.RequestContext.RequestMessage.ToString();
                }

                MessageProperties messageProperties = operationContext.IncomingMessageProperties;
                RemoteEndpointMessageProperty endpointProperty = messageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                if (endpointProperty != null)
                {
                    apiData.InComingIPAddress = endpointProperty.Address.Trim().ToLower();
                    apiData.InComingPort = endpointProperty.Port.ToString();
                }
            }

            IncomingWebRequestContext requestContext = WebOperationContext.Current.IncomingRequest;
            if (requestContext != null && requestContext.UriTemplateMatch != null)
            {
                UriTemplateMatch uriTemplateMatch = requestContext.UriTemplateMatch;
                // Only the template's base URI is recorded, as its absolute form followed by its
                // path after a fixed label, so per-call path segments and query values are not
                // included.
                apiData.InComingURI = "Absolute URI " + uriTemplateMatch.BaseUri.AbsoluteUri + " " + uriTemplateMatch.BaseUri.AbsolutePath;
            }

            return apiData;
        }

        internal static bool IsAuthorizedCall(APIExtendedData apiData)
        {
            // Null means GetExtendedData found no web context. Any non-null instance is accepted
            // once its log entry is queued.
            if (apiData == null)
            {
                return false;
            }

            MLLogger.LogInfo(System.Reflection.MethodBase.GetCurrentMethod(),
                "Call Reieved from " + apiData.InComingIPAddress + " Port " + apiData.InComingPort + " Other Details " + apiData.InComingURI);
            
            return true;
        }
    }
}

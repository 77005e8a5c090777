/*
 * A WCF message inspector that does nothing when a request arrives. Before each non-null reply
 * goes out, it finds or creates the reply's HTTP response property and writes three CORS headers
 * into it, so any origin may call with GET, POST or OPTIONS.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace LANVIREN
{
	// Puts the CORS headers on every reply of the endpoint
	public class MLCustomMessageHeaderInspector : IDispatchMessageInspector
	{
		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
			if (reply == null)
			{
				return;
			}

			HttpResponseMessageProperty httpResponse = null;
			// A reply need not carry the HTTP property yet; adding a fresh one still lets the
			// headers reach the response.
			if (reply.Properties.ContainsKey(HttpResponseMessageProperty.Name))
			{
				httpResponse = reply.Properties[HttpResponseMessageProperty.Name] as HttpResponseMessageProperty;
			}
			else
			{
				httpResponse = new HttpResponseMessageProperty();
				reply.Properties.Add(HttpResponseMessageProperty.Name, httpResponse);
			}

			httpResponse.Headers["Access-Control-Allow-Origin"] = "*";
			httpResponse.Headers["Access-Control-Allow-Methods"] = "GET, POST, OPTIONS";
			httpResponse.Headers["Access-Control-Allow-Headers"] = "Content-Type, Accept, Authorization, X-Requested-With";
		}
	}
}

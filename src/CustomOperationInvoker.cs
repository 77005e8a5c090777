/*
 * A WCF invoker decorator. Invoke reads the HTTP verb from WebOperationContext.Current. For
 * OPTIONS it sets status 200, suppresses the entity body and returns a bodiless message in the
 * request's message version, so the service operation never runs for a preflight. Any other verb,
 * and every other member, passes straight through to the invoker given to the constructor.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace LANVIREN
{
	// Answers an HTTP OPTIONS (CORS preflight) itself, hands all else to the invoker it wraps
	public class CustomOperationInvoker : IOperationInvoker
	{
		private IOperationInvoker m_InnerInvoker = null;

		public CustomOperationInvoker(IOperationInvoker innerInvoker)
		{
			m_InnerInvoker = innerInvoker;
		}

		public bool IsSynchronous
		{
			get { return m_InnerInvoker.IsSynchronous; }
		}

		public object[] AllocateInputs()
		{
			return m_InnerInvoker.AllocateInputs();
		}

		public object Invoke(object instance, object[] inputs, out object[] outputs)
		{
			// The third argument makes the comparison ignore case, so "options" matches as well.
			if (string.Compare(WebOperationContext.Current.IncomingRequest.Method, "OPTIONS", true) == 0)
			{
				outputs = new object[0];
				WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.OK;
				WebOperationContext.Current.OutgoingResponse.SuppressEntityBody = true;
				return Message.CreateMessage(OperationContext.Current.IncomingMessageVersion, null);
			}

			return m_InnerInvoker.Invoke(instance, inputs, out outputs);
		}

		public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
		{
			return m_InnerInvoker.InvokeBegin(instance, inputs, callback, state);
		}

		public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
		{
			return m_InnerInvoker.InvokeEnd(instance, out outputs, result);
		}
	}
}

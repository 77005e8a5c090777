/*
 * Endpoint behavior for WCF web endpoints: when dispatch is applied, it registers
 * MLCustomMessageHeaderInspector and wraps the endpoint's unhandled-operation invoker in
 * CustomOperationInvoker. Because it is also a BehaviorExtensionElement, it can be declared in
 * configuration, which creates instances through CreateBehavior.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;


namespace LANVIREN
{
	public class MLEnableCORSBehavior : BehaviorExtensionElement, IEndpointBehavior
	{
		#region IEndpointBehavior Members

		public void AddBindingParameters(ServiceEndpoint endpoint,BindingParameterCollection bindingParameters)
		{

		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint,ClientRuntime clientRuntime)
		{

		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint,EndpointDispatcher endpointDispatcher)
		{
			endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new MLCustomMessageHeaderInspector());
			// The previous invoker is captured before it is replaced and then handed to the
			// CustomOperationInvoker constructor.
			IOperationInvoker currentInvoker = endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker;
			endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker = new CustomOperationInvoker(currentInvoker);
		}

		public void Validate(ServiceEndpoint endpoint)
		{
			// Throws when the service host validates the endpoint if the binding is anything other
			// than WebHttpBinding.
			if (!(endpoint.Binding is WebHttpBinding))
			{
				throw new InvalidOperationException("The CorsSupport behavior can only be used in WebHttpBinding endpoints");
			}
		}

		#endregion
		#region BehaviorExtensionElement methods

		public override Type BehaviorType
		{
			get { return typeof(MLEnableCORSBehavior); }
		}

		protected override object CreateBehavior()
		{
			return new MLEnableCORSBehavior();
		}

		#endregion
	}
}

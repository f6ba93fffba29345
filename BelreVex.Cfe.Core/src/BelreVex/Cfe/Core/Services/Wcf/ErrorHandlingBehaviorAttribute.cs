/*
 * Puts a fault-building error handler on every channel dispatcher of the host. When the service
 * opens, one converter is created and each dispatcher gets a ConverterErrorHandler bound to the
 * endpoint that listens on its URI. When an operation throws, ProvideFault asks the converter for
 * a detail, looks up the fault contract the called operation declares for that detail type, and
 * sends the detail as a typed fault in place of the default one.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using BelreVex.Cfe.Common.Services.Wcf;

namespace BelreVex.Cfe.Core.Services.Wcf
{
    /// <summary>
    /// Service behavior of the UCFE services: an exception that an operation throws, and that no
    /// operation-level mapping has turned into a fault, reaches the client as a typed fault whose
    /// detail the ExceptionToFaultConverter builds. With EnforceFaultContract the typed fault is
    /// sent only from operations that declare that detail type as a fault contract.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ErrorHandlingBehaviorAttribute : Attribute, IServiceBehavior
    {
        public Type ExceptionToFaultConverter { get; set; }

        public bool EnforceFaultContract { get; set; }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One converter instance serves every dispatcher; the type must implement
            // IExceptionToFaultConverter and have a public parameterless constructor, or opening
            // the host throws here.
            var converter = (IExceptionToFaultConverter)Activator.CreateInstance(ExceptionToFaultConverter);
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                    continue;
                ServiceEndpoint endpoint = null;
                // The endpoint is the one whose ListenUri equals the dispatcher's; when several
                // match the last one wins, and when none does the handler gets null and finds no
                // fault contract.
                foreach (var candidate in serviceDescription.Endpoints)
                    if (candidate.ListenUri == channelDispatcher.Listener.Uri)
                        endpoint = candidate;
                channelDispatcher.ErrorHandlers.Add(new ConverterErrorHandler(converter, endpoint, EnforceFaultContract));
            }
        }

        private sealed class ConverterErrorHandler : IErrorHandler
        {
            private readonly IExceptionToFaultConverter _converter;
            private readonly ServiceEndpoint _endpoint;
            private readonly bool _enforceFaultContract;

            public ConverterErrorHandler(IExceptionToFaultConverter converter, ServiceEndpoint endpoint, bool enforceFaultContract)
            {
                _converter = converter;
                _endpoint = endpoint;
                _enforceFaultContract = enforceFaultContract;
            }

            public bool HandleError(Exception error)
            {
                // False tells the dispatcher this handler did not handle the error, so its own
                // handling goes on; the fault itself is built in ProvideFault.
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                // Mono's dispatcher hands the operation's exception on wrapped by reflection.
                if (error is System.Reflection.TargetInvocationException && error.InnerException != null)
                    error = error.InnerException;
                // A fault already set, or a FaultException that carries its own fault, is left as
                // it is.
                if (fault != null || error is FaultException)
                    return;
                var detail = _converter.ConvertExceptionToFaultDetail(error);
                // A null detail keeps the default fault.
                if (detail == null)
                    return;

                // The fault action is the one the operation declares for the detail type.
                string faultAction = null;
                bool declared = false;
                var context = OperationContext.Current;
                // Operations are matched by the incoming request's action and faults by the
                // detail's exact runtime type: an ApplicationFault detail on an operation
                // declaring an ApplicationFault fault contract sets declared and takes that
                // fault's action.
                if (_endpoint != null && context != null)
                    foreach (var operation in _endpoint.Contract.Operations)
                        foreach (var message in operation.Messages)
                            if (message.Direction == MessageDirection.Input && message.Action == context.IncomingMessageHeaders.Action)
                                foreach (FaultDescription faultDescription in operation.Faults)
                                    if (faultDescription.DetailType == detail.GetType())
                                    {
                                        declared = true;
                                        faultAction = faultDescription.Action;
                                    }
                // Under EnforceFaultContract an undeclared detail type leaves the default fault,
                // so the client gets no fault its contract does not list.
                if (_enforceFaultContract && !declared)
                    return;

                // FaultException<T> is built by reflection because T is only known as the detail's
                // runtime type; the reason is the exception's message and the code a sender fault.
                var faultException = (FaultException)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(detail.GetType()), detail, new FaultReason(error.Message), FaultCode.CreateSenderFaultCode(null), faultAction);
                // When no declared fault action was found, the message takes the exception's own
                // action.
                fault = Message.CreateMessage(version, faultException.CreateMessageFault(), faultAction ?? faultException.Action);
            }
        }
    }
}

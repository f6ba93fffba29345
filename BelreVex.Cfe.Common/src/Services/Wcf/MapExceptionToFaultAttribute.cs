using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// On the service side, an exception of ExceptionType (or derived) thrown by the operation is
    /// sent to the client as FaultException&lt;FaultType&gt;. The fault detail is built with the
    /// FaultType constructor that takes the exception, or else the one that takes its message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MapExceptionToFaultAttribute : Attribute, IOperationBehavior
    {
        public MapExceptionToFaultAttribute(Type exceptionType, Type faultType)
        {
            ExceptionType = exceptionType;
            FaultType = faultType;
        }

        public Type ExceptionType { get; private set; }

        public Type FaultType { get; private set; }

        /// <summary>
        /// action is the fault action the contract declares for FaultType, so a client that
        /// matches faults by action finds the typed detail.
        /// </summary>
        public Exception ToFault(Exception error, string action)
        {
            // Some dispatchers (Mono's) hand the operation's exception on wrapped by reflection.
            if (error is System.Reflection.TargetInvocationException && error.InnerException != null)
                error = error.InnerException;
            if (error is FaultException || !ExceptionType.IsInstanceOfType(error))
                return null;
            var constructor = FaultType.GetConstructor(new[] { error.GetType() }) ?? FaultType.GetConstructor(new[] { ExceptionType });
            var detail = constructor != null
                ? constructor.Invoke(new object[] { error })
                : Activator.CreateInstance(FaultType, error.Message);
            return (Exception)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(FaultType), detail, new FaultReason(error.Message), FaultCode.CreateSenderFaultCode(null), action);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        /// <summary>
        /// The mapping runs as an error handler of the endpoint's channel dispatcher, limited to
        /// this operation's action, so the fault is built where the dispatcher builds faults.
        /// </summary>
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            string faultAction = null;
            foreach (FaultDescription fault in operationDescription.Faults)
                if (fault.DetailType == FaultType)
                    faultAction = fault.Action;
            dispatchOperation.Parent.ChannelDispatcher.ErrorHandlers.Add(new FaultMappingErrorHandler(dispatchOperation.Action, this, faultAction));
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        private sealed class FaultMappingErrorHandler : IErrorHandler
        {
            private readonly string _action;
            private readonly MapExceptionToFaultAttribute _map;
            private readonly string _faultAction;

            public FaultMappingErrorHandler(string action, MapExceptionToFaultAttribute map, string faultAction)
            {
                _action = action;
                _map = map;
                _faultAction = faultAction;
            }

            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                var context = OperationContext.Current;
                if (fault != null || context == null || context.IncomingMessageHeaders.Action != _action)
                    return;
                var mapped = _map.ToFault(error, _faultAction) as FaultException;
                if (mapped != null)
                    fault = Message.CreateMessage(version, mapped.CreateMessageFault(), _faultAction ?? mapped.Action);
            }
        }
    }
}

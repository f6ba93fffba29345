/*
 * WCF data contract carrying an error message, built from an ApplicationException's message or
 * from plain text; only Message is serialized, and after construction it can change only inside
 * the class.
 */
namespace BelreVex.Cfe.Common.Services.Wcf
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ApplicationFault
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string message;

        public ApplicationFault(ApplicationException ex)
        {
            this.Message = ex.Message;
        }

        public ApplicationFault(string message)
        {
            this.Message = message;
        }


        [DataMember]
        public string Message { get => message; private set => message = value; }
    }
}

/*
 * Serializable error payload carrying only a message text, taken from an ApplicationException or
 * given directly.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.ServicioUcfePos2000.Common.Services.Wcf
{
    [DataContract]
    public class ApplicationFault
    {
        [DataMember]
        public string Message { get; private set; }

        /// <summary>
        /// Keeps only the exception's message, dropping its type and stack trace.
        /// </summary>
        public ApplicationFault(System.ApplicationException e)
        {
            this.Message = e.Message;
        }

        public ApplicationFault(string message)
        {
            this.Message = message;
        }
    }
}

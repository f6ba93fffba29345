// Stand-in for the Trx framework (Trx.Exceptions): written from this project's callers.
using System;

namespace Trx.Exceptions
{
    /// <summary>
    /// Raised where the code reaches a state that only a programming fault can produce.
    /// </summary>
    [Serializable]
    public class BugException : Exception
    {
        /// <summary>
        /// Response code for input whose data is wrong (021's Txt2Xml); "214" is the code that
        /// 021 gives every other data error of its input (Messages.cs, InboxMessage.cs).
        /// </summary>
        public const string ERROR_CALIDAD_DE_DATOS = "214";

        public BugException() : base("Bug detected.")
        {
        }

        public BugException(string message) : base(message)
        {
        }

        public BugException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

/*
 * Defines a serializable exception, derived from ApplicationException, whose constructors pass a
 * message and/or inner exception on to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Cylarix.LibUcfe
{
    [Serializable]
    public class NoExisteCaeException : ApplicationException
    {
        public NoExisteCaeException()
        {
        }

        public NoExisteCaeException( string message )
            : base( message )
        {
        }

        /// <summary>
        /// innerException must not be null, because its Message is read to become this exception's
        /// own message.
        /// </summary>
        public NoExisteCaeException( Exception innerException )
            : base( innerException.Message, innerException )
        {
        }

        public NoExisteCaeException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which a type marked Serializable needs in
        /// order to be deserialized.
        /// </summary>
        protected NoExisteCaeException( SerializationInfo info, StreamingContext context ) :
            base( info, context )
        {
        }
   }
}

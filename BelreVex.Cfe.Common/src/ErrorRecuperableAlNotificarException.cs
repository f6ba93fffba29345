/*
 * Defines a serializable exception type deriving from ApplicationException, carrying an optional
 * message and inner exception for callers to throw and catch.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common
{
    [Serializable]
    public class ErrorRecuperableAlNotificarException : ApplicationException
    {
        public ErrorRecuperableAlNotificarException()
        {
        }

        public ErrorRecuperableAlNotificarException( string message ) : base( message )
        {
        }

        /// <summary>
        /// Copies the inner exception's message, so a null innerException throws
        /// NullReferenceException here.
        /// </summary>
        public ErrorRecuperableAlNotificarException( Exception innerException )
            : base( innerException.Message, innerException )
        {
        }

        public ErrorRecuperableAlNotificarException( string message , Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// Rebuilds the exception during serialization-based deserialization.
        /// </summary>
        protected ErrorRecuperableAlNotificarException(SerializationInfo info, StreamingContext context)
: base(info, context)
        {
        }
	}
}

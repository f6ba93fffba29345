// Stand-in for the Trx framework (Trx.Exceptions): written from this project's callers.
using System;

namespace Trx.Exceptions
{
    /// <summary>
    /// Raised when a component is missing a setting or has an invalid one.
    /// </summary>
    [Serializable]
    public class ConfigurationException : Exception
    {
        public ConfigurationException()
        {
        }

        public ConfigurationException(string message) : base(message)
        {
        }

        public ConfigurationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

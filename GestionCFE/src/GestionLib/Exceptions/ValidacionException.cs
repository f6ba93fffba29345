using System;

namespace GestionCFE
{
    /// <summary>A rule the data broke; its message is shown to the user as is.</summary>
    public class ValidacionException : Exception
    {
        public ValidacionException(string message) : base(message)
        {
        }
    }
}

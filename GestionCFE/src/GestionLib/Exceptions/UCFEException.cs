/*
 * Exception that stores its text only in ErrorMessage; the base Message property keeps its default
 * text because the message is not passed on.
 */
using System;

namespace GestionCFE.GestionLib.Exceptions
{
    public class UCFEException: Exception
    {
        public UCFEException()
        {
        }

        public UCFEException(string message)
        {
            ErrorMessage = message;
        }

        public string ErrorMessage { get; set; }
    }
}

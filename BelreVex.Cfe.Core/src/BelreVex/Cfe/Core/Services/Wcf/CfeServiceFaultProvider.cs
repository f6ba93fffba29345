using System;
using BelreVex.Cfe.Common.Services.Wcf;

namespace BelreVex.Cfe.Core.Services.Wcf
{
    /// <summary>
    /// Fault detail of the UCFE services: every contract operation declares ApplicationFault, which
    /// carries the exception's message to the client.
    /// </summary>
    public class CfeServiceFaultProvider : IExceptionToFaultConverter
    {
        public object ConvertExceptionToFaultDetail(Exception error)
        {
            var applicationException = error as ApplicationException;
            return applicationException != null ? new ApplicationFault(applicationException) : new ApplicationFault(error.Message);
        }
    }
}

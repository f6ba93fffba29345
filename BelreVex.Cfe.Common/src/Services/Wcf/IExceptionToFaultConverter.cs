/*
 * Declares a converter from an Exception to a fault detail typed as object.
 */
using System;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public interface IExceptionToFaultConverter
    {
        object ConvertExceptionToFaultDetail(Exception error);
    }
}

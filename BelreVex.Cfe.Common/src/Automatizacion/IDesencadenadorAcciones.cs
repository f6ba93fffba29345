/*
 * Internal hook that takes a transaction, a trigger type and an issued or received CFE, and
 * returns a bool; only the issued one takes an optional detail.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Automatizacion
{
    internal interface IDesencadenadorAcciones
    {
        bool DispararCfeEmitido(ITransactionDescriptor td, TipoDesencadenadorAccion tipo, CfeEmitido cfeEmitido, string detalle = null);
        bool DispararCfeRecibido(ITransactionDescriptor td, TipoDesencadenadorAccion tipo, CfeRecibido cfeRecibido);
    }
}

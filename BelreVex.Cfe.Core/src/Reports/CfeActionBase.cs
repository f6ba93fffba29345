using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;

namespace Reports
{
    /// <summary>
    /// The runnable form of a stored action (built by ActionFactory): runs it on an emitted or a
    /// received CFE of a trigger chain; false when it did nothing.
    /// </summary>
    internal abstract class CfeActionBase : IAccionImpl
    {
        public abstract bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeEmitido cfe);

        public abstract bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeRecibido cfe);
    }
}

using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Acciones
{
    /// <summary>
    /// The runnable form of an action of a trigger chain (Accion.AccionImpl), built by the server
    /// from the stored action: runs it on an emitted or a received CFE; false when it did nothing.
    /// </summary>
    public interface IAccionImpl
    {
        bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeEmitido cfe);

        bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeRecibido cfe);
    }

    /// <summary>
    /// The runnable form of a condition of a trigger chain (Accion.CondicionImpl): tells whether an
    /// emitted or a received CFE meets it.
    /// </summary>
    public interface ICondicionImpl
    {
        bool EvaluateEmitted(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeEmitido cfe, string usuario = null);

        bool EvaluateReceived(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeRecibido cfe);
    }
}

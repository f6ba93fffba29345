using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace Reports
{
    /// <summary>
    /// A condition of an action chain: tells whether an emitted or a received CFE meets it.
    /// </summary>
    internal interface RuleEvaluatorBase
    {
        bool EvaluateEmitted(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeEmitido cfe, string usuario = null);

        bool EvaluateReceived(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeRecibido cfe);
    }
}

/*
 * Declares two bool-returning checks, one for a CfeEmitido and one for a CfeRecibido, each taking
 * a transaction descriptor and an Accion entity. Only this assembly can use it.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Acciones
{
    internal interface IEvaluadorAccion
    {

        bool MatchMe_Accion_CfeEmitido(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.Accion accion, CfeEmitido cfeEmitido);

        bool MatchMe_Accion_CfeRecibido(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.Accion accion, CfeRecibido cfeRecibido);
    }
}

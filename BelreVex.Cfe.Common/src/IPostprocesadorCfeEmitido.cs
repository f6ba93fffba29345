/*
 * Hook given an issued CFE and its parsed XML inside a caller's transaction.
 */
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common
{
    public interface IPostprocesadorCfeEmitido
    {
        void Procesar(ITransactionDescriptor td, CfeEmitido cfeEmitido, CFE cfe);
    }
}

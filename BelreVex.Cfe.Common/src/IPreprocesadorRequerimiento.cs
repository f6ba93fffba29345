/*
 * Hook given an ISO 8583 message to preprocess; it returns nothing.
 */
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Common
{
    public interface IPreprocesadorRequerimiento
    {
        void Preprocesar(Iso8583Message msg);
    }
}

/*
 * Hook given an ISO 8583 message to post-process; it returns nothing.
 */
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Common
{
    public interface IPostprocesadorRequerimiento
    {
        void Postprocesar(Iso8583Message msg);
    }
}

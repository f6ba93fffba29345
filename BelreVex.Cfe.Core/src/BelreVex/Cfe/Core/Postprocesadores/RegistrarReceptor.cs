/*
 * Stores the receiver data of an issued CFE through the DAL, at most once per CFE id. Nothing is
 * written when an entry for that id already exists or when the CFE carries no receiver
 * information. The DAL services are created on first use and reused by later calls.
 */
namespace BelreVex.Cfe.Core.Postprocesadores
{
    public class RegistrarReceptor : Common.IPostprocesadorCfeEmitido
    {
        private volatile Dal.IDalServices _dalServices = null;
        private readonly object _dalServicesLock = new object();

        public RegistrarReceptor()
        {
        }

        private Dal.IDalServices GetDalServices()
        {
            // Double checked locking optimization for load on demand.
            if (_dalServices == null)
            {
                lock (_dalServicesLock)
                {
                    if (_dalServices == null)
                    {
                        var dalFactory = Dal.DalFactoryProvider.GetInstance();
                        _dalServices = dalFactory.GetDalServices();
                    }
                }
            }

            return _dalServices;
        }

        public void Procesar(Common.ITransactionDescriptor td, Common.Entities.CfeEmitido cfeEmitido, Common.Xml.Types.CFE cfe)
        {
            // Vemos si ya lo registramos por está en el registro intermedio.
            var r = Common.Entities.CfeEmitidoReceptor.Get(cfeEmitido.Id);
            if (r != null)
                return;

            r = Common.Entities.CfeEmitidoReceptor.ObtenerInfoReceptor(cfe);
            if (r == null)
                return; // No tiene info de receptor según el schema.

            // Links the receiver record to the issued CFE before the insert, which runs under the
            // caller's transaction descriptor.
            r.IdCfeEmitido = cfeEmitido.Id;
            GetDalServices().InsertCfeEmitidoReceptor(td, r,false);
        }
    }
}

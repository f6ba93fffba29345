/*
 * After a CFE is issued, looks up the CAE range that holds its type, company, branch, till, series
 * and number, and hands that range to PosErpProcessor to consume the number. The DAL services are
 * created on first use and then shared by every later call on the same instance.
 */
namespace BelreVex.Cfe.Core.Postprocesadores
{
    public class ActualizarRangoCae : Common.IPostprocesadorCfeEmitido
    {
        /// <summary>
        /// Volatile, so a thread that skips the lock never sees a reference that is only partly
        /// assigned.
        /// </summary>
        private volatile Dal.IDalServices _dalServices = null;
        private readonly object _dalServicesLock = new object();

        public ActualizarRangoCae()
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
            var dal = GetDalServices();

            int? idSucursal = null;
            int? idCaja = null;

            // Without a till, both the branch and the till stay null for the range lookup.
            if (cfeEmitido.IdCaja.HasValue)
            {
                idCaja = cfeEmitido.IdCaja;
                var caja = dal.GetCaja(td, idCaja, null);
                // A till id with no matching till, or a number with no range covering it, is
                // treated as a bug and stops processing.
                if (caja == null)
                    throw new Trx.Exceptions.BugException();

                idSucursal = caja.IdSucursal;
            }

            var rangoCae = dal.GetRangoCaeParaNumeroYSerie(td, cfeEmitido.TipoCfe, cfeEmitido.IdEmpresa, idSucursal, idCaja, cfeEmitido.Serie, cfeEmitido.Numero, true);
            if (rangoCae == null)
                throw new Trx.Exceptions.BugException();

            bool ok = PosErpProcessor.ConsumeCaeRangeNumber(dal, td, cfeEmitido, rangoCae);
        }
    }
}

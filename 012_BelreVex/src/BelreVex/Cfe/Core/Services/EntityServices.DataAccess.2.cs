using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// The contract operations whose data-access call takes its arguments in another form:
    /// reordered, taken from the entity, repeated for a list, or in the caller's transaction.
    /// </summary>
    public partial class EntityServices
    {
        public bool CanConnect(string connStr)
        {
            return dalServices.CanConnect(connStr);
        }

        public List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(long idSobreEmitido, long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllMotRechazoObsCfeEmitido(td, idCfeEmitido, idSobreEmitido);
            }
        }

        public void MarcarNotificacionMailComoVista(int idEmpresa, string login, int idNotificacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.MarcarNotificacionMailComoVista(td, idNotificacion, login);
            }
        }

        public void DeleteParametroNotificador(ParametroNotificador entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteParametroNotificador(td, entity.IdEmpresa, entity.TipoNotificador, entity.Nombre);
            }
        }

        public void DeleteFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteFacturacionRecurrentePlanificada(td, entity.Id, entity.IdEmpresa);
            }
        }

        /// <summary>
        /// All the mappings are inserted in one transaction: either all are stored or none.
        /// </summary>
        public void InsertMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var mapeo in mapeos)
                    dalServices.InsertMapeoCodigoCasaDgi(td, mapeo);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// The session user is recorded as the one who discarded the ranges, all in one transaction.
        /// </summary>
        public void DescartarRangoCfePendienteAnulacion(List<int> ids, string comentarios)
        {
            var usuario = GetSessionUser();
            var login = usuario == null ? Constantes.UsuarioIndefinido : usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var id in ids)
                    dalServices.DescartarRangoCfePendienteAnulacion(td, id, login, comentarios);
                td.Transaction.Commit();
            }
        }

        public void MarcarComoPendienteRangoCfePendienteAnulacion(int id, string comentarios)
        {
            var usuario = GetSessionUser();
            var login = usuario == null ? Constantes.UsuarioIndefinido : usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.MarcarComoPendienteRangoCfePendienteAnulacion(td, id, login, comentarios);
            }
        }

        /// <summary>
        /// Runs in the caller's transaction when one is given, else in its own. Returns the id the
        /// data layer set on the entity.
        /// </summary>
        public int InsertMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
        {
            if (td != null)
            {
                dalServices.InsertMovimientoCuentaProveedor(td, entity);
                return entity.Id;
            }
            using (ITransactionDescriptor propio = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertMovimientoCuentaProveedor(propio, entity);
            }
            return entity.Id;
        }

        /// <summary>
        /// Runs in the caller's transaction when one is given, else in its own.
        /// </summary>
        public void AnularRecibo(Recibo entity, ITransactionDescriptor td = null)
        {
            if (td != null)
            {
                dalServices.AnularRecibo(td, entity);
                return;
            }
            using (ITransactionDescriptor propio = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AnularRecibo(propio, entity);
            }
        }

        /// <summary>
        /// Runs in the caller's transaction when one is given, else in its own.
        /// </summary>
        public void AnularReciboProveedor(ReciboProveedor entity, ITransactionDescriptor td = null)
        {
            if (td != null)
            {
                dalServices.AnularReciboProveedor(td, entity);
                return;
            }
            using (ITransactionDescriptor propio = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AnularReciboProveedor(propio, entity);
            }
        }

        /// <summary>
        /// Like GetCaja and GetSucursal: the inbox key and vector are decrypted on request.
        /// </summary>
        public Empresa GetEmpresa(int id, bool decryptClaveInboxWs)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return DecryptClaveInboxWs(dalServices.GetEmpresa(td, id), decryptClaveInboxWs);
            }
        }

        public Empresa GetEmpresaByRut(string rut, bool decryptClaveInboxWs)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return DecryptClaveInboxWs(dalServices.GetEmpresaByRut(td, rut), decryptClaveInboxWs);
            }
        }

        private static Empresa DecryptClaveInboxWs(Empresa empresa, bool decryptClaveInboxWs)
        {
            if (decryptClaveInboxWs && empresa != null)
            {
                if (!(string.IsNullOrEmpty(empresa.ClaveInboxWs)))
                    empresa.PlainClaveInboxWs = CryptoHelper.DecryptBytes(empresa.ClaveInboxWs);
                if (!(string.IsNullOrEmpty(empresa.VectorInicializacionInboxWs)))
                    empresa.PlainVectorInicializacionInboxWs = CryptoHelper.DecryptBytes(empresa.VectorInicializacionInboxWs);
            }
            return empresa;
        }
    }
}

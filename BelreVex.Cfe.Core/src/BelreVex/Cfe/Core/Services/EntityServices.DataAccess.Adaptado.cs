/*
 * Adapts each public service operation to its data-access call on the shared dalServices field,
 * reordering arguments, pulling keys out of an entity, looping over a list or reusing a caller's
 * transaction. Nearly every method opens an ITransactionDescriptor in a using block and makes its
 * calls through it. Descriptors requested with true always end with an explicit
 * td.Transaction.Commit() after all writes, so an exception in any step skips the commit.
 * Descriptors requested with false are never committed here. Some methods also draw on
 * GetSessionUser, parametrosManager and Logger from the rest of the class.
 */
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
        /// <summary>
        /// The connection string goes straight to the data layer, with no transaction descriptor
        /// opened.
        /// </summary>
        public bool CanConnect(string connStr)
        {
            return dalServices.CanConnect(connStr);
        }

        public List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(long idSobreEmitido, long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The data layer takes the CFE id before the envelope id, the reverse of this
                // method's parameters, so the two are swapped here.
                return dalServices.GetAllMotRechazoObsCfeEmitido(td, idCfeEmitido, idSobreEmitido);
            }
        }

        public void MarcarNotificacionMailComoVista(int idEmpresa, string login, int idNotificacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The data layer takes the notification id before the login, so the arguments are
                // passed in that order.
                dalServices.MarcarNotificacionMailComoVista(td, idNotificacion, login);
            }
        }

        public void DeleteParametroNotificador(ParametroNotificador entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The parameter is deleted by its composite key of company, notifier type and
                // name, read from the entity; DeleteParametroNotificadorPorClave reaches the same
                // call with the key given directly.
                dalServices.DeleteParametroNotificador(td, entity.IdEmpresa, entity.TipoNotificador, entity.Nombre);
            }
        }

        public void DeleteFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Only the entity's Id and IdEmpresa go to the data layer, so the rest of the
                // entity plays no part in the delete.
                dalServices.DeleteFacturacionRecurrentePlanificada(td, entity.Id, entity.IdEmpresa);
            }
        }

        /// <summary>
        /// All the mappings are inserted in one transaction: either all are stored or none.
        /// </summary>
        public void InsertMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos)
        {
            // An empty list inserts nothing, but the commit still runs.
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
            // With no session user the constant UsuarioIndefinido is recorded instead, so the
            // discard never gets a null login.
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
            // Same login fallback as the discard, but here a single id is handled with a
            // descriptor that is never committed here.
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
            // The caller's descriptor is only used, never disposed or committed here: the caller
            // keeps ownership of it and decides when its transaction ends.
            if (td != null)
            {
                dalServices.InsertMovimientoCuentaProveedor(td, entity);
                return entity.Id;
            }
            using (ITransactionDescriptor propio = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertMovimientoCuentaProveedor(propio, entity);
            }
            // entity.Id is read only after the using block has disposed the descriptor.
            return entity.Id;
        }

        /// <summary>
        /// Runs in the caller's transaction when one is given, else in its own.
        /// </summary>
        public void AnularRecibo(Recibo entity, ITransactionDescriptor td = null)
        {
            // As in InsertMovimientoCuentaProveedor, a given descriptor is used and left open for
            // the caller.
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
            // Same pattern as AnularRecibo, for a supplier receipt.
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
                // The company is read first and then handed to DecryptClaveInboxWs inside the same
                // using block.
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

        /// <summary>
        /// Both the inbox key and its vector are decrypted on the same instance the data layer
        /// returned, which is then returned itself, so no copy is made. With decryptClaveInboxWs
        /// false or a null company, the company comes back untouched. A null or empty encrypted
        /// field is skipped, which leaves its Plain property as it was; otherwise
        /// CryptoHelper.DecryptBytes fills the Plain property from that field.
        /// </summary>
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

        public void MarcarRechazoEstadoCuenta(long idCfeRecibido, bool esRechazo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The public name differs from the data-layer method, but both arguments pass
                // through unchanged.
                dalServices.UpdateCfeRecibidoRechazoEstadoCuenta(td, idCfeRecibido, esRechazo);
            }
        }

        public RangoCae GetRangoCae(int id, bool cargarAsignadoA = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // cargarAsignadoA defaults to false and is forwarded as is; the lookup is by id
                // through GetRangoCaeById.
                return dalServices.GetRangoCaeById(td, id, cargarAsignadoA);
            }
        }

        public RangoCae GetRangoCaeByRequestId(System.DateTime fechaSolicitud, int idCaja, int idRequerimiento)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The range is looked up by the triple of request date, cash register and request
                // id, in that order.
                return dalServices.GetRangoCaeByIdRequerimiento(td, fechaSolicitud, idCaja, idRequerimiento);
            }
        }

        public ListaPreciosItem GetListaPreciosItemByListaPreciosProducto(int idListaPrecios, long idProducto)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The price list item is found by the pair of price list and product.
                return dalServices.GetListaPreciosItem(td, idListaPrecios, idProducto);
            }
        }

        public List<DireccionAdicionalCliente> SelectDireccionesAdicionales(long idCliente)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Returns the client's additional addresses straight from the data layer.
                return dalServices.ObtenerDireccionesAdicionalesCliente(td, idCliente);
            }
        }

        public List<int> ObtenerIdsEtiquetaDeCfeEmitido(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Returns the label ids for the given issued CFE.
                return dalServices.GetEtiquetasDeCfeEmitidoEmpresa(td, idCfeEmitido);
            }
        }

        public List<int> ObtenerIdsEtiquetaDeCfeRecibido(long idCfeRecibido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Returns the label ids for the given received CFE.
                return dalServices.GetEtiquetasDeCfeRecibidoEmpresa(td, idCfeRecibido);
            }
        }

        public long InsertReporteCfeAnuladoIfNotExistsWithTd(ITransactionDescriptor td, ReporteCfeAnulado entity)
        {
            // No descriptor is opened here: the call runs inside the caller's td, and the long
            // from the data layer is returned unchanged.
            return dalServices.InsertReporteCfeAnuladoIfNotExists(td, entity);
        }

        public void ModificarCobrador(int idRecibo, int? idCobrador)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The receipt is read and written back in the same committed transaction, so only
                // IdCobrador changes and its other fields are saved as they were read; a null
                // idCobrador is stored as such.
                Recibo recibo = dalServices.GetRecibo(td, idRecibo);
                recibo.IdCobrador = idCobrador;
                dalServices.UpdateRecibo(td, recibo);
                td.Transaction.Commit();
            }
        }

        public void ModificarSucursalCae(int id, int? idSucursal)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Read-modify-write like ModificarCobrador: only IdSucursal is replaced, and a
                // null idSucursal is stored as such.
                Cae cae = dalServices.GetCae(td, id, false);
                cae.IdSucursal = idSucursal;
                dalServices.UpdateCae(td, cae);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// The company's mappings are replaced as a whole, in one transaction.
        /// </summary>
        public void UpdateMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos, int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The delete comes before the inserts so the new list does not sit alongside the
                // old rows. It is keyed by idEmpresa, and an empty list leaves the company with no
                // mappings once committed.
                dalServices.DeleteMapeoCodigoCasaDgi(td, idEmpresa);
                foreach (MapeoCodigoCasaDgi mapeo in mapeos)
                    dalServices.InsertMapeoCodigoCasaDgi(td, mapeo);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// A company has at most one planned debt export: it is inserted the first time and
        /// updated after.
        /// </summary>
        public void SaveGestionDeDeudaExportacionPlanificada(GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The existence check uses the entity's IdEmpresa and shares the transaction with
                // the write that follows, so the insert-or-update choice and the save are
                // committed together.
                if (dalServices.GetGestionDeDeudaExportacionPlanificada(td, gestionDeDeudaExportacionPlanificada.IdEmpresa) == null)
                    dalServices.InsertGestionDeDeudaExportacionPlanificada(td, gestionDeDeudaExportacionPlanificada);
                else
                    dalServices.UpdateGestionDeDeudaExportacionPlanificada(td, gestionDeDeudaExportacionPlanificada);
                td.Transaction.Commit();
            }
        }

        public Notificacion GetNotificacionById(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Returns the notification the data layer selects by id.
                return dalServices.SelectNotificacionById(td, id);
            }
        }

        public void DeleteParametroNotificadorPorClave(int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Takes the composite key as plain arguments instead of a ParametroNotificador
                // entity.
                dalServices.DeleteParametroNotificador(td, idEmpresa, tipoNotificador, nombre);
            }
        }

        public void MarcarListaNotificacionesMailComoVistas(int idEmpresa, string login, List<int> idNotificaciones)
        {
            // Each id goes through the single-item method, so every notification gets its own
            // descriptor rather than one shared committed transaction. An empty list does nothing.
            foreach (int idNotificacion in idNotificaciones)
                MarcarNotificacionMailComoVista(idEmpresa, login, idNotificacion);
        }

        public void MarcarNotificacionMailComoVistaAdmin(string login, int idNotificacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Same data-layer call as MarcarNotificacionMailComoVista, with no company
                // argument.
                dalServices.MarcarNotificacionMailComoVista(td, idNotificacion, login);
            }
        }

        public void MarcarListaNotificacionesMailComoVistasAdmin(string login, List<int> idNotificaciones)
        {
            // Loops over the admin single-item method, one descriptor per id.
            foreach (int idNotificacion in idNotificaciones)
                MarcarNotificacionMailComoVistaAdmin(login, idNotificacion);
        }

        public void MarcarPeriodoContableComoExportado(int id, System.DateTime fechaExportacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Read-modify-write in one committed transaction: only FechaExportacion is set
                // before the period is saved back.
                PeriodoContableExportable periodo = dalServices.GetPeriodo(td, id);
                periodo.FechaExportacion = fechaExportacion;
                dalServices.UpdatePeriodo(td, periodo);
                td.Transaction.Commit();
            }
        }

        public void MarcarPeriodoContableParaAlertar(int id, bool alertar)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Same pattern as MarcarPeriodoContableComoExportado, setting only the Alertar
                // flag.
                PeriodoContableExportable periodo = dalServices.GetPeriodo(td, id);
                periodo.Alertar = alertar;
                dalServices.UpdatePeriodo(td, periodo);
                td.Transaction.Commit();
            }
        }

        public System.Tuple<decimal?, bool, List<System.DateTime>> GetValorBCU(int idEmpresa, string tipoMoneda, System.DateTime fecha, bool decimales = true)
        {
            // The rate comes from parametrosManager, which is given the date, currency, the
            // class's Logger and the decimales flag (true by default). Its tuple is returned as
            // is.
            return parametrosManager.TipoCambioBCU(fecha, tipoMoneda, Logger, decimales);
        }

        /// <summary>
        /// The list is the company's whole set of groups: new ones (Id 0) are inserted, the
        /// others updated, and the stored groups left out of the list are deleted.
        /// </summary>
        public void InsertUpdateGruposFacturacionRecurrente(List<GrupoFacturacionRecurrente> grupos, int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Contains compares using GrupoFacturacionRecurrente's Equals. Every stored group
                // it finds absent from the list is deleted before any insert or update runs.
                foreach (GrupoFacturacionRecurrente existente in dalServices.GetGruposFacturacionRecurrenteByIdEmpresa(td, idEmpresa))
                    if (!grupos.Contains(existente))
                        dalServices.DeleteGrupoFacturacionRecurrente(td, existente.Id);
                foreach (GrupoFacturacionRecurrente grupo in grupos)
                {
                    // Every group in the list is assigned idEmpresa before saving, whatever
                    // company it carried. An Id of 0 marks a new group: for example, a list
                    // holding groups 0 and 7 inserts the first and updates group 7.
                    grupo.IdEmpresa = idEmpresa;
                    if (grupo.Id == 0)
                        dalServices.InsertGrupoFacturacionRecurrente(td, grupo);
                    else
                        dalServices.UpdateGrupoFacturacionRecurrente(td, grupo);
                }
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// The policy the company names; null when the company has none of its own.
        /// </summary>
        public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuario(string rutEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                Empresa empresa = dalServices.GetEmpresaByRut(td, rutEmpresa);
                // A missing company or one with no IdPoliticaSeguridadUsuario returns null without
                // a second query; otherwise the policy is read by that id in the same transaction.
                if (empresa == null || !empresa.IdPoliticaSeguridadUsuario.HasValue)
                    return null;
                return dalServices.GetPoliticaSeguridadUsuario(td, empresa.IdPoliticaSeguridadUsuario.Value);
            }
        }
    }
}

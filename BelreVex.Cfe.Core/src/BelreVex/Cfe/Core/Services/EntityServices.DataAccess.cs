/*
 * Exposes the EntityServices contract operations as thin forwarders to the data-access object held
 * in dalServices. Each method opens an ITransactionDescriptor with GetTransactionDescriptor(false)
 * inside a using block and passes it as the first argument to the dalServices method of the same
 * name. Because the call sits inside the using, any return value is computed before the descriptor
 * is disposed, and the descriptor is disposed whether the call returns or throws. Insert methods
 * either return what the DAL call returns or read Id back from the entity after the call. Flat
 * exports get a result and a TextWriter from CreateFlatExportResult, let the DAL write a header
 * and rows into it, then pass the DAL's row count to SetExportedRecordCount; Excel exports take a
 * DataTable and count from the DAL and hand them, with column widths, to ExportarTablasExcel.
 * Paged queries come in pairs: a First call that also yields totalRows through an out parameter,
 * and a Page call that takes a page number instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using BelreVex.Cfe.Common.Dashboard;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Dal;
using CFE = BelreVex.Cfe.Common.Xml.Types.CFE;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// The contract operations that are one data-access call each (plain calls, flat and Excel
    /// exports), written like their siblings.
    /// </summary>
    public partial class EntityServices
    {
        /// <summary>
        /// Forwards idEmpresa, tipo and cantidad in that order. The method is void, so a failed
        /// update can reach the caller only as an exception, which leaves the method after the
        /// using block has disposed the descriptor. GetIndicadoresPorActualizar reads by the same
        /// idEmpresa and tipo pair.
        /// </summary>
        public void ActualizarDatosIndicadores(int idEmpresa, EntidadIndicador tipo, int cantidad)
        {
            // The false argument is passed as is; what it selects is the DAL's concern. The same
            // call with false opens the descriptor in every method of this class.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.ActualizarDatosIndicadores(td, idEmpresa, tipo, cantidad);
            }
        }

        /// <summary>
        /// tipoCambio is a nullable decimal and reaches the DAL exactly as given, null included;
        /// neither id nor the value is checked here.
        /// </summary>
        public void ActualizarTipoCambioFiscalCfeEmitido(long id, decimal? tipoCambio)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.ActualizarTipoCambioFiscalCfeEmitido(td, id, tipoCambio);
            }
        }

        /// <summary>
        /// Takes the whole Empresa entity rather than an id; the global:: qualified name pins the
        /// type to the Common.Entities Empresa class. The entity is handed over without inspection.
        /// </summary>
        public void ActualizarUltimaLecturaCorreoEmpresa(global::BelreVex.Cfe.Common.Entities.Empresa entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.ActualizarUltimaLecturaCorreoEmpresa(td, entity);
            }
        }

        /// <summary>
        /// Passes the ResguardoEmitido entity straight through; a null entity is not screened here,
        /// so its handling depends on the DAL method.
        /// </summary>
        public void AnularResguardoEmitido(ResguardoEmitido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AnularResguardoEmitido(td, entity);
            }
        }

        /// <summary>
        /// Same single-call shape as AnularResguardoEmitido, but for ResguardoRecibido entities;
        /// nothing is returned to the caller.
        /// </summary>
        public void AnularResguardoRecibido(ResguardoRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AnularResguardoRecibido(td, entity);
            }
        }

        /// <summary>
        /// Sends one tag id and a list of CfeEmitido ids in a single DAL call under one descriptor.
        /// An empty list, a null list or repeated ids are passed on as they are, with no filtering
        /// in this wrapper.
        /// </summary>
        public void AsignarEtiquetaACfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AsignarEtiquetaACfesEmitidos(td, idEtiquetaCfeEmitido, listaIdCfeEmitidos);
            }
        }

        /// <summary>
        /// Counterpart of AsignarEtiquetaACfesEmitidos for received documents: the tag id and the
        /// id list go to AsignarEtiquetaACfesRecibidos unchanged.
        /// </summary>
        public void AsignarEtiquetaACfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.AsignarEtiquetaACfesRecibidos(td, idEtiquetaCfeRecibido, listaIdCfeRecibidos);
            }
        }

        /// <summary>
        /// Returns the DAL's client list as is; cargarMonedas and cargarDireccionesAdicionales
        /// travel unchanged as the two flags after filtro. Unlike GetClientesWithFilterFirst there
        /// is no paging or total count.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.Cliente> BuscarClientes(global::BelreVex.Cfe.Common.Entities.ClientesFilter filtro, bool cargarMonedas, bool cargarDireccionesAdicionales)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.BuscarClientes(td, filtro, cargarMonedas, cargarDireccionesAdicionales);
            }
        }

        /// <summary>
        /// idSucursal defaults to null and cargarRetenciones to false. Because cargarRetenciones is
        /// bool?, a caller can also pass null explicitly, and that null reaches the DAL unchanged.
        /// codigo and nombre are forwarded without trimming or null checks.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Producto BuscarProductoPorCodigoNombre(int idEmpresa, string codigo, string nombre, int? idSucursal = null, bool? cargarRetenciones = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.BuscarProductoPorCodigoNombre(td, idEmpresa, codigo, nombre, idSucursal, cargarRetenciones);
            }
        }

        /// <summary>
        /// Unpaged product search: the whole result list for filtro comes back in one call, with no
        /// page size and no total, unlike the GetProductosWithFilterFirst and
        /// GetProductosWithFilterPage pair.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Producto> BuscarProductos(global::BelreVex.Cfe.Common.Entities.ProductosFilter filtro)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.BuscarProductos(td, filtro);
            }
        }

        /// <summary>
        /// Reads the ExportacionMemoryCompras configuration for idEmpresa;
        /// GuardarConfiguracionExportacionMemoryCompras writes the same type back.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras CargarConfiguracionExportacionMemoryCompras(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.CargarConfiguracionExportacionMemoryCompras(td, idEmpresa);
            }
        }

        /// <summary>
        /// Returns the DAL's bool for the emisor and serialNumber pair; GetCertificadoFirma takes
        /// the same two keys when the entity itself is needed, and
        /// InsertCertificadoFirmaIfNotExists performs its own existence test.
        /// </summary>
        public bool CertificadoFirmaExists(string emisor, string serialNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.CertificadoFirmaExists(td, emisor, serialNumber);
            }
        }

        /// <summary>
        /// Returns an int count for idEmpresa between fechaDesde and fechaHasta. Whether the bounds
        /// are inclusive is up to the DAL, and no check that fechaDesde precedes fechaHasta happens
        /// here.
        /// </summary>
        public int ContarCfeEmitidoEnRangoFechas(int idEmpresa, System.DateTime fechaDesde, System.DateTime fechaHasta)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ContarCfeEmitidoEnRangoFechas(td, idEmpresa, fechaDesde, fechaHasta);
            }
        }

        /// <summary>
        /// Returns a long count, wider than the int used by ContarCfeEmitidoEnRangoFechas, and
        /// takes a single fecha rather than a date range.
        /// </summary>
        public long ContarErroresEnBitacoraDeRecepcion(int idEmpresa, DateTime fecha)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ContarErroresEnBitacoraDeRecepcion(td, idEmpresa, fecha);
            }
        }

        /// <summary>
        /// Deletes by int id rather than by entity, like DeleteEtiquetaCfeEmitido and
        /// DeleteRangoCae, unlike entity-based deletes such as DeleteCliente.
        /// </summary>
        public void DeleteCae(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteCae(td, id);
            }
        }

        /// <summary>
        /// Hands the whole CfneRecibido to the DAL; which of its fields identify the row to remove
        /// is decided there.
        /// </summary>
        public void DeleteCfneRecibido(global::BelreVex.Cfe.Common.Entities.CfneRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteCfneRecibido(td, entity);
            }
        }

        /// <summary>
        /// Nothing here checks for a null entity or for rows that still refer to the client before
        /// the DAL call runs.
        /// </summary>
        public void DeleteCliente(global::BelreVex.Cfe.Common.Entities.Cliente entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteCliente(td, entity);
            }
        }

        /// <summary>
        /// Entity-based delete for Distribuidor; InsertDistribuidor and UpdateDistribuidor work on
        /// the same type.
        /// </summary>
        public void DeleteDistribuidor(global::BelreVex.Cfe.Common.Entities.Distribuidor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteDistribuidor(td, entity);
            }
        }

        /// <summary>
        /// Removes a tag by id alone. To detach a tag from particular documents without deleting
        /// it, RemoverEtiquetaDeCfesEmitidos takes the tag id plus a list of document ids.
        /// </summary>
        public void DeleteEtiquetaCfeEmitido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteEtiquetaCfeEmitido(td, id);
            }
        }

        /// <summary>
        /// Received-document counterpart of DeleteEtiquetaCfeEmitido, again keyed by int id only.
        /// </summary>
        public void DeleteEtiquetaCfeRecibido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteEtiquetaCfeRecibido(td, id);
            }
        }

        /// <summary>
        /// asignarProductosAlPadre is the only input besides the entity and goes to the DAL
        /// untouched; this wrapper does not inspect the family or its products.
        /// </summary>
        public void DeleteFamiliaProductos(global::BelreVex.Cfe.Common.Entities.FamiliaProductos entity, bool asignarProductosAlPadre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteFamiliaProductos(td, entity, asignarProductosAlPadre);
            }
        }

        /// <summary>
        /// Entity-based delete for LeyendaObligatoria; the Get method for this type takes a long id
        /// while InsertLeyendaObligatoria returns an int.
        /// </summary>
        public void DeleteLeyendaObligatoria(global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteLeyendaObligatoria(td, entity);
            }
        }

        /// <summary>
        /// Deletes a whole price list entity; single entries within a list go through
        /// DeleteListaPreciosItem instead.
        /// </summary>
        public void DeleteListaPrecios(global::BelreVex.Cfe.Common.Entities.ListaPrecios entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteListaPrecios(td, entity);
            }
        }

        /// <summary>
        /// Removes one ListaPreciosItem entity, leaving the enclosing ListaPrecios to the DAL's own
        /// rules.
        /// </summary>
        public void DeleteListaPreciosItem(global::BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteListaPreciosItem(td, entity);
            }
        }

        /// <summary>
        /// Deletes by int id, the same type InsertPeriodoHistorificacion returns.
        /// </summary>
        public void DeletePeriodoHistorificacion(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeletePeriodoHistorificacion(td, id);
            }
        }

        /// <summary>
        /// Uses the unqualified PlantillaCorreo type; the entity is passed through without checks.
        /// </summary>
        public void DeletePlantillaCorreo(PlantillaCorreo entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeletePlantillaCorreo(td, entity);
            }
        }

        /// <summary>
        /// Entity-based delete for Producto, whose ids are long in GetProducto and InsertProducto.
        /// </summary>
        public void DeleteProducto(global::BelreVex.Cfe.Common.Entities.Producto entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteProducto(td, entity);
            }
        }

        /// <summary>
        /// Deletes a RangoCae by int id, the same type InsertRangoCae returns.
        /// </summary>
        public void DeleteRangoCae(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteRangoCae(td, id);
            }
        }

        /// <summary>
        /// Passes the StockProductoSucursal entity through; no stock quantities are examined here.
        /// </summary>
        public void DeleteStockProductoSucursal(global::BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteStockProductoSucursal(td, entity);
            }
        }

        /// <summary>
        /// Entity-based delete for UnidadMedida, the type GetUnidadMedidaPorEmpresa lists.
        /// </summary>
        public void DeleteUnidadMedida(global::BelreVex.Cfe.Common.Entities.UnidadMedida entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteUnidadMedida(td, entity);
            }
        }

        /// <summary>
        /// mes and year are separate ints passed in that order, with no range check on mes here;
        /// esResguardo is the fourth argument and the DAL's bool is returned unchanged.
        /// </summary>
        public bool ExisteComprobanteEmitidoEnElMes(int idEmpresa, int mes, int year, bool esResguardo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ExisteComprobanteEmitidoEnElMes(td, idEmpresa, mes, year, esResguardo);
            }
        }

        /// <summary>
        /// The lookup key is the four-part idEmpresa, tipoCfe, serie, numero tuple, the same one
        /// GetCfeEmitidoByEmpresaTipoSerieYNumero uses when the entity itself is wanted.
        /// </summary>
        public bool ExistsCfeEmitido(int idEmpresa, CfeTypes tipoCfe, string serie, int numero)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ExistsCfeEmitido(td, idEmpresa, tipoCfe, serie, numero);
            }
        }

        /// <summary>
        /// Single Accion by int id; the id is the value InsertAccion returns.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Accion GetAccion(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAccion(td, id);
            }
        }

        /// <summary>
        /// First half of a paged pair: returns the first page of pageSize rows and writes the
        /// overall match count into totalRows, which the DAL method must assign before it returns
        /// normally. Later pages come from GetAccionesWithFilterPage with the same filter and
        /// pageSize.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterFirst(global::BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAccionesWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Returns a page without any count; the total for this filter is available from
        /// GetAccionesWithFilterFirst. pageNumber goes to the DAL without validation.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterPage(global::BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAccionesWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single AdendaPredefinida by int id; UpdateAdendaPredefinida and InsertAdendaPredefinida
        /// use the same type.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.AdendaPredefinida GetAdendaPredefinida(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAdendaPredefinida(td, id);
            }
        }

        /// <summary>
        /// The key is a string, idAdquirente, not a numeric id, and it is forwarded without null or
        /// empty checks.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.AdquirenteTarjeta GetAdquirenteTarjetaPorIdAdquirente(string idAdquirente)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAdquirenteTarjetaPorIdAdquirente(td, idAdquirente);
            }
        }

        /// <summary>
        /// Despite the GetAll name the result is scoped by idEmpresa, which is the only argument
        /// after the descriptor.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.AdendaPredefinida> GetAllAdendaPredefinida(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllAdendaPredefinida(td, idEmpresa);
            }
        }

        /// <summary>
        /// No caller arguments: the descriptor is the DAL call's only parameter and the CaValida
        /// list is returned as produced.
        /// </summary>
        public List<CaValida> GetAllCaValida()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllCaValida(td);
            }
        }

        /// <summary>
        /// Parameterless list of CategoriaMail; GetCategoriaMail fetches one of them by its int
        /// key.
        /// </summary>
        public List<CategoriaMail> GetAllCategoriaMail()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllCategoriaMail(td);
            }
        }

        /// <summary>
        /// patron defaults to null, and the default is compiled into callers that omit it; the
        /// wrapper does not distinguish null from an empty pattern.
        /// </summary>
        public List<EmisorReceptorResumido> GetAllEmisorReceptorResumido(string patron = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllEmisorReceptorResumido(td, patron);
            }
        }

        /// <summary>
        /// Returns the DAL's Empresa list with no filter; GetAllOrByIdEmpresaResumida gives the
        /// summarized EmpresaResumido form.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Empresa> GetAllEmpresa()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllEmpresa(td);
            }
        }

        /// <summary>
        /// Rejection reasons are looked up by a long idVersionReporte, the same id type
        /// GetVersionReporte takes.
        /// </summary>
        public List<MotivoRechazoReporte> GetAllMotRechazoReporte(long idVersionReporte)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllMotRechazoReporte(td, idVersionReporte);
            }
        }

        /// <summary>
        /// Same shape as GetAllMotRechazoReporte but keyed by a long idSobreEmitido.
        /// </summary>
        public List<MotivoRechazoSobreEmitido> GetAllMotRechazoSobreEmitido(long idSobreEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllMotRechazoSobreEmitido(td, idSobreEmitido);
            }
        }

        /// <summary>
        /// idEmpresa is Nullable&lt;int&gt;; the name suggests null and a value select different
        /// result sets, but that branching happens only in the DAL, since this wrapper forwards the
        /// value unchanged.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.EmpresaResumido> GetAllOrByIdEmpresaResumida(Nullable<int> idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllOrByIdEmpresaResumida(td, idEmpresa);
            }
        }

        /// <summary>
        /// Filters by both idEmpresa and tipoNotificador; GetParametroNotificador adds a nombre to
        /// pick a single entry.
        /// </summary>
        public List<ParametroNotificador> GetAllParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllParametroNotificador(td, idEmpresa, tipoNotificador);
            }
        }

        /// <summary>
        /// cargarDatosAdicionales is optional here and false by default, while
        /// GetPeriodoHistorificacion requires the same flag explicitly.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.PeriodoHistorificacion> GetAllPeriodoHistorificacion(bool cargarDatosAdicionales = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllPeriodoHistorificacion(td, cargarDatosAdicionales);
            }
        }

        /// <summary>
        /// Parameterless list of ValorUi; GetValorUi fetches one by its int fecha key.
        /// </summary>
        public List<ValorUi> GetAllValoresUi()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllValoresUi(td);
            }
        }

        /// <summary>
        /// Attachments are looked up by the int idNotificacionMail that InsertNotificacionMail
        /// returns.
        /// </summary>
        public List<AdjuntoNotificacionMail> GetAttachmentsNotificacionMail(int idNotificacionMail)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAttachmentsNotificacionMail(td, idNotificacionMail);
            }
        }

        /// <summary>
        /// Takes a long id; InsertBitacoraCfeParaFirmar, which writes this type, returns nothing.
        /// </summary>
        public BitacoraCfeParaFirmar GetBitacoraCfeParaFirmar(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraCfeParaFirmar(td, id);
            }
        }

        /// <summary>
        /// cargarArchivoRecibido and cargarError are passed as the second and third flags; when the
        /// received file or error text is wanted separately, the two string getters below return
        /// them on their own.
        /// </summary>
        public BitacoraDeRecepcion GetBitacoraDeRecepcion(long id, bool cargarArchivoRecibido, bool cargarError)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraDeRecepcion(td, id, cargarArchivoRecibido, cargarError);
            }
        }

        /// <summary>
        /// Returns a string for one log entry by long id; the name says the content is compressed,
        /// and the wrapper neither decodes nor inspects it.
        /// </summary>
        public string GetBitacoraDeRecepcionArchivoRecibidoComprimido(long idBitacoraDeRecepcion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraDeRecepcionArchivoRecibidoComprimido(td, idBitacoraDeRecepcion);
            }
        }

        /// <summary>
        /// Returns the stored error as a string, or whatever the DAL yields when there is none; no
        /// null handling happens here.
        /// </summary>
        public string GetBitacoraDeRecepcionError(long idBitacoraDeRecepcion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraDeRecepcionError(td, idBitacoraDeRecepcion);
            }
        }

        /// <summary>
        /// First page and out totalRows for a BitacoraDeRecepcionFiltroFecha; pair with
        /// GetBitacoraDeRecepcionWithFilterByFechaPage for later pages.
        /// </summary>
        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaFirst(BitacoraDeRecepcionFiltroFecha filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraDeRecepcionWithFilterByFechaFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of the date-filtered reception log; no count is produced by this call.
        /// </summary>
        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaPage(BitacoraDeRecepcionFiltroFecha filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraDeRecepcionWithFilterByFechaPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Keyed by an int idMetaOrden, matching the int id GetMetaOrdenMercadoLibreById takes.
        /// </summary>
        public List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden(int idMetaOrden)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraMetaOrdenByIdMetaOrden(td, idMetaOrden);
            }
        }

        /// <summary>
        /// Log rows for one CfeAlmacenado, keyed by the long id GetCfeAlmacenado also uses.
        /// </summary>
        public List<BitacoraCfeAlmacenado> GetBitacoraParaCfeAlmacenado(long idCfeAlmacenado)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaCfeAlmacenado(td, idCfeAlmacenado);
            }
        }

        /// <summary>
        /// Log rows for a CfeEmitido; InsertBitacoraCfeEmitido returns the long id of a new row of
        /// this type.
        /// </summary>
        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitido(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaCfeEmitido(td, idCfeEmitido);
            }
        }

        /// <summary>
        /// Same signature and return type as GetBitacoraParaCfeEmitido but calls a separate DAL
        /// method, so the two are not interchangeable even though the compiler cannot tell them
        /// apart by type.
        /// </summary>
        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitidoVersionado(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaCfeEmitidoVersionado(td, idCfeEmitido);
            }
        }

        /// <summary>
        /// Log rows for a CfeRecibido by long id; InsertBitacoraCfeRecibido writes this type.
        /// </summary>
        public List<BitacoraCfeRecibido> GetBitacoraParaCfeRecibido(long idCfeRecibido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaCfeRecibido(td, idCfeRecibido);
            }
        }

        /// <summary>
        /// Log rows for one report, keyed by long idReporte, while ModificarSecuenciaReporte takes
        /// an int idReporte.
        /// </summary>
        public List<BitacoraReporteDiario> GetBitacoraParaReporteDiario(long idReporte)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaReporteDiario(td, idReporte);
            }
        }

        /// <summary>
        /// Log rows for a SobreEmitido; InsertBitacoraSobreEmitido returns the long id of new rows.
        /// </summary>
        public List<BitacoraSobreEmitido> GetBitacoraParaSobreEmitido(long idSobreEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaSobreEmitido(td, idSobreEmitido);
            }
        }

        /// <summary>
        /// Log rows for a SobreRecibido by long id, mirroring GetBitacoraParaSobreEmitido.
        /// </summary>
        public List<BitacoraSobreRecibido> GetBitacoraParaSobreRecibido(long idSobreRecibido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaSobreRecibido(td, idSobreRecibido);
            }
        }

        /// <summary>
        /// Single CaValida by int id; GetAllCaValida returns the whole set.
        /// </summary>
        public CaValida GetCaValida(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaValida(td, id);
            }
        }

        /// <summary>
        /// getXml is required, cargarPropiedadesExtendidas defaults to false; both go to the DAL in
        /// that order after id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Cae GetCae(int id, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCae(td, id, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Alternative lookup by the five values idEmpresa, tipoCfe, fechaEmision,
        /// numeroAutorizacion and getXml; unlike GetCae there is no cargarPropiedadesExtendidas
        /// option.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Cae GetCaeBySecondaryKey(int idEmpresa, CfeTypes tipoCfe, System.DateTime fechaEmision, long numeroAutorizacion, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaeBySecondaryKey(td, idEmpresa, tipoCfe, fechaEmision, numeroAutorizacion, getXml);
            }
        }

        /// <summary>
        /// Finds a Cae from a document's idEmpresa, tipoCfe, serie and numero, with getXml as the
        /// last argument.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Cae GetCaeParaTipoSerieNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaeParaTipoSerieNumero(td, idEmpresa, tipoCfe, serie, numero, getXml);
            }
        }

        /// <summary>
        /// Unpaged list of Cae for idEmpresa; the filtered, paged pair below is the alternative for
        /// large sets.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Cae> GetCaesDeEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaesDeEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// First page of Cae rows for the filter; totalRows carries the full count out of the DAL
        /// call.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterFirst(global::BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaesWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Subsequent page for the same CaesFilter; no count is returned.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterPage(global::BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCaesWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// The int parameter is named categoria, not id, and is forwarded unchanged.
        /// </summary>
        public CategoriaMail GetCategoriaMail(int categoria)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCategoriaMail(td, categoria);
            }
        }

        /// <summary>
        /// Returns the certificate for the emisor and serialNumber pair, the same keys
        /// CertificadoFirmaExists checks.
        /// </summary>
        public CertificadoFirma GetCertificadoFirma(string emisor, string serialNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCertificadoFirma(td, emisor, serialNumber);
            }
        }

        /// <summary>
        /// obtenerModelo is the only option and is passed unchanged after the long id.
        /// </summary>
        public CfeAlmacenado GetCfeAlmacenado(long id, bool obtenerModelo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeAlmacenado(td, id, obtenerModelo);
            }
        }

        /// <summary>
        /// Paged first call taking a CfeAlmacenadoFiltroPorUsuario; totalRows is set by the DAL.
        /// </summary>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterFirst(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeAlmacenadosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page for the same per-user filter.
        /// </summary>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterPage(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeAlmacenadosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Two optional flags, cargarPropiedadesExtendidas and esMobileApi, both default to false;
        /// together with getAdenda and getXml they reach the DAL in this exact order, so adding a
        /// parameter means keeping both argument lists aligned.
        /// </summary>
        public CfeEmitido GetCfeEmitido(long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false, bool esMobileApi = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitido(td, id, getAdenda, getXml, cargarPropiedadesExtendidas, esMobileApi);
            }
        }

        /// <summary>
        /// Reads one CfeEmitidoAvisoAnuladoAlReceptor by long id; the Insert and Update methods for
        /// this type return nothing.
        /// </summary>
        public CfeEmitidoAvisoAnuladoAlReceptor GetCfeEmitidoAvisoAnuladoAlReceptor(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoAvisoAnuladoAlReceptor(td, id);
            }
        }

        /// <summary>
        /// Looks up by idEmpresa plus a string uuid; the three loading flags have no defaults here,
        /// unlike GetCfeEmitido.
        /// </summary>
        public CfeEmitido GetCfeEmitidoByEmpresaAndUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoByEmpresaAndUuid(td, idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Seven arguments after the descriptor: the four-part key idEmpresa, tipoCfe, serie,
        /// numero, then getAdenda, getXml and cargarPropiedadesExtendidas.
        /// </summary>
        public CfeEmitido GetCfeEmitidoByEmpresaTipoSerieYNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(td, idEmpresa, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Receptor data for a CfeEmitido by long id; InsertCfeEmitidoReceptor stores it.
        /// </summary>
        public CfeEmitidoReceptor GetCfeEmitidoReceptor(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoReceptor(td, id);
            }
        }

        /// <summary>
        /// Same parameter and return type as GetCfeEmitidoReceptor but calls the separate versioned
        /// DAL method.
        /// </summary>
        public CfeEmitidoReceptor GetCfeEmitidoVersionadoReceptor(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoVersionadoReceptor(td, id);
            }
        }

        /// <summary>
        /// Returns the stored compressed-XML entity for a long id without decompressing anything
        /// here.
        /// </summary>
        public CfeEmitidoXmlComprimido GetCfeEmitidoXmlComprimido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoXmlComprimido(td, id);
            }
        }

        /// <summary>
        /// idCliente is a required long and moneda a plain string; the DAL receives them with
        /// fechaDesde between them.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosCobranza(long idCliente, DateTime fechaDesde, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosCobranza(td, idCliente, fechaDesde, moneda);
            }
        }

        /// <summary>
        /// Despite the Get prefix the result is an int count for idEmpresa and fechaReporte.
        /// </summary>
        public int GetCfeEmitidosEncoladosDgiParaReporte(int idEmpresa, DateTime fechaReporte)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosEncoladosDgiParaReporte(td, idEmpresa, fechaReporte);
            }
        }

        /// <summary>
        /// idCliente is long? here, unlike the required long of GetCfeEmitidosCobranza; a null is
        /// forwarded without interpretation.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPendientesDePago(long? idCliente, DateTime fecha, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPendientesDePago(td, idCliente, fecha, moneda);
            }
        }

        /// <summary>
        /// datosAdicionales defaults to true and configuracionDetalle to null; both follow the out
        /// totalRows argument in the DAL call, so the out parameter sits in the middle of the
        /// argument list.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(CfeEmitidoFilterPendientes filtro, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPendientesWithFilterFirst(td, filtro, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
        }

        /// <summary>
        /// The Page call takes none of the loading options the First call offers, so whatever
        /// defaults the DAL applies govern later pages.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(CfeEmitidoFilterPendientes filtro, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPendientesWithFilterPage(td, filtro, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// idEmpresa and idCaja are both nullable ints; passing both, one or neither is accepted
        /// here and the combination is resolved only by the DAL.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(td, idEmpresa, idCaja, fechaComprobante, getAdenda, getXml);
            }
        }

        /// <summary>
        /// Same nullable idEmpresa and idCaja pair as the denied-documents query, but returns an
        /// int count.
        /// </summary>
        public int GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(td, idEmpresa, idCaja, fechaComprobante);
            }
        }

        /// <summary>
        /// Sucursal variant of the denied-documents query; idSucursal is a required int here.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPorSucursalDenegadosPorDgi(int idSucursal, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPorSucursalDenegadosPorDgi(td, idSucursal, fechaComprobante, getAdenda, getXml);
            }
        }

        /// <summary>
        /// Mirrors GetCfeEmitido for received documents, minus the esMobileApi flag;
        /// cargarPropiedadesExtendidas defaults to false.
        /// </summary>
        public CfeRecibido GetCfeRecibido(long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibido(td, id, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Takes both a long id and a string uuid; the DAL decides how the two must agree.
        /// </summary>
        public CfeRecibido GetCfeRecibidoByIdAndUuid(long id, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoByIdAndUuid(td, id, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Pages the CfeRecibido rows of one SobreRecibido; totalRows comes back through the out
        /// argument.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoFirst(long idSobreRecibido, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoByIdSobreRecibidoFirst(td, idSobreRecibido, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page for the same idSobreRecibido and pageSize.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoPage(long idSobreRecibido, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoByIdSobreRecibidoPage(td, idSobreRecibido, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// rutEmisor sits between idEmpresa and tipoCfe in the key, so received documents are
        /// identified per issuer as well as by type, serie and numero.
        /// </summary>
        public CfeRecibido GetCfeRecibidoByTipoSerieNumero(int idEmpresa, string rutEmisor, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoByTipoSerieNumero(td, idEmpresa, rutEmisor, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Lookup by idEmpresa and uuid for received documents; the three flags are required.
        /// </summary>
        public CfeRecibido GetCfeRecibidoByUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoByUuid(td, idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Five optional loading flags follow totalRows: datosAdicionales defaults to true, the
        /// four detail and payment-method flags to false. All are passed positionally, so their
        /// order here must match the DAL method.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoFirst(CfeRecibidoFilterByEstado filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByEstadoFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// The third parameter is named pageEstado yet sits where sibling Page methods put
        /// pageNumber; it is forwarded in that position.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoPage(CfeRecibidoFilterByEstado filter, int pageSize, int pageEstado)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByEstadoPage(td, filter, pageSize, pageEstado);
            }
        }

        /// <summary>
        /// Same flag set and defaults as the Estado variant, for a CfeRecibidoFilterByFechaAlta.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaFirst(CfeRecibidoFilterByFechaAlta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaAltaFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// Later page for the FechaAlta filter, with no loading flags.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaPage(CfeRecibidoFilterByFechaAlta filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaAltaPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page by document date, with the same five optional loading flags.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobanteFirst(CfeRecibidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaComprobanteFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// Later page by document date.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobantePage(CfeRecibidoFilterByFechaComprobante filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaComprobantePage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page filtered by the FechaEnvioErp filter type, again with the five optional
        /// flags.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpFirst(CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaEnvioErpFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// Later page for the FechaEnvioErp filter.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpPage(CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByFechaEnvioErpPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page by number, with the same flag list and defaults as the other
        /// received-document First calls.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberFirst(CfeRecibidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByNumberFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// Later page for the number filter.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberPage(CfeRecibidoFilterByNumber filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByNumberPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Uses CfeRecibidoFilterByDeuda although the method name says Pendientes; the name and the
        /// filter type differ, the code forwards the filter as is.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesFirst(global::BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByPendientesFirst(td, filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
        }

        /// <summary>
        /// Later page for the same CfeRecibidoFilterByDeuda filter.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesPage(global::BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoWithFilterByPendientesPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Returns the compressed-XML entity of a received document by long id, with no processing
        /// here.
        /// </summary>
        public CfeRecibidoXmlComprimido GetCfeRecibidoXmlComprimido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidoXmlComprimido(td, id);
            }
        }

        /// <summary>
        /// Keyed by a required long idProveedor, in contrast to the nullable idProveedor of
        /// GetCfeRecibidosPendientesDePago.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidosCobranza(long idProveedor, DateTime fechaDesde, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidosCobranza(td, idProveedor, fechaDesde, moneda);
            }
        }

        /// <summary>
        /// idProveedor is nullable and forwarded as given; fecha and moneda follow.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeRecibidosPendientesDePago(td, idProveedor, fecha, moneda);
            }
        }

        /// <summary>
        /// Only getXml is offered as a loading option for CfneRecibido by id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibido(long id, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibido(td, id, getXml);
            }
        }

        /// <summary>
        /// Argument order is serie, numero, docEmisor, idEmpresa, unlike the idEmpresa-first
        /// lookups above, and numero is a string here rather than an int.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibidoByEmpresaSerieYNumero(string serie, string numero, string docEmisor, int idEmpresa, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidoByEmpresaSerieYNumero(td, serie, numero, docEmisor, idEmpresa, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Paged first call for CfneRecibido by document date; the parameter is named filtro rather
        /// than filter.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobanteFirst(global::BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidoWithFilterByFechaComprobanteFirst(td, filtro, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page for the same CfneRecibido date filter.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobantePage(global::BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidoWithFilterByFechaComprobantePage(td, filtro, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of CfneRecibido by number, with totalRows out.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberFirst(global::BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidoWithFilterByNumberFirst(td, filtro, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of CfneRecibido by number.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberPage(global::BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidoWithFilterByNumberPage(td, filtro, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Same shape as the CfeRecibido pending-payment query, with nullable idProveedor, for
        /// CfneRecibido.
        /// </summary>
        public List<CfneRecibido> GetCfneRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfneRecibidosPendientesDePago(td, idProveedor, fecha, moneda);
            }
        }

        /// <summary>
        /// Resolves the Cliente from a long idCfe; no separate check that the document exists
        /// happens here.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Cliente GetClienteFromCfeEmitido(long idCfe)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetClienteFromCfeEmitido(td, idCfe);
            }
        }

        /// <summary>
        /// First page of clients with out totalRows; it takes no cargarMonedas flag.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterFirst(global::BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetClientesWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Unlike the First call, the Page call has cargarMonedas, defaulting to true, so the first
        /// and later pages can be loaded with different options.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterPage(global::BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, int pageNumber, bool cargarMonedas = true)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetClientesWithFilterPage(td, filter, pageSize, pageNumber, cargarMonedas);
            }
        }

        /// <summary>
        /// Comments for a CfeEmitido by long id; InsertComentarioCfeEmitido returns the long id of
        /// a new comment.
        /// </summary>
        public List<ComentarioCfeEmitido> GetComentariosCfeEmitido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetComentariosCfeEmitido(td, id);
            }
        }

        /// <summary>
        /// Comments for a received document, mirroring GetComentariosCfeEmitido.
        /// </summary>
        public List<ComentarioCfeRecibido> GetComentariosCfeRecibido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetComentariosCfeRecibido(td, id);
            }
        }

        /// <summary>
        /// Comments by a long id on the deudor side; InsertComentarioDeudor adds to this list.
        /// </summary>
        public List<ComentarioDeudor> GetComentariosDeudor(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetComentariosDeudor(td, id);
            }
        }

        /// <summary>
        /// Single ConciliacionCfe by required int id.
        /// </summary>
        public ConciliacionCfe GetConciliacionCfe(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConciliacionCfe(td, id);
            }
        }

        /// <summary>
        /// id is int? here; whether null selects any pending reconciliation is for the DAL, as the
        /// wrapper forwards it unchanged.
        /// </summary>
        public ConciliacionCfe GetConciliacionCfeAGenerar(int? id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConciliacionCfeAGenerar(td, id);
            }
        }

        /// <summary>
        /// Single ConfiguracionValidadorCabVsDet by int id.
        /// </summary>
        public ConfiguracionValidadorCabVsDet GetConfiguracionValidadorCabVsDet(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorCabVsDet(td, id);
            }
        }

        /// <summary>
        /// All ConfiguracionValidadorCabVsDet entries for idEmpresa.
        /// </summary>
        public List<ConfiguracionValidadorCabVsDet> GetConfiguracionValidadorCabVsDetParaEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorCabVsDetParaEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// Single ConfiguracionValidadorImpuestos by int id.
        /// </summary>
        public ConfiguracionValidadorImpuestos GetConfiguracionValidadorImpuestos(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorImpuestos(td, id);
            }
        }

        /// <summary>
        /// All ConfiguracionValidadorImpuestos entries for idEmpresa.
        /// </summary>
        public List<ConfiguracionValidadorImpuestos> GetConfiguracionValidadorImpuestosParaEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorImpuestosParaEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// Single ConfiguracionValidadorTotales by int id.
        /// </summary>
        public ConfiguracionValidadorTotales GetConfiguracionValidadorTotales(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorTotales(td, id);
            }
        }

        /// <summary>
        /// All ConfiguracionValidadorTotales entries for idEmpresa.
        /// </summary>
        public List<ConfiguracionValidadorTotales> GetConfiguracionValidadorTotalesParaEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConfiguracionValidadorTotalesParaEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// Single Consejo by idConsejo.
        /// </summary>
        public Consejo GetConsejo(int idConsejo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetConsejo(td, idConsejo);
            }
        }

        /// <summary>
        /// int count for idEmpresa, read through its own DAL method rather than derived from a
        /// list.
        /// </summary>
        public int GetCountSobreEmitidoNoSePudoEnviar(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCountSobreEmitidoNoSePudoEnviar(td, idEmpresa);
            }
        }

        /// <summary>
        /// Companion count to GetCountSobreEmitidoNoSePudoEnviar, also for one idEmpresa.
        /// </summary>
        public int GetCountSobreEmitidoPendienteEnvio(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCountSobreEmitidoPendienteEnvio(td, idEmpresa);
            }
        }

        /// <summary>
        /// Single Distribuidor by the int id InsertDistribuidor returns.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Distribuidor GetDistribuidor(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetDistribuidor(td, id);
            }
        }

        /// <summary>
        /// Unfiltered list of Distribuidor; the filtered pair below pages instead.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidores()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetDistribuidores(td);
            }
        }

        /// <summary>
        /// First page of distributors with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterFirst(global::BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetDistribuidoresWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of distributors.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterPage(global::BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetDistribuidoresWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Lookup by int id; GetEmisorReceptorByRut uses a string key instead.
        /// </summary>
        public EmisorReceptor GetEmisorReceptor(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmisorReceptor(td, id);
            }
        }

        /// <summary>
        /// rut is a string passed without normalization, so formatting differences are the DAL's
        /// concern.
        /// </summary>
        public EmisorReceptor GetEmisorReceptorByRut(string rut)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmisorReceptorByRut(td, rut);
            }
        }

        /// <summary>
        /// Takes several ruts in one string; how they are separated is decided by the DAL, and the
        /// wrapper does not split or validate them.
        /// </summary>
        public List<EmisorReceptor> GetEmisorReceptorByRuts(string ruts)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmisorReceptorByRuts(td, ruts);
            }
        }

        /// <summary>
        /// First page of EmisorReceptor with out totalRows.
        /// </summary>
        public List<EmisorReceptor> GetEmisorReceptorWithFilterFirst(EmisorReceptorFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmisorReceptorWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of EmisorReceptor.
        /// </summary>
        public List<EmisorReceptor> GetEmisorReceptorWithFilterPage(EmisorReceptorFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmisorReceptorWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Date range plus a distribuidor flag; no ordering check on fechaDesde and fechaHasta is
        /// done here.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasByFechaAlta(System.DateTime fechaDesde, System.DateTime fechaHasta, bool distribuidor)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmpresasByFechaAlta(td, fechaDesde, fechaHasta, distribuidor);
            }
        }

        /// <summary>
        /// Single EtiquetaCfeEmitido by int id.
        /// </summary>
        public EtiquetaCfeEmitido GetEtiquetaCfeEmitido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetaCfeEmitido(td, id);
            }
        }

        /// <summary>
        /// Single EtiquetaCfeRecibido by int id.
        /// </summary>
        public EtiquetaCfeRecibido GetEtiquetaCfeRecibido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetaCfeRecibido(td, id);
            }
        }

        /// <summary>
        /// Unpaged list of emitted-document tags for idEmpresa.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidoEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeEmitidoEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// First page of emitted-document tags with out totalRows.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterFirst(EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeEmitidosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of emitted-document tags.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterPage(EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeEmitidosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Unpaged list of received-document tags for idEmpresa.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidoEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeRecibidoEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// First page of received-document tags with out totalRows.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterFirst(EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeRecibidosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of received-document tags.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterPage(EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEtiquetasCfeRecibidosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single FacturacionRecurrentePlanificada by the int id its Insert returns.
        /// </summary>
        public FacturacionRecurrentePlanificada GetFacturacionRecurrentePlanificada(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFacturacionRecurrentePlanificada(td, id);
            }
        }

        /// <summary>
        /// habilitada is bool?, so callers can ask for enabled, disabled or, with null, an
        /// unfiltered set, depending on how the DAL treats null.
        /// </summary>
        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaByIdEmpresa(int idEmpresa, bool? habilitada)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFacturacionRecurrentePlanificadaByIdEmpresa(td, idEmpresa, habilitada);
            }
        }

        /// <summary>
        /// First page with out totalRows for a FacturacionRecurrentePlanificadaFilter.
        /// </summary>
        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterFirst(FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFacturacionRecurrentePlanificadaWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Single FamiliaProductos by int id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.FamiliaProductos GetFamiliaProductos(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFamiliaProductos(td, id);
            }
        }

        /// <summary>
        /// All FamiliaProductos for idEmpresa, unpaged.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosPorEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFamiliaProductosPorEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// First page of families with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterFirst(global::BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFamiliaProductosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of families.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterPage(global::BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFamiliaProductosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Returns a single NotificacionMail, not a list, for idEmpresa; which row counts as first
        /// is decided by the DAL.
        /// </summary>
        public NotificacionMail GetFirstNotificacionMailToSend(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFirstNotificacionMailToSend(td, idEmpresa);
            }
        }

        /// <summary>
        /// Argument order is category, subCategory, idEmpresa; GetLastNotificacionMailForCategory
        /// uses the same order.
        /// </summary>
        public NotificacionMail GetFirstNotificacionMailToSendForCategory(int category, string subCategory, int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFirstNotificacionMailToSendForCategory(td, category, subCategory, idEmpresa);
            }
        }

        /// <summary>
        /// No arguments besides the descriptor; returns one Notificacion.
        /// </summary>
        public Notificacion GetFirstNotificacionToSend()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFirstNotificacionToSend(td);
            }
        }

        /// <summary>
        /// Narrows GetFirstNotificacionToSend by a TipoNotificacion.
        /// </summary>
        public Notificacion GetFirstNotificacionToSendForType(TipoNotificacion tipoNotificacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFirstNotificacionToSendForType(td, tipoNotificacion);
            }
        }

        /// <summary>
        /// Parameterless single-mail read; unlike GetFirstNotificacionMailToSend it takes no
        /// idEmpresa.
        /// </summary>
        public NotificacionMail GetFirstSystemNotificacionMailToSend()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFirstSystemNotificacionMailToSend(td);
            }
        }

        public GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(int IdEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetGestionDeDeudaExportacionPlanificada(td, IdEmpresa);
            }
        }

        /// <summary>
        /// Single GrupoFacturacionRecurrente by int id.
        /// </summary>
        public GrupoFacturacionRecurrente GetGrupoFacturacionRecurrente(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetGrupoFacturacionRecurrente(td, id);
            }
        }

        /// <summary>
        /// All recurrent-billing groups for idEmpresa.
        /// </summary>
        public List<GrupoFacturacionRecurrente> GetGruposFacturacionRecurrenteByIdEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetGruposFacturacionRecurrenteByIdEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// Returns one IndicadorPorActualizar for the same idEmpresa and tipo pair that
        /// ActualizarDatosIndicadores writes.
        /// </summary>
        public IndicadorPorActualizar GetIndicadoresPorActualizar(int idEmpresa, EntidadIndicador tipo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetIndicadoresPorActualizar(td, idEmpresa, tipo);
            }
        }

        /// <summary>
        /// Mirror of GetFirstNotificacionMailToSendForCategory with the same argument order; which
        /// row is last is decided by the DAL.
        /// </summary>
        public NotificacionMail GetLastNotificacionMailForCategory(int category, string subCategory, int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetLastNotificacionMailForCategory(td, category, subCategory, idEmpresa);
            }
        }

        /// <summary>
        /// Takes a long id while InsertLeyendaObligatoria returns an int; an int id converts
        /// implicitly when passed here.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria GetLeyendaObligatoria(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetLeyendaObligatoria(td, id);
            }
        }

        /// <summary>
        /// First page of LeyendaObligatoria with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterFirst(global::BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetLeyendaObligatoriaWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of LeyendaObligatoria.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterPage(global::BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetLeyendaObligatoriaWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// tipoCampoLeyendaObligatoria is Nullable&lt;int&gt; and reaches the DAL unchanged, null
        /// included.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendasObligatorias(int idEmpresa, Nullable<int> tipoCampoLeyendaObligatoria)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetLeyendasObligatorias(td, idEmpresa, tipoCampoLeyendaObligatoria);
            }
        }

        /// <summary>
        /// cargarItems is required; when false the list's items may be left unloaded, depending on
        /// the DAL.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.ListaPrecios GetListaPrecios(int id, bool cargarItems)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPrecios(td, id, cargarItems);
            }
        }

        /// <summary>
        /// Single ListaPreciosItem by int id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.ListaPreciosItem GetListaPreciosItem(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPreciosItem(td, id);
            }
        }

        /// <summary>
        /// First page of price-list items with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterFirst(global::BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPreciosItemWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of price-list items.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterPage(global::BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPreciosItemWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of price lists with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterFirst(global::BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPreciosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of price lists.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterPage(global::BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetListaPreciosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Mapping rows for idEmpresa; InsertOrUpdateReportVersionXml receives applied mappings as
        /// a string.
        /// </summary>
        public List<MapeoCodigoCasaDgi> GetMapeoCodigoCasaDgiByIdEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMapeoCodigoCasaDgiByIdEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// Returns MedioPagoRecibo entries for idEmpresa; InsertMedioPago adds to the same type.
        /// </summary>
        public List<MedioPagoRecibo> GetMediosPago(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMediosPago(td, idEmpresa);
            }
        }

        /// <summary>
        /// The int parameter is named idOrden; getXml is the only loading option.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreById(int idOrden, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMetaOrdenMercadoLibreById(td, idOrden, getXml);
            }
        }

        /// <summary>
        /// Looks up by numeroOrden as a string rather than by int id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreByNumeroOrden(string numeroOrden, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMetaOrdenMercadoLibreByNumeroOrden(td, numeroOrden, getXml);
            }
        }

        /// <summary>
        /// Takes an EstadoMetaOrdenMercadoLibre and a nullable id, both forwarded unchanged; the
        /// result is a single order or whatever the DAL returns when none matches.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir(global::BelreVex.Cfe.Common.Entities.MercadoLibre.EstadoMetaOrdenMercadoLibre estado, int? id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMetaOrdenMercadoLibreValidadaParaEmitir(td, estado, id);
            }
        }

        /// <summary>
        /// First page of MetaOrdenMercadoLibre with out totalRows.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterFirst(global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMetaOrdenMercadoLibreWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of MetaOrdenMercadoLibre.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterPage(global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMetaOrdenMercadoLibreWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single MovimientoCuentaProveedor by int id.
        /// </summary>
        public MovimientoCuentaProveedor GetMovimientoCuentaProveedor(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetMovimientoCuentaProveedor(td, id);
            }
        }

        /// <summary>
        /// Each tuple pairs a CfeEmitido with a nullable decimal, so consumers must allow the
        /// second item to be null.
        /// </summary>
        public List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(long idCliente, DateTime fechaDesde, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotasCreditoPendientesDeCancelacion(td, idCliente, fechaDesde, moneda);
            }
        }

        /// <summary>
        /// Returns Tuple&lt;CfeBase, decimal?&gt; rather than a concrete document type; the long
        /// parameter is named idCliente although the method is the Proveedor variant.
        /// </summary>
        public List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacionProveedor(long idCliente, DateTime fechaDesde, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotasCreditoPendientesDeCancelacionProveedor(td, idCliente, fechaDesde, moneda);
            }
        }

        /// <summary>
        /// Single NotificacionMail by the int id InsertNotificacionMail returns.
        /// </summary>
        public NotificacionMail GetNotificacionMail(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMail(td, id);
            }
        }

        /// <summary>
        /// First page of mails by FechaAlta with out totalRows.
        /// </summary>
        public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaFirst(NotificacionMailFilterByFechaAlta filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByFechaAltaFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of mails by FechaAlta.
        /// </summary>
        public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaPage(NotificacionMailFilterByFechaAlta filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByFechaAltaPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of Notificacion by date with out totalRows.
        /// </summary>
        public List<Notificacion> GetNotificacionesWithFilterByDateFirst(NotificacionFilterByDate filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionesWithFilterByDateFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of Notificacion by date.
        /// </summary>
        public List<Notificacion> GetNotificacionesWithFilterByDatePage(NotificacionFilterByDate filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionesWithFilterByDatePage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single PagoACuentaCliente by long id; InsertPagoACuentaCliente returns nothing.
        /// </summary>
        public PagoACuentaCliente GetPagoACuentaCliente(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPagoACuentaCliente(td, id);
            }
        }

        /// <summary>
        /// Three-part key idEmpresa, tipoNotificador, nombre, with nombre forwarded as is.
        /// </summary>
        public ParametroNotificador GetParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetParametroNotificador(td, idEmpresa, tipoNotificador, nombre);
            }
        }

        /// <summary>
        /// Company-level parameter by idEmpresa and nombre.
        /// </summary>
        public ParametroNvDeEmpresa GetParametroNvDeEmpresa(int idEmpresa, string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetParametroNvDeEmpresa(td, idEmpresa, nombre);
            }
        }

        /// <summary>
        /// System-level parameter keyed by nombre alone.
        /// </summary>
        public ParametroNvDeSistema GetParametroNvDeSistema(string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetParametroNvDeSistema(td, nombre);
            }
        }

        /// <summary>
        /// User-level parameter keyed by login and nombre.
        /// </summary>
        public ParametroNvDeUsuario GetParametroNvDeUsuario(string login, string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetParametroNvDeUsuario(td, login, nombre);
            }
        }

        /// <summary>
        /// Single Parametros by int id.
        /// </summary>
        public Parametros GetParametros(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetParametros(td, id);
            }
        }

        /// <summary>
        /// cargarDatosAdicionales is required here, unlike the optional flag on
        /// GetAllPeriodoHistorificacion.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.PeriodoHistorificacion GetPeriodoHistorificacion(int id, bool cargarDatosAdicionales)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPeriodoHistorificacion(td, id, cargarDatosAdicionales);
            }
        }

        /// <summary>
        /// First page of PeriodoContableExportable with out totalRows.
        /// </summary>
        public List<PeriodoContableExportable> GetPeriodosWithFilterFirst(PeriodoContableExportableFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPeriodosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of PeriodoContableExportable.
        /// </summary>
        public List<PeriodoContableExportable> GetPeriodosWithFilterPage(PeriodoContableExportableFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPeriodosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single PlantillaCorreo by int id.
        /// </summary>
        public PlantillaCorreo GetPlantillaCorreo(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPlantillaCorreo(td, id);
            }
        }

        /// <summary>
        /// First page of mail templates with out totalRows.
        /// </summary>
        public List<PlantillaCorreo> GetPlantillasCorreoWithFilterFirst(PlantillaCorreoFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPlantillasCorreoWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of mail templates.
        /// </summary>
        public List<PlantillaCorreo> GetPlantillasCorreoWithFilterPage(PlantillaCorreoFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPlantillasCorreoWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// idSucursal and idCaja are nullable, and idRangoCae comes last; all five go to the DAL in
        /// this order.
        /// </summary>
        public RangoCae GetPrevRangoCae(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, int idRangoCae)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrevRangoCae(td, tipoCfe, idEmpresa, idSucursal, idCaja, idRangoCae);
            }
        }

        /// <summary>
        /// id is long?; the name suggests it marks where to start looking, but only the DAL gives
        /// it meaning.
        /// </summary>
        public CfeRecibido GetPrimerCfeRecibidoEncolado(long? id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrimerCfeRecibidoEncolado(td, id, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Nullable id plus a modoDeEnvio string, forwarded unchanged.
        /// </summary>
        public Reporte GetPrimerReporteEncoladoDgi(long? id, string modoDeEnvio)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrimerReporteEncoladoDgi(td, id, modoDeEnvio);
            }
        }

        /// <summary>
        /// queuedSince sits between modoDeEnvio and idEmpresa; the Emisor variant below omits it.
        /// </summary>
        public SobreEmitido GetPrimerSobreEmitidoEncoladoDgi(long? id, string modoDeEnvio, DateTime queuedSince, int idEmpresa, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrimerSobreEmitidoEncoladoDgi(td, id, modoDeEnvio, queuedSince, idEmpresa, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Same as the Dgi variant without queuedSince.
        /// </summary>
        public SobreEmitido GetPrimerSobreEmitidoEncoladoEmisor(long? id, string modoDeEnvio, int idEmpresa, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrimerSobreEmitidoEncoladoEmisor(td, id, modoDeEnvio, idEmpresa, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// The nullable id is named idAPartirDe and the mode string modoDeRecepcion; both go
        /// through unchanged.
        /// </summary>
        public SobreRecibido GetPrimerSobreRecibidoEncoladoEmisor(long? idAPartirDe, string modoDeRecepcion, int idEmpresa, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPrimerSobreRecibidoEncoladoEmisor(td, idAPartirDe, modoDeRecepcion, idEmpresa, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// cargarPrecios and cargarRetenciones are plain bools defaulting to false, whereas
        /// BuscarProductoPorCodigoNombre types cargarRetenciones as bool?.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.Producto GetProducto(long id, bool cargarPrecios = false, bool cargarRetenciones = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetProducto(td, id, cargarPrecios, cargarRetenciones);
            }
        }

        /// <summary>
        /// Lookup by the string codigoEmisor.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.ProductoTarjeta GetProductoTarjetaPorCodigoEmisor(string codigoEmisor)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetProductoTarjetaPorCodigoEmisor(td, codigoEmisor);
            }
        }

        /// <summary>
        /// First page of products with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterFirst(global::BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetProductosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of products.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterPage(global::BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetProductosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Although the name orders them NumeroYSerie, the arguments run serie then numero;
        /// idSucursal and idCaja are nullable.
        /// </summary>
        public RangoCae GetRangoCaeParaNumeroYSerie(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, string serie, int numero)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangoCaeParaNumeroYSerie(td, tipoCfe, idEmpresa, idSucursal, idCaja, serie, numero);
            }
        }

        /// <summary>
        /// First page of RangoCae with out totalRows.
        /// </summary>
        public List<RangoCae> GetRangosCaeWithFilterFirst(RangosCaeFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCaeWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of RangoCae.
        /// </summary>
        public List<RangoCae> GetRangosCaeWithFilterPage(RangosCaeFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCaeWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of RangoCfeAnulado with out totalRows.
        /// </summary>
        public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterFirst(RangoCfeAnuladoFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCfeAnuladosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of RangoCfeAnulado.
        /// </summary>
        public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterPage(RangoCfeAnuladoFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCfeAnuladosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of RangoCfePendienteAnulacion with out totalRows.
        /// </summary>
        public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterFirst(RangoCfePendienteAnulacionFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCfePendientesAnulacionWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of RangoCfePendienteAnulacion.
        /// </summary>
        public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterPage(RangoCfePendienteAnulacionFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRangosCfePendientesAnulacionWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single Recibo by the int id InsertRecibo returns.
        /// </summary>
        public Recibo GetRecibo(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibo(td, id);
            }
        }

        /// <summary>
        /// Single ReciboProveedor by int id.
        /// </summary>
        public ReciboProveedor GetReciboProveedor(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReciboProveedor(td, id);
            }
        }

        /// <summary>
        /// First page of supplier receipts by date with out totalRows.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaFirst(ReciboProveedorFilterByFecha filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosProveedorWithFilterByFechaFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of supplier receipts by date.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaPage(ReciboProveedorFilterByFecha filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosProveedorWithFilterByFechaPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of supplier receipts by number; the filter type is
        /// ReciboProveedorFilterByNumero.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberFirst(ReciboProveedorFilterByNumero filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosProveedorWithFilterByNumberFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of supplier receipts by number.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberPage(ReciboProveedorFilterByNumero filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosProveedorWithFilterByNumberPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of receipts by date with out totalRows.
        /// </summary>
        public List<Recibo> GetRecibosWithFilterByFechaFirst(ReciboFilterByFecha filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosWithFilterByFechaFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of receipts by date.
        /// </summary>
        public List<Recibo> GetRecibosWithFilterByFechaPage(ReciboFilterByFecha filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosWithFilterByFechaPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of receipts by ReciboFilterByNumero.
        /// </summary>
        public List<Recibo> GetRecibosWithFilterByNumberFirst(ReciboFilterByNumero filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosWithFilterByNumberFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of receipts by number.
        /// </summary>
        public List<Recibo> GetRecibosWithFilterByNumberPage(ReciboFilterByNumero filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetRecibosWithFilterByNumberPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Pairs a long idComprobante with a TipoReferencia; both are forwarded unchanged.
        /// </summary>
        public List<ReferenciaCfe> GetReferencias(long idComprobante, TipoReferencia tipoReferencia)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReferencias(td, idComprobante, tipoReferencia);
            }
        }

        /// <summary>
        /// Single Reporte by long id with a required cargarPropiedadesExtendidas flag.
        /// </summary>
        public Reporte GetReporte(long id, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReporte(td, id, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// id is long?; the DAL decides what a null id selects.
        /// </summary>
        public Reporte GetReporteAGenerar(long? id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReporteAGenerar(td, id);
            }
        }

        /// <summary>
        /// Lookup by idEmpresa and fechaReporte, the same pair SetupReporteIfNotExists uses along
        /// with modoDeEnvio.
        /// </summary>
        public Reporte GetReporteByEmpresaFecha(int idEmpresa, DateTime fechaReporte)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReporteByEmpresaFecha(td, idEmpresa, fechaReporte);
            }
        }

        /// <summary>
        /// First page of Reporte by date with out totalRows.
        /// </summary>
        public List<Reporte> GetReporteWithFilterByDateFirst(ReporteFilterByDate filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReporteWithFilterByDateFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of Reporte by date.
        /// </summary>
        public List<Reporte> GetReporteWithFilterByDatePage(ReporteFilterByDate filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReporteWithFilterByDatePage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Single ResguardoEmitido by the int id InsertResguardoEmitido returns.
        /// </summary>
        public ResguardoEmitido GetResguardoEmitido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetResguardoEmitido(td, id);
            }
        }

        /// <summary>
        /// Single ResguardoRecibido by int id.
        /// </summary>
        public ResguardoRecibido GetResguardoRecibido(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetResguardoRecibido(td, id);
            }
        }

        /// <summary>
        /// getXml and cargarPropiedadesExtendidas are both required for SobreEmitido.
        /// </summary>
        public SobreEmitido GetSobreEmitido(long id, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitido(td, id, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// First page of SobreEmitido by date with out totalRows.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByDateFirst(SobreEmitidoFilterByDate filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByDateFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreEmitido by date.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByDatePage(SobreEmitidoFilterByDate filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByDatePage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of SobreEmitido filtered by encolado state.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoFirst(SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByEncoladoFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreEmitido by encolado.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoPage(SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByEncoladoPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of SobreEmitido by estado.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoFirst(SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByEstadoFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreEmitido by estado.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoPage(SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByEstadoPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of SobreEmitido by receptor rut.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorFirst(SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByRutReceptorFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreEmitido by receptor rut.
        /// </summary>
        public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorPage(SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoWithFilterByRutReceptorPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Returns the stored compressed-XML entity of a SobreEmitido without decompressing it
        /// here.
        /// </summary>
        public SobreEmitidoXmlComprimido GetSobreEmitidoXmlComprimido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreEmitidoXmlComprimido(td, id);
            }
        }

        /// <summary>
        /// Received-envelope counterpart of GetSobreEmitido with the same two required flags.
        /// </summary>
        public SobreRecibido GetSobreRecibido(long id, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibido(td, id, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// Six arguments after the descriptor: rutReceptor, rucEmisor, the long idEmisor, fecha,
        /// then the two flags, in that order.
        /// </summary>
        public SobreRecibido GetSobreRecibidoByRucAndIdEmisor(string rutReceptor, string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoByRucAndIdEmisor(td, rutReceptor, rucEmisor, idEmisor, fecha, getXml, cargarPropiedadesExtendidas);
            }
        }

        /// <summary>
        /// First page of SobreRecibido by date with out totalRows.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByDateFirst(SobreRecibidoFilterByDate filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByDateFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreRecibido by date.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByDatePage(SobreRecibidoFilterByDate filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByDatePage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of SobreRecibido by estado.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoFirst(SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByEstadoFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreRecibido by estado.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoPage(SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByEstadoPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// First page of SobreRecibido by issuer rut.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorFirst(SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByRutEmisorFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of SobreRecibido by issuer rut.
        /// </summary>
        public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorPage(SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoWithFilterByRutEmisorPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Returns the compressed-XML entity of a SobreRecibido as stored.
        /// </summary>
        public SobreRecibidoXmlComprimido GetSobreRecibidoXmlComprimido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSobreRecibidoXmlComprimido(td, id);
            }
        }

        /// <summary>
        /// Single StockProductoSucursal by int id.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.StockProductoSucursal GetStockProductoSucursal(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetStockProductoSucursal(td, id);
            }
        }

        /// <summary>
        /// Unpaged variant for the same StockProductoSucursalFilter the paged pair uses; the whole
        /// match set comes back in one list.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilter(global::BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetStockProductoSucursalWithFilter(td, filter);
            }
        }

        /// <summary>
        /// First page of stock rows with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterFirst(global::BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetStockProductoSucursalWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of stock rows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterPage(global::BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetStockProductoSucursalWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// idEmpresa is nullable and login defaults to null; results are the summarized
        /// SucursalResumido form rather than full Sucursal entities.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.SucursalResumido> GetSucursalesByEmpresa(Nullable<int> idEmpresa, string login = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSucursalesByEmpresa(td, idEmpresa, login);
            }
        }

        /// <summary>
        /// First page of full Sucursal entities with out totalRows.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterFirst(global::BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSucursalesWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of full Sucursal entities.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterPage(global::BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetSucursalesWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Keyed by idEmpresa, a tipoMoneda string and fecha; InsertUpdateTipoCambio writes the
        /// same type.
        /// </summary>
        public TipoCambio GetTipoCambio(int idEmpresa, string tipoMoneda, DateTime fecha)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetTipoCambio(td, idEmpresa, tipoMoneda, fecha);
            }
        }

        /// <summary>
        /// POS transactions for a CfeEmitido by long id; InsertTransaccionPos adds them one at a
        /// time.
        /// </summary>
        public List<global::BelreVex.Cfe.Common.Entities.TransaccionPos> GetTransaccionesPos(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetTransaccionesPos(td, idCfeEmitido);
            }
        }

        /// <summary>
        /// Returns a single CfeEmitido for idEmpresa; what counts as last is defined in the DAL.
        /// </summary>
        public CfeEmitido GetUltimoComprobanteEmitido(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUltimoComprobanteEmitido(td, idEmpresa);
            }
        }

        /// <summary>
        /// Like GetUltimoComprobanteEmitido but calls the DAL's signed-document variant.
        /// </summary>
        public CfeEmitido GetUltimoComprobanteFirmado(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUltimoComprobanteFirmado(td, idEmpresa);
            }
        }

        /// <summary>
        /// Returns a CfeEmitido, not a ResguardoEmitido, for idEmpresa.
        /// </summary>
        public CfeEmitido GetUltimoResguardoEmitido(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUltimoResguardoEmitido(td, idEmpresa);
            }
        }

        /// <summary>
        /// Single UnidadMedida by the int id InsertUnidadMedida returns.
        /// </summary>
        public global::BelreVex.Cfe.Common.Entities.UnidadMedida GetUnidadMedida(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUnidadMedida(td, id);
            }
        }

        /// <summary>
        /// idEmpresa is optional and null by default; the null is passed to the DAL, which decides
        /// what set it yields.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.UnidadMedida> GetUnidadMedidaPorEmpresa(int? idEmpresa = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUnidadMedidaPorEmpresa(td, idEmpresa);
            }
        }

        /// <summary>
        /// The int argument is named fecha and is the key for one ValorUi; it is forwarded without
        /// conversion.
        /// </summary>
        public ValorUi GetValorUi(int fecha)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetValorUi(td, fecha);
            }
        }

        /// <summary>
        /// Single VersionReporte by long id with a getXml flag.
        /// </summary>
        public VersionReporte GetVersionReporte(long idVersionReporte, bool getXml)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetVersionReporte(td, idVersionReporte, getXml);
            }
        }

        /// <summary>
        /// First page of VersionReporte with out totalRows.
        /// </summary>
        public List<VersionReporte> GetVersionReporteWithFilterFirst(VersionReporteFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetVersionReporteWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Later page of VersionReporte.
        /// </summary>
        public List<VersionReporte> GetVersionReporteWithFilterPage(VersionReporteFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetVersionReporteWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Takes pageSize and pageNumber but offers no total count; codigoNombre is one string
        /// rather than separate code and name fields.
        /// </summary>
        public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Producto> GetWithFilterPagePorCodigoNombre(int idEmpresa, string codigoNombre, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetWithFilterPagePorCodigoNombre(td, idEmpresa, codigoNombre, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Writes an ExportacionMemoryCompras back; CargarConfiguracionExportacionMemoryCompras
        /// reads it by idEmpresa.
        /// </summary>
        public void GuardarConfiguracionExportacionMemoryCompras(global::BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras exportacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.GuardarConfiguracionExportacionMemoryCompras(td, exportacion);
            }
        }

        /// <summary>
        /// The DAL call's return value is not used; the method returns entity.Id as it stands after
        /// the call, so the caller sees whatever Id the entity holds once the insert finishes.
        /// </summary>
        public int InsertAccion(global::BelreVex.Cfe.Common.Entities.Accion entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertAccion(td, entity);
                // Read after the DAL call and still inside the using block, so any Id set on the
                // entity during the insert is the value returned.
                return entity.Id;
            }
        }

        /// <summary>
        /// Same pattern as InsertAccion: the result is the entity's Id after the DAL call.
        /// </summary>
        public int InsertAdendaPredefinida(global::BelreVex.Cfe.Common.Entities.AdendaPredefinida entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertAdendaPredefinida(td, entity);
                // entity.Id is read only after the insert has run.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns the long produced by the DAL directly, not an Id read off the entity.
        /// </summary>
        public long InsertBitacoraCfeAlmacenado(BitacoraCfeAlmacenado entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraCfeAlmacenado(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's long result as is.
        /// </summary>
        public long InsertBitacoraCfeEmitido(BitacoraCfeEmitido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraCfeEmitido(td, entidad);
            }
        }

        /// <summary>
        /// void insert: no id is passed back, so a caller needing the new row must query for it.
        /// </summary>
        public void InsertBitacoraCfeParaFirmar(BitacoraCfeParaFirmar entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertBitacoraCfeParaFirmar(td, entity);
            }
        }

        /// <summary>
        /// Returns the DAL's long result for the received-document log row.
        /// </summary>
        public long InsertBitacoraCfeRecibido(BitacoraCfeRecibido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraCfeRecibido(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's long result for a reception log entry.
        /// </summary>
        public long InsertBitacoraDeRecepcion(BitacoraDeRecepcion entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraDeRecepcion(td, entidad);
            }
        }

        /// <summary>
        /// Returns an int, not a long, from the DAL for the order log row.
        /// </summary>
        public int InsertBitacoraMetaOrden(BitacoraMetaOrdenMercadoLibre entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraMetaOrden(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's long result for the daily report log row.
        /// </summary>
        public long InsertBitacoraReporteDiario(BitacoraReporteDiario entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraReporteDiario(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's long result for the emitted-envelope log row.
        /// </summary>
        public long InsertBitacoraSobreEmitido(BitacoraSobreEmitido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraSobreEmitido(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's long result for the received-envelope log row.
        /// </summary>
        public long InsertBitacoraSobreRecibido(BitacoraSobreRecibido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertBitacoraSobreRecibido(td, entidad);
            }
        }

        /// <summary>
        /// The bool from the DAL is returned unchanged; the existence test and insert run inside
        /// that single DAL call under one descriptor.
        /// </summary>
        public bool InsertCertificadoFirmaIfNotExists(CertificadoFirma entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertCertificadoFirmaIfNotExists(td, entity);
            }
        }

        /// <summary>
        /// void insert; UpdateCfeEmitidoAvisoAnuladoAlReceptor changes the same type later.
        /// </summary>
        public void InsertCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertCfeEmitidoAvisoAnuladoAlReceptor(td, entity);
            }
        }

        /// <summary>
        /// void insert of receptor data; GetCfeEmitidoReceptor reads it back.
        /// </summary>
        public void InsertCfeEmitidoReceptor(CfeEmitidoReceptor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertCfeEmitidoReceptor(td, entity);
            }
        }

        /// <summary>
        /// void insert of a compressed emitted-document XML entity.
        /// </summary>
        public void InsertCfeEmitidoXmlComprimido(CfeEmitidoXmlComprimido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertCfeEmitidoXmlComprimido(td, entity);
            }
        }

        /// <summary>
        /// void insert of a compressed received-document XML entity.
        /// </summary>
        public void InsertCfeRecibidoXmlComprimido(CfeRecibidoXmlComprimido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertCfeRecibidoXmlComprimido(td, entity);
            }
        }

        /// <summary>
        /// Returns a long taken from entity.Id after the DAL call.
        /// </summary>
        public long InsertCfneRecibido(global::BelreVex.Cfe.Common.Entities.CfneRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertCfneRecibido(td, entity);
                // Read after the insert so the caller receives the entity's Id in its final state.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns the DAL's long result directly.
        /// </summary>
        public long InsertComentarioCfeEmitido(ComentarioCfeEmitido comentario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertComentarioCfeEmitido(td, comentario);
            }
        }

        /// <summary>
        /// Returns the DAL's long result directly.
        /// </summary>
        public long InsertComentarioCfeRecibido(ComentarioCfeRecibido comentario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertComentarioCfeRecibido(td, comentario);
            }
        }

        /// <summary>
        /// Returns the DAL's long result directly.
        /// </summary>
        public long InsertComentarioDeudor(ComentarioDeudor comentario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertComentarioDeudor(td, comentario);
            }
        }

        /// <summary>
        /// void insert; GetConciliacionCfe and UpdateConciliacionCfe use the same type.
        /// </summary>
        public void InsertConciliacionCfe(ConciliacionCfe conciliacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertConciliacionCfe(td, conciliacion);
            }
        }

        /// <summary>
        /// Returns the DAL's int result rather than an entity Id.
        /// </summary>
        public int InsertConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertConfiguracionValidadorCabVsDet(td, entity);
            }
        }

        /// <summary>
        /// Returns the DAL's int result rather than an entity Id.
        /// </summary>
        public int InsertConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertConfiguracionValidadorImpuestos(td, entity);
            }
        }

        /// <summary>
        /// Returns the DAL's int result rather than an entity Id.
        /// </summary>
        public int InsertConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertConfiguracionValidadorTotales(td, entity);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call, the value GetDistribuidor takes.
        /// </summary>
        public int InsertDistribuidor(global::BelreVex.Cfe.Common.Entities.Distribuidor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertDistribuidor(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// void insert; the parameter is named ejecucion.
        /// </summary>
        public void InsertEjecucionHistorificada(global::BelreVex.Cfe.Common.Entities.EjecucionHistorificada ejecucion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertEjecucionHistorificada(td, ejecucion);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertEmisorReceptor(EmisorReceptor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertEmisorReceptor(td, entity);
                // Read after the insert so the Id reflects the stored row's key as left on the
                // entity.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns the DAL's int result directly, unlike the entity-Id pattern of
        /// InsertDistribuidor.
        /// </summary>
        public int InsertEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertEtiquetaCfeEmitido(td, entidad);
            }
        }

        /// <summary>
        /// Returns the DAL's int result directly.
        /// </summary>
        public int InsertEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertEtiquetaCfeRecibido(td, entidad);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertFacturacionRecurrentePlanificada(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertFamiliaProductos(global::BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertFamiliaProductos(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns an int entity.Id; GetLeyendaObligatoria accepts it as a long.
        /// </summary>
        public int InsertLeyendaObligatoria(global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertLeyendaObligatoria(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertListaPreciosItem(global::BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertListaPreciosItem(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call for a MedioPagoRecibo.
        /// </summary>
        public int InsertMedioPago(MedioPagoRecibo entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertMedioPago(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertNotificacion(Notificacion entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertNotificacion(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// replacePrevious and attachments travel in the same DAL call as the mail, under one
        /// descriptor; the returned value is entity.Id afterwards.
        /// </summary>
        public int InsertNotificacionMail(NotificacionMail entity, bool replacePrevious, List<AdjuntoNotificacionMail> attachments)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertNotificacionMail(td, entity, replacePrevious, attachments);
                // Read after the insert, so the Id is the one the caller can pass to
                // GetAttachmentsNotificacionMail.
                return entity.Id;
            }
        }

        /// <summary>
        /// Passes fechaGeneracion, the xml string and the applied mappings string with the Reporte;
        /// the DAL's bool is returned unchanged, and the XML is not parsed here.
        /// </summary>
        public bool InsertOrUpdateReportVersionXml(Reporte entity, DateTime fechaGeneracion, string xml, string mapeosCodigoCasaDgiAplicados)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertOrUpdateReportVersionXml(td, entity, fechaGeneracion, xml, mapeosCodigoCasaDgiAplicados);
            }
        }

        /// <summary>
        /// void insert of a PagoACuentaCliente.
        /// </summary>
        public void InsertPagoACuentaCliente(PagoACuentaCliente entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertPagoACuentaCliente(td, entity);
            }
        }

        /// <summary>
        /// void insert; the same type is read by GetParametroNotificador.
        /// </summary>
        public void InsertParametroNotificador(ParametroNotificador entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertParametroNotificador(td, entity);
            }
        }

        /// <summary>
        /// void insert of a company-level parameter.
        /// </summary>
        public void InsertParametroNvDeEmpresa(ParametroNvDeEmpresa entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertParametroNvDeEmpresa(td, entity);
            }
        }

        /// <summary>
        /// void insert of a system-level parameter.
        /// </summary>
        public void InsertParametroNvDeSistema(ParametroNvDeSistema entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertParametroNvDeSistema(td, entity);
            }
        }

        /// <summary>
        /// void insert of a user-level parameter.
        /// </summary>
        public void InsertParametroNvDeUsuario(ParametroNvDeUsuario entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertParametroNvDeUsuario(td, entity);
            }
        }

        /// <summary>
        /// void insert of a PeriodoContableExportable.
        /// </summary>
        public void InsertPeriodo(PeriodoContableExportable entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertPeriodo(td, entity);
            }
        }

        /// <summary>
        /// Returns periodo.Id after the DAL call; the parameter is named periodo rather than
        /// entity.
        /// </summary>
        public int InsertPeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertPeriodoHistorificacion(td, periodo);
                // Read after the insert completes.
                return periodo.Id;
            }
        }

        /// <summary>
        /// Returns the DAL's int result directly, unlike DeletePlantillaCorreo, which takes the
        /// entity.
        /// </summary>
        public int InsertPlantillaCorreo(PlantillaCorreo entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.InsertPlantillaCorreo(td, entity);
            }
        }

        /// <summary>
        /// Returns a long entity.Id, matching the long id GetProducto takes.
        /// </summary>
        public long InsertProducto(global::BelreVex.Cfe.Common.Entities.Producto entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertProducto(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns an int entity.Id for the new range.
        /// </summary>
        public int InsertRangoCae(global::BelreVex.Cfe.Common.Entities.RangoCae entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertRangoCae(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// void insert of a RangoCfeAnulado.
        /// </summary>
        public void InsertRangoCfeAnulado(RangoCfeAnulado entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertRangoCfeAnulado(td, entity);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertRecibo(Recibo entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertRecibo(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertReciboProveedor(ReciboProveedor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertReciboProveedor(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call; AnularResguardoEmitido later takes the entity.
        /// </summary>
        public int InsertResguardoEmitido(ResguardoEmitido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertResguardoEmitido(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertResguardoRecibido(ResguardoRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertResguardoRecibido(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// void insert; the parameter is named entidad.
        /// </summary>
        public void InsertRetencionResguardo(global::BelreVex.Cfe.Common.Entities.RetencionResguardo entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertRetencionResguardo(td, entidad);
            }
        }

        /// <summary>
        /// The envelope and the long[] of CfeEmitido ids go to the DAL in one call under one
        /// descriptor; the returned long is entity.Id afterwards. A null or empty array is passed
        /// through unchecked.
        /// </summary>
        public long InsertSobreEmitido(SobreEmitido entity, long[] cfeEmitidos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertSobreEmitido(td, entity, cfeEmitidos);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// void insert of a compressed envelope XML entity.
        /// </summary>
        public void InsertSobreEmitidoXmlComprimido(SobreEmitidoXmlComprimido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertSobreEmitidoXmlComprimido(td, entity);
            }
        }

        /// <summary>
        /// void insert of a compressed received-envelope XML entity.
        /// </summary>
        public void InsertSobreRecibidoXmlComprimido(SobreRecibidoXmlComprimido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertSobreRecibidoXmlComprimido(td, entity);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertStockProductoSucursal(global::BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertStockProductoSucursal(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// void insert of one TransaccionPos.
        /// </summary>
        public void InsertTransaccionPos(global::BelreVex.Cfe.Common.Entities.TransaccionPos entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertTransaccionPos(td, entity);
            }
        }

        /// <summary>
        /// Returns entity.Id after the DAL call.
        /// </summary>
        public int InsertUnidadMedida(global::BelreVex.Cfe.Common.Entities.UnidadMedida entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertUnidadMedida(td, entity);
                // Read after the insert completes.
                return entity.Id;
            }
        }

        /// <summary>
        /// A single DAL call covers both the insert and update cases the name describes; the
        /// wrapper does not look up an existing row first.
        /// </summary>
        public void InsertUpdateTipoCambio(TipoCambio entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertUpdateTipoCambio(td, entity);
            }
        }

        /// <summary>
        /// void insert; UpdateValorUi changes the same type.
        /// </summary>
        public void InsertValorUi(ValorUi entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertValorUi(td, entity);
            }
        }

        /// <summary>
        /// Both idReporte and secuenciaEnvio are ints forwarded unchanged; no range check on the
        /// sequence happens here.
        /// </summary>
        public void ModificarSecuenciaReporte(int idReporte, int secuenciaEnvio)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.ModificarSecuenciaReporte(td, idReporte, secuenciaEnvio);
            }
        }

        /// <summary>
        /// Returns a list of NotificacionResumido for idEmpresa and fechaAlta, as the DAL groups
        /// them.
        /// </summary>
        public List<NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(int idEmpresa, DateTime fechaAlta)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(td, idEmpresa, fechaAlta);
            }
        }

        /// <summary>
        /// fechaInicial and fechaFinal are both nullable and forwarded as given, followed by
        /// esDeServicios.
        /// </summary>
        public List<ItemCompraDashboard> ObtenerDetalleComprasParaDashboards(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal, bool esDeServicios)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerDetalleComprasParaDashboards(td, idEmpresa, fechaInicial, fechaFinal, esDeServicios);
            }
        }

        /// <summary>
        /// Sales counterpart with the same nullable date pair and no esDeServicios flag.
        /// </summary>
        public List<ItemVentaDashboard> ObtenerDetalleVentasParaDashboard(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerDetalleVentasParaDashboard(td, idEmpresa, fechaInicial, fechaFinal);
            }
        }

        /// <summary>
        /// Parameterless list; what makes an EmisorReceptor new is decided by the DAL.
        /// </summary>
        public List<EmisorReceptor> ObtenerNuevosEmisoresReceptores()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerNuevosEmisoresReceptores(td);
            }
        }

        /// <summary>
        /// idDashboard is a string here, and nombreParametro picks the parameter; both pass through
        /// unchanged.
        /// </summary>
        public List<ParametroDashboard> ObtenerValoresDeUnParametroDashboard(string idDashboard, string nombreParametro)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerValoresDeUnParametroDashboard(td, idDashboard, nombreParametro);
            }
        }

        /// <summary>
        /// Inverse of AsignarEtiquetaACfesEmitidos with the same arguments; an empty list goes to
        /// the DAL unchanged.
        /// </summary>
        public void RemoverEtiquetaDeCfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.RemoverEtiquetaDeCfesEmitidos(td, idEtiquetaCfeEmitido, listaIdCfeEmitidos);
            }
        }

        /// <summary>
        /// Inverse of AsignarEtiquetaACfesRecibidos, same argument shape.
        /// </summary>
        public void RemoverEtiquetaDeCfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.RemoverEtiquetaDeCfesRecibidos(td, idEtiquetaCfeRecibido, listaIdCfeRecibidos);
            }
        }

        /// <summary>
        /// The DAL's bool is returned unchanged; the wrapper does not compare the entity's current
        /// state with the requested estado.
        /// </summary>
        public bool SetEstadoReporte(Reporte entity, EstadoReporte estado)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.SetEstadoReporte(td, entity, estado);
            }
        }

        /// <summary>
        /// void; idEmpresa, fechaReporte and modoDeEnvio go to a DAL method whose name states the
        /// existence test, which therefore runs inside that call.
        /// </summary>
        public void SetupReporteIfNotExists(int idEmpresa, DateTime fechaReporte, string modoDeEnvio)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.SetupReporteIfNotExists(td, idEmpresa, fechaReporte, modoDeEnvio);
            }
        }

        /// <summary>
        /// void update of an Accion entity.
        /// </summary>
        public void UpdateAccion(global::BelreVex.Cfe.Common.Entities.Accion entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateAccion(td, entity);
            }
        }

        /// <summary>
        /// void update of an AdendaPredefinida.
        /// </summary>
        public void UpdateAdendaPredefinida(global::BelreVex.Cfe.Common.Entities.AdendaPredefinida entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateAdendaPredefinida(td, entity);
            }
        }

        /// <summary>
        /// testing is forwarded with the entity, and the DAL's bool is returned as is.
        /// </summary>
        public bool UpdateCae(global::BelreVex.Cfe.Common.Entities.Cae entity, bool testing)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.UpdateCae(td, entity, testing);
            }
        }

        /// <summary>
        /// void update of the cancellation notice entity.
        /// </summary>
        public void UpdateCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateCfeEmitidoAvisoAnuladoAlReceptor(td, entity);
            }
        }

        /// <summary>
        /// void update through the DAL's ERP-sent method; only the entity is passed.
        /// </summary>
        public void UpdateCfeRecibidoEnviadoErp(CfeRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateCfeRecibidoEnviadoErp(td, entity);
            }
        }

        /// <summary>
        /// void update of a CfneRecibido.
        /// </summary>
        public void UpdateCfneRecibido(global::BelreVex.Cfe.Common.Entities.CfneRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateCfneRecibido(td, entity);
            }
        }

        /// <summary>
        /// void update of a ConciliacionCfe.
        /// </summary>
        public void UpdateConciliacionCfe(ConciliacionCfe conciliacion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateConciliacionCfe(td, conciliacion);
            }
        }

        /// <summary>
        /// void update of a ConfiguracionValidadorCabVsDet.
        /// </summary>
        public void UpdateConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateConfiguracionValidadorCabVsDet(td, entity);
            }
        }

        /// <summary>
        /// void update of a ConfiguracionValidadorImpuestos.
        /// </summary>
        public void UpdateConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateConfiguracionValidadorImpuestos(td, entity);
            }
        }

        /// <summary>
        /// void update of a ConfiguracionValidadorTotales.
        /// </summary>
        public void UpdateConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateConfiguracionValidadorTotales(td, entity);
            }
        }

        /// <summary>
        /// void update of a Distribuidor.
        /// </summary>
        public void UpdateDistribuidor(global::BelreVex.Cfe.Common.Entities.Distribuidor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateDistribuidor(td, entity);
            }
        }

        /// <summary>
        /// void update of an EmisorReceptor.
        /// </summary>
        public void UpdateEmisorReceptor(EmisorReceptor entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateEmisorReceptor(td, entity);
            }
        }

        /// <summary>
        /// void update; parameter named entidad.
        /// </summary>
        public void UpdateEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateEtiquetaCfeEmitido(td, entidad);
            }
        }

        /// <summary>
        /// void update; parameter named entidad.
        /// </summary>
        public void UpdateEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateEtiquetaCfeRecibido(td, entidad);
            }
        }

        /// <summary>
        /// void update of a FacturacionRecurrentePlanificada.
        /// </summary>
        public void UpdateFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateFacturacionRecurrentePlanificada(td, entity);
            }
        }

        /// <summary>
        /// void update of a FamiliaProductos.
        /// </summary>
        public void UpdateFamiliaProductos(global::BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateFamiliaProductos(td, entity);
            }
        }

        /// <summary>
        /// void update of a LeyendaObligatoria.
        /// </summary>
        public void UpdateLeyendaObligatoria(global::BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateLeyendaObligatoria(td, entity);
            }
        }

        /// <summary>
        /// void update of a whole ListaPrecios; items have their own update.
        /// </summary>
        public void UpdateListaPrecios(global::BelreVex.Cfe.Common.Entities.ListaPrecios entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateListaPrecios(td, entity);
            }
        }

        /// <summary>
        /// void update of a single ListaPreciosItem.
        /// </summary>
        public void UpdateListaPreciosItem(global::BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateListaPreciosItem(td, entity);
            }
        }

        /// <summary>
        /// void update of a MetaOrdenMercadoLibre.
        /// </summary>
        public void UpdateMetaOrdenMercadoLibre(global::BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateMetaOrdenMercadoLibre(td, entity);
            }
        }

        /// <summary>
        /// void update of a Notificacion.
        /// </summary>
        public void UpdateNotificacion(Notificacion entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateNotificacion(td, entity);
            }
        }

        /// <summary>
        /// void update of a NotificacionMail; attachments are not part of this call.
        /// </summary>
        public void UpdateNotificacionMail(NotificacionMail entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateNotificacionMail(td, entity);
            }
        }

        /// <summary>
        /// void update of a ParametroNotificador.
        /// </summary>
        public void UpdateParametroNotificador(ParametroNotificador entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateParametroNotificador(td, entity);
            }
        }

        /// <summary>
        /// void update of a company-level parameter.
        /// </summary>
        public void UpdateParametroNvDeEmpresa(ParametroNvDeEmpresa entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateParametroNvDeEmpresa(td, entity);
            }
        }

        /// <summary>
        /// void update of a system-level parameter.
        /// </summary>
        public void UpdateParametroNvDeSistema(ParametroNvDeSistema entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateParametroNvDeSistema(td, entity);
            }
        }

        /// <summary>
        /// void update of a user-level parameter.
        /// </summary>
        public void UpdateParametroNvDeUsuario(ParametroNvDeUsuario entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateParametroNvDeUsuario(td, entity);
            }
        }

        /// <summary>
        /// void update of a PeriodoContableExportable.
        /// </summary>
        public void UpdatePeriodo(PeriodoContableExportable entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdatePeriodo(td, entity);
            }
        }

        /// <summary>
        /// void update; parameter named periodo.
        /// </summary>
        public void UpdatePeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdatePeriodoHistorificacion(td, periodo);
            }
        }

        /// <summary>
        /// void update of a PlantillaCorreo.
        /// </summary>
        public void UpdatePlantillaCorreo(PlantillaCorreo entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdatePlantillaCorreo(td, entity);
            }
        }

        /// <summary>
        /// void update of a Producto.
        /// </summary>
        public void UpdateProducto(global::BelreVex.Cfe.Common.Entities.Producto entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateProducto(td, entity);
            }
        }

        /// <summary>
        /// Returns the DAL's bool, unlike most Update methods in this class, which return nothing.
        /// </summary>
        public bool UpdateRangoCae(RangoCae entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.UpdateRangoCae(td, entity);
            }
        }

        /// <summary>
        /// Calls the DAL's first-response update; UpdateSobreEmitidoSegundaRespuesta uses a
        /// separate DAL method for the same entity type.
        /// </summary>
        public void UpdateSobreEmitidoPrimeraRespuesta(SobreEmitido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateSobreEmitidoPrimeraRespuesta(td, entity);
            }
        }

        /// <summary>
        /// Second-response counterpart with the same single-entity signature.
        /// </summary>
        public void UpdateSobreEmitidoSegundaRespuesta(SobreEmitido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateSobreEmitidoSegundaRespuesta(td, entity);
            }
        }

        /// <summary>
        /// void update through the DAL's state-specific method for SobreRecibido.
        /// </summary>
        public void UpdateSobreRecibidoEstado(SobreRecibido entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateSobreRecibidoEstado(td, entity);
            }
        }

        /// <summary>
        /// void update of a StockProductoSucursal.
        /// </summary>
        public void UpdateStockProductoSucursal(global::BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateStockProductoSucursal(td, entity);
            }
        }

        /// <summary>
        /// void update of a UnidadMedida.
        /// </summary>
        public void UpdateUnidadMedida(global::BelreVex.Cfe.Common.Entities.UnidadMedida entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateUnidadMedida(td, entity);
            }
        }

        /// <summary>
        /// void update of a ValorUi.
        /// </summary>
        public void UpdateValorUi(ValorUi entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.UpdateValorUi(td, entity);
            }
        }

        /// <summary>
        /// Flat export: the result and its TextWriter are created first, the DAL streams a header
        /// plus the rows matching filter into that writer, and the row count it reports is stored
        /// on the result before returning. The descriptor stays open throughout, and the result is
        /// returned before it is disposed.
        /// </summary>
        public ResultadoExportacion ExportarRangosCae(ParametrosExportacion parametros, RangoCaeColumnasReporte columnas, RangosCaeFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Must run before the DAL call because it supplies the textWriter the DAL writes
                // into.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // The header is built with parametros.SeparadorCampos, the same separator passed
                // for the rows, so header and data split the same way; with ';' as separator, both
                // header and rows use ';'.
                dalServices.ExportarRangosCae(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Set after the DAL call because totalRegistros is known only once the DAL has
                // written the rows; with 250 rows written, 250 is passed. The as cast yields null
                // when resultado is a different ResultadoExportacion type, and that null is what
                // SetExportedRecordCount receives.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                // Returned inside the using, so the descriptor is disposed only after the result
                // has been produced.
                return resultado;
            }
        }

        /// <summary>
        /// Excel export: the DAL returns a table and a count, which are wrapped with the column
        /// widths into the result by ExportarTablasExcel. No ParametrosExportacion is taken, so the
        /// header separator is fixed to a comma.
        /// </summary>
        public ResultadoExportacion ExportarSobreEmitidoExcel(SobresEmitidosColumnasReporte columnas, SobreEmitidoFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // The header is built with a literal comma and the DAL fills cnt through its out
                // argument.
                var ds = dalServices.ExportarSobreEmitidoExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // The single table is wrapped in a one-element List<DataTable> because
                // ExportarTablasExcel takes a list; widths come from the same columnas that built
                // the header.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of SobreEmitido filtered by envelope date, following the same create-writer,
        /// write, set-count order as ExportarRangosCae.
        /// </summary>
        public ResultadoExportacion ExportarSobreEmitidoPorFechaDeSobre(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByDate filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Creates the result and writer before the DAL writes.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Header and rows share parametros.SeparadorCampos.
                dalServices.ExportarSobreEmitidoPorFechaDeSobre(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Count is set from totalRegistros after writing; a non-finalized result becomes
                // null through the as cast.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of SobreEmitido filtered by receptor rut, same three-step order.
        /// </summary>
        public ResultadoExportacion ExportarSobreEmitidoPorReceptor(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByRutReceptor filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer must exist before the DAL call that fills it.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Header and rows share parametros.SeparadorCampos.
                dalServices.ExportarSobreEmitidoPorReceptor(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // totalRegistros is known only after the DAL has written the rows.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of SobreEmitido filtered by encolado state, same three-step order.
        /// </summary>
        public ResultadoExportacion ExportarSobreEmitidoPorEncolado(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByEncolado filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator used for header and data.
                dalServices.ExportarSobreEmitidoPorEncolado(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Excel export of EmisorReceptor; header uses a fixed comma and widths come from columnas.
        /// </summary>
        public ResultadoExportacion ExportarEmisoresReceptoresExcel(EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt is assigned by the DAL through its out argument.
                var ds = dalServices.ExportarEmisoresReceptoresExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list for ExportarTablasExcel.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of EmisorReceptor; shares EmisorReceptorFilter with the Excel variant above.
        /// </summary>
        public ResultadoExportacion ExportarEmisoresReceptores(ParametrosExportacion parametros, EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before the DAL writes.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Header and rows share parametros.SeparadorCampos.
                dalServices.ExportarEmisoresReceptores(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Excel export of CfeRecibido with a comma header and column widths from columnas.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoExcel(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt comes back through the DAL's out argument.
                var ds = dalServices.ExportarCfeRecibidoExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // Single table wrapped in a one-element list.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido by number, same create, write, count order.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorNumero(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByNumber filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorNumero(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido by document date.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorFechaComprobante(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaComprobante filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorFechaComprobante(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido by FechaAlta.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorFechaAlta(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaAlta filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorFechaAlta(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido by FechaEnvioErp.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorFechaEnvioErp(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaEnvioErp filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorFechaEnvioErp(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido by estado.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorEstado(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByEstado filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorEstado(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of CfeRecibido using the CfeRecibidoFilterByDeuda filter.
        /// </summary>
        public ResultadoExportacion ExportarCfeRecibidoPorDeuda(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByDeuda filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCfeRecibidoPorDeuda(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Excel export of SobreRecibido with a comma header.
        /// </summary>
        public ResultadoExportacion ExportarSobreRecibidoExcel(SobresRecibidosColumnasReporte columnas, SobreRecibidoFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarSobreRecibidoExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list along with the column widths.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of SobreRecibido by envelope date.
        /// </summary>
        public ResultadoExportacion ExportarSobreRecibidoPorFechaDeSobre(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByDate filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarSobreRecibidoPorFechaDeSobre(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Flat export of SobreRecibido by issuer rut.
        /// </summary>
        public ResultadoExportacion ExportarSobreRecibidoPorRutEmisor(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByRutEmisor filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarSobreRecibidoPorRutEmisor(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Excel export of reports, taking the same ReporteFilterByDate as the flat
        /// ExportarReportes.
        /// </summary>
        public ResultadoExportacion ExportarReportesExcel(ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarReportesExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list with widths from columnas.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of reports by date, same three-step order.
        /// </summary>
        public ResultadoExportacion ExportarReportes(ParametrosExportacion parametros, ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before writing.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarReportes(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Excel export of products; only this Excel form of the product export appears here.
        /// </summary>
        public ResultadoExportacion ExportarProductosExcel(ProductoColumnasReporte columnas, ProductosFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarProductosExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Excel export of CfneRecibido with a comma header.
        /// </summary>
        public ResultadoExportacion ExportarCfneRecibidoExcel(CfneRecibidosColumnasReporte columnas, CfneRecibidoFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarCfneRecibidoExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Excel export of Empresa; both parameter types are written fully qualified.
        /// </summary>
        public ResultadoExportacion ExportarEmpresasExcel(global::BelreVex.Cfe.Common.Exportation.EmpresasColumnasReporte columnas, global::BelreVex.Cfe.Common.Entities.EmpresasFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarEmpresasExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Excel export of Cae, paired with the flat ExportarCaes below on the same CaesFilter.
        /// </summary>
        public ResultadoExportacion ExportarCaesExcel(global::BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, global::BelreVex.Cfe.Common.Entities.CaesFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt filled by the DAL's out argument.
                var ds = dalServices.ExportarCaesExcel(tdEmision, filter, columnas.ObtenerCabezal(','), out cnt);
                // One table wrapped in a list.
                return ExportarTablasExcel(new List<DataTable> { ds }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// Flat export of Cae, with fully qualified parameter types but the same create, write,
        /// count order as the other flat exports.
        /// </summary>
        public ResultadoExportacion ExportarCaes(global::BelreVex.Cfe.Common.Exportation.ParametrosExportacion parametros, global::BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, global::BelreVex.Cfe.Common.Entities.CaesFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                // Writer obtained before the DAL writes into it.
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                // Same separator for header and rows.
                dalServices.ExportarCaes(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);

                // Record count attached after writing; a non-finalized result becomes null through
                // the as cast.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                // Returned before the descriptor is disposed at the end of the using block.
                return resultado;
            }
        }
    }
}

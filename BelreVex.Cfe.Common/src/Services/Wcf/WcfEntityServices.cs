#pragma warning disable 1591

namespace BelreVex.Cfe.Common.Services.Wcf {
    using BelreVex.Cfe.Common.Entities;
    using System;
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices {
        
        /// <summary>
        /// The factory goes straight to the base class. This class declares no fields of its own,
        /// so every method depends on the base class's CreateChannel, Abort and Close and on
        /// nothing stored here.
        /// </summary>
        public WcfEntityServices(ChannelFactory<IEntityServices> channelFactory) : 
                base(channelFactory) {
        }
        
        /// <summary>
        /// A void operation, so the caller learns only whether the channel call completed or threw.
        /// The complemento object is forwarded without being checked, null included.
        /// </summary>
        public void InsertComplementoFiscal(BelreVex.Cfe.Common.Entities.ComplementoFiscal complemento) {
            // A new channel is requested on each invocation and held only in this local.
            // Concurrent calls on the same instance therefore never share a channel object at this
            // level.
            IEntityServices inner = this.CreateChannel();
            try {
                inner.InsertComplementoFiscal(complemento);
            }
            catch (System.Exception) {
                // Abort runs before the rethrow. Because a finally block still executes after a
                // catch that rethrows, a failed call hands the channel first to Abort and then to
                // Close.
                this.Abort(inner);
                // A bare throw rethrows the same exception object with its stack trace intact, so
                // callers see the fault raised inside the channel call rather than one created by
                // this wrapper.
                throw;
            }
            finally {
                // Runs on both paths. After a successful call it is the only cleanup step, and
                // after a failure it follows the Abort above.
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Same create, call and clean-up sequence. The politica argument is forwarded as given and
        /// nothing comes back, so any result of the comparison can reach the caller only as an
        /// exception.
        /// </summary>
        public void CompararContraPoliticaSeguridadMinima(BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario politica) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.CompararContraPoliticaSeguridadMinima(politica);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The nullable id is passed through unchanged along with codigoTerminal, so a null id
        /// reaches the channel operation as null. The decryptClaveInboxWs flag is forwarded without
        /// being read on this side.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Caja GetCaja(Nullable<int> id, string codigoTerminal, bool decryptClaveInboxWs) {
            IEntityServices inner = this.CreateChannel();
            try {
                // C# evaluates the return expression before the finally block runs, so the Caja
                // from the channel is already in hand when Close executes.
                return inner.GetCaja(id, codigoTerminal, decryptClaveInboxWs);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the int from the channel's InsertCaja exactly as received. No range or sign
        /// check is made on it here.
        /// </summary>
        public int InsertCaja(BelreVex.Cfe.Common.Entities.Caja entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertCaja(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Forwards the Caja to UpdateCaja and reads nothing back. Failure can only surface as a
        /// rethrown exception.
        /// </summary>
        public void UpdateCaja(BelreVex.Cfe.Common.Entities.Caja entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateCaja(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Only the idCaja integer is sent. The wrapper does not check that it is positive or that
        /// the record exists.
        /// </summary>
        public void MarcarParaEliminarUcfeClienteDeCaja(int idCaja) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.MarcarParaEliminarUcfeClienteDeCaja(idCaja);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The Caja and the IssuedCfe list are handed to the channel call together. This wrapper
        /// neither inspects nor counts the list, so a null or empty list is forwarded as given.
        /// </summary>
        public void UpdateStatusReport(BelreVex.Cfe.Common.Entities.Caja entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.IssuedCfe> issuedCfes) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateStatusReport(entity, issuedCfes);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The first half of a paging pair. It takes a page size but no page number, and it reports
        /// the total row count through totalRows, which the matching Page method does not provide.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Caja> GetCajasWithFilterFirst(BelreVex.Cfe.Common.Entities.CajasFilter filter, int pageSize, out int totalRows) {
            IEntityServices inner = this.CreateChannel();
            try {
                // The out argument is bound directly to the caller's variable, so totalRows is set
                // by the channel call itself. If that call throws, control leaves through the
                // catch and the caller never reads the out value.
                return inner.GetCajasWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Takes an explicit pageNumber and returns no total. The total row count for the same
        /// filter is available only from GetCajasWithFilterFirst.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Caja> GetCajasWithFilterPage(BelreVex.Cfe.Common.Entities.CajasFilter filter, int pageSize, int pageNumber) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCajasWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns CajaResumido rather than full Caja objects. The nullable idEmpresa is forwarded
        /// unchanged, null included, and the channel operation decides what a null selects.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CajaResumido> GetCajasByEmpresa(Nullable<int> idEmpresa) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCajasByEmpresa(idEmpresa);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Unlike GetCajasByEmpresa, the key here is a non-nullable int, so a concrete value is
        /// always sent.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CajaResumido> GetCajasBySucursal(int idSucursal) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCajasBySucursal(idSucursal);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The list from the channel is returned as received, whether it is null, empty or
        /// populated.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.BitacoraCaja> GetBitacoraParaCaja(int idCaja) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetBitacoraParaCaja(idCaja);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns a long, while the other Insert methods in this class return int. The value is
        /// passed back unchanged from the channel call.
        /// </summary>
        public long InsertBitacoraCaja(BelreVex.Cfe.Common.Entities.BitacoraCaja entidad) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertBitacoraCaja(entidad);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Forwards both id and decryptClaveInboxWs. The flag is not interpreted here, and whatever
        /// it changes happens in the channel operation.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Sucursal GetSucursal(int id, bool decryptClaveInboxWs) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetSucursal(id, decryptClaveInboxWs);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Same lookup shape as GetSucursal, but keyed by the codigoComercio string. The string is
        /// sent without trimming or a null check.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Sucursal GetSucursalByCodigoComercio(string codigoComercio, bool decryptClaveInboxWs) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetSucursalByCodigoComercio(codigoComercio, decryptClaveInboxWs);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The int result of the channel's InsertSucursal is returned directly.
        /// </summary>
        public int InsertSucursal(BelreVex.Cfe.Common.Entities.Sucursal entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertSucursal(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Void update that forwards the Sucursal and returns nothing. Errors arrive only as
        /// rethrown exceptions.
        /// </summary>
        public void UpdateSucursal(BelreVex.Cfe.Common.Entities.Sucursal entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateSucursal(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The paging entry point for Sucursal. totalRows is filled by the channel call through the
        /// out parameter, as in the other WithFilterFirst methods.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterFirst(BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, out int totalRows) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetSucursalesWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Fetches one page using an explicit pageNumber. Pair it with GetSucursalesWithFilterFirst
        /// when the total count is needed.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterPage(BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, int pageNumber) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetSucursalesWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// login defaults to null here. C# takes default values from the static type at the call
        /// site, so this null applies only to calls made through WcfEntityServices, while calls
        /// through IEntityServices use that interface's declared default. Either way, the value is
        /// passed to the inner call explicitly.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.SucursalResumido> GetSucursalesByEmpresa(Nullable<int> idEmpresa, string login = null) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetSucursalesByEmpresa(idEmpresa, login);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Same id-plus-flag shape as GetSucursal, applied to Empresa. The flag is forwarded
        /// without being read.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Empresa GetEmpresa(int id, bool decryptClaveInboxWs) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresa(id, decryptClaveInboxWs);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Keyed by the rut string, which is forwarded without any format check.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Empresa GetEmpresaByRut(string rut, bool decryptClaveInboxWs) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresaByRut(rut, decryptClaveInboxWs);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Takes no arguments and returns whatever list the channel operation yields, with no
        /// filtering or paging on this side.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetAllEmpresa() {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetAllEmpresa();
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Both DateTime bounds and the distribuidor flag are sent as given. This method does not
        /// compare fechaDesde with fechaHasta and does not normalise time components.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasByFechaAlta(System.DateTime fechaDesde, System.DateTime fechaHasta, bool distribuidor) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresasByFechaAlta(fechaDesde, fechaHasta, distribuidor);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The nullable idEmpresa is forwarded as is, null included. Which rows a null or a value
        /// selects is decided by the channel operation.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EmpresaResumido> GetAllOrByIdEmpresaResumida(Nullable<int> idEmpresa) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetAllOrByIdEmpresaResumida(idEmpresa);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Sends a whole Empresa object and returns the EntradaDeMonitoreo list produced by the
        /// channel call.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EntradaDeMonitoreo> MonitoreoEmpresa(BelreVex.Cfe.Common.Entities.Empresa empresa) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.MonitoreoEmpresa(empresa);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The widest signature in the class. Its arguments are passed to the inner call by
        /// position in declared order. Neighbouring parameters share types: there are four
        /// List&lt;ParametroNotificador&gt; and two each of the three ConfiguracionValidador types.
        /// Swapping two of them would still compile, so the inner argument list must be kept
        /// aligned by hand whenever either side changes.
        /// </summary>
        public int InsertEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibido, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotales, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, string idInstalacionUcfe, BelreVex.Cfe.Common.Entities.Usuario usuario = null, string password = null) {
            IEntityServices inner = this.CreateChannel();
            try {
                // usuario and password are always passed explicitly. Their null defaults matter
                // only when the caller's static type is WcfEntityServices.
                return inner.InsertEmpresa(entity, parametrosNotificadorCfeEmitidoRechazadoDgi, parametrosNotificadorCfeEmitidoRechazadoReceptor, parametrosNotificadorCfeRecibido, parametrosNotificadorCfeRecibidoAnulado, configuracionValidadorTotales, configuracionValidadorImpuestos, configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido, configuracionValidadorCabVsDetCfeRecibido, idInstalacionUcfe, usuario, password);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Same positional argument list as InsertEmpresa, without usuario and password, and it
        /// returns nothing. The same-type neighbouring parameters mean argument order has to be
        /// checked by hand here too.
        /// </summary>
        public void UpdateEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibido, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotales, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, string idInstalacionUcfe) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateEmpresa(entity, parametrosNotificadorCfeEmitidoRechazadoDgi, parametrosNotificadorCfeEmitidoRechazadoReceptor, parametrosNotificadorCfeRecibido, parametrosNotificadorCfeRecibidoAnulado, configuracionValidadorTotales, configuracionValidadorImpuestos, configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido, configuracionValidadorCabVsDetCfeRecibido, idInstalacionUcfe);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The bool and the nullable idListaPreciosMantener are forwarded unchanged. This method
        /// does not check whether the two values are consistent with each other.
        /// </summary>
        public void UpdateEmpresaTieneListaPrecios(BelreVex.Cfe.Common.Entities.Empresa entity, bool tieneListaPrecios, Nullable<int> idListaPreciosMantener) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateEmpresaTieneListaPrecios(entity, tieneListaPrecios, idListaPreciosMantener);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// cargarDatosAdicionales defaults to false when called through this class. The out
        /// totalRows is filled by the channel call, as in the other WithFilterFirst methods.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasWithFilterFirst(BelreVex.Cfe.Common.Entities.EmpresasFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresasWithFilterFirst(filter, pageSize, out totalRows, cargarDatosAdicionales);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The page variant, with the same optional flag. As with every default here, the value
        /// used depends on the static type at the call site.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasWithFilterPage(BelreVex.Cfe.Common.Entities.EmpresasFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresasWithFilterPage(filter, pageSize, pageNumber, cargarDatosAdicionales);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the ResultadoExportacion built by the channel operation from the column
        /// selection and filter. Nothing is produced or written locally.
        /// </summary>
        public BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarEmpresasExcel(BelreVex.Cfe.Common.Exportation.EmpresasColumnasReporte columnas, BelreVex.Cfe.Common.Entities.EmpresasFilter filter) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.ExportarEmpresasExcel(columnas, filter);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// A parameterless query whose result is returned unchanged.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte() {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetEmpresasConProblemasEnReporte();
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// testUnitarios defaults to false through this class and is forwarded to DeleteEmpresa as
        /// given. Only idEmpresa identifies what the operation acts on.
        /// </summary>
        public void DeleteEmpresa(int idEmpresa, bool testUnitarios = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.DeleteEmpresa(idEmpresa, testUnitarios);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Forwards the Empresa and returns nothing. The wrapper reads no field of it.
        /// </summary>
        public void ActualizarUltimaLecturaCorreoEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.ActualizarUltimaLecturaCorreoEmpresa(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The count comes entirely from the channel call. The idEmpresa and both date bounds are
        /// forwarded without adjustment.
        /// </summary>
        public int ContarCfeEmitidoEnRangoFechas(int idEmpresa, System.DateTime fechaDesde, System.DateTime fechaHasta) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.ContarCfeEmitidoEnRangoFechas(idEmpresa, fechaDesde, fechaHasta);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// uri, password, rut and rutAConsultar are sent as ordinary arguments. This wrapper
        /// neither stores nor logs them. devolverErrores defaults to false when called through this
        /// class, and the returned string is passed back unchanged.
        /// </summary>
        public string ConsultaRutDgi(string uri, string password, string rut, string rutAConsultar, bool devolverErrores = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.ConsultaRutDgi(uri, password, rut, rutAConsultar, devolverErrores);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// A parameterless list query, passed through.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidores() {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetDistribuidores();
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the int from the channel's InsertDistribuidor as received.
        /// </summary>
        public int InsertDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertDistribuidor(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Void update that forwards the Distribuidor.
        /// </summary>
        public void UpdateDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateDistribuidor(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The delete takes the whole Distribuidor rather than an id. The object is forwarded as
        /// given.
        /// </summary>
        public void DeleteDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.DeleteDistribuidor(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The WithFilterFirst pattern for Distribuidor, with totalRows assigned by the channel
        /// call.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterFirst(BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, out int totalRows) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetDistribuidoresWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Page retrieval by explicit pageNumber for Distribuidor, with no total count.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterPage(BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, int pageNumber) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetDistribuidoresWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Single lookup by int id. The result is returned as received, null included.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Distribuidor GetDistribuidor(int id) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetDistribuidor(id);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The nullable tipoCampoLeyendaObligatoria is forwarded unchanged, so null reaches the
        /// channel operation as null.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendasObligatorias(int idEmpresa, Nullable<int> tipoCampoLeyendaObligatoria) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetLeyendasObligatorias(idEmpresa, tipoCampoLeyendaObligatoria);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the int produced by the channel insert.
        /// </summary>
        public int InsertLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertLeyendaObligatoria(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Forwards the LeyendaObligatoria for update and returns nothing.
        /// </summary>
        public void UpdateLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.UpdateLeyendaObligatoria(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Deletes by passing the whole LeyendaObligatoria object rather than an id.
        /// </summary>
        public void DeleteLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.DeleteLeyendaObligatoria(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The WithFilterFirst pattern, with totalRows set through the out argument by the channel
        /// call.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterFirst(BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, out int totalRows) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetLeyendaObligatoriaWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the requested page and no total count.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterPage(BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, int pageNumber) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetLeyendaObligatoriaWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The id is a long here, unlike the int ids used by the other single-entity getters in
        /// this class.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.LeyendaObligatoria GetLeyendaObligatoria(long id) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetLeyendaObligatoria(id);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// getXml is required and cargarPropiedadesExtendidas defaults to false through this class.
        /// Both are forwarded without being read.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Cae GetCae(int id, bool getXml, bool cargarPropiedadesExtendidas = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCae(id, getXml, cargarPropiedadesExtendidas);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The CfeTypes value, serie and numero are forwarded together with idEmpresa and getXml.
        /// The serie string is not checked here.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Cae GetCaeParaTipoSerieNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCaeParaTipoSerieNumero(idEmpresa, tipoCfe, serie, numero, getXml);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the list of Cae for the given idEmpresa as the channel yields it.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesDeEmpresa(int idEmpresa) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCaesDeEmpresa(idEmpresa);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Looks up a Cae by four key parts, idEmpresa, tipoCfe, fechaEmision and
        /// numeroAutorizacion, plus the getXml flag, all sent unchanged.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Cae GetCaeBySecondaryKey(int idEmpresa, CfeTypes tipoCfe, System.DateTime fechaEmision, long numeroAutorizacion, bool getXml) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCaeBySecondaryKey(idEmpresa, tipoCfe, fechaEmision, numeroAutorizacion, getXml);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// desdeIntegracion defaults to false through this class. The int from the channel is
        /// returned directly.
        /// </summary>
        public int InsertCae(BelreVex.Cfe.Common.Entities.Cae entity, bool desdeIntegracion = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertCae(entity, desdeIntegracion);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The only Update method here that returns a value: the bool from the channel is passed
        /// back as is. testing has no default, so callers must supply it.
        /// </summary>
        public bool UpdateCae(BelreVex.Cfe.Common.Entities.Cae entity, bool testing) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.UpdateCae(entity, testing);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// A null idSucursal is forwarded as null. What null means for the Cae is decided by the
        /// channel operation.
        /// </summary>
        public void ModificarSucursalCae(int id, Nullable<int> idSucursal) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.ModificarSucursalCae(id, idSucursal);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Deletes by int id and returns nothing. A failure surfaces only as a rethrown exception.
        /// </summary>
        public void DeleteCae(int id) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.DeleteCae(id);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Takes the same single id as DeleteCae but calls the separate AnularCae operation.
        /// </summary>
        public void AnularCae(int id) {
            IEntityServices inner = this.CreateChannel();
            try {
                inner.AnularCae(id);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// The WithFilterFirst pattern for Cae, with totalRows filled through the out parameter.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterFirst(BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, out int totalRows) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCaesWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Page retrieval for Cae, with no total count.
        /// </summary>
        public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterPage(BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, int pageNumber) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetCaesWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the ResultadoExportacion from the channel, built from the columns and filter.
        /// </summary>
        public BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarCaesExcel(BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, BelreVex.Cfe.Common.Entities.CaesFilter filter) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.ExportarCaesExcel(columnas, filter);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Takes the same columns and filter as ExportarCaesExcel plus a ParametrosExportacion,
        /// forwarded first in the inner call.
        /// </summary>
        public BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarCaes(BelreVex.Cfe.Common.Exportation.ParametrosExportacion parametros, BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, BelreVex.Cfe.Common.Entities.CaesFilter filter) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.ExportarCaes(parametros, columnas, filter);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }

        /// <summary>
        /// cargarAsignadoA defaults to false through this class and is forwarded with the id.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.RangoCae GetRangoCae(int id, bool cargarAsignadoA = false) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetRangoCae(id, cargarAsignadoA);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Looks up a RangoCae by fechaSolicitud, idCaja and idRequerimiento, all forwarded
        /// unchanged.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.RangoCae GetRangoCaeByRequestId(System.DateTime fechaSolicitud, int idCaja, int idRequerimiento) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.GetRangoCaeByRequestId(fechaSolicitud, idCaja, idRequerimiento);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Takes the same arguments as AssignRangoCae but without agregarABitacora, and with an
        /// ITransactionDescriptor passed first. The descriptor goes through the channel like any
        /// other argument and is not used here.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.RangoCae AssignRangoCaeWithTd(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.Sucursal sucursal, BelreVex.Cfe.Common.Entities.Caja caja, CfeTypes tipoCfe, System.DateTime fechaSolicitud, Nullable<int> idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.AssignRangoCaeWithTd(td, empresa, sucursal, caja, tipoCfe, fechaSolicitud, idRequerimiento, cantidadAReservar, esParaEmisionBelreVex);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// agregarABitacora defaults to true, the only optional parameter in this class whose
        /// default is true. A caller relying on it through WcfEntityServices gets true, while calls
        /// through IEntityServices get that interface's default. The nullable idRequerimiento and
        /// cantidadAReservar are forwarded unchecked.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.RangoCae AssignRangoCae(BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.Sucursal sucursal, BelreVex.Cfe.Common.Entities.Caja caja, CfeTypes tipoCfe, System.DateTime fechaSolicitud, Nullable<int> idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex, bool agregarABitacora = true) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.AssignRangoCae(empresa, sucursal, caja, tipoCfe, fechaSolicitud, idRequerimiento, cantidadAReservar, esParaEmisionBelreVex, agregarABitacora);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
        
        /// <summary>
        /// Returns the int from the channel's InsertRangoCae as received.
        /// </summary>
        public int InsertRangoCae(BelreVex.Cfe.Common.Entities.RangoCae entity) {
            IEntityServices inner = this.CreateChannel();
            try {
                return inner.InsertRangoCae(entity);
            }
            catch (System.Exception) {
                this.Abort(inner);
                throw;
            }
            finally {
                this.Close(inner);
            }
        }
    }
}

#pragma warning restore 1591

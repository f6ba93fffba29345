/*
 * Declares the WCF service contract for the entity operations: data access, reports and exports,
 * account balances, CFE envelopes and the homologation process, with one interface method per
 * operation. Besides the fault mapping, each method also lists ApplicationFault as a declared
 * fault, so clients built from the contract can catch it as a typed fault. Many queries come in
 * pairs: the First call takes a filter and a page size and also returns the total row count
 * through an out parameter, which WCF carries back in the reply message; the Page call repeats the
 * filter and page size and adds the page number. Default parameter values are C# call-site values.
 * They apply only to callers that compile against this interface or a class that repeats them, and
 * are not part of the service metadata, so other clients must send every argument.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelreVex.Cfe.Common.Dashboard;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Xml.Types;
using CFE = BelreVex.Cfe.Common.Xml.Types.CFE;

namespace BelreVex.Cfe.Common.Services
{
    /// <summary>
    /// Entity contract: WcfEntityServices is its client proxy and the server's EntityServices serves
    /// it. Every operation maps an ApplicationException to an ApplicationFault.
    /// </summary>
    [ServiceContract]
    public interface IEntityServices
    {
        /// <summary>
        /// Returns nothing, so the caller learns of a failure only through the ApplicationFault the
        /// contract declares.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertRetencionResguardo(BelreVex.Cfe.Common.Entities.RetencionResguardo entidad);

        /// <summary>
        /// The date range is two plain DateTime arguments with no default, and the format arrives
        /// as a FormatoGeneracionReporte value, the same enum the other report exports in this
        /// contract take.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarReporteRetencionResguardo(int idEmpresa, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato, bool sinAgrupar);

        /// <summary>
        /// idCliente is nullable, so a product can be requested without a client; the company,
        /// commerce code and currency are always sent.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Producto GetProductoForMobileInvoice(long id, int idEmpresa, long? idCliente, string codigoComercio, string moneda);

        /// <summary>
        /// Returns no id, so a caller that needs the stored execution must look it up by other
        /// means.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertEjecucionHistorificada(BelreVex.Cfe.Common.Entities.EjecucionHistorificada ejecucion);

        /// <summary>
        /// Takes no argument, so its answer depends only on state held by the server.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool MantenerGuiasRemitenteAlEmitirCfe();

        /// <summary>
        /// cargarDatosAdicionales defaults to false only for callers compiling against this
        /// interface; other clients must send it.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.PeriodoHistorificacion> GetAllPeriodoHistorificacion(bool cargarDatosAdicionales = false);

        /// <summary>
        /// Returns an int, the same integer type UpdatePeriodoHistorificacion's entity and
        /// DeletePeriodoHistorificacion's id work with.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertPeriodoHistorificacion(PeriodoHistorificacion periodo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdatePeriodoHistorificacion(PeriodoHistorificacion periodo);

        /// <summary>
        /// Deletes by int id only, while UpdatePeriodoHistorificacion takes the whole entity.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeletePeriodoHistorificacion(int id);

        /// <summary>
        /// Unlike GetAllPeriodoHistorificacion, cargarDatosAdicionales has no default here, so
        /// every caller must choose it.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.PeriodoHistorificacion GetPeriodoHistorificacion(int id, bool cargarDatosAdicionales);

        /// <summary>
        /// The connection string travels to the service, so the connection is attempted from the
        /// service host and not from the client machine.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool CanConnect(string connStr);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertTransaccionPos(BelreVex.Cfe.Common.Entities.TransaccionPos entity);

        /// <summary>
        /// POS transactions are listed by the issued CFE's long id, the same id type GetCfeEmitido
        /// takes.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.TransaccionPos> GetTransaccionesPos(long idCfeEmitido);

        /// <summary>
        /// Pairs with GuardarConfiguracionExportacionMemoryCompras: this one loads by company id,
        /// the other saves the whole entity.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras CargarConfiguracionExportacionMemoryCompras(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GuardarConfiguracionExportacionMemoryCompras(BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras exportacion);

        /// <summary>
        /// Mirrors ExportarMemory, but filters received CFEs with a CfeRecibidoFilter where
        /// ExportarMemory takes a CfeEmitidoFilter; both take the same export parameters, cobranza
        /// flag and TipoExportacionContable.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarMemoryCompras(BelreVex.Cfe.Common.Exportation.ParametrosExportacion parametros, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo);

        /// <summary>
        /// Takes a long log id and reports the outcome through a ResultadoReprocesamientoBitacora
        /// instead of a plain flag.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoReprocesamientoBitacora ReprocesarBitacoraConError(long id);

        /// <summary>
        /// tipoCambio is nullable, so a call may send no rate at all for the CFE.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarTipoCambioFiscalCfeEmitido(long id, decimal? tipoCambio);

        /// <summary>
        /// Returns ReferenciaCfe rows; the next two operations return the same references as client
        /// or supplier account movements and also need the company id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ReferenciaCfe> GetReferencias(long idComprobante, TipoReferencia tipoReferencia);

        /// <summary>
        /// Client-side counterpart of GetReferenciasComoMovimientosRelacionadosProv, with the same
        /// three arguments.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia);

        /// <summary>
        /// Supplier-side counterpart of GetReferenciasComoMovimientosRelacionados; only the
        /// returned movement type differs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia);

        /// <summary>
        /// Looks the card product up by a string code rather than by a numeric id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ProductoTarjeta GetProductoTarjetaPorCodigoEmisor(string codigoEmisor);

        /// <summary>
        /// The acquirer key is a string, not a numeric id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.AdquirenteTarjeta GetAdquirenteTarjetaPorIdAdquirente(string idAdquirente);

        /// <summary>
        /// Takes a RUT and a date and returns a list, which may be empty when nothing matches.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.EmisorReceptor> ObtenerDeltaEmisoresReceptores(string rut, DateTime fecha);

        /// <summary>
        /// The file content travels as a string inside the message, so its size counts against the
        /// binding's message limits.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ResultadoProcesamientoRtaSobre ProcesarRtaSobreWs(BelreVex.Cfe.Common.Entities.Empresa empresa, string archivo);

        /// <summary>
        /// Same inputs as ProcesarRtaSobreWs; only the result type differs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ResultadoProcesamientoSdaRtaSobre ProcesarSdaRtaSobreWs(BelreVex.Cfe.Common.Entities.Empresa empresa, string archivo);

        /// <summary>
        /// First call of a paged query: the out totalRows comes back in the reply with the first
        /// page.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterFirst(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, out int totalRows);

        /// <summary>
        /// Later pages: pageNumber selects the page and no total count is returned.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterPage(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// getXml lets the caller skip loading the order's XML.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreByNumeroOrden(string numeroOrden, bool getXml);

        /// <summary>
        /// Same getXml choice as the lookup by order number, keyed here by int id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreById(int idOrden, bool getXml);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateMetaOrdenMercadoLibre(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre entity);

        /// <summary>
        /// estado is required while id is nullable, so a caller can ask without naming a specific
        /// order.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir(BelreVex.Cfe.Common.Entities.MercadoLibre.EstadoMetaOrdenMercadoLibre estado, int? id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden(int idMetaOrden);

        /// <summary>
        /// Returns the new log entry's int, unlike the other log inserts in this contract, which
        /// return a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertBitacoraMetaOrden(BitacoraMetaOrdenMercadoLibre entidad);

        /// <summary>
        /// Takes the whole Empresa and declaration and returns the result as a string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string FirmarDeclaracionBeneficioFiscal(BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.DeclaracionBeneficioFiscal declaracion);

        /// <summary>
        /// The five load flags all have defaults and exist only on this First call; the matching
        /// Page operation takes none of them.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesFirst(BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        /// <summary>
        /// Carries no load flags, unlike the First call of the same query.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesPage(BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, int pageNumber);

        /// <summary>
        /// esRechazo selects between marking and unmarking with a single operation.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarRechazoEstadoCuenta(long idCfeRecibido, bool esRechazo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GuardarDatosAsistenteAlEmitir(DatosAsistenteAlEmitir datosAsistenteAlEmitir);

        /// <summary>
        /// Takes a RUT string and returns a string instead of a flag.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string GetRutInhabilitadoDgi(string rut);

        /// <summary>
        /// Returns a bool result instead of throwing for the outcome it reports.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool UpdateRangoCae(RangoCae entity);

        /// <summary>
        /// Changes only the emission type and comments of the range identified by id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ModificarTipoEmisionRangoCae(int id, bool esParaEmisionBelreVex, string comentarios);

        /// <summary>
        /// Sucursal and caja are nullable, so a range can be sought at company level; serie and
        /// numero locate the number inside a range.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RangoCae GetRangoCaeParaNumeroYSerie(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, string serie, int numero);

        /// <summary>
        /// Same first four arguments as GetRangoCaeParaNumeroYSerie, with a range id in place of
        /// the serie and number.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RangoCae GetPrevRangoCae(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, int idRangoCae);

        /// <summary>
        /// First call of the range paging pair; the total count comes back through totalRows.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCae> GetRangosCaeWithFilterFirst(RangosCaeFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCae> GetRangosCaeWithFilterPage(RangosCaeFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Excel export takes only columns and filter; ExportarRangosCae adds ParametrosExportacion
        /// as a first argument, the shape the other Exportar pairs in this contract follow too.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarRangosCaeExcel(RangoCaeColumnasReporte columnas, RangosCaeFilter filter);

        /// <summary>
        /// Deletes by int id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteRangoCae(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarRangosCae(ParametrosExportacion parametros, RangoCaeColumnasReporte columnas, RangosCaeFilter filter);

        /// <summary>
        /// All three load flags are required here, while GetCfeEmitido gives
        /// cargarPropiedadesExtendidas a default.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetCfeEmitidoByEmpresaAndUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// Both idEmpresa and idCaja are nullable, so the query can be scoped to a company, a
        /// register or neither.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml);

        /// <summary>
        /// Same scope arguments as the denied query, but returns only a count.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante);

        /// <summary>
        /// Branch-scoped counterpart of GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi, where
        /// idSucursal is required.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPorSucursalDenegadosPorDgi(int idSucursal, DateTime fechaComprobante, bool getAdenda, bool getXml);

        /// <summary>
        /// Branch-scoped counterpart of GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int GetCfeEmitidosPorSerEnviadosADgi(int idSucursal, DateTime fechaComprobante);

        /// <summary>
        /// Returns a count for one company and report date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int GetCfeEmitidosEncoladosDgiParaReporte(int idEmpresa, DateTime fechaReporte);

        /// <summary>
        /// Needs both the envelope id and the CFE id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(long idSobreEmitido, long idCfeEmitido);

        /// <summary>
        /// Keyed by company, CFE type, serie and number, the same key ExistsCfeEmitido checks
        /// without loading the CFE.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetCfeEmitidoByEmpresaTipoSerieYNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// Answers with a bool, so no CFE data is transferred.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ExistsCfeEmitido(int idEmpresa, CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// datosAdicionales defaults to true and configuracionDetalle to null; both exist only on
        /// the First call, and the Page call takes neither.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberFirst(CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        /// <summary>
        /// Takes no load flags, unlike its First call.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberPage(CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber);

        /// <summary>
        /// This paging pair takes no load flags at all.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaeFirst(CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaePage(CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber);

        /// <summary>
        /// Same defaults and paging shape as the search by number, filtered by
        /// CfeEmitidoFilterByMandante.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByMandanteFirst(CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByMandantePage(CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber);

        /// <summary>
        /// Same defaults and paging shape, filtered by sale modality.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaFirst(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaPage(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, int pageNumber);

        /// <summary>
        /// Same defaults and paging shape, filtered by signing date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterBySignDateFirst(CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterBySignDatePage(CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber);

        /// <summary>
        /// cargarPropiedadesExtendidas and esMobileApi both default to false for callers compiling
        /// against this interface.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetCfeEmitido(long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false, bool esMobileApi = false);

        /// <summary>
        /// Takes only the adenda and XML flags, with no extended-properties option.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetCfeEmitidoVersionado(long id, bool getAdenda, bool getXml);

        /// <summary>
        /// Needs both the company id and the CFE id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<VersionCFC> GetVersionesCFC(int idEmpresa, long idCfeEmitido);

        /// <summary>
        /// Paged by envelope id with no filter object.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoFirst(long idSobreEmitido, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoPage(long idSobreEmitido, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByUuidFirst(CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        /// <summary>
        /// The third argument sits where the other Page operations take pageNumber; only its name
        /// differs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByUuidPage(CfeEmitidoFilterByUuid filter, int pageSize, int pageUuid);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorFirst(CfeEmitidoFilterByReceptor filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorPage(CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber);

        /// <summary>
        /// Paged by number but returns no total count; tipoDocumento is nullable, so a document
        /// number can be sent without its type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetUltimaActividadCfeEmitidos(int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento, string documento, int pageSize, int pageNumber);

        /// <summary>
        /// Takes the same CfeEmitidoAnuladoResumido type that the homologation generator passes to
        /// AnularCFE, and returns a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long AnularCfeEmitido(CfeEmitidoAnuladoResumido cfeAnuladoResumido);

        /// <summary>
        /// Returns a ResultadoExportacion, while the detailed Excel export returns an
        /// ExportacionCfe.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoExcel(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter);

        /// <summary>
        /// maxRegExport caps the export; the ExportacionCfe returned is the same type
        /// ConsultarExportacionCfe returns by id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionCfe ExportarCfeEmitidoExcelConDetalle(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter, int maxRegExport);

        /// <summary>
        /// Only the dates, company and format are required; branch and register are nullable and
        /// the article and document filters default to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionCfe ExportarReporteVentaPorArticulos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, FormatoGeneracionReporte formato, int? idSucursal, int? idCaja, string codigo = null, string nombre = null, int? tipoDocumento = null, string numeroDocumento = null);

        /// <summary>
        /// Takes a single date and one branch.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionCfe ExportarReporteStock(DateTime fecha, int idSucursal, FormatoGeneracionReporte formato);

        /// <summary>
        /// Same export shape as the other filter-based CFE exports: ParametrosExportacion, columns,
        /// then the filter of the matching query.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoPorFechaDeFirma(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterBySignDate filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoPorNumero(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByNumber filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoPorUuid(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByUuid filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoPorReceptor(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByReceptor filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidosPendientes(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterPendientes filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidosPorTerminal(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByTerminal filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidosPorMandante(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByMandante filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidosPorModalidadDeVenta(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByModalidadDeVenta filter);

        /// <summary>
        /// motivo travels with the id, so the reason is recorded in the same call.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AceptarCfeEmitidoDgi(long id, string motivo);

        /// <summary>
        /// Same defaults and paging shape as the other CFE searches, filtered by CFE date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobanteFirst(CfeEmitidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobantePage(CfeEmitidoFilterByFechaComprobante filter, int pageSize, int pageNumber);

        /// <summary>
        /// Same defaults and paging shape, filtered by terminal.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalFirst(CfeEmitidoFilterByTerminal filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalPage(CfeEmitidoFilterByTerminal filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeEmitidoPorFechaComprobante(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByFechaComprobante filter);

        /// <summary>
        /// Takes the same filter as ReporteDeTotalesPesosPorFechaComprobante; the two return the
        /// same row type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro);

        /// <summary>
        /// Pesos counterpart of ReporteDeTotalesPorFechaComprobante over the same filter.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro);

        /// <summary>
        /// Returns a bool instead of throwing for the outcome it reports.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ReensobrarCfeRechazadoPorReceptor(long idCfeEmitido);

        /// <summary>
        /// Needs the envelope date along with its long id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ReensobrarCfesSobreRechazado(long idSobreEmitido, DateTime fechaSobre);

        /// <summary>
        /// Envelope ids go here as int, while ReensobrarCfesSobreRechazado takes a long; idEmpresa
        /// is nullable.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ReensobrarCfesMultiplesSobresRechazados(List<int> idSobres, int? idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoConsultaQr EjecutarConsultaQrCfeEmitido(long idCfeEmitido);

        /// <summary>
        /// Takes the CFE, its receiver and the signing certificate together, and returns a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertCfeEmitidoImportacion(CfeEmitido cfeEmitido, CfeEmitidoReceptor receptor, CertificadoFirma certificado);

        /// <summary>
        /// Both account-cancel operations take a transaction descriptor first, so a caller can run
        /// them inside its own transaction; the amount and previous state are nullable and all
        /// flags default to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        decimal AnularCfeEstadoCuentaProveedor(ITransactionDescriptor td, CfeBase comprobante, TipoReferencia tipo, bool testing = false, bool porNotaDebito = false, decimal? montoAnularPorDebito = null, bool porRechazoComercial = false, EstadoCfeRecibido? estadoAnterior = null);

        /// <summary>
        /// Client-side counterpart of AnularCfeEstadoCuentaProveedor, with fewer options and a
        /// nullable amount.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        decimal AnularCfeEstadoCuenta(ITransactionDescriptor td, CfeBase comprobante, bool testing = false, bool esNotaDebito = false, decimal? montoAnular = null);

        /// <summary>
        /// Compressed XML is read and written by the long CFE id in a Get/Insert pair.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitidoXmlComprimido GetCfeEmitidoXmlComprimido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertCfeEmitidoXmlComprimido(CfeEmitidoXmlComprimido entity);

        /// <summary>
        /// Get, Insert and Update of the annulment notice all use the same entity type keyed by a
        /// long id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitidoAvisoAnuladoAlReceptor GetCfeEmitidoAvisoAnuladoAlReceptor(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity);

        /// <summary>
        /// Get by long id and Insert with no return value form this log's pair.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BitacoraCfeParaFirmar GetBitacoraCfeParaFirmar(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertBitacoraCfeParaFirmar(BitacoraCfeParaFirmar entity);

        /// <summary>
        /// The receiver of an issued CFE and of a versioned CFE are read by separate operations.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitidoReceptor GetCfeEmitidoReceptor(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitidoReceptor GetCfeEmitidoVersionadoReceptor(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertCfeEmitidoReceptor(CfeEmitidoReceptor entity);

        /// <summary>
        /// idProveedor is nullable, so the query may cover every supplier; the date and currency
        /// are required.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda);

        /// <summary>
        /// Same arguments as the CFE version, for received non-electronic documents.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfneRecibido> GetCfneRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda);

        /// <summary>
        /// idCliente is nullable, as in the supplier query.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPendientesDePago(long? idCliente, DateTime fecha, string moneda);

        /// <summary>
        /// Looks the client up by company RUT and document instead of by id; the document type is
        /// nullable.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(string rutEmpresa, int? tipoDocumentoCliente, string documentoCliente, DateTime fecha, string moneda);

        /// <summary>
        /// Each Tuple pairs a credit note with a nullable decimal.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(long idCliente, DateTime fechaDesde, string moneda);

        /// <summary>
        /// Supplier counterpart of GetNotasCreditoPendientesDeCancelacion, with CfeBase as the
        /// Tuple's first item.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacionProveedor(long idCliente, DateTime fechaDesde, string moneda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosCobranza(long idCliente, DateTime fechaDesde, string moneda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidosCobranza(long idProveedor, DateTime fechaDesde, string moneda);

        /// <summary>
        /// Same defaults and paging shape as the other CFE searches, filtered for pending CFEs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(CfeEmitidoFilterPendientes filtro, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(CfeEmitidoFilterPendientes filtro, int pageSize, int pageNumber);

        /// <summary>
        /// Takes only a company id; the next two operations do the same for the last signed CFE and
        /// the last resguardo.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetUltimoComprobanteEmitido(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetUltimoComprobanteFirmado(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeEmitido GetUltimoResguardoEmitido(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CaValida GetCaValida(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CaValida> GetAllCaValida();

        /// <summary>
        /// cargarPropiedadesExtendidas has no default here.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreEmitido GetSobreEmitido(long id, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// cfeEmitidos is an array of long CFE ids sent with the envelope; the operation returns a
        /// long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertSobreEmitido(SobreEmitido entity, long[] cfeEmitidos);

        /// <summary>
        /// The first and second DGI replies are recorded by separate operations taking the same
        /// entity type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateSobreEmitidoPrimeraRespuesta(SobreEmitido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateSobreEmitidoSegundaRespuesta(SobreEmitido entity);

        /// <summary>
        /// id is nullable, so the first queued envelope can be asked for without a starting point.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreEmitido GetPrimerSobreEmitidoEncoladoEmisor(long? id, string modoDeEnvio, int idEmpresa, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// Adds queuedSince to the arguments of GetPrimerSobreEmitidoEncoladoEmisor.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreEmitido GetPrimerSobreEmitidoEncoladoDgi(long? id, string modoDeEnvio, DateTime queuedSince, int idEmpresa, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MotivoRechazoSobreEmitido> GetAllMotRechazoSobreEmitido(long idSobreEmitido);

        /// <summary>
        /// First call of the envelope-by-date paging pair; totalRows comes back in the reply.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByDateFirst(SobreEmitidoFilterByDate filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByDatePage(SobreEmitidoFilterByDate filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoFirst(SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoPage(SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorFirst(SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorPage(SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoFirst(SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoPage(SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber);

        /// <summary>
        /// Excel export takes only columns and filter; the three following exports add
        /// ParametrosExportacion.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreEmitidoExcel(SobresEmitidosColumnasReporte columnas, SobreEmitidoFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreEmitidoPorFechaDeSobre(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByDate filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreEmitidoPorReceptor(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByRutReceptor filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreEmitidoPorEncolado(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByEncolado filter);

        /// <summary>
        /// Both counts take only the company id and return an int.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int GetCountSobreEmitidoPendienteEnvio(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int GetCountSobreEmitidoNoSePudoEnviar(int idEmpresa);

        /// <summary>
        /// The single-envelope actions here return bool, while their multi-envelope versions return
        /// nothing.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool PasarEstadoErrorAEnEsperaDeEnvio(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool VolverAEnviarSobreRechazadoDgi(long id);

        /// <summary>
        /// Takes int envelope ids and a nullable company, like
        /// ReensobrarCfesMultiplesSobresRechazados.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void VolverAEnviarMultiplesSobres(List<int> idSobres, int? idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool DescartarSobreReceptor(long id);

        /// <summary>
        /// Multi-envelope counterpart of DescartarSobreReceptor, with int ids and a nullable
        /// company.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DescartarMultiplesSobresReceptor(List<int> idSobres, int? idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ConfirmarManualmenteSobreDgi(long id);

        /// <summary>
        /// Certificates are keyed by issuer and serial number, the same pair CertificadoFirmaExists
        /// checks.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CertificadoFirma GetCertificadoFirma(string emisor, string serialNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool CertificadoFirmaExists(string emisor, string serialNumber);

        /// <summary>
        /// Returns a bool, so a caller can tell a new insert from an existing certificate without a
        /// fault.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool InsertCertificadoFirmaIfNotExists(CertificadoFirma entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        EmisorReceptor GetEmisorReceptor(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        EmisorReceptor GetEmisorReceptorByRut(string rut);

        /// <summary>
        /// ruts is a single string, not a list.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EmisorReceptor> GetEmisorReceptorByRuts(string ruts);

        /// <summary>
        /// Returns an int, the same id type GetEmisorReceptor takes.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertEmisorReceptor(EmisorReceptor entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEmisorReceptor(EmisorReceptor entity);

        /// <summary>
        /// patron defaults to null for callers compiling against this interface.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EmisorReceptorResumido> GetAllEmisorReceptorResumido(string patron = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EmisorReceptor> GetEmisorReceptorWithFilterFirst(EmisorReceptorFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EmisorReceptor> GetEmisorReceptorWithFilterPage(EmisorReceptorFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarEmisoresReceptoresExcel(EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarEmisoresReceptores(ParametrosExportacion parametros, EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter);

        /// <summary>
        /// The DGI file travels as compressed bytes, so the message carries the packed form.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ProcesarArchivoEmisoresDgi(byte[] xmlComprimido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EmisorReceptor> ObtenerNuevosEmisoresReceptores();

        /// <summary>
        /// cargarPropiedadesExtendidas defaults to false here but is required in the two lookups
        /// after it.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibido GetCfeRecibido(long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibido GetCfeRecibidoByIdAndUuid(long id, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// id is nullable, as in the envelope queue queries.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibido GetPrimerCfeRecibidoEncolado(long? id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCfeRecibidoEnviadoErp(CfeRecibido entity);

        /// <summary>
        /// Same five load flags with defaults as the search by pending debt; the Page call takes
        /// none of them.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByNumberFirst(CfeRecibidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByNumberPage(CfeRecibidoFilterByNumber filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobanteFirst(CfeRecibidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobantePage(CfeRecibidoFilterByFechaComprobante filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoFirst(long idSobreRecibido, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoPage(long idSobreRecibido, int pageSize, int pageNumber);

        /// <summary>
        /// Accepts many CFEs in one call; there is no return value.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AceptarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorAceptar);

        /// <summary>
        /// The rejection reasons are one list applied to the whole batch of CFEs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void RechazarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorRechazar, List<MotivoGlosa> motivosRechazo);

        /// <summary>
        /// Same load flags as the other received-CFE searches.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoFirst(CfeRecibidoFilterByEstado filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        /// <summary>
        /// The third argument sits where the other Page operations take pageNumber.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoPage(CfeRecibidoFilterByEstado filter, int pageSize, int pageEstado);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaFirst(CfeRecibidoFilterByFechaAlta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaPage(CfeRecibidoFilterByFechaAlta filter, int pageSize, int pageNumber);

        /// <summary>
        /// Excel export takes only columns and filter; the filter-based exports after it add
        /// ParametrosExportacion.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoExcel(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionCfe ExportarCfeRecibidoExcelConDetalle(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter, int maxRegExport);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorNumero(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByNumber filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorFechaComprobante(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaComprobante filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorFechaAlta(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaAlta filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpFirst(CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpPage(CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorFechaEnvioErp(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaEnvioErp filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorEstado(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByEstado filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfeRecibidoPorDeuda(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByDeuda filter);

        /// <summary>
        /// Received CFEs are found by company and UUID, or by company, issuer RUT, type, serie and
        /// number in the next operation.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibido GetCfeRecibidoByUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibido GetCfeRecibidoByTipoSerieNumero(int idEmpresa, string rutEmisor, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// Returns nothing but sets the out flag actualizar, which WCF sends back in the reply.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarEstadoEnDgiCfeRecibido(CfeRecibido cfeRecibido, Empresa empresa, out bool actualizar);

        /// <summary>
        /// Takes the key of a received CFE instead of the entity and returns a string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ActualizarEstadoEnDgiCfeRecibidoPorTipoSerieNumero(Empresa empresa, string rucEmisor, CfeTypes tipoCfe, string serie, int numero);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ObtenerEstadoEnDgiCfeRecibido(CfeRecibido cfeRecibido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreRecibido GetSobreRecibido(long id, bool getXml, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// Finds the envelope by receiver RUT, issuer RUC, issuer id and date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreRecibido GetSobreRecibidoByRucAndIdEmisor(string rutReceptor, string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateSobreRecibidoEstado(SobreRecibido entity);

        /// <summary>
        /// idAPartirDe is nullable, so the queue can be read from its start.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreRecibido GetPrimerSobreRecibidoEncoladoEmisor(long? idAPartirDe, string modoDeRecepcion, int idEmpresa, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByDateFirst(SobreRecibidoFilterByDate filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByDatePage(SobreRecibidoFilterByDate filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoFirst(SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoPage(SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorFirst(SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorPage(SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreRecibidoExcel(SobresRecibidosColumnasReporte columnas, SobreRecibidoFilter filter);

        /// <summary>
        /// idEmpresa is nullable; the file travels as a string and the outcome comes back as a
        /// string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ValidarSobreRecibido(int? idEmpresa, string nombreArchivo, string archivo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreRecibidoPorFechaDeSobre(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByDate filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarSobreRecibidoPorRutEmisor(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByRutEmisor filter);

        /// <summary>
        /// Same result type as ProcesarSobreRecibidoWs, which takes no file name.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoProcesamientoSobre ProcesarSobreRecibido(Empresa empresa, string nombreArchivo, string archivo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoProcesamientoSobre ProcesarSobreRecibidoWs(Empresa empresa, string archivo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoProcesamientoAvisoAnul ProcesarAvisoAnulacionPorRechazoDgiWs(Empresa empresa, string archivo);

        /// <summary>
        /// Identifies the company by RUT string, where InsertCfeEmitidoImportacion takes a receptor
        /// and a certificate.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertCfeRecibidoImportacion(CfeRecibido cfeRecibido, string rutEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Parametros GetParametros(int id);

        /// <summary>
        /// The date key is an int, not a DateTime, so the caller must send it in the same integer
        /// form the stored rows use.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ValorUi GetValorUi(int fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ValorUi> GetAllValoresUi();

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertValorUi(ValorUi entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateValorUi(ValorUi entity);

        /// <summary>
        /// Creates the report only when none exists for the company, date and sending mode.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void SetupReporteIfNotExists(int idEmpresa, DateTime fechaReporte, string modoDeEnvio);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Reporte GetReporte(long id, bool cargarPropiedadesExtendidas);

        /// <summary>
        /// id is nullable, so the next report to generate can be asked for without an id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Reporte GetReporteAGenerar(long? id);

        /// <summary>
        /// Returns a bool and stores the XML text with the applied code mappings in one call.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool InsertOrUpdateReportVersionXml(Reporte entity, DateTime fechaGeneracion, string xml, string mapeosCodigoCasaDgiAplicados);

        /// <summary>
        /// id is nullable, as in GetReporteAGenerar.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Reporte GetPrimerReporteEncoladoDgi(long? id, string modoDeEnvio);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool SetEstadoReporte(Reporte entity, EstadoReporte estado);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Reporte> GetReporteWithFilterByDateFirst(ReporteFilterByDate filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Reporte> GetReporteWithFilterByDatePage(ReporteFilterByDate filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Reporte GetReporteByEmpresaFecha(int idEmpresa, DateTime fechaReporte);

        /// <summary>
        /// Covers a date range and returns a string; the homologation flag has no default.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string GenerarReporte(int idEmpresa, DateTime fechaReporteDesde, DateTime fechaReporteHasta, string modoEnvio, bool homologacionSimplificada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Reporte RegenerarReporte(long idReporte);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReportesExcel(ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter);

        /// <summary>
        /// Sets the sending sequence of a report by its int id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ModificarSecuenciaReporte(int idReporte, int secuenciaEnvio);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReportes(ParametrosExportacion parametros, ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter);

        /// <summary>
        /// Takes the report, its version and the signing certificate together, and returns a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertReporteImportacion(Reporte reporte, VersionReporte version, CertificadoFirma certificado);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        VersionReporte GetVersionReporte(long idVersionReporte, bool getXml);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<VersionReporte> GetVersionReporteWithFilterFirst(VersionReporteFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<VersionReporte> GetVersionReporteWithFilterPage(VersionReporteFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MotivoRechazoReporte> GetAllMotRechazoReporte(long idVersionReporte);

        /// <summary>
        /// The report goes in as a string and the PDF comes back as bytes;
        /// GenerarPDFReporteDiarioRangos has the same shape.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        byte[] GenerarPDFReporteDiarioTotales(string reporte);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        byte[] GenerarPDFReporteDiarioRangos(string reporte);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CategoriaMail GetCategoriaMail(int categoria);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CategoriaMail> GetAllCategoriaMail();

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMail GetNotificacionMail(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMail GetFirstNotificacionMailToSend(int idEmpresa);

        /// <summary>
        /// category is an int and subCategory a string, the same pair
        /// GetLastNotificacionMailForCategory takes.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMail GetFirstNotificacionMailToSendForCategory(int category, string subCategory, int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMail GetLastNotificacionMailForCategory(int category, string subCategory, int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMail GetFirstSystemNotificacionMailToSend();

        /// <summary>
        /// replacePrevious and the attachment list travel with the notification in one call.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertNotificacionMail(NotificacionMail entity, bool replacePrevious, List<AdjuntoNotificacionMail> attachments);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateNotificacionMail(NotificacionMail entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<AdjuntoNotificacionMail> GetAttachmentsNotificacionMail(int idNotificacionMail);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaFirst(NotificacionMailFilterByFechaAlta filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaPage(NotificacionMailFilterByFechaAlta filter, int pageSize, int pageNumber);

        /// <summary>
        /// The user-panel operations take company and login; the Admin versions below take only the
        /// login.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int CantidadDeNotificacionesMailPendientesParaUsuario(int idEmpresa, string login);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarListaNotificacionesMailComoVistas(int idEmpresa, string login, List<int> idNotificaciones);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarNotificacionMailComoVista(int idEmpresa, string login, int idNotificacion);

        /// <summary>
        /// Marks as seen every notification up to the given id that the panel filter selects.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarTodasNotificacionesMailComoVistasHasta(int idNotificacion, NotificacionMailFilterPanelNotificaciones filter);

        /// <summary>
        /// Paging pair for the user panel; the Admin pair uses a separate filter and result type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesFirst(NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesPage(NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login, NotificacionMailConfiguracionPersonalInicio configuracion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        NotificacionMailConfiguracionPersonalInicio ObtenerPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(string login);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarListaNotificacionesMailComoVistasAdmin(string login, List<int> idNotificaciones);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarNotificacionMailComoVistaAdmin(string login, int idNotificacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarTodasNotificacionesMailComoVistasHastaAdmin(int idNotificacion, NotificacionMailFilterPanelNotificacionesAdmin filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber);

        /// <summary>
        /// parametros is a single string, split by the server.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EnviarPdfEmailReceptor(long id, string mailFrom, string mailTo, string subject, string parametros);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioEfectiva(string login);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuario(string rutEmpresa);

        /// <summary>
        /// Name/value parameters exist at three levels: system by name, company by id and name, and
        /// user by login and name.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ParametroNvDeSistema GetParametroNvDeSistema(string nombre);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertParametroNvDeSistema(ParametroNvDeSistema entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateParametroNvDeSistema(ParametroNvDeSistema entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ParametroNvDeEmpresa GetParametroNvDeEmpresa(int idEmpresa, string nombre);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertParametroNvDeEmpresa(ParametroNvDeEmpresa entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateParametroNvDeEmpresa(ParametroNvDeEmpresa entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ParametroNvDeUsuario GetParametroNvDeUsuario(string login, string nombre);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertParametroNvDeUsuario(ParametroNvDeUsuario entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateParametroNvDeUsuario(ParametroNvDeUsuario entity);

        /// <summary>
        /// The four Someter operations share a timeout and a RequerimientoParaUcfe; MensajeIda
        /// lists request message types and ResultadoUcfe the reply codes of an accepted emission.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RespuestaDeUcfe SometerRequerimientoUcfe(int timeout, RequerimientoParaUcfe req);

        /// <summary>
        /// Adds a pool name to SometerRequerimientoUcfe.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RespuestaDeUcfe SometerRequerimientoUcfePool(int timeout, RequerimientoParaUcfe req, string poolName);

        /// <summary>
        /// Adds a login to SometerRequerimientoUcfe.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RespuestaDeUcfe SometerRequerimientoUcfeGestion(int timeout, RequerimientoParaUcfe req, string login);

        /// <summary>
        /// Takes both the pool name and the login.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        RespuestaDeUcfe SometerRequerimientoUcfePoolGestion(int timeout, RequerimientoParaUcfe req, string poolName, string login);

        /// <summary>
        /// The three validator configurations each have Get by id, list per company, Insert
        /// returning int and Update; InsertEmpresa and UpdateEmpresa take the same three types.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ConfiguracionValidadorTotales GetConfiguracionValidadorTotales(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ConfiguracionValidadorTotales> GetConfiguracionValidadorTotalesParaEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ConfiguracionValidadorImpuestos GetConfiguracionValidadorImpuestos(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ConfiguracionValidadorImpuestos> GetConfiguracionValidadorImpuestosParaEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ConfiguracionValidadorCabVsDet GetConfiguracionValidadorCabVsDet(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ConfiguracionValidadorCabVsDet> GetConfiguracionValidadorCabVsDetParaEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Notificacion GetFirstNotificacionToSend();

        /// <summary>
        /// Same query as GetFirstNotificacionToSend, narrowed to one TipoNotificacion.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Notificacion GetFirstNotificacionToSendForType(TipoNotificacion tipoNotificacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertNotificacion(Notificacion entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateNotificacion(Notificacion entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(int idEmpresa, DateTime fechaAlta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Notificacion> GetNotificacionesWithFilterByDateFirst(NotificacionFilterByDate filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Notificacion> GetNotificacionesWithFilterByDatePage(NotificacionFilterByDate filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Notificacion GetNotificacionById(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ReenviarNotificacion(int id);

        /// <summary>
        /// Resends many notifications in one call, by int ids.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ReenviarNotificaciones(List<int> ids);

        /// <summary>
        /// Notifier parameters are keyed by company, notifier type and name;
        /// DeleteParametroNotificadorPorClave removes by that key without the entity.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ParametroNotificador GetParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador, string nombre);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ParametroNotificador> GetAllParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertParametroNotificador(ParametroNotificador entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateParametroNotificador(ParametroNotificador entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteParametroNotificador(ParametroNotificador entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteParametroNotificadorPorClave(int idEmpresa, TipoNotificador tipoNotificador, string nombre);

        /// <summary>
        /// Takes a transaction descriptor first so the insert can join the caller's transaction,
        /// and returns a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertReporteCfeAnuladoIfNotExistsWithTd(ITransactionDescriptor td, ReporteCfeAnulado entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeAlmacenado GetCfeAlmacenado(long id, bool obtenerModelo);

        /// <summary>
        /// Terminal and branch go by code strings and the legends by int ids; UpdateCfeAlmacenado
        /// adds a comment.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, List<int> leyendas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, string comentario, List<int> leyendas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeAlmacenado> GetCfeAlmacenadosWithFilterFirst(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<CfeAlmacenado> GetCfeAlmacenadosWithFilterPage(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber);

        /// <summary>
        /// Returns the new copy, with its creating user and codes sent by the caller.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeAlmacenado CopiarCfeAlmacenado(CfeAlmacenado entidad, string usuarioCreacion, string codigoTerminal, string codigoSucursal);

        /// <summary>
        /// Takes the user along with the id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EliminarCfeAlmacenado(long id, string usuario);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraCfeAlmacenado> GetBitacoraParaCfeAlmacenado(long idCfeAlmacenado);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraCfeAlmacenado(BitacoraCfeAlmacenado entidad);

        /// <summary>
        /// Each log type has a list Get by the parent's long id and an Insert returning a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitido(long idCfeEmitido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitidoVersionado(long idCfeEmitido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraCfeEmitido(BitacoraCfeEmitido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraSobreEmitido> GetBitacoraParaSobreEmitido(long idSobreEmitido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraSobreEmitido(BitacoraSobreEmitido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraCfeRecibido> GetBitacoraParaCfeRecibido(long idCfeRecibido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraCfeRecibido(BitacoraCfeRecibido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraSobreRecibido> GetBitacoraParaSobreRecibido(long idSobreRecibido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraSobreRecibido(BitacoraSobreRecibido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraReporteDiario> GetBitacoraParaReporteDiario(long idReporte);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraReporteDiario(BitacoraReporteDiario entidad);

        /// <summary>
        /// The issued-CFE tags here and the received-CFE tags further down follow the same shape:
        /// Insert returns int, lists per company, paging pair, ids per CFE, and batch assign and
        /// remove.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        EtiquetaCfeEmitido GetEtiquetaCfeEmitido(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteEtiquetaCfeEmitido(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidoEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterFirst(EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterPage(EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<int> ObtenerIdsEtiquetaDeCfeEmitido(long idCfeEmitido);

        /// <summary>
        /// Assigns one tag to many CFEs by their long ids.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AsignarEtiquetaACfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void RemoverEtiquetaDeCfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraDeRecepcion(BitacoraDeRecepcion entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaFirst(BitacoraDeRecepcionFiltroFecha filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaPage(BitacoraDeRecepcionFiltroFecha filter, int pageSize, int pageNumber);

        /// <summary>
        /// Returns the compressed received file as a string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string GetBitacoraDeRecepcionArchivoRecibidoComprimido(long idBitacoraDeRecepcion);

        /// <summary>
        /// Both load flags are required, so the caller chooses whether the file and the error are
        /// loaded.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BitacoraDeRecepcion GetBitacoraDeRecepcion(long id, bool cargarArchivoRecibido, bool cargarError);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string GetBitacoraDeRecepcionError(long idBitacoraDeRecepcion);

        /// <summary>
        /// Counts for one company and date and returns a long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long ContarErroresEnBitacoraDeRecepcion(int idEmpresa, DateTime fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        EtiquetaCfeRecibido GetEtiquetaCfeRecibido(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteEtiquetaCfeRecibido(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidoEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterFirst(EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterPage(EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<int> ObtenerIdsEtiquetaDeCfeRecibido(long idCfeRecibido);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AsignarEtiquetaACfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void RemoverEtiquetaDeCfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos);

        /// <summary>
        /// Envelope and received-CFE XML use the same Get/Insert pair by long id as issued CFEs.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreEmitidoXmlComprimido GetSobreEmitidoXmlComprimido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertSobreEmitidoXmlComprimido(SobreEmitidoXmlComprimido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        CfeRecibidoXmlComprimido GetCfeRecibidoXmlComprimido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertCfeRecibidoXmlComprimido(CfeRecibidoXmlComprimido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SobreRecibidoXmlComprimido GetSobreRecibidoXmlComprimido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertSobreRecibidoXmlComprimido(SobreRecibidoXmlComprimido entity);

        /// <summary>
        /// Compares against the system policy; CompararContraPoliticaSeguridadMinima does the same
        /// against the minimum policy.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CompararContraPoliticaSeguridadSistema(BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario politicaSeguridadUsuario);

        /// <summary>
        /// cargarDatosAdicionales defaults to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Cliente GetCliente(long id, bool cargarDatosAdicionales = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertCliente(BelreVex.Cfe.Common.Entities.Cliente entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCliente(BelreVex.Cfe.Common.Entities.Cliente entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteCliente(BelreVex.Cfe.Common.Entities.Cliente entity);

        /// <summary>
        /// Both load flags are required here.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.Cliente> BuscarClientes(BelreVex.Cfe.Common.Entities.ClientesFilter filtro, bool cargarMonedas, bool cargarDireccionesAdicionales);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.DireccionAdicionalCliente> SelectDireccionesAdicionales(long idCliente);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterFirst(BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, out int totalRows);

        /// <summary>
        /// cargarMonedas defaults to true on this Page call, while the First call has no such flag.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterPage(BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, int pageNumber, bool cargarMonedas = true);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        DateTime? GetFechaInicializacionCliente(long idCliente, string moneda);

        /// <summary>
        /// Supplier counterpart of GetFechaInicializacionCliente; its id argument is still named
        /// idCliente.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        DateTime? GetFechaInicializacionProveedor(long idCliente, string moneda);

        /// <summary>
        /// The credit notes map a long id to Tuples of id, amount and TipoReferencia; td defaults
        /// to null and esEmision to false. Supplier receipts and issued resguardos are used here,
        /// received ones in the client version.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InicializarEstadoCuentaProveedor(BelreVex.Cfe.Common.Entities.Cliente entity, List<long> idsComprobantesPendientes, List<long> idsCfnePendientes, string moneda, Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, List<ReciboProveedor> recibos, List<ResguardoEmitido> resguardos, DateTime fechaSaldoInicial, decimal saldoInicial, decimal saldoInicialNotasAsociadas, List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas, ITransactionDescriptor td = null, bool esEmision = false);

        /// <summary>
        /// Client counterpart of InicializarEstadoCuentaProveedor with Recibo and ResguardoRecibido
        /// lists; the other arguments line up.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InicializarEstadoCuentaCliente(BelreVex.Cfe.Common.Entities.Cliente entity, List<long> idsComprobantesPendientes, List<long> cfnePendientes, string moneda, Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, List<Recibo> recibos, List<ResguardoRecibido> resguardos, DateTime fechaSaldoInicial, decimal saldoInicial, decimal saldoInicialNotasAsociadas, List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas, ITransactionDescriptor td = null, bool esEmision = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        TipoCambio GetTipoCambio(int idEmpresa, string tipoMoneda, DateTime fecha);

        /// <summary>
        /// The Tuple returns a nullable rate, a flag and a list of dates; decimales defaults to
        /// true.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Tuple<decimal?, bool, List<DateTime>> GetValorBCU(int idEmpresa, string tipoMoneda, DateTime fecha, bool decimales = true);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertUpdateTipoCambio(TipoCambio entity);

        /// <summary>
        /// Searches by a single pattern string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RetencionPercepcion> BuscarRetencionesPercepciones(string pattern);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GuardarConfiguracionExportacionMemory(ExportacionMemory exportacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionMemory CargarConfiguracionExportacionMemory(int idEmpresa);

        /// <summary>
        /// Issued-CFE counterpart of ExportarMemoryCompras.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarMemory(ParametrosExportacion parametros, CfeEmitidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo);

        /// <summary>
        /// The Excel and PDF exports of totals take the same filter and currency choice.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReporteExcelDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        byte[] ExportarReportePdfDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte);

        /// <summary>
        /// The pesos choice is a bool here, while the totals-by-date exports use TipoMonedaReporte.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReporteExcelDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        byte[] ExportarReportePdfDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos);

        /// <summary>
        /// Comments of issued CFEs, received CFEs and debtors each have a list Get by long id and
        /// an Insert returning long.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComentarioCfeEmitido> GetComentariosCfeEmitido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertComentarioCfeEmitido(ComentarioCfeEmitido comentario);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComentarioCfeRecibido> GetComentariosCfeRecibido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertComentarioCfeRecibido(ComentarioCfeRecibido comentario);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComentarioDeudor> GetComentariosDeudor(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertComentarioDeudor(ComentarioDeudor comentario);

        /// <summary>
        /// Returns debts keyed by string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Dictionary<string, DeudaWs> GetDeudoresWs(string rucEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Deudor> GetDeudoresWithFilterFirst(DeudoresFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Deudor> GetDeudoresWithFilterPage(DeudoresFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// porVencimiento appears in the debtor table operations and in the supplier-debt ones
        /// below.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CalculoInicialDeuda(int idEmpresa, bool porVencimiento);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool TablaDeudoresVacia(int idEmpresa, bool porVencimiento);

        /// <summary>
        /// Each Tuple holds a client id, a string and a list of strings; GenerarFechaRecalculo
        /// takes a client id and a currency list of the same shape.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<long, string, List<string>>> ObtenerListaDeudoresRecalcularFecha(DeudoresFilter filter, bool tablaVacia);

        /// <summary>
        /// td defaults to null; esElUltimo tells the call whether it handles the last client of a
        /// batch.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GenerarFechaRecalculo(int idEmpresa, long idCliente, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null);

        /// <summary>
        /// Debt is read per client, currency and company.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Deudor GetDeudaCliente(long idCliente, string moneda, int idEmpresa);

        /// <summary>
        /// Supplier debt mirrors the debtor operations above.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(ProveedorDeudaFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(ProveedorDeudaFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CalculoInicialDeudaProveedor(int idEmpresa, bool porVencimiento);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool TablaProveedorDeudaVacia(int idEmpresa, bool porVencimiento);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<long, string, List<string>>> ObtenerListaProveedorDeudaRecalcularFecha(ProveedorDeudaFilter filter, bool tablaVacia);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GenerarFechaRecalculoProveedor(int idEmpresa, long idProveedor, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProveedorDeuda GetDeudaAProveedor(long idProveedor, string moneda, int idEmpresa);

        /// <summary>
        /// proximoContacto is nullable, so a contact may be recorded without a next date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ContactarDeudor(long idCliente, string login, string comentario, DateTime? proximoContacto);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ModificarPrioridadDeudor(long idCliente, PrioridadDeudor prioridad);

        /// <summary>
        /// prioridad is nullable, so a debtor can be assigned without changing priority.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AsignarDeudor(long idCliente, string login, PrioridadDeudor? prioridad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DesasignarDeudor(long idCliente);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        MovimientoCuentaProveedor GetMovimientoCuentaProveedor(int id);

        /// <summary>
        /// Movement insert, update and delete take an optional transaction descriptor that defaults
        /// to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        MovimientoCuentaCliente GetMovimientoCuentaCliente(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null);

        /// <summary>
        /// Both account statements take id, company, currency and a closed date range.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaCliente> GetEstadoCuentaCliente(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaProveedor> GetEstadoCuentaProveedor(long idProveedor, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(long idCliente, DateTime fecha, string moneda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MovimientoCuentaProveedor> GetMovimientosPendientesDePagoProveedor(long idProveedor, DateTime fecha, string moneda);

        /// <summary>
        /// Each Tuple pairs a movement with the per-document movements related to it.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>> GetMovimientosRelacionados(TipoReferencia tipoReferenciado, long idComprobante);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>> GetMovimientosRelacionadosProveedor(TipoReferencia tipoReferenciado, long idComprobante);

        /// <summary>
        /// Takes the same arguments as GetEstadoCuentaCliente plus an output format.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarEstadoCuentaProveedor(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato);

        /// <summary>
        /// Takes the same range arguments as the export plus a destination address.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EnvioCorreoEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, string mailTo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ReciboProveedor GetReciboProveedor(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertReciboProveedor(ReciboProveedor entity);

        /// <summary>
        /// Supplier receipts and client receipts below each have paging pairs by date and by
        /// number.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaFirst(ReciboProveedorFilterByFecha filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaPage(ReciboProveedorFilterByFecha filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberFirst(ReciboProveedorFilterByNumero filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberPage(ReciboProveedorFilterByNumero filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarRecibosProveedorExcel(ReciboProveedorFilter filter);

        /// <summary>
        /// td defaults to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularReciboProveedor(ReciboProveedor entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Recibo GetRecibo(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertRecibo(Recibo entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularRecibo(Recibo entity, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Recibo> GetRecibosWithFilterByFechaFirst(ReciboFilterByFecha filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Recibo> GetRecibosWithFilterByFechaPage(ReciboFilterByFecha filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Recibo> GetRecibosWithFilterByNumberFirst(ReciboFilterByNumero filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Recibo> GetRecibosWithFilterByNumberPage(ReciboFilterByNumero filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarRecibosExcel(ReciboFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResguardoRecibido GetResguardoRecibido(int id);

        /// <summary>
        /// Insert of received and issued resguardos returns an int; annulment takes the entity.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertResguardoRecibido(ResguardoRecibido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularResguardoRecibido(ResguardoRecibido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResguardoEmitido GetResguardoEmitido(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertResguardoEmitido(ResguardoEmitido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularResguardoEmitido(ResguardoEmitido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MedioPagoRecibo> GetMediosPago(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertMedioPago(MedioPagoRecibo entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterFirst(BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterPage(BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber);

        /// <summary>
        /// Besides totalRows, the First call returns the initial and final stock as out decimals;
        /// the Page call returns neither.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraStock> GetBitacoraStockWithFilterFirst(BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows, out decimal stockInicial, out decimal stockFinal);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraStock> GetBitacoraStockWithFilterPage(BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraStock(BitacoraStock entity);

        /// <summary>
        /// History is per product and branch over a date range.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarHistorialStock(long idProducto, int idSucursal, DateTime fechaDesde, DateTime fechaHasta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        PagoACuentaCliente GetPagoACuentaCliente(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertPagoACuentaCliente(PagoACuentaCliente entity);

        /// <summary>
        /// Mail templates follow the Get, paging pair, Insert returning int, Update and Delete
        /// pattern.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        PlantillaCorreo GetPlantillaCorreo(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<PlantillaCorreo> GetPlantillasCorreoWithFilterFirst(PlantillaCorreoFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<PlantillaCorreo> GetPlantillasCorreoWithFilterPage(PlantillaCorreoFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertPlantillaCorreo(PlantillaCorreo entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdatePlantillaCorreo(PlantillaCorreo entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeletePlantillaCorreo(PlantillaCorreo entity);

        /// <summary>
        /// idEmpresa is nullable, so the count can cover every company; mesesHaciaAtras sets how
        /// many months back it reaches.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarProveedorDeudaExcel(ProveedorDeudaFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarDeudoresExcel(DeudoresFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarProductosExcel(ProductoColumnasReporte columnas, ProductosFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarProductos(ParametrosExportacion parametros, ProductosFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarClientesExcel(ClienteColumnasReporte columnas, ClientesFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarClientes(ParametrosExportacion parametros, ClientesFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarListaPreciosItemExcel(ListaPreciosItemFilter filter);

        /// <summary>
        /// Ranges pending annulment and annulled ranges each have a paging pair.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterFirst(RangoCfePendienteAnulacionFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterPage(RangoCfePendienteAnulacionFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterFirst(RangoCfeAnuladoFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterPage(RangoCfeAnuladoFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Discards many ranges by int ids with one comment.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DescartarRangoCfePendienteAnulacion(List<int> ids, string comentarios);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarComoPendienteRangoCfePendienteAnulacion(int id, string comentarios);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularRangoCfePendienteAnulacion(List<int> ids);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DesaprobarRangoCfeAnulado(int id, string comentarios);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertRangoCfeAnulado(RangoCfeAnulado entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<MapeoCodigoCasaDgi> GetMapeoCodigoCasaDgiByIdEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos);

        /// <summary>
        /// Update takes the whole list plus the company id; insert takes only the list.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos, int idEmpresa);

        /// <summary>
        /// Takes the same filter as GenerarReporte2181, which returns the rows instead of an
        /// export.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro, FormatoGeneracionReporte formato);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ComprobanteImpuestosFechaComprobante> GenerarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarServiciosMisanex(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, FormatoGeneracionReporte formato);

        /// <summary>
        /// tipo is nullable only here; the query and cancel operations require it.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EnviarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago? tipo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        EstadoPlataformaPago ConsultarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CancelarEnvioCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo);

        /// <summary>
        /// Starts a process with the sets to certify as flags; the Pasar operations below move it
        /// by id and return the updated process.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion IniciarProcesoHomologacion(int idEmpresa, DateTime fechaPostulacion, bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta, string usuario, string password, bool esProveedorResponsable);

        /// <summary>
        /// decryptPassword decides whether the stored password comes back decrypted.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ProcesoHomologacion> GetProcesosHomologacion(int idEmpresa, bool decryptPassword);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAPostulacion2(int idProceso, string usuario, string password);

        /// <summary>
        /// Changes the credentials, dates and certification flags in one call.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion ModificarDatosPostulacion(int idProceso, string usuario, string password, DateTime fechaPostulacionEfectiva, DateTime fechaHomologacionPlanificada, bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionACertificadoDigital(int idProceso);

        /// <summary>
        /// Takes the test URL along with the id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAPruebas(int idProceso, string urlPruebas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAHomologacion1(int idProceso);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAHomologacion2(int idProceso);

        /// <summary>
        /// Takes the compliance-declaration date along with the id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAEmisor1(int idProceso, DateTime fechaDeclaracionCumplimiento);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion CancelarProcesoHomologacion(int idProceso);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SaldoACuentaProveedor GetSaldoACuentaProveedor(long idProveedor, string moneda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        SaldoACuentaCliente GetSaldoACuentaCliente(long idCliente, string moneda);

        /// <summary>
        /// estados is an array; the dates and day count are nullable, so each criterion can be left
        /// out.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ProcesoHomologacion> GetProcesosHomologacionParaAlertas(EstadoProcesoHomologacion[] estados, DateTime? fechaPostulacion, DateTime? fechaHomologacion, DateTime? fechaProduccion, int? diasSinDeclaracionCumplimiento, bool importaFechaEnvioSiguienteAlerta);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ProcesoHomologacion> GetProcesosHomologacionByEstados(EstadoProcesoHomologacion[] estados);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateProcesoHomologacion(ProcesoHomologacion proceso);

        /// <summary>
        /// Hiding and showing a process are separate operations, each returning the process.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion PasarProcesoHomologacionAOculto(int idProceso);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion VolverAMostrarProcesoHomologacion(int idProceso);

        /// <summary>
        /// Inserts and updates the collectors as one list per company.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertUpdateCobradores(List<Cobrador> cobradores, int idEmpresa);

        /// <summary>
        /// deshabilitados is nullable, so the list may include both enabled and disabled
        /// collectors.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Cobrador> GetCobradoresByIdEmpresa(int idEmpresa, bool? deshabilitados);

        /// <summary>
        /// idCobrador is nullable, so a receipt can be left without a collector.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ModificarCobrador(int idRecibo, int? idCobrador);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Indicador> GetAllIndicadores(bool getXml);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Indicador GetIndicadorById(int id);

        /// <summary>
        /// Same decryptPassword choice as GetProcesosHomologacion, for one process.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ProcesoHomologacion GetProcesoHomologacion(int id, bool decryptPassword);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertPeriodo(PeriodoContableExportable entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdatePeriodo(PeriodoContableExportable entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<PeriodoContableExportable> GetPeriodosWithFilterFirst(PeriodoContableExportableFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<PeriodoContableExportable> GetPeriodosWithFilterPage(PeriodoContableExportableFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarDeltaCfeEmitidosPeriodoContable(int id, CfeEmitidosColumnasReporte columnas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarPeriodoContableParaAlertar(int id, bool alertar);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarPeriodoContableComoExportado(int id, DateTime fechaExportacion);

        /// <summary>
        /// Takes a transaction descriptor first, so the invalidation can join the caller's
        /// transaction.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InvalidarPeriodoContable(ITransactionDescriptor td, DateTime fecha, int idEmpresa, InvalidacionPeriodoContable invalidadoPor, string mensaje);

        /// <summary>
        /// Loads the emission data for a company and login, with the price-list and non-electronic
        /// flags.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        DatosParaEmision GetDatosParaEmision(int idEmpresa, bool tieneListaPrecios, bool esCfne, string login);

        /// <summary>
        /// The references are Tuples whose first three items are a CFE type, a serie and a number,
        /// the key GetCfeEmitidoByEmpresaTipoSerieYNumero uses, followed by three nullable values.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        DatosParaEmisionAlEmitir GetDatosParaEmisionAlEmitir(int idEmpresa, bool tieneFuncionesErp, bool esCfne, bool deshabilitarAlertaFecha, string nroDoc, int tipoDoc, string moneda, DateTime fechaComprobante, CfeTypes tipoCfe, List<Tuple<CfeTypes, string, int, decimal?, int?, decimal?>> referencias, decimal montoComprobante, bool cobranza, bool habilitarAlertaPrimerEnvio);

        /// <summary>
        /// td defaults to null; the amount and comment go with the document id and type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void PagarComprobanteConSaldoACuentaCliente(long idComprobante, TipoReferencia tipo, decimal montoSaldar, string comentario, ITransactionDescriptor td = null);

        /// <summary>
        /// Both dates are nullable, so either end of the range can be open.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ItemVentaDashboard> ObtenerDetalleVentasParaDashboard(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ItemCompraDashboard> ObtenerDetalleComprasParaDashboards(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal, bool esDeServicios);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<ParametroDashboard> ObtenerValoresDeUnParametroDashboard(string idDashboard, string nombreParametro);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ListaConsejos GetListaConsejos(string login);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Consejo GetConsejo(int idConsejo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarBalances(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes);

        /// <summary>
        /// Each Tuple holds a client id and a string; ActualizarBalanceDeudor takes that id with an
        /// optional date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<long, string>> ObtenerDeudoresConBalanceDesactualizado(int idEmpresa, DateTime? fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarBalanceDeudor(long idCliente, DateTime? fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarBalancesProveedor(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes);

        /// <summary>
        /// Supplier counterpart of ObtenerDeudoresConBalanceDesactualizado.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Tuple<long, string>> ObtenerProveedorDeudaConBalanceDesactualizado(int idEmpresa, DateTime? fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarBalanceProveedorDeuda(long idCliente, DateTime? fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarDeudoresNoInicializados(int idEmpresa, FormatoGeneracionReporte formato);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarProveedorDeudaNoInicializados(int idEmpresa, FormatoGeneracionReporte formato);

        /// <summary>
        /// Reads the pending indicators per company and entity; ActualizarDatosIndicadores takes
        /// the same pair plus a count.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        IndicadorPorActualizar GetIndicadoresPorActualizar(int idEmpresa, EntidadIndicador tipo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarDatosIndicadores(int idEmpresa, EntidadIndicador tipo, int cantidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarDeltaRecibosPeriodoContable(int id, bool anulados);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarCfneRecibidoExcel(CfneRecibidosColumnasReporte columnas, CfneRecibidoFilter filter);

        /// <summary>
        /// Planned recurring billing follows Insert returning int, Update, list per company, Get
        /// and Delete; habilitada is nullable on the list.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaByIdEmpresa(int idEmpresa, bool? habilitada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        FacturacionRecurrentePlanificada GetFacturacionRecurrentePlanificada(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraParaFacturacionRecurrentePlanificada(int idFacturacionRecurrentePlanificada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraFacturacionRecurrentePlanificada(BitacoraFacturacionRecurrentePlanificada entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraParaFacturacionRecurrenteEjecutada(int idFacturacionRecurrenteEjecutada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraFacturacionRecurrenteEjecutada(BitacoraFacturacionRecurrenteEjecutada entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrentePlantillaResumida> GetFacturacionRecurrentePlantillaByIdEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantilla(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraParaFacturacionRecurrentePlantilla(int idFacturacionRecurrentePlantilla);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraFacturacionRecurrentePlantilla(BitacoraFacturacionRecurrentePlantilla entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void SetupFacturacionRecurrenteIfNecesary(int idEmpresa, DateTime fecha);

        /// <summary>
        /// FacturacionRecurrente is written qualified because, inside this namespace, the bare name
        /// resolves to the BelreVex.Cfe.Common.FacturacionRecurrente namespace before the using
        /// directive is considered.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        FacturacionRecurrente.FacturacionRecurrente GetFacturacionRecurrenteAGenerar(EstadoFacturacionRecurrente estado, EstadoFacturacionRecurrente? estadoSecundario, int? id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrente.FacturacionRecurrente> GetFacturacionRecurrenteWithFilterFirst(FacturacionRecurrenteFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrente.FacturacionRecurrente> GetFacturacionRecurrenteWithFilterPage(FacturacionRecurrenteFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<Cliente> GetClientesByIdFacturacionRecurrentePlanificada(int idPlanificada);

        /// <summary>
        /// fechaDiferida is nullable, so a status change need not carry a deferred date.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEstadoFacturacionRecurrente(int id, EstadoFacturacionRecurrente estado, bool sinLeyendasObligatorias, DateTime? fechaDiferida);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        FacturacionRecurrente.FacturacionRecurrente GetFacturacionRecurrente(int id);

        /// <summary>
        /// CFEs of a recurring billing are keyed by a string UUID.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        FacturacionRecurrenteCfe GetFacturacionRecurrenteCfe(string uuid, bool getXml, bool getAdenda);

        /// <summary>
        /// estado is nullable, so all CFEs of the run can be listed.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrenteCfe> GetFacturacionRecurrenteCfeByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado, bool getXml, bool getAdenda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteFacturacionRecurrenteCfe(string uuid);

        /// <summary>
        /// Each client is sent as a Tuple of an int and a string.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GuardarClientesFacturacionRecurrentePlanificada(int id, List<Tuple<int, string>> clientes, bool sinVariables);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarClientesExcelByIdFacturacionRecurrentePlanificada(ClienteColumnasReporte columnas, int idPlanificada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarFacturacionRecurrenteCfeExcelByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterFirst(FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterPage(FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EjecutarFacturacionRecurrentePlanificada(int id, DateTime fecha);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateConciliacionCfe(ConciliacionCfe conciliacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertConciliacionCfe(ConciliacionCfe conciliacion);

        /// <summary>
        /// id is nullable, as in the other Get...AGenerar operations.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ConciliacionCfe GetConciliacionCfeAGenerar(int? id);

        /// <summary>
        /// The file travels as a string with its name; the operation returns an int.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int ConciliarCfe(CfeEmitidoFilter filter, string archivo, string nombreArchivo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int ConciliarCfeRecibidos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ConsultarResultadoConciliacionDescarga(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ConsultarResultadoConciliacion(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EnviarConciliacionPorMail(int id, string mail);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ConciliacionCfe GetConciliacionCfe(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertUpdateGruposFacturacionRecurrente(List<GrupoFacturacionRecurrente> grupos, int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<GrupoFacturacionRecurrente> GetGruposFacturacionRecurrenteByIdEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        GrupoFacturacionRecurrente GetGrupoFacturacionRecurrente(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<PlanificacionRecurrenteVariable> ObtenerVariablesFacturacionRecurrente(int idEmpresa);

        /// <summary>
        /// Returns the sub-ranges as a LinkedList, which keeps their order.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        LinkedList<SubRangoCae> ObtenerRangosCaeNoInformados(int idCae);

        /// <summary>
        /// mes and year are separate ints; esResguardo switches the kind of document checked.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool ExisteComprobanteEmitidoEnElMes(int idEmpresa, int mes, int year, bool esResguardo);

        /// <summary>
        /// The export is looked up by int id; the file and cancellation use the same id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ExportacionCfe ConsultarExportacionCfe(int idExportacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        byte[] ObtenerArchivoExportacionCfe(int idExportacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CancelarExportacionCfe(int idExportacion);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarRangosCaeNoInformadosExcel(int idCae);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoExportacion ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte formato, ReporteCierreDeOperacionesFiltro filtro);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(int IdEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void SaveGestionDeDeudaExportacionPlanificada(GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void InsertComplementoFiscal(BelreVex.Cfe.Common.Entities.ComplementoFiscal complemento);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void CompararContraPoliticaSeguridadMinima(BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario politica);

        /// <summary>
        /// id is a nullable int, so a register can be looked up by terminal code alone.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Caja GetCaja(Nullable<int> id, string codigoTerminal, bool decryptClaveInboxWs);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertCaja(BelreVex.Cfe.Common.Entities.Caja entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCaja(BelreVex.Cfe.Common.Entities.Caja entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void MarcarParaEliminarUcfeClienteDeCaja(int idCaja);

        /// <summary>
        /// Sends the register with the list of issued CFEs it reports.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateStatusReport(BelreVex.Cfe.Common.Entities.Caja entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.IssuedCfe> issuedCfes);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Caja> GetCajasWithFilterFirst(BelreVex.Cfe.Common.Entities.CajasFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Caja> GetCajasWithFilterPage(BelreVex.Cfe.Common.Entities.CajasFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// idEmpresa is nullable, so registers can be listed without choosing a company.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CajaResumido> GetCajasByEmpresa(Nullable<int> idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CajaResumido> GetCajasBySucursal(int idSucursal);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.BitacoraCaja> GetBitacoraParaCaja(int idCaja);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertBitacoraCaja(BelreVex.Cfe.Common.Entities.BitacoraCaja entidad);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Sucursal GetSucursal(int id, bool decryptClaveInboxWs);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Sucursal GetSucursalByCodigoComercio(string codigoComercio, bool decryptClaveInboxWs);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertSucursal(BelreVex.Cfe.Common.Entities.Sucursal entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateSucursal(BelreVex.Cfe.Common.Entities.Sucursal entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterFirst(BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Sucursal> GetSucursalesWithFilterPage(BelreVex.Cfe.Common.Entities.SucursalesFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// idEmpresa is nullable and login defaults to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.SucursalResumido> GetSucursalesByEmpresa(Nullable<int> idEmpresa, string login = null);

        /// <summary>
        /// decryptClaveInboxWs decides whether the inbox password comes back decrypted.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Empresa GetEmpresa(int id, bool decryptClaveInboxWs);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Empresa GetEmpresaByRut(string rut, bool decryptClaveInboxWs);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetAllEmpresa();

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasByFechaAlta(System.DateTime fechaDesde, System.DateTime fechaHasta, bool distribuidor);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EmpresaResumido> GetAllOrByIdEmpresaResumida(Nullable<int> idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EntradaDeMonitoreo> MonitoreoEmpresa(BelreVex.Cfe.Common.Entities.Empresa empresa);

        /// <summary>
        /// Takes the company, four notifier parameter lists and six validator configurations in a
        /// fixed order; usuario and password default to null and exist only on the insert.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibido, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotales, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, string idInstalacionUcfe, BelreVex.Cfe.Common.Entities.Usuario usuario = null, string password = null);

        /// <summary>
        /// Same arguments as InsertEmpresa without the optional user and password.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibido, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotales, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, string idInstalacionUcfe);

        /// <summary>
        /// idListaPreciosMantener is nullable.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateEmpresaTieneListaPrecios(BelreVex.Cfe.Common.Entities.Empresa entity, bool tieneListaPrecios, Nullable<int> idListaPreciosMantener);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasWithFilterFirst(BelreVex.Cfe.Common.Entities.EmpresasFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Empresa> GetEmpresasWithFilterPage(BelreVex.Cfe.Common.Entities.EmpresasFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarEmpresasExcel(BelreVex.Cfe.Common.Exportation.EmpresasColumnasReporte columnas, BelreVex.Cfe.Common.Entities.EmpresasFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte();

        /// <summary>
        /// testUnitarios defaults to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteEmpresa(int idEmpresa, bool testUnitarios = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarUltimaLecturaCorreoEmpresa(BelreVex.Cfe.Common.Entities.Empresa entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int ContarCfeEmitidoEnRangoFechas(int idEmpresa, System.DateTime fechaDesde, System.DateTime fechaHasta);

        /// <summary>
        /// Takes the service URI, the password and both RUTs; devolverErrores defaults to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string ConsultaRutDgi(string uri, string password, string rut, string rutAConsultar, bool devolverErrores = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidores();

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteDistribuidor(BelreVex.Cfe.Common.Entities.Distribuidor entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterFirst(BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Distribuidor> GetDistribuidoresWithFilterPage(BelreVex.Cfe.Common.Entities.DistribuidoresFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Distribuidor GetDistribuidor(int id);

        /// <summary>
        /// tipoCampoLeyendaObligatoria is nullable, so all legends of the company can be listed.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendasObligatorias(int idEmpresa, Nullable<int> tipoCampoLeyendaObligatoria);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteLeyendaObligatoria(BelreVex.Cfe.Common.Entities.LeyendaObligatoria entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterFirst(BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.LeyendaObligatoria> GetLeyendaObligatoriaWithFilterPage(BelreVex.Cfe.Common.Entities.LeyendaObligatoriaFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Looked up by a long id, while Insert returns an int.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.LeyendaObligatoria GetLeyendaObligatoria(long id);

        /// <summary>
        /// cargarPropiedadesExtendidas defaults to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Cae GetCae(int id, bool getXml, bool cargarPropiedadesExtendidas = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Cae GetCaeParaTipoSerieNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesDeEmpresa(int idEmpresa);

        /// <summary>
        /// The secondary key is company, CFE type, emission date and authorization number.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Cae GetCaeBySecondaryKey(int idEmpresa, CfeTypes tipoCfe, System.DateTime fechaEmision, long numeroAutorizacion, bool getXml);

        /// <summary>
        /// desdeIntegracion defaults to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertCae(BelreVex.Cfe.Common.Entities.Cae entity, bool desdeIntegracion = false);

        /// <summary>
        /// testing has no default here.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool UpdateCae(BelreVex.Cfe.Common.Entities.Cae entity, bool testing);

        /// <summary>
        /// idSucursal is nullable, so a CAE can be detached from its branch.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ModificarSucursalCae(int id, Nullable<int> idSucursal);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteCae(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularCae(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterFirst(BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Cae> GetCaesWithFilterPage(BelreVex.Cfe.Common.Entities.CaesFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarCaesExcel(BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, BelreVex.Cfe.Common.Entities.CaesFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarCaes(BelreVex.Cfe.Common.Exportation.ParametrosExportacion parametros, BelreVex.Cfe.Common.Exportation.CaeColumnasReporte columnas, BelreVex.Cfe.Common.Entities.CaesFilter filter);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.RangoCae GetRangoCae(int id, bool cargarAsignadoA = false);

        /// <summary>
        /// Finds a range by request date, register and request id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.RangoCae GetRangoCaeByRequestId(System.DateTime fechaSolicitud, int idCaja, int idRequerimiento);

        /// <summary>
        /// Same arguments as AssignRangoCae with a transaction descriptor first and without the log
        /// flag.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.RangoCae AssignRangoCaeWithTd(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.Sucursal sucursal, BelreVex.Cfe.Common.Entities.Caja caja, CfeTypes tipoCfe, System.DateTime fechaSolicitud, Nullable<int> idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex);

        /// <summary>
        /// idRequerimiento is nullable; agregarABitacora defaults to true.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.RangoCae AssignRangoCae(BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.Sucursal sucursal, BelreVex.Cfe.Common.Entities.Caja caja, CfeTypes tipoCfe, System.DateTime fechaSolicitud, Nullable<int> idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex, bool agregarABitacora = true);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertRangoCae(BelreVex.Cfe.Common.Entities.RangoCae entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EliminarEstadoCuentaCliente(BelreVex.Cfe.Common.Entities.Cliente entity, string moneda);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void EliminarEstadoCuentaProveedor(BelreVex.Cfe.Common.Entities.Cliente entity, string moneda);

        /// <summary>
        /// Each reference is a Tuple of id, amount and TipoReferencia; td defaults to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UtilizarSaldoAFavor(BelreVex.Cfe.Common.Entities.Cliente cli, string moneda, System.Collections.Generic.List<Tuple<long, decimal, global::BelreVex.Cfe.Common.TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null);

        /// <summary>
        /// Supplier counterpart of UtilizarSaldoAFavor with the same arguments.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UtilizarSaldoAFavorProveedor(BelreVex.Cfe.Common.Entities.Cliente cli, string moneda, System.Collections.Generic.List<Tuple<long, decimal, global::BelreVex.Cfe.Common.TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Cliente GetClienteFromCfeEmitido(long idCfe);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.AdendaPredefinida GetAdendaPredefinida(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity);

        /// <summary>
        /// idPlantilla is nullable and defaults to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity, int? idPlantilla = null);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.AdendaPredefinida> GetAllAdendaPredefinida(int idEmpresa);

        /// <summary>
        /// cargarPrecios and cargarRetenciones default to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Producto GetProducto(long id, bool cargarPrecios = false, bool cargarRetenciones = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertProducto(BelreVex.Cfe.Common.Entities.Producto entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateProducto(BelreVex.Cfe.Common.Entities.Producto entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteProducto(BelreVex.Cfe.Common.Entities.Producto entity);

        /// <summary>
        /// idListaPrecios is nullable; permitirCodigosRepetidos has no default.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ResultadoImportacion ImportProducto(BelreVex.Cfe.Common.Entities.Producto entity, bool permitirCodigosRepetidos, int? idListaPrecios);

        /// <summary>
        /// idSucursal defaults to null, and cargarRetenciones is a nullable bool defaulting to
        /// false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Producto BuscarProductoPorCodigoNombre(int idEmpresa, string codigo, string nombre, int? idSucursal = null, bool? cargarRetenciones = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> BuscarProductos(BelreVex.Cfe.Common.Entities.ProductosFilter filtro);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterFirst(BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterPage(BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Paged by number without a total count.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetWithFilterPagePorCodigoNombre(int idEmpresa, string codigoNombre, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.Accion GetAccion(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertAccion(BelreVex.Cfe.Common.Entities.Accion entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateAccion(BelreVex.Cfe.Common.Entities.Accion entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterFirst(BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterPage(BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Sends the new order of the actions as a list of int ids for one group and trigger type.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ReasignarOrdenesAcciones(int idEmpresa, BelreVex.Cfe.Common.GrupoDesencadenadorAccion grupo, BelreVex.Cfe.Common.TipoDesencadenadorAccion tipoDesencadenador, System.Collections.Generic.List<int> ordenAcciones);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibido(long id, bool getXml);

        /// <summary>
        /// serie, numero and the issuer document are all strings here.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibidoByEmpresaSerieYNumero(string serie, string numero, string docEmisor, int idEmpresa, bool getXml, bool cargarPropiedadesExtendidas);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        long InsertCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void AnularCfneRecibido(long id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobanteFirst(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobantePage(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberFirst(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberPage(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber);

        /// <summary>
        /// id is nullable, as in the other Get...AGenerar operations.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ExportacionXml GetExportacionAGenerar(int? id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void SetupExportacionXmlIfNecesary(int idEmpresa, DateTime fecha);

        /// <summary>
        /// habilitada is nullable.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXmlPlanificada> GetExportacionesPlanificadasByEmpresa(int idEmpresa, bool? habilitada);

        /// <summary>
        /// Enables or disables the planned export identified by company, type and periodicity.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void HabilitarDeshabilitarExportacionXmlPlanificada(int idEmpresa, BelreVex.Cfe.Common.TipoExportacionXml tipo, BelreVex.Cfe.Common.PeriodicidadExportacionXml periodicidad, bool habilitada);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void GenerarExportacionXml(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, BelreVex.Cfe.Common.TipoExportacionXml tipo);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXml> GetExportacionesXmlWithFilterFirst(BelreVex.Cfe.Common.Entities.ExportacionXmlFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXml> GetExportacionesXmlWithFilterPage(BelreVex.Cfe.Common.Entities.ExportacionXmlFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ListaPrecios GetListaPrecios(int id, bool cargarItems);

        /// <summary>
        /// basadaEn is nullable; the percentage and currency go with the list id.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarPrecioListaPrecios(int id, decimal porcentaje, string tipoMoneda, int? basadaEn);

        /// <summary>
        /// Takes a currency and a percentage with the new list.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity, string tipoMoneda, decimal porcentaje);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterFirst(BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterPage(BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ListaPreciosItem GetListaPreciosItem(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.ListaPreciosItem GetListaPreciosItemByListaPreciosProducto(int idListaPrecios, long idProducto);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterFirst(BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterPage(BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.FamiliaProductos GetFamiliaProductos(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity);

        /// <summary>
        /// asignarProductosAlPadre has no default, so every caller decides where the family's
        /// products go.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity, bool asignarProductosAlPadre);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterFirst(BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterPage(BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosPorEmpresa(int idEmpresa);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.StockProductoSucursal GetStockProductoSucursal(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterFirst(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, out int totalRows);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterPage(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, int pageNumber);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilter(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter);

        /// <summary>
        /// Moves a decimal quantity of one product between two branches.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void TransferirStockEntreSucursales(long idProducto, int idSucursalOrigen, int idSucursalDestino, decimal cantidad);

        /// <summary>
        /// The CFE type goes as an int here, not CfeTypes; td comes first, and esAnulacion and
        /// marcarComoAceptado default to false.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void ControlarStock(ITransactionDescriptor td, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe, int tipoCfe, int idEmpresa, int idSucursal, string serie, int numero, bool esCfne, bool esAnulacion = false, bool marcarComoAceptado = false);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        BelreVex.Cfe.Common.Entities.UnidadMedida GetUnidadMedida(int id);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        int InsertUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void UpdateUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity);

        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        void DeleteUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity);

        /// <summary>
        /// idEmpresa defaults to null.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.UnidadMedida> GetUnidadMedidaPorEmpresa(int? idEmpresa = null);
    }
}

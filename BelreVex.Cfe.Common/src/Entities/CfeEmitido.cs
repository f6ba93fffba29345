/*
 * Holds the stored state of an issued CFE (identifiers, DGI and receptor envelope status,
 * payment-platform state, exchange rates) as a serializable data contract, and gathers static
 * lookups, paged searches, exports and actions, most of which pass their arguments unchanged to
 * EntityServices. Identity is Id alone: Equals and GetHashCode compare and hash only Id. The few
 * members with their own logic read this instance's UrlPublicacion and Xml. CodigoSeguridad
 * extracts a six-character code, ObtenerParametrosRepImpresa reloads the record when Xml is empty
 * and builds PDF print parameters, and CargarTotalesCfeBase deserializes Xml. Rejection reasons
 * and the receptor stay unset until their Load or Cargar method is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Trx;

using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Entities
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public partial class CfeEmitido : CfeBase
    {
        /// <summary>
        /// Adds nothing beyond the base constructor, so every property declared here keeps its
        /// default until a loader or caller sets it.
        /// </summary>
        public CfeEmitido() : base() { }

        /// <summary>The id AnularCfeEmitido answers when no voided CFE was stored (the DAL's insert returned -1).</summary>
        public const long DB_ID_FAILED_VALUE = -1;

        /// <summary>
        /// Builds a stub that carries only Id. Instance members that read nothing but Id
        /// (EjecutarConsultaQr, ObtenerRegistrosBitacora, CargarReceptor,
        /// ReensobrarCfeRechazadoPorReceptor) work on such a stub. ObtenerParametrosRepImpresa also
        /// works on one, because it reloads the full record whenever Xml is empty.
        /// </summary>
        public CfeEmitido(long id) : base()
        {
            Id = id;
        }

        #region Propiedades

        /// <summary>
        /// When IdCaja is null, ObtenerParametrosRepImpresa skips the caja-to-sucursal lookup, so
        /// CodigoComercio stays null unless the caller passes a sucursal.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int? IdCaja { get; set; } // NULL cuando es Post para Soap

        [System.Runtime.Serialization.DataMember]
        public string Uuid { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTime FechaAlta { get; set; }

        /// <summary>
        /// CodigoSeguridad reads the last comma-separated segment of this value first and only
        /// falls back to Xml when that gives nothing usable.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string UrlPublicacion { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string EmisorCertificadoFirma { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string SerialCertificadoFirma { get; set; }

        [System.Runtime.Serialization.DataMember]
        public long? IdSobreEmitidoDgi { get; set; }

        /// <summary>
        /// RechazadoPorDgi has three states; ObtenerParametrosRepImpresa treats null the same as
        /// false.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool? RechazadoPorDgi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool? ObservadoPorDgi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool? EncoladoDgi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public long? IdSobreEmitidoReceptor { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool? RechazadoPorReceptor { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Adenda { get; set; }

        /// <summary>
        /// Stays as loaded until LoadMotivoRechazoObsCfeEmitido fills it from the DGI envelope id
        /// and this Id.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<MotivoRechazoObsCfeEmitido> MotivosRechazo { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal? ValorUi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal? MontoEnUi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public long? IdRequerimiento { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal? TopeUi { get; set; }


        [System.Runtime.Serialization.DataMember]
        public string CanalDeEntrada { get; set; }

        /// <summary>
        /// Same element type and same service call as MotivosRechazo, but keyed by the receptor
        /// envelope id instead of the DGI one.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<MotivoRechazoObsCfeEmitido> MotivosRechazoReceptor { get; set; }

        /// <summary>
        /// Indica si fue pagado con Pos sin enviar el Qr
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool PagadoConPOS { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool? EsFacturacionMovil { get; set; }

        /// <summary>
        /// Indica cuantas veces se ha versionado este cfe
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int CantidadVersiones { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string PuntoDeEmision { get; set; }

        /// <summary>
        /// CargarReceptor replaces whatever is here with CfeEmitidoReceptor.Get(Id).
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public CfeEmitidoReceptor Receptor { get; set; }
        [System.Runtime.Serialization.DataMember]
        public List<int> Etiquetas { get; set; }
        [System.Runtime.Serialization.DataMember]
        public EstadoSobreEmitido? EstadoSobreDgi { get; set; }
        [System.Runtime.Serialization.DataMember]
        public EstadoSobreEmitido? EstadoSobreReceptor { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string DescripcionEstadoDgi { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string DescripcionEstadoReceptor { get; set; }
        /// <summary>
        /// Estado en la plataforma de pago
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public PlataformaPago EstadoPlataformaPago { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Usuario { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal? TipoCambioFiscal { get; set; }
        [System.Runtime.Serialization.DataMember]
        public decimal? TipoCambioFiscalNuevo { get; set; }
        [System.Runtime.Serialization.DataMember]
        public TipoPOS? TipoPos { get; set; }

        #endregion

        #region Operadores de comparación

        /// <summary>
        /// Only Id is compared, so a stale copy and a freshly loaded record with the same Id count
        /// as equal. For example, new CfeEmitido(5) equals a fully loaded record whose Id is 5,
        /// whatever their status fields hold.
        /// </summary>
        public bool Equals(CfeEmitido other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// Routes through the typed overload; an object of any other type becomes null through the
        /// as cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as CfeEmitido);
        }

        /// <summary>
        /// Hashing Id keeps the hash consistent with Equals. Changing Id on an instance already
        /// stored in a HashSet or used as a dictionary key makes it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Every flag defaults to false, so Get(id) returns a record without adenda or XML. On such
        /// a record CodigoSeguridad depends on UrlPublicacion alone, and
        /// ObtenerParametrosRepImpresa reloads the record.
        /// </summary>
        public static CfeEmitido Get(long id, bool getAdenda = false, bool getXml = false, bool cargarPropiedadesExtendidas = false, bool esMobileApi = false)
        {
            return EntityServices.GetCfeEmitido(id, getAdenda, getXml, cargarPropiedadesExtendidas, esMobileApi);
        }

        /// <summary>
        /// Unlike Get, getAdenda and getXml have no defaults and must be given explicitly.
        /// </summary>
        public static CfeEmitido GetByEmpresaAndUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfeEmitidoByEmpresaAndUuid(idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// The empresa and caja variants share one service method and differ only in which of the
        /// two ids is passed and which is null. The sucursal variants call separate service
        /// methods.
        /// </summary>
        public static List<CfeEmitido> GetPorEmpresaDenegadosPorDgi(int idEmpresa, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            return EntityServices.GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(idEmpresa, null, fechaComprobante, getAdenda, getXml);
        }

        /// <summary>
        /// Returns a count for the given empresa and date, not the receipts themselves.
        /// </summary>
        public static int GetPorEmpresaPorSerEnviadosADgi(int idEmpresa, DateTime fechaComprobante)
        {
            return EntityServices.GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(idEmpresa, null, fechaComprobante);
        }

        public static List<CfeEmitido> GetPorSucursalDenegadosPorDgi(int idSucursal, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            return EntityServices.GetCfeEmitidosPorSucursalDenegadosPorDgi(idSucursal, fechaComprobante, getAdenda, getXml);
        }

        public static int GetPorSucursalPorSerEnviadosADgi(int idSucursal, DateTime fechaComprobante)
        {
            return EntityServices.GetCfeEmitidosPorSerEnviadosADgi(idSucursal, fechaComprobante);
        }

        public static List<CfeEmitido> GetPorCajaDenegadosPorDgi(int idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            return EntityServices.GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(null, idCaja, fechaComprobante, getAdenda, getXml);
        }

        public static int GetPorCajaPorSerEnviadosADgi(int idCaja, DateTime fechaComprobante)
        {
            return EntityServices.GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(null, idCaja, fechaComprobante);
        }

        /// <summary>
        /// Counts through the service's queued-for-DGI query, keyed by empresa and report date.
        /// </summary>
        public static int GetPorSerEnviadosADgiParaReporte(int idEmpresa, DateTime fechaReporte)
        {
            return EntityServices.GetCfeEmitidosEncoladosDgiParaReporte(idEmpresa, fechaReporte);
        }

        /// <summary>
        /// Looks a receipt up by the four-part key of empresa, type, serie and numero. ExistsInDb
        /// takes the same key and returns only whether a match exists.
        /// </summary>
        public static CfeEmitido GetByEmpresaTipoSerieYNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero,
            bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        public static bool ExistsInDb(int idEmpresa, CfeTypes tipoCfe, string serie, int numero)
        {
            return EntityServices.ExistsCfeEmitido(idEmpresa, tipoCfe, serie, numero);
        }

        /// <summary>
        /// Fetches reasons only when IdSobreEmitidoDgi is set; with null, MotivosRechazo keeps its
        /// previous value, which may be null.
        /// </summary>
        public void LoadMotivoRechazoObsCfeEmitido()
        {
            if (IdSobreEmitidoDgi != null)
                MotivosRechazo = EntityServices.GetAllMotRechazoObsCfeEmitido(IdSobreEmitidoDgi.Value, Id);
        }

        /// <summary>
        /// Paged searches come in pairs. The First call returns the first page and reports
        /// totalRows through out; Page calls take a pageNumber and report no total, so callers keep
        /// totalRows from First to size the pager. For example, totalRows 95 with pageSize 20 gives
        /// five pages. The filter-based First calls also pass true and null to the service.
        /// </summary>
        public static List<CfeEmitido> GetWithFilterByNumberFirst(CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByNumberFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByNumberPage(CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByNumberPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// The ParaCae search uses its own filter type, and its First call passes no extra
        /// arguments to the service.
        /// </summary>
        public static List<CfeEmitido> GetWithFilterByNumberParaCaeFirst(CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByNumberParaCaeFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeEmitido> GetWithFilterByNumberParaCaePage(CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByNumberParaCaePage(filter, pageSize, pageNumber);
        }

        public static List<CfeEmitido> GetWithFilterByMandanteFirst(CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByMandanteFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByMandantePage(CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByMandantePage(filter, pageSize, pageNumber);
        }

        public static List<CfeEmitido> GetWithFilterByModalidadDeVentaFirst(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByModalidadDeVentaFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByModalidadDeVentaPage(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByModalidadDeVentaPage(filter, pageSize, pageNumber);
        }

        public static List<CfeEmitido> GetWithFilterBySignDateFirst(CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterBySignDateFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterBySignDatePage(CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterBySignDatePage(filter, pageSize, pageNumber);
        }

        public static List<CfeEmitido> GetWithFilterByTerminalFirst(CfeEmitidoFilterByTerminal filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByTerminalFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByTerminalPage(CfeEmitidoFilterByTerminal filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByTerminalPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Lists receipts by envelope id with the same First/Page split, again without the extra
        /// true and null arguments.
        /// </summary>
        public static List<CfeEmitido> GetByIdSobreEmitidoFirst(long idSobreEmitido, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoByIdSobreEmitidoFirst(idSobreEmitido, pageSize, out totalRows);
        }

        public static List<CfeEmitido> GetByIdSobreEmitidoPage(long idSobreEmitido, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoByIdSobreEmitidoPage(idSobreEmitido, pageSize, pageNumber);
        }

        /// <summary>
        /// Paged by pageSize and pageNumber with no total count; tipoDocumento and documento may be
        /// null and are passed through as given.
        /// </summary>
        public static List<CfeEmitido> UltimaActividadCfeEmitidos(int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento, string documento, int pageSize, int pageNumber)
        {
            return EntityServices.GetUltimaActividadCfeEmitidos(idEmpresa, tiposComprobante, tipoDocumento, documento, pageSize, pageNumber);
        }

        /// <summary>
        /// One of three per-empresa lookups of a single latest record, each through its own service
        /// query.
        /// </summary>
        public static CfeEmitido GetUltimoComprobanteEmitido(int idEmpresa)
        {
            return EntityServices.GetUltimoComprobanteEmitido(idEmpresa);
        }

        public static CfeEmitido GetUltimoResguardoEmitido(int idEmpresa)
        {
            return EntityServices.GetUltimoResguardoEmitido(idEmpresa);
        }

        public static CfeEmitido GetUltimoComprobanteFirmado(int idEmpresa)
        {
            return EntityServices.GetUltimoComprobanteFirmado(idEmpresa);
        }

        /// <summary>
        /// Takes the code from the last comma-separated segment of UrlPublicacion: the segment is
        /// URL-decoded and its first six characters are returned. For example, "x,y,AbC%2Bde12"
        /// decodes to "AbC+de12" (eight characters) and yields "AbC+de". A decoded segment of six
        /// characters or fewer, or an empty UrlPublicacion, falls back to ObtenerCodigoSeguridad
        /// over Xml, and the result is null when Xml is empty too.
        /// </summary>
        public string CodigoSeguridad()
        {
            if (!String.IsNullOrEmpty(UrlPublicacion))
            {
                var partes = UrlPublicacion.Split(',');
                if (partes.Length > 0)
                {
                    // Decoding happens before the length test, so each percent-escape counts as
                    // one character, and a literal '+' decodes to a space.
                    var codigoSeguridad = System.Web.HttpUtility.UrlDecode(partes[partes.Length - 1]);
                    if (codigoSeguridad != null && codigoSeguridad.Length > 6)
                        return codigoSeguridad.Substring(0, 6);
                }
            }

            return !String.IsNullOrEmpty(Xml) ? ObtenerCodigoSeguridad(Xml) : null;
        }

        /// <summary>
        /// The optional empresa and sucursal let callers that already hold them skip the database
        /// lookups. A null empresa is looked up by the invoice's IdEmpresa.
        /// </summary>
        public ParametrosBaseGenRepImpresa ObtenerParametrosRepImpresa(Empresa empresa = null, Sucursal sucursal = null)
        {
            // The invoice whose data fills the parameters may be a freshly loaded copy, not this
            // instance. IdEmpresa below also comes from that copy.
            var cfe = this;

            // The reload asks for both adenda and XML through the two true flags, so Adenda in the
            // parameters is filled even when this instance was loaded without it.
            if (String.IsNullOrEmpty(Xml))
                cfe = EntityServices.GetCfeEmitido(Id, true, true);

            if (empresa == null)
                empresa = Empresa.Get(cfe.IdEmpresa);

            // The sucursal is reached through the caja: Caja.Get by IdCaja, then Sucursal.Get by
            // that caja's IdSucursal.
            if (sucursal == null && cfe.IdCaja.HasValue)
                sucursal = Sucursal.Get(Caja.Get(cfe.IdCaja.Value).IdSucursal);

            // The format is fixed to Pdf. Empresa fields fall back to null when no empresa was
            // found, and LogoCentrado falls back to false when the empresa or its print options
            // are missing. CodigoSeguridad runs on cfe, so it sees the reloaded Xml rather than
            // this instance's.
            var parametrosBase = new ParametrosBaseGenRepImpresa
            {
                FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                Xml = cfe.Xml,
                CodigoSeguridad = cfe.CodigoSeguridad(),
                ResolucionDgi = empresa == null ? null : empresa.ResolucionDgi,
                SitioPublicacion = empresa == null ? null : empresa.SitioPublicacion,
                Adenda = cfe.Adenda,
                RechazadoPorDgi = cfe.RechazadoPorDgi.HasValue ? (bool)cfe.RechazadoPorDgi : false,

                FormateoDecimales = empresa?.FormateoDecimales,
                CodigoComercio = sucursal?.CodigoComercio,
                LogoCentrado = empresa?.OpcionesRepImpresa?.LogoCentrado ?? false
            };

            return parametrosBase;
        }

        public static List<CfeEmitido> GetWithFilterByUuidFirst(CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByUuidFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByUuidPage(CfeEmitidoFilterByUuid filter, int pageSize, int pageUuid)
        {
            return EntityServices.GetCfeEmitidoWithFilterByUuidPage(filter, pageSize, pageUuid);
        }

        public static List<CfeEmitido> GetWithFilterByReceptorFirst(CfeEmitidoFilterByReceptor filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByReceptorFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByReceptorPage(CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByReceptorPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Receptor-side counterpart of LoadMotivoRechazoObsCfeEmitido: it fills
        /// MotivosRechazoReceptor using IdSobreEmitidoReceptor and this Id, and loads nothing when
        /// that id is null.
        /// </summary>
        public void LoadMotivoRechazoObsReceptorCfeEmitido()
        {
            if (IdSobreEmitidoReceptor != null)
                MotivosRechazoReceptor =
                    EntityServices.GetAllMotRechazoObsCfeEmitido(IdSobreEmitidoReceptor.Value, Id);
        }


        public static long AnularCfeEmitido(CfeEmitidoAnuladoResumido cfeAnuladoResumido)
        {
            return EntityServices.AnularCfeEmitido(cfeAnuladoResumido);
        }

        public static ResultadoExportacion ExportarExcel(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter)
        {
            return EntityServices.ExportarCfeEmitidoExcel(columnas, filter);
        }


        /// <summary>
        /// maxRegExport is passed to the service unchanged together with the columns and filter.
        /// </summary>
        public static ExportacionCfe ExportarExcelConDetalle(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter, int maxRegExport)
        {
            return EntityServices.ExportarCfeEmitidoExcelConDetalle(columnas, filter, maxRegExport);
        }


        public static ExportacionCfe ExportarReporteVentaPorArticulos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, FormatoGeneracionReporte formato,
            int? idSucursal, int? idCaja, string codigo = null, string nombre = null, int? tipoDocumento = null, string numeroDocumento = null)
        {
            return EntityServices.ExportarReporteVentaPorArticulos(fechaDesde, fechaHasta, idEmpresa, formato, idSucursal, idCaja, codigo, nombre, tipoDocumento,
                numeroDocumento);
        }


        /// <summary>
        /// The compiler picks among the Exportar overloads by the static type of filter, and each
        /// filter class maps to its own service export method. The pendientes overload shares its
        /// filter type with the Cuenta Corriente paged search.
        /// </summary>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas,
                                                    CfeEmitidoFilterBySignDate filter)
        {
            return EntityServices.ExportarCfeEmitidoPorFechaDeFirma(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByNumber filter)
        {
            return EntityServices.ExportarCfeEmitidoPorNumero(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByUuid filter)
        {
            return EntityServices.ExportarCfeEmitidoPorUuid(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByReceptor filter)
        {
            return EntityServices.ExportarCfeEmitidoPorReceptor(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterPendientes filter)
        {
            return EntityServices.ExportarCfeEmitidosPendientes(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByTerminal filter)
        {
            return EntityServices.ExportarCfeEmitidosPorTerminal(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByMandante filter)
        {
            return EntityServices.ExportarCfeEmitidosPorMandante(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByModalidadDeVenta filter)
        {
            return EntityServices.ExportarCfeEmitidosPorModalidadDeVenta(parametros, columnas, filter);
        }

        /// <summary>
        /// Returns false without further work when Xml is empty. Otherwise it deserializes Xml into
        /// CFE and hands that object and this instance to XmlUtils.GetCfeData. The serie, number,
        /// type, currency, document and total it outputs are discarded here, so any effect on this
        /// object comes from that call. A false from GetCfeData raises BugException, so non-empty
        /// Xml never yields false.
        /// </summary>
        public bool CargarTotalesCfeBase()
        {
            if (String.IsNullOrEmpty(Xml))
                return false;

            // Malformed Xml, or a root element that does not match CFE, makes Deserialize throw
            // InvalidOperationException, which reaches the caller uncaught.
            XmlSerializer serializer = new XmlSerializer(typeof(CFE));
            CFE xml = (CFE)serializer.Deserialize(new System.IO.StringReader(Xml));

            string serie, numeroStr;
            decimal total;
            CfeTypes tipoCfe;
            string moneda, docRec;

            if (!XmlUtils.GetCfeData(xml, this, out serie, out numeroStr, out tipoCfe, out moneda, out docRec, out total))
                throw new Trx.Exceptions.BugException("No se pudo obtener información relevante del xml de comprobante.");

            return true;
        }

        /// <summary>
        /// Queries the log entries for this Id on every call; nothing is cached on the instance.
        /// </summary>
        public List<BitacoraCfeEmitido> ObtenerRegistrosBitacora()
        {
            return BitacoraCfeEmitido.GetByIdCfeEmitido(Id);
        }

        public void CargarReceptor()
        {
            Receptor = CfeEmitidoReceptor.Get(Id);
        }

        /// <summary>
        /// Acts on the stored record by id rather than on a loaded instance, so any copy already in
        /// memory keeps its old DGI status fields.
        /// </summary>
        public static void AceptarCfeEmitidoDgi(long id, string motivo)
        {
            EntityServices.AceptarCfeEmitidoDgi(id, motivo);
        }

        public static List<CfeEmitido> GetWithFilterByFechaComprobanteFirst(CfeEmitidoFilterByFechaComprobante filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfeEmitidoWithFilterByFechaComprobanteFirst(filter, pageSize, out totalRows, true, null);
        }

        public static List<CfeEmitido> GetWithFilterByFechaComprobantePage(CfeEmitidoFilterByFechaComprobante filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidoWithFilterByFechaComprobantePage(filter, pageSize, pageNumber);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByFechaComprobante filter)
        {
            return EntityServices.ExportarCfeEmitidoPorFechaComprobante(parametros, columnas, filter);
        }

        /// <summary>
        /// The instance form uses only Id; the static overload below does the same for callers that
        /// hold just an id.
        /// </summary>
        public void ReensobrarCfeRechazadoPorReceptor()
        {
            var result = EntityServices.ReensobrarCfeRechazadoPorReceptor(Id);
        }

        public static void ReensobrarCfeRechazadoPorReceptor(long id)
        {
            var result = EntityServices.ReensobrarCfeRechazadoPorReceptor(id);
        }

        public static void EnviarPdfEmailReceptor(long id, string mailFrom, string mailTo, string subject, string parametros)
        {
            EntityServices.EnviarPdfEmailReceptor(id, mailFrom, mailTo, subject, parametros);
        }

        /// <summary>
        /// Runs the QR query for this Id and returns the service's result unchanged.
        /// </summary>
        public ResultadoConsultaQr EjecutarConsultaQr()
        {
            return EntityServices.EjecutarConsultaQrCfeEmitido(Id);
        }
        //Cuenta Corriente
        public static List<CfeEmitido> GetCfeEmitidosPendientesDePago(long? idCliente, DateTime fecha,
            string moneda)
        {
            return EntityServices.GetCfeEmitidosPendientesDePago(idCliente, fecha, moneda);
        }
        //Cuenta Corriente
        public static List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(string rutEmpresa, int? tipoDocumentoCliente,
            string documentoCliente, DateTime fecha, string moneda)
        {
            return EntityServices.GetCfeEmitidosPendientesDePagoByDocumento(rutEmpresa, tipoDocumentoCliente,
                documentoCliente, fecha, moneda);
        }
        //Cuenta Corriente
        public static List<CfeEmitido> GetCfeEmitidosCobranza(long idCliente, DateTime fechaDesde,
            string moneda)
        {
            return EntityServices.GetCfeEmitidosCobranza(idCliente, fechaDesde, moneda);
        }
        //Cuenta Corriente
        public static List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(long idCliente, DateTime fechaDesde,
            string moneda)
        {
            // Each tuple pairs a credit note with a nullable decimal computed by the service.
            return EntityServices.GetNotasCreditoPendientesDeCancelacion(idCliente, fechaDesde, moneda);
        }
        //Cuenta Corriente
        public static List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(CfeEmitidoFilterPendientes filtro, int pageSize, out int totalRows)
        {
            // Follows the First/Page pairing of the other filter searches, including the true and
            // null arguments passed to the service.
            return EntityServices.GetCfeEmitidosPendientesWithFilterFirst(filtro, pageSize, out totalRows, true, null);
        }
        //Cuenta Corriente
        public static List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(CfeEmitidoFilterPendientes filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfeEmitidosPendientesWithFilterPage(filter, pageSize, pageNumber);
        }
        /// <summary>
        /// The three payment-platform calls act on a stored record by id and platform type. None of
        /// them updates EstadoPlataformaPago on an instance already loaded.
        /// </summary>
        public static void EnviarAPlataformaDePago(long id, TipoPlataformaPago tipo)
        {
            EntityServices.EnviarCfeEmitidoAPlataformaDePago(id, tipo);
        }

        public static void CancelarEnvioCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
        {
            EntityServices.CancelarEnvioCfeEmitidoAPlataformaDePago(id, tipo);
        }

        public static EstadoPlataformaPago ConsultarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
        {
            return EntityServices.ConsultarCfeEmitidoAPlataformaDePago(id, tipo);
        }

        public static bool ExisteComprobanteEmitidoEnElMes(int idEmpresa, int mes /*Solo se recibe el mes o año actual*/, int year, bool esResguardo)
        {
            return EntityServices.ExisteComprobanteEmitidoEnElMes(idEmpresa, mes, year, esResguardo);
        }

        /// <summary>
        /// Version history is keyed by empresa and the receipt's long id. GetCfeEmitidoVersionado
        /// instead takes the int id of a single version record.
        /// </summary>
        public static List<VersionCFC> GetVersionesCFC(int idEmpresa, long idCfeEmitido)
        {
            return EntityServices.GetVersionesCFC(idEmpresa, idCfeEmitido);
        }

        public static CfeEmitido GetCfeEmitidoVersionado(int idCfeEmitidoVersionado, bool getAdenda, bool getXml)
        {
            return EntityServices.GetCfeEmitidoVersionado(idCfeEmitidoVersionado, getAdenda, getXml);
        }
        /// <summary>
        /// A null tipoCambio is passed to the service as given. The write goes by id, so
        /// TipoCambioFiscal on instances already loaded stays unchanged.
        /// </summary>
        public static void ActualizarTipoCambioFiscal(long id, decimal? tipoCambio)
        {
            EntityServices.ActualizarTipoCambioFiscalCfeEmitido(id, tipoCambio);
        }

    }
}

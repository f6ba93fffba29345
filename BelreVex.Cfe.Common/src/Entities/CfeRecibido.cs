/*
 * Represents a received CFE record as a DataContract entity, and most of its reads, searches,
 * exports and state changes are single calls into EntityServices. Instance methods work on the
 * loaded record. CodigoSeguridad and ObtenerParametrosRepImpresa use its Xml, and the latter
 * reloads the record when Xml is empty. ActualizarEstadoEnDgiCfeRecibido asks for a fresh DGI
 * state and then copies the stored state fields back onto this object. List searches come in
 * pairs: a First call that also reports a total row count through an out parameter, and a Page
 * call that takes a page number instead. Equality and hashing depend only on Id.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Exportation;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [Serializable]
    [DataContract]
    public class CfeRecibido : CfeBase
    {
        #region Constructors

        public CfeRecibido() : base() { }

        /// <summary>
        /// Builds an instance holding only Id. That is enough for the instance methods that look
        /// the record up by Id, such as CargarEtiquetasCfeRecibido, ObtenerRegistrosBitacora and
        /// ObtenerParametrosRepImpresa, which reloads when Xml is empty.
        /// </summary>
        public CfeRecibido(long id) { Id = id; }

        #endregion

        #region Properties

        [DataMember]
        public long IdSobreRecibido { get; set; }

        [DataMember]
        public EstadoCfeRecibido Estado { get; set; }

        [DataMember]
        public DateTime? FechaEnvioErp { get; set; }

        [DataMember]
        public long? IdReporteCfeAnulado { get; set; }

        [DataMember]
        public DateTime? FechaEnvioAnulacionErp { get; set; }

        [DataMember]
        public String Adenda { get; set; }

        [DataMember]
        public List<MotivoRechazoCfeRecibido> MotivosRechazo { get; set; }

        [DataMember]
        public List<MotivoAnulacionCfeRecibido> MotivosAnulacion { get; set; }

        [DataMember]
        public String Uuid { get; set; }

        [DataMember]
        public DateTime? FechaPrimerEnvioErp { get; set; }

        [DataMember]
        public int? CantidadDeEnviosErp { get; set; }

        [DataMember]
        public DateTime? FechaPrimerEnvioAnulacionErp { get; set; }

        [DataMember]
        public int? CantidadEnviosAnulacionErp { get; set; }

        [DataMember]
        public DateTime? FechaReintentoEnvioErp { get; set; }

        [DataMember]
        public DateTime? FechaReintentoEnvioAnulErp { get; set; }
        
        /// <summary>
        /// Nro de Orden: Corresponde con la cardinalidad del CFE para un Id de CFE
        /// </summary>
        [DataMember]
        public int Ordinal { get; set; }

        [DataMember]
        public String RucEmisor { get; set; }

        [DataMember]
        public String IdentificacionCompra { get; set; }

        [DataMember]
        public String EstadoEnDgi { get; set; }

        /// <summary>
        /// Nos indica si la última vez que el sistema consultó a DGI ésta devolvió ok o no. Se utiliza junto con EstadoEnDgi
        /// </summary>
        [DataMember]
        public Boolean? ConsultaQrDgiOk { get; set; }

        /// <summary>
        /// Nos indica el mensaje de error (si la última vez que el sistema consultó DGI no devolvió "ok"). Se utiliza junto con EstadoEnDgi
        /// </summary>
        [DataMember]
        public String MensajeConsutaQrDgi { get; set; }

        /// <summary>
        /// Indica si el CFE tiene el NS de DGI como parte del codigo de seguridad.
        /// </summary>
        [DataMember]
        public Boolean NsDgiDefinidoEnCfe { get; set; }

        [DataMember]
        public String NombreFantasiaRucEmisor { get; set; }
        
        /// <summary>
        /// Stays null on instances made by these constructors until CargarEtiquetasCfeRecibido runs
        /// or a caller assigns it.
        /// </summary>
        [DataMember]
        public List<int> Etiquetas { get; set; }

        /// <summary>Loads the ids of the tags this CFE carries into Etiquetas (007 CfeRecibidoController).</summary>
        public void CargarEtiquetasCfeRecibido()
        {
            // Replaces the whole list with what the service returns for this Id, dropping any ids
            // added to the in-memory list beforehand.
            Etiquetas = EntityServices.ObtenerIdsEtiquetaDeCfeRecibido(Id);
        }

        [DataMember]
        public Boolean? SecretoProfesionalValidado { get; set; }

        [DataMember]
        public String DomicilioReceptor { get; set; }

        [DataMember]
        public String CiudadReceptor { get; set; }

        [DataMember]
        public Boolean TestUnitarios { get; set; }

        [DataMember]
        public Boolean? RechazoEstadoCuenta { get; set; }

        #endregion

        #region EQUALS

        /// <summary>
        /// Two records are equal when their Id values match, whatever their other properties hold.
        /// A null argument gives false, and the same reference gives true without comparing Id.
        /// </summary>
        public Boolean Equals(CfeRecibido other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// Hashes Id alone so that equal records land in the same bucket of a Dictionary or
        /// HashSet. Changing Id on an instance already stored in such a collection makes it
        /// unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            return Equals(obj as CfeRecibido);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Get overloads differ only in the lookup key. getAdenda and getXml decide whether
        /// those heavier fields are filled, and CodigoSeguridad and the printable form need Xml.
        /// </summary>
        /// <summary>The received CFE; by its id alone (007 PDFController, to print it) with its addenda and XML.</summary>
        public static CfeRecibido Get(Int64 id, Boolean getAdenda = true, Boolean getXml = true, Boolean cargarPropiedadesExtendidas = false)
        {
            // Only this overload fills Xml without the caller naming the argument; the tipo, serie
            // and numero overload defaults getXml to false.
            return EntityServices.GetCfeRecibido(id, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// An int first argument binds to the Int32 idEmpresa overload below, not to this one. A
        /// record id held in an int must therefore be cast to long to reach this lookup by id and
        /// uuid.
        /// </summary>
        public static CfeRecibido Get(Int64 id, String uuid, Boolean getAdenda, Boolean getXml, Boolean cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfeRecibidoByIdAndUuid(id, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        public static CfeRecibido Get(Int32 idEmpresa, String uuid, Boolean getAdenda, Boolean getXml, Boolean cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfeRecibidoByUuid(idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// getXml defaults to false here. Callers that need CodigoSeguridad must pass true or rely
        /// on ObtenerParametrosRepImpresa reloading the record.
        /// </summary>
        public static CfeRecibido Get(Int32 idEmpresa, String rutEmisor, CfeTypes tipoCfe, String serie, Int32 numero, Boolean getAdenda, Boolean getXml = false, Boolean cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfeRecibidoByTipoSerieNumero(idEmpresa, rutEmisor, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas);
        }
        
        /// <summary>
        /// Both overloads ask the same service for the first queued record. This one passes null
        /// where the other passes idAPartirDe.
        /// </summary>
        public static CfeRecibido GetPrimerEncolado(Boolean getAdenda, Boolean getXml, Boolean cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetPrimerCfeRecibidoEncolado(null, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        public static CfeRecibido GetPrimerEncolado(Boolean getAdenda, Boolean getXml, Int64 idAPartirDe, Boolean cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetPrimerCfeRecibidoEncolado(idAPartirDe, getAdenda, getXml, cargarPropiedadesExtendidas);
        }

        public void UpdateEnviadoErp()
        {
            EntityServices.UpdateCfeRecibidoEnviadoErp(this);
        }
        
        #region Métodos GetWithFilter
        
        /// <summary>
        /// The service must assign totalRows before this returns. Dividing it by pageSize and
        /// rounding up gives the page count: for example, 45 rows at pageSize 20 make 3 pages.
        /// </summary>
        public static List<CfeRecibido> GetWithFilterByNumberFirst(CfeRecibidoFilterByNumber filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByNumberFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByNumberPage(CfeRecibidoFilterByNumber filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByNumberPage(filter, pageSize, pageNumber);
        }

        public static List<CfeRecibido> GetWithFilterByFechaComprobanteFirst(CfeRecibidoFilterByFechaComprobante filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaComprobanteFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByFechaComprobantePage(CfeRecibidoFilterByFechaComprobante filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaComprobantePage(filter, pageSize, pageNumber);
        }

        public static List<CfeRecibido> GetByIdSobreRecibidoFirst(long idSobreRecibido, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoByIdSobreRecibidoFirst(idSobreRecibido, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetByIdSobreRecibidoPage(long idSobreRecibido, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoByIdSobreRecibidoPage(idSobreRecibido, pageSize, pageNumber);
        }

        /// <summary>
        /// No CfeRecibido instance in memory is touched by this call, so re-read the records to see
        /// what the service stored.
        /// </summary>
        public static void AceptarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorAceptar)
        {
            EntityServices.AceptarComercialmenteCfesRecibidos(cfeRecibidosPorAceptar);
        }

        /// <summary>
        /// One motivosRechazo list is passed for the whole batch rather than one list per record.
        /// </summary>
        public static void RechazarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorRechazar, List<MotivoGlosa> motivosRechazo)
        {
            EntityServices.RechazarComercialmenteCfesRecibidos(cfeRecibidosPorRechazar, motivosRechazo);
        }

        public static List<CfeRecibido> GetWithFilterByEstadoFirst(CfeRecibidoFilterByEstado filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByEstadoFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByEstadoPage(CfeRecibidoFilterByEstado filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByEstadoPage(filter, pageSize, pageNumber);
        }

        public static List<CfeRecibido> GetWithFilterByFechaAltaFirst(CfeRecibidoFilterByFechaAlta filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaAltaFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByFechaAltaPage(CfeRecibidoFilterByFechaAlta filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaAltaPage(filter, pageSize, pageNumber);
        }
        #endregion

        /// <summary>
        /// Returns null when Xml is null or empty, so call it on a record loaded with its XML.
        /// </summary>
        public String CodigoSeguridad()
        {
            return !String.IsNullOrEmpty(this.Xml) ? ObtenerCodigoSeguridad(this.Xml) : null;
        }

        public ParametrosBaseGenRepImpresa ObtenerParametrosRepImpresa()
        {
            //Leer entidad si es necesario
            CfeRecibido cfeRecibido = this;

            // Reloads with addenda and XML when this instance lacks Xml. The reloaded copy then
            // supplies every value below, and this instance is left unchanged.
            if (String.IsNullOrEmpty(this.Xml))
            {
                cfeRecibido = EntityServices.GetCfeRecibido(Id, true, true);
            }

            // Resolución y sitio

            EmisorReceptor er = null;

            // FormatoPreferido is always Pdf. RechazadoPorDgi is true exactly when
            // IdReporteCfeAnulado has a value.
            return new ParametrosBaseGenRepImpresa
            {
                FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                Xml = cfeRecibido.Xml,
                CodigoSeguridad = cfeRecibido.CodigoSeguridad(),
                ResolucionDgi = er == null ? null : er.ResolucionDgi,
                SitioPublicacion = er == null ? null : er.SitioPublicacion,
                Adenda = cfeRecibido.Adenda,
                RechazadoPorDgi = cfeRecibido.IdReporteCfeAnulado != null
            };
        }

        public Boolean CargarTotalesCfeBase()
        {
            return true;
        }

        /// <summary>
        /// The Exportar overloads differ only in filter type and are chosen at compile time from
        /// the argument's declared type. A filter held in a CfeRecibidoFilter variable matches none
        /// of them, while ExportarExcel takes that base filter directly.
        /// </summary>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByNumber filter)
        {
            return EntityServices.ExportarCfeRecibidoPorNumero(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaComprobante filter)
        {
            return EntityServices.ExportarCfeRecibidoPorFechaComprobante(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaAlta filter)
        {
            return EntityServices.ExportarCfeRecibidoPorFechaAlta(parametros, columnas, filter);
        }


        public static List<CfeRecibido> GetWithFilterByFechaEnvioErpFirst(CfeRecibidoFilterByFechaEnvioErp filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaEnvioErpFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByFechaEnvioErpPage(CfeRecibidoFilterByFechaEnvioErp filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByFechaEnvioErpPage(filter, pageSize, pageNumber);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaEnvioErp filter)
        {
            return EntityServices.ExportarCfeRecibidoPorFechaEnvioErp(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByEstado filter)
        {
            return EntityServices.ExportarCfeRecibidoPorEstado(parametros, columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByDeuda filter)
        {
            return EntityServices.ExportarCfeRecibidoPorDeuda(parametros, columnas, filter);
        }

        public List<BitacoraCfeRecibido> ObtenerRegistrosBitacora()
        {
            return BitacoraCfeRecibido.GetByIdCfeRecibido(Id);
        }

        /// <summary>
        /// Returns the string from whichever service call runs, then overwrites EstadoEnDgi,
        /// ConsultaQrDgiOk and MensajeConsutaQrDgi with values read back from storage. The returned
        /// string and the refreshed EstadoEnDgi therefore come from separate reads.
        /// </summary>
        public String ActualizarEstadoEnDgiCfeRecibido()
        {
            String estadoEnDgi    = null;

            // The comparison is exact and case-sensitive. Null, empty or any other value, such as
            // id_15, queries by company, issuer, type, series and number, while ID_15 goes to
            // ObtenerEstadoEnDgiCfeRecibido with the whole instance.
            if (String.IsNullOrEmpty(EstadoEnDgi) || (EstadoEnDgi != "ID_8" && EstadoEnDgi != "ID_15" && EstadoEnDgi != "ID_20"))
            {
                estadoEnDgi = EntityServices.ActualizarEstadoEnDgiCfeRecibidoPorTipoSerieNumero(Empresa.Get(IdEmpresa), RucEmisor, TipoCfe, Serie, Numero);
            }
            else
            {
                estadoEnDgi = EntityServices.ObtenerEstadoEnDgiCfeRecibido(this);
            }

            // Re-reads without addenda or XML, which is enough for the three state fields. If no
            // record is found, those fields keep their previous values.
            CfeRecibido CfeRecibidoDb = EntityServices.GetCfeRecibido(Id, false, false);
            if (CfeRecibidoDb != null)
            {
                EstadoEnDgi = CfeRecibidoDb.EstadoEnDgi;
                ConsultaQrDgiOk = CfeRecibidoDb.ConsultaQrDgiOk;
                MensajeConsutaQrDgi = CfeRecibidoDb.MensajeConsutaQrDgi;
            }

            return estadoEnDgi;
        }

        public static ResultadoExportacion ExportarExcel(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter)
        {
            return EntityServices.ExportarCfeRecibidoExcel(columnas, filter);
        }

        public static ExportacionCfe ExportarExcelConDetalle(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter, int maxRegExport)
        {
            return EntityServices.ExportarCfeRecibidoExcelConDetalle(columnas, filter, maxRegExport);
        }

        /// <summary>
        /// Goes through SystemServices instead of EntityServices. tipoCfe, serie, rucEmisor and
        /// numero may be null, but both dates are required.
        /// </summary>
        public static Common.Dgi.DatosCfe[] ConsultaCfeRecibidos(int idEmpresa, CfeTypes? tipoCfe, string serie, string rucEmisor,
                           int? numero, DateTime fechaDesde, DateTime fechaHasta)
        {
            return SystemServices.ConsultaCfeRecibidos(idEmpresa, tipoCfe, serie, rucEmisor, numero, fechaDesde, fechaHasta);
        }

        public static List<CfeRecibido> GetCfeRecibidosCobranza(Int64 idProveedor, DateTime fechaDesde, String moneda)
        {
            return EntityServices.GetCfeRecibidosCobranza(idProveedor, fechaDesde, moneda);
        }


        public static List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacion(Int64 idCliente, DateTime fechaDesde, String moneda)
        {
            return EntityServices.GetNotasCreditoPendientesDeCancelacionProveedor(idCliente, fechaDesde, moneda);
        }

        public static List<CfeRecibido> GetCfeRecibidosPendientesDePago(Int64? idProveedor, DateTime fecha, String moneda)
        {
            return EntityServices.GetCfeRecibidosPendientesDePago(idProveedor, fecha, moneda);
        }
        
        public static List<CfeRecibido> GetWithFilterByPendientesFirst(CfeRecibidoFilterByDeuda filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetCfeRecibidoWithFilterByPendientesFirst(filter, pageSize, out totalRows);
        }

        public static List<CfeRecibido> GetWithFilterByPendientesPage(CfeRecibidoFilterByDeuda filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetCfeRecibidoWithFilterByPendientesPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Writes by id only and leaves RechazoEstadoCuenta on any loaded instance unchanged until
        /// that instance is re-read.
        /// </summary>
        public static void MarcarRechazoEstadoCuenta(Int64 idCfeRecibido, Boolean esRechazo)
        {
            EntityServices.MarcarRechazoEstadoCuenta(idCfeRecibido, esRechazo);
        }

        #endregion
    }
}

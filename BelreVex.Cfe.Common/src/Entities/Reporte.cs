/*
 * Represents a daily report for a company and date, holding its send mode, sequence, status and a
 * link to its latest version. Static members pass straight through to EntityServices for lookup,
 * generation, queueing, export and PDF output. The instance properties that need the version load
 * it on first use through GetCurrentVersion and store it in VersionReporte, so later reads reuse
 * the loaded object. Equality and hashing use Id alone.
 */
using System;
using System.Runtime.Serialization;  //[DataContract]
using System.Collections.Generic;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class Reporte : EntityBase
	{
	    [NonSerialized]
        public const string ModoDeEnvioWebService = "WS";

        [NonSerialized]
        public const string ModoDeEnvioFileTransfer = "FT";

        [NonSerialized]
        public const string EstadoDgiRecibido = "AR";

        [NonSerialized]
        public const string EstadoDgiRechazado = "BR";

        [NonSerialized]
        public const string EstadoDgiProcesado = "DR";

        [NonSerialized]
        public const string EstadoDgiEnGestion = "ER";

        [NonSerialized]
        public const string EstadoDgiReliquidado = "FR";

		public Reporte()
		{

		}

		public Reporte(long id)
		{
			Id = id;
		}

	    /// <summary>
	    /// Unlike the constants above, this is a mutable static field.
	    /// </summary>
	    [NonSerialized] 
        public static string ReportesVerificadoHasta = "ReportesVerificadoHasta";

	    [DataMember]
		public long Id { get; set; }

		[DataMember]
		public int IdEmpresa { get; set; }

		[DataMember]
		public DateTime FechaReporte { get; set; }

		[DataMember]
		public string ModoDeEnvio { get; set; }  //values: WS o FT

		[DataMember]
		public int SecuenciaEnvio { get; set; }  //de la dgi

		[DataMember]
		public bool DebeRegenerarse { get; set; }

		[DataMember]
		public EstadoReporte Estado { get; set; }

		[DataMember]
		public byte[] RowVersion { get; set; }

		/// <summary>
		/// This is also filled lazily by the file-related properties below. It stays null when
		/// UltimoIdVersionReporte is null.
		/// </summary>
		[DataMember]
		public VersionReporte VersionReporte { get; set; }  //null if we don't load it (aggregation)

		[DataMember]
		public long? UltimoIdVersionReporte { get; set; }

		[DataMember]
		public int CantidadComprobantesPendientes { get; set; }

		/// <summary>
		/// Reading this property can trigger a service call and changes VersionReporte as a side
		/// effect. It is true only when a version exists and its Xml is non-empty.
		/// </summary>
		public bool TieneArchivoEnvio
		{
			get
			{
				if (VersionReporte == null) VersionReporte = GetCurrentVersion(true);  //get current or last one
				return VersionReporte != null && !string.IsNullOrEmpty(VersionReporte.Xml);
			}
		}

		/// <summary>
		/// Builds env_{Rut}_{yyyyMMdd}_{SecuenciaEnvio}.xml, with month and day padded to two
		/// digits. For example, month 3 and day 5 become 0305 after the four-digit year.
		/// </summary>
		public string NombreArchivoEnvio
		{
			get
			{
				var e = Empresa.Get(IdEmpresa);
				return string.Format("env_{0}_{1}{2:00}{3:00}_{4}.xml", e.Rut, FechaReporte.Year, FechaReporte.Month, FechaReporte.Day, SecuenciaEnvio);
			}
		}

		/// <summary>
		/// Requires a loaded version, a final status of Aceptado or Rechazado, and non-empty
		/// XmlOErrorRespuesta. Any other status gives false even when response text exists.
		/// </summary>
		public bool TieneArchivoRespuesta
		{
            get
            {
                if (VersionReporte == null) VersionReporte = GetCurrentVersion(true);  //get current or last one
                return VersionReporte != null && 
                       (Estado == EstadoReporte.Aceptado || Estado == EstadoReporte.Rechazado) && 
                       !string.IsNullOrEmpty(VersionReporte.XmlOErrorRespuesta);
            }
		}

		/// <summary>
		/// Returns null when no version can be loaded. The file name starts with rsp_ and the
		/// receptor id, which becomes 0 when IdReceptor is null, followed by the same Rut, date and
		/// sequence parts as the send file name.
		/// </summary>
		public string NombreArchivoRespuesta
		{
		    get
		    {
                if (VersionReporte == null) VersionReporte = GetCurrentVersion(true);  //get current or last one
                if (VersionReporte == null) return null;
                var e = Empresa.Get(IdEmpresa);
                return string.Format("rsp_{0}_{1}_{2}{3:00}{4:00}_{5}.xml", VersionReporte.IdReceptor.GetValueOrDefault(), e.Rut, FechaReporte.Year, FechaReporte.Month, FechaReporte.Day, SecuenciaEnvio);
		    }
		}

		/// <summary>
		/// Two reports match when their Id values match, even if their other fields differ.
		/// GetHashCode uses the same key.
		/// </summary>
		public bool Equals(Reporte other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		#region Facade
		public static void SetupIfNotExists(int idEmpresa, DateTime fechaReporte, string modoDeEnvio)
		{
			EntityServices.SetupReporteIfNotExists(idEmpresa, fechaReporte, modoDeEnvio);
		}

		public static Reporte Get(long id, bool cargarPropiedadesExtendidas = false)
		{
			return EntityServices.GetReporte(id, cargarPropiedadesExtendidas);
		}

		public static Reporte Get(int idEmpresa, DateTime fechaReporte)
		{
			return EntityServices.GetReporteByEmpresaFecha(idEmpresa, fechaReporte);
		}

        public static Reporte GetReporteAGenerar()
        {
            return EntityServices.GetReporteAGenerar(null);
        }

        /// <summary>
        /// The parameterless overload passes null for the id, while this one passes a specific
        /// report id.
        /// </summary>
        public static Reporte GetReporteAGenerar(long id)
        {
            return EntityServices.GetReporteAGenerar(id);
        }

	    public static Reporte GetPrimerEncoladoDgi(string modoDeEnvio)
	    {
            return EntityServices.GetPrimerReporteEncoladoDgi(null, modoDeEnvio);
	    }

	    /// <summary>
	    /// Passes the arguments to the service in the opposite order, with the id first. The
	    /// parameterless form uses null instead of an id.
	    /// </summary>
	    public static Reporte GetPrimerEncoladoDgi(string modoDeEnvio, long id)
	    {
            return EntityServices.GetPrimerReporteEncoladoDgi(id, modoDeEnvio);
	    }

		/// <summary>
		/// Estado changes in memory only when the service reports success. On false, the object
		/// keeps its previous status.
		/// </summary>
		public bool SetEstado(EstadoReporte estado)
		{
			if (EntityServices.SetEstadoReporte(this, estado))
			{
				Estado = estado;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Makes no service call when UltimoIdVersionReporte is null and returns null directly.
		/// getXml is passed through to decide whether the XML is fetched.
		/// </summary>
		public VersionReporte GetCurrentVersion(bool getXml)
		{
			if (UltimoIdVersionReporte != null)
				return EntityServices.GetVersionReporte((long)UltimoIdVersionReporte, getXml);
			return null;
		}

		/// <summary>
		/// Returns the first page and reports totalRows through the out parameter.
		/// GetWithFilterByDatePage takes the same filter and page size plus a page number.
		/// </summary>
		public static List<Reporte> GetWithFilterByDateFirst(ReporteFilterByDate filter, int pageSize, out int totalRows)
		{
			return EntityServices.GetReporteWithFilterByDateFirst(filter, pageSize, out totalRows);
		}

		public static List<Reporte> GetWithFilterByDatePage(ReporteFilterByDate filter, int pageSize, int pageNumber)
		{
			return EntityServices.GetReporteWithFilterByDatePage(filter, pageSize, pageNumber);
		}

		public static string GenerarReporte(int idEmpresa, DateTime fechaReporteDesde, DateTime fechaReporteHasta, string modoEnvio, bool homologacionSimplificada = false)
		{
			return EntityServices.GenerarReporte(idEmpresa, fechaReporteDesde, fechaReporteHasta, modoEnvio, homologacionSimplificada);
		}

        public static Reporte RegenerarReporte(long id)
        {
            return EntityServices.RegenerarReporte(id);
        }



		public static ResultadoExportacion Exportar(ParametrosExportacion parametros, ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
		{
			return EntityServices.ExportarReportes(parametros, columnas, filter);
		}

		public static ResultadoExportacion ExportarExcel(ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
		{
			return EntityServices.ExportarReportesExcel(columnas, filter);
		}
        
        public static void ModificarSecuenciaReporte(int idReporte, int secuenciaEnvio )
        {
            EntityServices.ModificarSecuenciaReporte(idReporte, secuenciaEnvio);
        }

        public static byte[] GenerarPDFReporteDiarioTotales(string reporte)
        {
            return EntityServices.GenerarPDFReporteDiarioTotales(reporte);
        }

        public static byte[] GenerarPDFReporteDiarioRango(string reporte)
        {
            return EntityServices.GenerarPDFReporteDiarioRangos(reporte);
        }
		#endregion


	}
}

/*
 * Web API actions over daily reports (Reporte) and their versions for the signed-in session: paged
 * listing, fetching a report with its current version and log, generating or regenerating reports,
 * reading a version's XML, editing code mappings (MapeoCodigoCasaDgi) and changing a report's
 * sequence number. Every action reads the Usuario stored under Constants.usuario in the HTTP
 * session for its log line, so that entry must exist before any call. Access is checked through
 * Autorizador.autorizarEmpresa, usually with the company taken from the report or version being
 * read. A few actions use the company id held in the session instead. Listing comes in pairs: an
 * "Inicial" call returns the first page plus the total, and a paged call returns rows only.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using System.Web;
using System.Web.Http;
using log4net;
using Cylarix.GestionUcfe.Logging;
using Newtonsoft.Json;
using System.Net.Http.Formatting;
using System.Net.Http;
using BelreVex.Cfe.Common;
using System.Xml;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// The filters on the class apply to every action below; each action casts session values
    /// directly, so the session must already hold the user entry when an action runs.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    public class ReporteController : ApiController
    {
        
	public ReporteController(){}

	/// <summary>
	/// Returns one page of a company's reports between two dates, optionally narrowed to one state;
	/// output.total keeps its default here, and only GetReportesInicial fills it.
	/// </summary>
	[ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ACCESO_REPORTE_DIARIO)]
        public ListaVM<Reporte> GetReportes(int tam, int page,int idEmpresa, DateTime fechaFrom, DateTime fechaTo, int? estadoReporte)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReportes(tam,page,idEmpresa:{0}, fechaFrom:{1}, fechaTo:{2}, estadoReporte:{3}, page:{4}) : usuario:{5}", idEmpresa, fechaFrom, fechaTo, estadoReporte, page, user.Login));

            // The query below runs only if this call returns normally, so a denied company reads
            // no data.
            Autorizador.autorizarEmpresa(idEmpresa);

            ListaVM<Reporte> output = new ListaVM<Reporte>();

            // A null estadoReporte leaves Estado null; otherwise the integer is cast to
            // EstadoReporte as is, so 2 becomes the member with value 2 and no range check is
            // made.
            output.rows = Reporte.GetWithFilterByDatePage(new ReporteFilterByDate() { IdEmpresa = idEmpresa, FechaFrom = fechaFrom, FechaTo = fechaTo,Estado=estadoReporte==null ? (Nullable<EstadoReporte>)null : (EstadoReporte)estadoReporte }, tam, page);
            // A null result is swapped for an empty list, so the response always carries a rows
            // array.
            if (output.rows == null)
                output.rows = new List<Reporte>();

            return output;
        }

	[ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ACCESO_REPORTE_DIARIO)]
        public ListaVM<Reporte> GetReportesInicial(int tam, int idEmpresa, DateTime fechaFrom, DateTime fechaTo, int? estadoReporte)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReportesInicial(tam,idEmpresa:{0}, fechaFrom:{1}, fechaTo:{2}, estadoReporte:{3}) : usuario:{4}", idEmpresa, fechaFrom, fechaTo, estadoReporte, user.Login));

            Autorizador.autorizarEmpresa(idEmpresa);

            int totalFiltro;            
            ListaVM<Reporte> output = new ListaVM<Reporte>();
            // Returns at most tam rows of the first page; totalFiltro receives the number of
            // reports matching the whole filter, which is what the client needs to lay out later
            // pages.
            output.rows = Reporte.GetWithFilterByDateFirst(new ReporteFilterByDate() { IdEmpresa = idEmpresa, FechaFrom = fechaFrom, FechaTo = fechaTo, Estado = estadoReporte == null ? (Nullable<EstadoReporte>)null : (EstadoReporte)estadoReporte.Value }, tam, out totalFiltro);
            if (output.rows == null)
                output.rows = new List<Reporte>();

            output.total = totalFiltro;
            return output;
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public ReporteVM GetReporteDiaAnterior()
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReportesDiaAnterior() : usuario:{0}",  user.Login));
            // The company comes from the session, not from a parameter, so no autorizarEmpresa
            // call is made; the session must hold Constants.idEmpresa as an int or the unboxing
            // cast throws. DateTime.Now.AddDays(-1) keeps the current time of day.
            var reporte = Reporte.Get((int)HttpContext.Current.Session[Constants.idEmpresa], DateTime.Now.AddDays(-1));
            if (reporte == null)
                return null;
            var output = SetReporte(reporte);
            // Reads reporte.Id; a missing report for yesterday has already returned null
            // above.
            output.bitacora = BitacoraReporteDiario.GetByIdReporteDiario(reporte.Id);
            return output;
        }

        /// <summary>
        /// Builds the view model shared by GetReporteDiaAnterior and GetReporte: the report itself,
        /// its current version with the rejection reason loaded, and the number of versions the
        /// report has.
        /// </summary>
        private ReporteVM SetReporte(Reporte reporte)
        {
            var version = reporte.GetCurrentVersion(false);
            int versiones = 0;
            ReporteVM output = new ReporteVM();
            output.reporte = reporte;
            // With no current version, versionReporte stays unset and only the report and the
            // count are filled.
            if (version != null)
            {
                version.LoadMotivoRechazo();
                output.versionReporte = version;
            }
            // Asks for a first page of size 1 so that only the out parameter is really used:
            // versiones receives the full count of versions for this report, e.g. 3 versions gives
            // cantVersiones = 3.
            var lista = VersionReporte.GetWithFilterFirst(new VersionReporteFilter() { IdReporte = reporte.Id }, 1, out versiones);

            output.cantVersiones = versiones;
            return output;
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public ReporteVM GetReporte(int id)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];
            
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("[ReporteController][GetReporte] Parametros de Entrada: Id Reporte = {0}, user = {1}",id, user.Login));

            var reporte = Reporte.Get(id, false);
            ReporteVM output = null;
            if (reporte != null)
            {
                // Two-step check: company-level access first, and if that throws, access by the
                // company's RUT. If the fallback also throws, or Empresa.Get fails, the method
                // returns null, the same answer as for an unknown id.
                try
                {
                    try 
                    {
			Autorizador.autorizarEmpresa(reporte.IdEmpresa);
                    } 
                    catch (Exception)
                    {
                        Empresa empresa = Empresa.Get(reporte.IdEmpresa);
                        Autorizador.autorizarEmpresas(new[]{ empresa.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
		output = SetReporte(reporte);
                // Log entries are looked up by the requested id, which equals reporte.Id here.
                output.bitacora = BitacoraReporteDiario.GetByIdReporteDiario(id);
            }
            
            return output;
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(feature = Features.ACCESO_GENERAR_REPORTE_DIARIO)]
        [System.Web.Http.HttpGet]
        public string RegenerarReporte(int id)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("RegenerarReporte(tam,id:{0}) : usuario:{1}", id, user.Login));

            // Reporte.Get and the access check sit outside the try, so their exceptions propagate
            // instead of being returned as text.
            Autorizador.autorizarEmpresa(Reporte.Get(id, false).IdEmpresa);
            
            try
            {
                // The result is discarded; an empty string means success and any exception is
                // logged and its message returned as the response text.
                var reporte = Reporte.RegenerarReporte(id);
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.RegenerarReporte->Error al Regenerar Reporte";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return ex.Message;
            }
            return "";
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(feature = Features.ACCESO_GENERAR_REPORTE_DIARIO)]
        [System.Web.Http.HttpGet]
        public string GenerarReporte(DateTime fechaReporteDesde,DateTime fechaReporteHasta, int? idEmpresa = null)
        {
            try
            {
                var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][GenerarReporte] Parametros de Entrada: fechaReporteDesde = {0}, fechaReporteHasta = {1}, user = {2}", fechaReporteDesde, fechaReporteHasta, user.Login));

                // Without idEmpresa the session company is used, with no autorizarEmpresa call and
                // no EnvioReporteDiario check; with it, access is checked and the company's flag
                // decides whether a report is generated or a fixed message is returned.
                if (idEmpresa == null)
                {
                    return Reporte.GenerarReporte((int)HttpContext.Current.Session[Constants.idEmpresa], fechaReporteDesde, fechaReporteHasta, "Ingresado por Usuario", false);

                }
                else
                {
                    Autorizador.autorizarEmpresa(idEmpresa);
                    if (Empresa.Get(idEmpresa.Value).EnvioReporteDiario)
                        return Reporte.GenerarReporte(idEmpresa.Value, fechaReporteDesde, fechaReporteHasta, "Ingresado por Usuario", false);
                    else
                        return "Está empresa no genera reportes diarios";
                }
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.GenerarReporte->Error al Generar Reporte";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return ex.Message;
            }
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public VersionReporte GetVersionReporte(int id)
        {
            try
            {
                var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][GetVersionReporte] Parametros de Entrada: Id Version Reporte = {0}, user = {1}", id, user.Login));

                // The version is loaded first because its IdReporte is needed to find the owning
                // report's company for the access check; any failure is logged and rethrown with
                // "throw;", which keeps the original stack trace.
                var version = VersionReporte.Get(id, false);
                Autorizador.autorizarEmpresa(Reporte.Get(version.IdReporte, false).IdEmpresa);
                version.LoadMotivoRechazo();
                return version;
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.GetVersionReporte->Error al obtener una Version de Reporte";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public ListaVM<VersionReporte> GetVersionesReporteInicial(int tam, int idReporte)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][GetVersionesReporteInicial] Parametros de Entrada: Id Reporte = {0}, user = {1}", idReporte, user.Login));

            // Access is checked through the report's company before any version is read.
            Autorizador.autorizarEmpresa(Reporte.Get(idReporte, false).IdEmpresa);

            int totalFiltro;
            ListaVM<VersionReporte> output = new ListaVM<VersionReporte>();
            // Same first-page pattern as GetReportesInicial: tam rows plus the total number of
            // versions of the report in totalFiltro.
            output.rows = VersionReporte.GetWithFilterFirst(new VersionReporteFilter() {IdReporte=idReporte }, tam, out totalFiltro);

            if (output.rows == null)
                output.rows = new List<VersionReporte>();
            output.total = totalFiltro;
            return output;
        }

	/// <summary>
	/// Here id is a report id, not a version id; returns one page of that report's versions with no
	/// total.
	/// </summary>
	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public ListaVM<VersionReporte> GetVersionesReporteId(int tam,int page, int id)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][GetVersionesReporteId] Parametros de Entrada: Id Reporte por Version = {0}, page = {1}, user = {2}", id, page, user.Login));

            Autorizador.autorizarEmpresa(Reporte.Get(id, false).IdEmpresa);

            VersionReporteFilter filter = new VersionReporteFilter();
            filter.IdReporte = id;
            
            ListaVM<VersionReporte> output = new ListaVM<VersionReporte>();
            output.rows = VersionReporte.GetWithFilterPage(filter,tam,page); 

            if (output.rows == null)
                output.rows = new List<VersionReporte>();

            return output;
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(features = new[] { Features.ACCESO_REPORTE_DIARIO, Features.ASENTAR_REPORTE })]
        public string GetXml(int id, string xml)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];

            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][GetXml] Parametros de Entrada: id Version Reporte= {0}, user = {1}", id, user.Login));
            string output ="";
            try
            {
		// Unlike the other lookups of a version, this one passes true before the XML fields are
		// read.
		var version = VersionReporte.Get(id, true);
                Autorizador.autorizarEmpresa(Reporte.Get(version.IdReporte, false).IdEmpresa);
                // The selector is matched case-sensitively: "ingreso" returns the submitted Xml,
                // "resultado" returns XmlOErrorRespuesta, and any other value returns the empty
                // string set above.
                switch (xml)
                {
                    case "ingreso":
                        output = version.Xml;
                        break;
                    case "resultado":
                        output =version.XmlOErrorRespuesta;
                        break;
                    default:
                        break;
                }
                return output;
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.GetXml->Error al obtener el Xml de una Version de Reporte";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(feature = Features.ACCESO_GENERAR_REPORTE_DIARIO)]
        [System.Web.Http.HttpPost]
        public bool UpdateMapeos(WrapperMapeoCasaDGI wrapper)
        {
            bool resultado = true;
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];
            Int32 idEmpresa;
            // The session company takes precedence; wrapper.idEmpresa is used, and checked with
            // autorizarEmpresa, only when the session holds no company id.
            if (HttpContext.Current.Session[Constants.idEmpresa] == null)
            {
                idEmpresa = wrapper.idEmpresa;
                Autorizador.autorizarEmpresa(idEmpresa);
            }                
            else
                idEmpresa = (int)HttpContext.Current.Session[Constants.idEmpresa];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][UpdateMapeos] Parametros de Entrada usuario:{0}, idEmpresa:{1}", user.Login, idEmpresa));
            // A null mapeos list performs no write and still returns true.
            if (wrapper.mapeos != null)
            {
                try
                {
                    // Insert receives only the list, while Update also gets the resolved company
                    // id.
                    if(wrapper.insert)
                        MapeoCodigoCasaDgi.Insert(wrapper.mapeos);
                    else
                        MapeoCodigoCasaDgi.Update(wrapper.mapeos, idEmpresa);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogType.Error, ex.Message, ex);
                    resultado = false;
                }
            }
            return resultado;
        }
       
	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(feature = Features.ACCESO_GENERAR_REPORTE_DIARIO)]
        [System.Web.Http.HttpGet]
        public List<MapeoCodigoCasaDgi> GetMapeos(int idEmpresa)
        {
            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("[ReporteController][GetMapeos] Parametros de Entrada: user = {0}, idEmpresa = {1}", user.Login, idEmpresa));
                      
            // The access check is outside the try, so a denial propagates without this method's
            // error log line.
            Autorizador.autorizarEmpresa(idEmpresa);
            try
            {
                return MapeoCodigoCasaDgi.GetByIdEmpresa(idEmpresa);                
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.GetMapeos->Error al obtener los Mapeos de Códigos de Casa Matriz DGI";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }
        }

	[ValidateJsonAntiForgeryToken]
	[AuthorizeApi(feature = Features.ACCESO_REPORTE_DIARIO)]
        [System.Web.Http.HttpGet]
        public string ModificarSecuenciaReporte(int idReporte, int numeroSecuencia)
        {
            // Access is checked before the session user is read, using the company of the report
            // being changed.
            Autorizador.autorizarEmpresa(Reporte.Get(idReporte, false).IdEmpresa);

            var user = (Usuario)HttpContext.Current.Session[Constants.usuario];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GestionCFE.[ReporteController][ModificarSecuenciaReporte] Parametros de Entrada: idReporte = {0}, user = {1}, numero de Secuencia = {2}", idReporte, user.Login, numeroSecuencia));
            string output = "";
            try
            {
                Reporte.ModificarSecuenciaReporte(idReporte,numeroSecuencia);
            }
            catch (Exception ex)
            {
                String mensaje = "GestionCFE.GetXml->Error al obtener el Xml de una Version de Reporte";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }

            // Always the empty string on success; failures are logged and rethrown.
            return output;
        }    

    }

    /// <summary>
    /// Request body for UpdateMapeos, bound from its public fields: mapeos holds the rows, insert
    /// picks Insert over Update, and idEmpresa is read only when the session has no company id.
    /// </summary>
    public class WrapperMapeoCasaDGI
    {
        public List<MapeoCodigoCasaDgi> mapeos;
        public bool insert;
	public Int32 idEmpresa;
    }
}

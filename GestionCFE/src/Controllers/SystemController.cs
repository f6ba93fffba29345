/*
 * Provides the Web API actions for an authorized session user to monitor and run the application's
 * background side: the activity graph, services, scheduled jobs, blocked IPs and historificación
 * periods. Most actions first read the Usuario stored in the HTTP session to write an info log
 * entry. They then delegate to static helpers such as ServiciosUcfe, Monitoreo or
 * PeriodoHistorificacion. Read results are wrapped in the view-model subclasses at the end of the
 * file. These copy the entity fields and add an HTML string of buttons whose onclick handlers call
 * back into the start, stop, force, unblock and edit actions. Period passwords round-trip as a
 * five-asterisk mask, which the update and connection-test actions swap back for the stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Modulos;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Monitor;


namespace GestionCFE.Controllers
{
    /// <summary>
    /// Both class filters apply to every action, and each action also carries the anti-forgery
    /// check and the same ServiciosUcfe feature authorization, so all endpoints share one
    /// permission.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class SystemController : ApiController
    {
        public SystemController()
        {
        }


        /// <summary>
        /// Returns the Monitoreo activity summary, or null when anything inside the try throws,
        /// including a missing session user whose Login access fails, so the client must handle a
        /// null body.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public ResumenActividadDelSistema CargarGraficaSistema()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta a la grafica del monitor de la aplicación. Usuario: {usuario.Login}");
                return Monitoreo.ActividadDelSistema();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de trabajos planificados de la aplicación.", ex);
                return null;
            }
        }

        /// <summary>
        /// Maps each service into InformacionServicioUcfeVm so the response carries the button
        /// HTML; any exception gives the client an empty list rather than an error.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public List<InformacionServicioUcfeVm> CargarServicios()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta de servicios de la aplicación. Usuario: {usuario.Login}");
                var servicios = ServiciosUcfe.ObtenerListaServiciosUcfe();
                return servicios.Select(servicio => new InformacionServicioUcfeVm(servicio)).ToList();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de servicios de la aplicación.", ex);
                return new List<InformacionServicioUcfeVm>();
            }
        }
        /// <summary>
        /// Unlike the other list actions, scheduled jobs are returned exactly as ServiciosUcfe
        /// produces them, with no view-model wrapper; failures yield an empty list.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public List<InformacionTrabajoPlanificado> CargarTrabajosPlanificados()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta de trabajos planificados de la aplicación. Usuario: {usuario.Login}");
                return ServiciosUcfe.ObtenerListaTrabajosPlanificadosUcfe();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de trabajos planificados de la aplicación.", ex);
                return new List<InformacionTrabajoPlanificado>();
            }
        }

        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public List<IpBloqueadaVm> CargarIpsBloqueadas()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta de ips bloqueadas de la aplicación. Usuario: {usuario.Login}");

                List<IpBloqueadaVm> vm = new List<IpBloqueadaVm>();
                var ips = ServiciosUcfe.ObtenerIpBloqueadas();
                // A null result from ObtenerIpBloqueadas is treated as no blocked IPs, so the
                // client receives an empty list rather than a null body.
                if(ips != null)
                {
                    foreach (var ip in ips)
                        vm.Add(new IpBloqueadaVm(ip));
                }
                return vm;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de ips bloqueadas.", ex);
                return new List<IpBloqueadaVm>();
            }
        }

        /// <summary>
        /// Lists historificación periods through PeriodoHistorificacionVm, so stored passwords
        /// leave the server masked.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public List<PeriodoHistorificacionVm> CargarPeriodosHistorificacion()
        {
            // The list is created before the try and returned after the catch, so whatever was
            // added before a failure is still returned, possibly as a partial list.
            List<PeriodoHistorificacionVm> vm = new List<PeriodoHistorificacionVm>(); 
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta de periodos de historificación de la aplicación. Usuario: {usuario.Login}");

                var periodos = PeriodoHistorificacion.GetAll(true);
                if (periodos != null && periodos.Count > 0)
                {
                    foreach (var p in periodos)
                        vm.Add(new PeriodoHistorificacionVm(p));
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de periodos de historificación.", ex);
            }
            return vm;
        }


        /// <summary>
        /// Saves an edited period and returns null on success or the exception message on failure;
        /// the insert, delete and connection-test actions follow the same convention.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpPost()]
        public string UpdatePeriodoHistorificacion(PeriodoHistorificacion periodo)
        {      
            string errMsg = null; 
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Update de periodo de historificación. id {periodo.Id} Usuario: {usuario.Login}");

                // The stored copy is read first so its real password can be restored. Example: the
                // grid shows a saved password as five asterisks, and if the user edits only the
                // dates, that mask comes back unchanged and is replaced with the stored password
                // before saving. Any other value, including empty, is saved as posted.
                var pupdate = PeriodoHistorificacion.Get(periodo.Id, false);
                if (periodo.Password == "*****")
                    periodo.Password = pupdate.Password;

                // CargarConnectionString runs after the password swap, so it sees the real
                // password rather than the mask.
                periodo.CargarConnectionString();
                periodo.Update();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de periodos de historificación.", ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Tests a period's connection without saving it and without reading the session user. It
        /// returns null when CanConnect succeeds, a fixed Spanish message when it fails, or the
        /// exception message when something throws.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpPost()]
        public string ProbarConexionPeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            string errMsg = null;
            try
            {
                // A zero Id skips the stored lookup, so a mask sent for an unsaved period is not
                // replaced and is tested as posted.
                if (periodo.Id != 0)
                {
                    var pupdate = PeriodoHistorificacion.Get(periodo.Id, false);
                    if (periodo.Password == "*****")
                        periodo.Password = pupdate.Password;
                }

                // Must run before CanConnect, which reads periodo.ConnectionString only after this
                // call.
                periodo.CargarConnectionString();

                if (!PeriodoHistorificacion.CanConnect(periodo.ConnectionString))
                    errMsg = "No se pudo conectar con el servidor de base de datos seleccionado.";

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al probar conexión de periodo de historificación.", ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }


        /// <summary>
        /// Inserts a new period; unlike the update action there is no mask swap, so the password is
        /// used exactly as posted.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpPost()]
        public string InsertPeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            string errMsg = null;
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Insert de periodo de historificación. Usuario: {usuario.Login}");

                periodo.CargarConnectionString();

                periodo.Insert();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de periodos de historificación.", ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Deletes a period by id through a GET request, returning null or the exception message.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public string DeletePeriodoHistorificacion(int id)
        {
            string errMsg = null;    
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Delete de periodo de historificación. Usuario: {usuario.Login}");

                // A fresh PeriodoHistorificacion with only Id assigned is passed to Delete,
                // without loading the stored row first.
                PeriodoHistorificacion p = new PeriodoHistorificacion();
                p.Id = id;

                p.Delete();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de periodos de historificación.", ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }



        /// <summary>
        /// Has no try block, so a failure in the session lookup or in ServiciosUcfe.DesbloquearIp
        /// is not caught in this method; on success it returns no body.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public void DesbloquearIp(string ip)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"Desbloqueo de IP. Usuario: {usuario.Login}, IP: {ip}");

            ServiciosUcfe.DesbloquearIp(ip);
        }


        /// <summary>
        /// Returns what IniciarServicioUcfe reports, wrapped in the view model so the client gets
        /// fresh button HTML for that service; exceptions are not caught here.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public InformacionServicioUcfe IniciarServicio(int idServicio)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"Inicio manual de servicio, Servicio comando: {idServicio}, Usuario: {usuario.Login}");

            return new InformacionServicioUcfeVm(ServiciosUcfe.IniciarServicioUcfe(idServicio));
        }

        /// <summary>
        /// Returns null both on failure and when the count list is empty, so the client sees one
        /// "no data" value. A null list stays null, zero items become null, and a list with items
        /// is returned unchanged.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public List<CfeCantidadFecha> CfePorEmpresas()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];

                Logger.Instance.Log(LogType.Info, $"Consulta de ultimos cfe emitidos de una empresa. Usuario: {usuario.Login}");
                var cfePorEmpresa = ServiciosUcfe.ObtenerCantidadCfePorEmpresa(null, 6);

                if (cfePorEmpresa != null)
                {
                    if (cfePorEmpresa.Count == 0)
                        return null;
                }
                return cfePorEmpresa;

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo obtener la lista de CFE emitidos de una empresa.", ex);
                return null;
            }
        }

        /// <summary>
        /// Same shape as IniciarServicio: returns the wrapped result of DetenerServicioUcfe, with
        /// no local exception handling.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public InformacionServicioUcfe DetenerServicio(int idServicio)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"Detener manual de servicio, Servicio comando: {idServicio}, Usuario: {usuario.Login}");
            return new InformacionServicioUcfeVm(ServiciosUcfe.DetenerServicioUcfe(idServicio));
        }

        /// <summary>
        /// Same shape as IniciarServicio, delegating to ForzarEjecucionServicioUcfe and wrapping
        /// its result.
        /// </summary>
        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ServiciosUcfe)]
        [HttpGet()]
        public InformacionServicioUcfe ForzarServicio(int idServicio)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Parameters.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"Forzar la ejecución de servicio, Servicio comando: {idServicio}, Usuario: {usuario.Login}");
            return new InformacionServicioUcfeVm(ServiciosUcfe.ForzarEjecucionServicioUcfe(idServicio));
        }

    }

    /// <summary>
    /// View model that copies a service's display fields and adds AccionesHtml, a row of buttons
    /// chosen from the service's Permite flags.
    /// </summary>
    public class InformacionServicioUcfeVm : InformacionServicioUcfe
    {
        public InformacionServicioUcfeVm(InformacionServicioUcfe servicio)
        {
            this.Comentarios = servicio.Comentarios;
            this.Nombre = servicio.Nombre;
            this.Estado = servicio.Estado;
            this.Tipo = servicio.Tipo;
            this.Comentarios = servicio.Comentarios;
            this.Id = servicio.Id;
            // Starts empty, so a service with no permitted action gets an empty string rather than
            // null, and the appends below build on it.
            AccionesHtml = "";
            if(servicio.PermiteIniciar)
            {
                AccionesHtml += "<div class='col-sm-4' align='center' >";
                AccionesHtml += "<button id='btnIniciar_" + this.Id + "' class='Button' type='button' onclick='IniciarServicio(" + "\"" + this.Id + "\"" + ")' > Iniciar </button></div>";
            }
            if(servicio.PermiteDetener)
            {
                AccionesHtml += "<div class='col-sm-4' align='center'><button id='btnDetener_" + this.Id + "' class='Button' type='button' onclick='DetenerServicio(" + "\"" + this.Id + "\"" + ")' > Detener </button></div>";
                // The force button is nested under the stop check, so it appears only when
                // stopping is also allowed. Example: PermiteDetener and PermiteForzarEjecucion
                // both true give Detener and Forzar buttons, while PermiteDetener false hides
                // Forzar even when its own flag is true.
                if(servicio.PermiteForzarEjecucion)
                {
                    AccionesHtml += "<div class='col-sm-4' align='center'><button id='btnForzar_" + this.Id + "' class='Button' type='button' onclick='ForzarServicio(" + "\"" + this.Id + "\"" + ")' > Forzar manualmente</button></div>";
                }
            }
        }

        /// <summary>
        /// Private property holding the generated markup; it is assigned only in the constructor.
        /// </summary>
        [DataMember]
        string AccionesHtml { get; set; }

    }

    /// <summary>
    /// Wraps a blocked-IP record for the grid, copying its fields and adding one Desbloquear
    /// button.
    /// </summary>
    public class IpBloqueadaVm : RequestParameters
    {
        public IpBloqueadaVm(RequestParameters ip)
        {
            this.FechaCreacion = ip.FechaCreacion;
            this.BloqueadoHasta = ip.BloqueadoHasta;
            this.Ip = ip.Ip;
            this.UserAgent = ip.UserAgent;
            this.Usuario = ip.Usuario;
            AccionesHtml = "";
            AccionesHtml += "<div class='col-sm-4' align='center' >";
            // The address is embedded both in the button id and as the argument passed to the
            // client-side DesbloquearIp call.
            AccionesHtml += "<button id='btnDesbloq_" + this.Ip + "' class='Button' type='button' onclick='DesbloquearIp(" + "\"" + Ip + "\"" + ")' > Desbloquear </button></div>";
        }
        [DataMember]
        string AccionesHtml { get; set; }
    }

    /// <summary>
    /// Wraps a historificación period for the grid and adds an edit link keyed by the period Id.
    /// </summary>
    public class PeriodoHistorificacionVm : PeriodoHistorificacion
    {
        public PeriodoHistorificacionVm(PeriodoHistorificacion p)
        {
            this.Id = p.Id;
            this.FechaDesde = p.FechaDesde;
            this.FechaHasta = p.FechaHasta;
            this.Server = p.Server;
            this.BaseDeDatos = p.BaseDeDatos;
            this.Usuario = p.Usuario;
            this.AutenticacionDeWindows = p.AutenticacionDeWindows;
            this.ProximoAHistorificar = p.ProximoAHistorificar;
            // Any non-empty password becomes five asterisks, the mask that
            // UpdatePeriodoHistorificacion and ProbarConexionPeriodoHistorificacion look for. A
            // null or empty password passes through, so the client can tell that none is set.
            this.Password = string.IsNullOrEmpty(p.Password) ? p.Password : "*****";
            AccionesHtml = "";
            AccionesHtml += "<div class='col-sm-4' align='center' style='padding-right: 5px; display: flex; justify-content: space-evenly; align-items: center'>";
            // The link carries an onclick that passes the period Id and an ng-click that passes no
            // arguments.
            AccionesHtml += "<div class='col-sm-1'> <a href=\"javascript:void(0);\" class=\"action-button\" onclick=\"EditarPeriodo('" + p.Id.ToString() + "')\" ng-click=\"EditarPeriodo()\"><i class=\"fa fa-pencil\" title=\"Editar\"></i></a>";
            AccionesHtml += "</div></div>";
        }
        [DataMember]
        string AccionesHtml { get; set; }
    }
}

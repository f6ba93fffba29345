/*
 * Exposes Web API actions for a user's mail notifications: reading one notification, listing them
 * a page at a time, marking them as seen, setting which categories the user wants shown, and
 * fetching the XML attachment of a notification. Each action takes the current user from
 * Session["Usuario"], and most also read Session["IdEmpresa"]. When a company id is in session,
 * the action builds a company-scoped filter; when it is absent, it builds the admin filter
 * instead. The listing and bulk-marking actions turn the numeric fechaDesde choice into an
 * optional lower date bound before querying NotificacionMail.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class NotificacionMailController : ApiController
    {
        public NotificacionMailController() { }

        /// <summary>
        /// Returns one notification by id, after passing its company id to
        /// Autorizador.autorizarEmpresa. The returned object comes from a second
        /// NotificacionMail.Get call, not from the instance that was checked.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public NotificacionMail GetNotificacionMail(int id)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("Id: {0}. Usuario: {1}", id, usuario.Login));
            NotificacionMail notificacion = NotificacionMail.Get(id);

            // A missing notification skips the company check, and the action then returns whatever
            // the second Get yields.
            if (notificacion != null)
                Autorizador.autorizarEmpresa(notificacion.IdEmpresa);

            return NotificacionMail.Get(id);
        }

        /// <summary>
        /// Loads the first page of up to tam notifications and the total row count, so the client
        /// can size its pager before asking GetNotificacionMailPage for later pages.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<NotificacionMailVM> GetNotificacionMailInicial(int tam, int fechaDesde, bool recuperarSoloAquellasNoVistas, int? idEmpresa)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

                Logger.Instance.Log(LogType.Info, String.Format("FechaDesde: {0}. RecuperarSoloAquellasNoVistas: {1}. IdEmpresa: {2}. Usuario: {3}", fechaDesde, recuperarSoloAquellasNoVistas, idEmpresa, usuario.Login));

                var fechaHastaBusquedaFiltro = (DateTime?)null;

                // Maps the fechaDesde code to a lower date bound. Codes other than 2 to 5 leave it
                // null, which sends the filter with no date limit. Each bound keeps the current
                // time of day, because it is computed from DateTime.Now rather than Today.
                switch(fechaDesde)
                {
                    case 2:
                        fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-7);
                        break;
                    case 3:
                        fechaHastaBusquedaFiltro = DateTime.Now.AddMonths(-1);
                        break;
                    // Goes back to the most recent Sunday, since DayOfWeek counts Sunday as 0. For
                    // example, on a Wednesday (3) at 10:00 this subtracts 3 days, giving Sunday at
                    // 10:00.
                    case 4:
                        fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek);
                        break;
                    // Goes back to day 1 of the current month. For example, on the 17th this adds
                    // -17 + 1 = -16 days.
                    case 5:
                        fechaHastaBusquedaFiltro = DateTime.Now.AddDays((-DateTime.Now.Day + 1));
                        break;
                }

                ListaVM<NotificacionMailVM> lista = new ListaVM<NotificacionMailVM>();

                int cantidadFilas;

                List<NotificacionMailResumidoInicio> listadoNotificacionesIniciales=null;
                List<NotificacionMailResumidoInicioAdmin> listadoNotificacionesInicialesAdmin=null;
                // A company in session picks the company-scoped query and ignores the idEmpresa
                // argument. Without one, the admin query runs and passes idEmpresa through, and it
                // may be null.
                if (HttpContext.Current.Session["IdEmpresa"] != null)
                {
                    var filtro = new NotificacionMailFilterPanelNotificaciones{
                        IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                        FechaDesde = fechaHastaBusquedaFiltro,
                        RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                        Login = usuario.Login
                    };
                    // Both branches assign cantidadFilas through an out parameter, which is why it
                    // can be read after the if/else without an initial value.
                    listadoNotificacionesIniciales = NotificacionMail.GetWithFilterByPanelNotificacionesFirst(filtro, tam, out cantidadFilas);
                }
                else
                {
                    var filtro = new NotificacionMailFilterPanelNotificacionesAdmin
                    {
                        FechaDesde = fechaHastaBusquedaFiltro,
                        RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                        Login = usuario.Login,
                        IdEmpresa = idEmpresa
                    };
                    listadoNotificacionesInicialesAdmin = NotificacionMail.GetWithFilterByPanelNotificacionesFirstAdmin(filtro, tam, out cantidadFilas);
                }

                // Only one of the two lists is ever assigned, so this fills rows from whichever
                // branch ran. If the query returned null, rows stays empty.
                lista.rows = new List<NotificacionMailVM>();
                if (listadoNotificacionesIniciales != null)
                    listadoNotificacionesIniciales.ForEach(notif => lista.rows.Add(new NotificacionMailVM(notif)));
                else if (listadoNotificacionesInicialesAdmin != null)
                    listadoNotificacionesInicialesAdmin.ForEach(notif => lista.rows.Add(new NotificacionMailVM(notif)));


                // The total is the full row count reported by the query, not rows.Count, which is
                // at most one page.
                lista.total = cantidadFilas;

                return lista;
            }
            catch (Exception e)
            {
                // On any failure the method logs the exception and still returns a list. That list
                // has no rows and a total of -1, a value a real count can never take, so the
                // caller can tell a failure from an empty result.
                string msj = "Se produjo un Error: \n";
                Logger.Instance.Log(LogType.Error, msj, e);

                ListaVM<NotificacionMailVM> list = new ListaVM<NotificacionMailVM>();
                list.rows = new List<NotificacionMailVM>();
                list.total = -1;
                return list;
            }



        }


        /// <summary>
        /// Returns the page number page of tam rows, using the same session-based choice of filter
        /// and the same date codes as GetNotificacionMailInicial. It sets no total and has no local
        /// catch, so exceptions leave the action.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<NotificacionMailVM> GetNotificacionMailPage(int tam, int page, int fechaDesde, bool recuperarSoloAquellasNoVistas, int? idEmpresa)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("FechaDesde: {0}. RecuperarSoloAquellasNoVistas: {1}. IdEmpresa: {2}. Page: {3}. Usuario: {4}", fechaDesde, recuperarSoloAquellasNoVistas, idEmpresa, page, usuario.Login));

            var fechaHastaBusquedaFiltro = (DateTime?)null;

            switch (fechaDesde)
            {
                case 2:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-7);
                    break;
                case 3:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddMonths(-1);
                    break;
                case 4:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek);
                    break;
                case 5:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays((-DateTime.Now.Day + 1));
                    break;
            }


            List<NotificacionMailResumidoInicio> listadoNotificacionesIniciales=null;
            List<NotificacionMailResumidoInicioAdmin> listadoNotificacionesInicialesAdmin=null;
           
            if (HttpContext.Current.Session["IdEmpresa"] != null)
            {
                var filtro = new NotificacionMailFilterPanelNotificaciones
                {
                    IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                    FechaDesde = fechaHastaBusquedaFiltro,
                    RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                    Login = usuario.Login
                };

                // Unlike the first-page query, the page queries return no row count.
                listadoNotificacionesIniciales = NotificacionMail.GetWithFilterByPanelNotificacionesPage(filtro, tam, page);
            }
            else
            {
                var filtro = new NotificacionMailFilterPanelNotificacionesAdmin
                {
                    FechaDesde = fechaHastaBusquedaFiltro,
                    RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                    Login = usuario.Login,
                    IdEmpresa = idEmpresa
                };
                listadoNotificacionesInicialesAdmin = NotificacionMail.GetWithFilterByPanelNotificacionesPageAdmin(filtro, tam, page);
                               
            }

            ListaVM<NotificacionMailVM> lista = new ListaVM<NotificacionMailVM>();
            lista.rows = new List<NotificacionMailVM>();
            if (listadoNotificacionesIniciales != null)
                listadoNotificacionesIniciales.ForEach(notif => lista.rows.Add(new NotificacionMailVM(notif)));
            else if(listadoNotificacionesInicialesAdmin != null)
                listadoNotificacionesInicialesAdmin.ForEach(notif => lista.rows.Add(new NotificacionMailVM(notif)));

            return lista;
        }

        /// <summary>
        /// Rebuilds a notification summary from only its category and subcategory, asks it for the
        /// entity it refers to, and returns that entity's id.
        /// </summary>
        [HttpGet]
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public long ObtenerIdEntidadReferenciada(int categoria, string subcategoria, int entidad)
        {
            var notificacion = new NotificacionMailResumidoInicio
            {
                Categoria = categoria,
                SubCategoria = subcategoria
            };

            // entidad 1 reads the result as a SobreEmitido and 2 as a CfeEmitido, taking the Id
            // declared on CfeBase. Any other value reads it as a Reporte. If the object is not of
            // the expected type, the cast throws InvalidCastException.
            if (entidad == 1)
                return ((SobreEmitido)notificacion.ObtenerDetalleEntidadReferenciada()).Id;
            else if (entidad == 2)
                return ((CfeBase)((CfeEmitido)notificacion.ObtenerDetalleEntidadReferenciada())).Id;
            else
                return ((Reporte)notificacion.ObtenerDetalleEntidadReferenciada()).Id;
        }

        /// <summary>
        /// Marks the notifications matching the same date and not-seen filter as seen, using
        /// idNotificacion as the cut-off. It then records the user's pending count as zero.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string MarcarTodasComoLeidas(int fechaDesde, bool recuperarSoloAquellasNoVistas, int idNotificacion)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("FechaDesde: {0}. RecuperarSoloAquellasNoVistas: {1}. IdNotificacion: {2}. Usuario: {3}", fechaDesde, recuperarSoloAquellasNoVistas, idNotificacion, usuario.Login));

            var fechaHastaBusquedaFiltro = (DateTime?)null;

            switch (fechaDesde)
            {
                case 2:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-7);
                    break;
                case 3:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddMonths(-1);
                    break;
                case 4:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek);
                    break;
                case 5:
                    fechaHastaBusquedaFiltro = DateTime.Now.AddDays((-DateTime.Now.Day + 1));
                    break;
            }

            if (HttpContext.Current.Session["IdEmpresa"] != null)
            {
                var filtro = new NotificacionMailFilterPanelNotificaciones
                {
                    IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                    FechaDesde = fechaHastaBusquedaFiltro,
                    RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                    Login = usuario.Login
                };
                NotificacionMail.MarcarTodasComoVistasHasta(idNotificacion, filtro);
            }
            else { 
                // The admin filter built here sets no IdEmpresa, so the admin bulk mark carries no
                // company restriction from this action.
                var filtro = new NotificacionMailFilterPanelNotificacionesAdmin
                {
                    FechaDesde = fechaHastaBusquedaFiltro,
                    RecuperarSoloAquellasNoVistas = recuperarSoloAquellasNoVistas,
                    Login = usuario.Login
                    };
                NotificacionMail.MarcarTodasComoVistasHastaAdmin(idNotificacion, filtro);
            }

            // Stores "0" in the per-login notification cache so the pending counter reads zero
            // without a new count query. The same string is returned to the client.
            NotificacionesCache.AddCantNotifications(usuario.Login, "0");

            return "0";
        }

        /// <summary>
        /// Marks the listed notification ids as seen and returns the user's new pending count, as
        /// computed by NotificacionMailVM.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public string MarcarComoLeidas(List<string> ids)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("Ids: {0}. Usuario: {1}", ids, usuario.Login));
            // Each id arrives as a string and goes through int.Parse, so one non-numeric or
            // out-of-range entry throws before anything is marked.
            List<int> idsAux = (from s in ids
                           select int.Parse(s)).ToList();

            // With a company in session, the marking is scoped to that company and login.
            // Otherwise only the login is passed.
            if (HttpContext.Current.Session["IdEmpresa"] != null)
            {
                NotificacionMail.MarcarListaComoVista((int)HttpContext.Current.Session["IdEmpresa"], usuario.Login, idsAux);
            }
            else
            {
                NotificacionMail.MarcarListaComoVistaAdmin(usuario.Login, idsAux);
            }

            return NotificacionMailVM.ObtenerCantidadDeNotificacionesPendientes(usuario);
        }

        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public NotificacionMailConfiguracionPersonalInicio ObtenerCategoriasNotificacionesInicio()
        {
            // Returns the category settings stored for the current login, the same settings that
            // ConfigurarCategoriasNotificacionesInicio writes.
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0}", usuario.Login));
            return NotificacionMail.ObtenerCategoriasNotificacionesInicio(usuario.Login);
        }

        /// <summary>
        /// Saves which notification categories the user wants shown, then returns the pending
        /// count, which may change under the new settings.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string ConfigurarCategoriasNotificacionesInicio(string categorias)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0}", usuario.Login));
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            // categorias must be a JSON array, which JavaScriptSerializer yields as object[]. Any
            // other JSON shape fails this cast, and a non-string element fails the cast that
            // follows.
            var values = (object[])serializer.DeserializeObject(categorias);
            var listado = values.Select(cat => (string)cat).ToList();

            // Each flag is true only if its exact code string appears in the list, and every
            // missing code turns its flag off. Unknown codes are ignored. For example,
            // ["C_DUPLICADO","S_ERROR"] sets just VerCfeDuplicado and VerSobreQuedoEnEstadoError.
            var entidad = new NotificacionMailConfiguracionPersonalInicio
            {
                VerCfeConEstructuraInvalida = listado.Contains("C_ESTRUCTURA_INVALIDA"),
                VerCfeConRutEmisorIncorrecto = listado.Contains("C_RUT_EMISOR_INCORRECTO"),
                VerCfeObservadoPorValidadores = listado.Contains("C_OBSERVADO"),
                VerCfeDuplicado = listado.Contains("C_DUPLICADO"),
                VerCfeConFirmaInvalida = listado.Contains("C_FIRMA_INVALIDA"),
                VerCfeQueNoPasaControlesDeValidadores = listado.Contains("C_REPROBADO"),
                VerCfeRechazadoPorDgi = listado.Contains("C_REPROBADO_DGI"),
                VerCfeRechazadoPorReceptor = listado.Contains("C_REPROBADO_RECEPTOR"),
                VerEjecucionconErrorProcesoActualizacionSegundoPlano = listado.Contains("MONITOREO_ERROR_PROCESO_SEGUNDO_PLANO"),
                VerReporteRechazadoPorDgi = listado.Contains("R_RECHAZADO"),
                VerSobreQuedoEnEstadoError = listado.Contains("S_ERROR"),
                VerSobreRechazadoPorDgi = listado.Contains("S_RECHAZADO"),
                VerSobreRechazadoPorReceptor = listado.Contains("S_RECHAZADO_RECEPTOR")
            };

            NotificacionMail.ConfigurarCategoriasNotificacionesInicio(usuario.Login, entidad);
            return NotificacionMailVM.ObtenerCantidadDeNotificacionesPendientes(usuario);
        }

        /// <summary>
        /// Returns the attachment XML for a notification, after the same company check as
        /// GetNotificacionMail when the notification exists.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string ObtenerXmlArchivoAdjunto(int categoria, int idNotificacion)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0}", usuario.Login));
            NotificacionMail notificacionMail = NotificacionMail.Get(idNotificacion);

            if (notificacionMail != null)
                Autorizador.autorizarEmpresa(notificacionMail.IdEmpresa);

            // The summary is built from just the client-supplied category and the id. It therefore
            // depends on categoria to know which kind of attachment to fetch, not on the loaded
            // notificacionMail.
            var notificacion = new NotificacionMailResumidoInicio
            {
                Categoria = categoria,
                Id = idNotificacion
            };

            return notificacion.ObtenerXmlArchivoAdjunto();
        }

        /// <summary>
        /// Returns the company situation status from Monitoreo, always passing the fixed argument
        /// 1. This action has no Authorize attribute.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public EstadoSituacionEmpresa ObtenerEstadoSituacion()
        {            
            return Monitoreo.ObtenerEstadoSituacionEmpresa(1);
        }
    }
}

/*
 * Handles user preference and context-switching requests. The ASP.NET session is the shared state:
 * it holds the current user, the company id, the selected company and the UCFE installation, and
 * each action reads from it. A company switch first calls the user's own change, then may switch
 * the installation. The installation switch re-points the WCF services factory and probes it with
 * a parameter read before committing to the session. Any failed step rolls the user and
 * installation back. Welcome-screen settings are stored as per-company parameters, and cached news
 * are served only while fresh.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class HomeController : Controller
    {
        /// <summary>
        /// Returns cached news only while the entry is fresh, otherwise null; a stale entry is
        /// evicted so later calls also get null until something re-caches it.
        /// </summary>
        private NewsModel GetNoticias(DateTime lastActivity)
        {
            if (System.Web.HttpContext.Current.Cache[Constantes.NoticiasDesdePublicidadFeedUrl] != null)
            {
                NewsModel noticias = (NewsModel)System.Web.HttpContext.Current.Cache[Constantes.NoticiasDesdePublicidadFeedUrl];

                // Freshness window is one hour from the model's Date, inclusive: cached at 10:00,
                // it is served through 11:00 and removed on the first call after that.
                if (noticias.Date.AddHours(1) >= DateTime.Now)
                {
                    // The New flag is written on the cached Rss objects themselves, and the
                    // returned list is a new list of those same objects, so each call overwrites
                    // flags set for the previous caller's lastActivity.
                    foreach (Rss it in noticias.Feeds) { it.New = it.PubDate > lastActivity; }
                    return new NewsModel() { Feeds = noticias.Feeds != null ? new List<Rss>(noticias.Feeds) : null, Date = noticias.Date };
                }
                else
                    System.Web.HttpContext.Current.Cache.Remove(Constantes.NoticiasDesdePublicidadFeedUrl);
            }
            return null;
        }

        /// <summary>
        /// Returns 1 when the session ends up on the requested installation (including when it
        /// already was) and 0 otherwise, with every exception mapped to 0.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public int CambiarInstancia(string instanciaId)
        {
            try
            {
                if (instanciaId != null)
                {
                    InstalacionUcfe instActual = (InstalacionUcfe)Session[Constantes.SesInstalacion];
                    if (instActual != null)
                    {
                        // Requesting the current installation succeeds without touching the
                        // services factory.
                        if (instanciaId != instActual.Id) //Es otra instancia
                        {
                            InstalacionUcfe inst = InstalacionUcfe.Get(instanciaId);
                            if (inst != null)
                            {
                                ((WebWcfServicesFactory)ServicesFactoryProvider.Factory).RegistrarConfiguracion(inst.InformacionConexion, inst.Id + " - " + inst.Descripcion);

                                // Reading parameters through the newly registered connection
                                // probes that the installation is reachable; on failure the
                                // previous connection is registered again so the factory and
                                // session stay consistent.
                                try
                                {
                                    Parametros.Get();
                                }
                                catch (Exception) //Si hay error se vuelve a la configuración anterior
                                {
                                    ((WebWcfServicesFactory)ServicesFactoryProvider.Factory).RegistrarConfiguracion(instActual.InformacionConexion, instActual.Id + " - " + instActual.Descripcion);
                                    return 0;
                                }
                                // The session is updated only after the probe succeeds, so it
                                // never names an installation whose connection failed.
                                Session[Constantes.SesInstalacion] = inst;
                                return 1;
                            }
                        }
                        else //Se deja estar
                            return 1;
                    }
                }
                // Reached when the id is null, no installation is in session, or the requested
                // installation could not be loaded.
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [HttpPost]
        public ActionResult RecibirBoletines(bool recibir)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constantes.SesUsuario];

            Logger.Instance.Log(LogType.Info, string.Format("Se solicita cambiar valor de RecibirBoletines a {0} del usuario {1}", recibir, usuario.Login));
            try
            {
                Usuario.SolicitarRecibirBoletines(usuario.Login, recibir);
                // The user is reloaded after the change so the session copy reflects the new
                // newsletter flag.
                System.Web.HttpContext.Current.Session[Constantes.SesUsuario] = Usuario.Get(usuario.Login, false);
                return Json(null);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Home.ChangeAutoLogoff", ex);
                // Success is signalled by a null JSON body and failure by a message string.
                return Json("Ha ocurrido un error.");
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [HttpPost]
        public ActionResult OcultarMensajeBienvnida()
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constantes.SesUsuario];

            Logger.Instance.Log(LogType.Info, string.Format("Se solicita poner la bienvenida en no autostart de la empresa {0} del usuario {1}", (int)Session[Constantes.SesIdEmpresa], usuario.Login));
            try
            {
                // Upsert of the per-company parameter: update when it exists, insert when it does
                // not.
                ParametroNvDeEmpresa p = ParametroNvDeEmpresa.Get((int)Session[Constantes.SesIdEmpresa], Constantes.ParamBienvenidaMostrarID);
                if (p != null)
                {
                    p.Valor = ParametroNvDeEmpresa.ValorNoMostrarMensajeBienvenida;
                    p.Update();
                }
                else
                {
                    p = new ParametroNvDeEmpresa();
                    p.IdEmpresa = (int)Session[Constantes.SesIdEmpresa];
                    p.Nombre = Constantes.ParamBienvenidaMostrarID;
                    p.Valor = ParametroNvDeEmpresa.ValorNoMostrarMensajeBienvenida;
                    p.Insert();
                }
                return Json(null);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Home.ChangeAutoLogoff", ex);
                return Json(ex.Message);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [HttpPost]
        public ActionResult GuardarPasosBienvenidaNoElect(string paso, bool agregar)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constantes.SesUsuario];

            Logger.Instance.Log(LogType.Info, string.Format("Se solicita guardar un paso de la bienvenida {0} del usuario {1}", paso, usuario.Login));
            try
            {
                // Steps are kept as a comma-prefixed string, e.g. ",a,b"; adding "c" gives
                // ",a,b,c" and removing "b" gives ",a,c". Adding a step already present appends it
                // again, and removal strips every occurrence of ",paso".
                ParametroNvDeEmpresa p = ParametroNvDeEmpresa.Get((int)Session[Constantes.SesIdEmpresa], Constantes.ParamBienvenidaPasoSeccion);
                if (p != null)
                {                    
                    if (agregar)
                        p.Valor = p.Valor + "," + paso;
                    else
                        p.Valor = p.Valor.Replace("," + paso, "");
                    p.Update();
                }
                else
                {
                    p = new ParametroNvDeEmpresa();
                    p.IdEmpresa = (int)Session[Constantes.SesIdEmpresa];
                    p.Nombre = Constantes.ParamBienvenidaPasoSeccion;
                    // The first value also starts with a comma so every step, including the first,
                    // can be removed by the same ",paso" replace.
                    p.Valor = "," + paso;
                    p.Insert();
                }
                return Json(null);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Home.ChangeAutoLogoff", ex);
                return Json(ex.Message);
            }
        }

        /// <summary>
        /// Switches the user to another company and optionally another installation, answering JSON
        /// {success, Message}; on any failure it tries to restore the previous company and
        /// installation.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [HttpPost]
        public ActionResult CambiarEmpresa(string empresaRut, string instanciaId, string adsPassword)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(empresaRut))
                {
                    Usuario usuario = (Usuario)Session[Constantes.SesUsuario];
                    if (usuario != null)
                    {
                        bool mal = false;
                        // Current company and installation are captured before any change so the
                        // rollback below can return to them.
                        EmpresaPorInstalacionUcfe empActual = (EmpresaPorInstalacionUcfe)Session[Constantes.SesEmpresaSeleccionada];
                        InstalacionUcfe insActual = (InstalacionUcfe)Session[Constantes.SesInstalacion];
                        bool cambioBien;
                        // A blank password is passed as null.
                        if (string.IsNullOrWhiteSpace(adsPassword))
                            cambioBien = usuario.CambiarseDeEmpresa(empresaRut, null);
                        else
                            cambioBien = usuario.CambiarseDeEmpresa(empresaRut, adsPassword);
                        if (cambioBien) //Cambió de empresa bien
                        {
                            // Defaults to success so that omitting instanciaId keeps the current
                            // installation.
                            int cambioInstBien = 1;
                            if (!string.IsNullOrWhiteSpace(instanciaId))
                                cambioInstBien = CambiarInstancia(instanciaId); //Cambiar de instancia
                            if (cambioInstBien == 1)
                            {
                                List<EmpresaPorInstalacionUcfe> empresas = (List<EmpresaPorInstalacionUcfe>)Session[Constantes.SesEmpresasInstalacionesUcfe];
                                EmpresaPorInstalacionUcfe nueva = empresas.Find(p => p.RutEmpresa == empresaRut);
                                try
                                {
                                    Empresa emp = Empresa.Get(empresaRut);
                                    // A null company is not treated as failure; the session
                                    // company id and POS type then keep their previous values.
                                    if (emp != null)
                                    {
                                        Session[Constantes.SesIdEmpresa] = emp.Id;
                                        Session["TipoPOS"] = emp.TipoPos; // the POS kind PosController dispatches on
                                    }
                                }
                                catch(Exception)
                                {
                                    mal = true;
                                }

                                if (!mal)
                                {
                                    // Session entries for user and selected company are written
                                    // only on full success.
                                    Session[Constantes.SesUsuario] = usuario;
                                    Session[Constantes.SesEmpresaSeleccionada] = nueva;
                                    return Json(new { success = true, Message = "" }, JsonRequestBehavior.AllowGet);
                                }
                            }  
                            else
                            {
                                mal = true;
                            }
                        }
                        else
                        {
                            mal = true;
                        }

                        // Rollback switches the user back to the previous company's RUT without a
                        // password, whichever step failed.
                        if (mal)
                        {
                            //Volver al estado anterior                            
                            bool volvioBien = usuario.CambiarseDeEmpresa(empActual.RutEmpresa, null);                            
                            if (insActual != null)
                            {
                                // If the installation switch itself failed, the session still
                                // holds insActual and this call returns 1 without changes;
                                // otherwise it re-registers the old connection.
                                int cambioInstBien = CambiarInstancia(insActual.Id); //Volver a la anterior instancia                                
                            }                            
                            return Json(new { success = false, Message = "No se pudo realizar el cambio de empresa." }, JsonRequestBehavior.AllowGet);
                        }
                    }                    
                }                
                return Json(new { success = false, Message = "No se pudo realizar el cambio de empresa." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Unexpected errors are returned as their message with success false instead of an
                // error status.
                return Json(new { success = false, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}

/*
 * Signs a user in through a form post that can come back several times: first with credentials,
 * then with a second-factor code or a chosen UCFE installation or company. Each post looks the
 * user up, applies the failed-attempt captcha rule and works out which installation or company the
 * session belongs to. It then either returns a view asking for the next step or logs in through
 * Usuario and fills the session under the keys other screens read. Failed-attempt counts and a
 * "first step passed" marker live in CacheIntentosFallidosLogin and CacheCaptchaPrimerLogin, keyed
 * by the user's Login, and both are cleared on success. Every failure ends on the
 * LoginToSystemUcfe view with the session cleared.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using CaptchaMvc.HtmlHelpers;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {
        [ValidateAntiForgeryTokenForm]
        [HttpPost]
        public ActionResult Login(string username, string password, string codigoDobleFactor, string instanceId, string rutEmpresa, string tokenOkta)
        {
            // Timed from the start of the action, so the figure stored in the session at the end
            // includes every service call made during the login.
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            // Okta mode is taken only when no password is posted and a token is. Okta mode skips
            // the captcha rule and the second-factor check below.
            bool loginConOkta = string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(tokenOkta);

            username = username.Trim();
            // Every later call gets the decoded password, including the copy put back into ViewBag
            // for the second-step form.
            password = HttpUtility.UrlDecode(password);
            ViewBag.VersionSistema = Utils.Version.getVersionConParentesis();
            ViewBag.VersionApp = Utils.Version.getVersion();

            ViewBag.EsInstanciaDeCylarix = Autorizador.EsInstanciaDeCylarix();
            ViewBag.OlvidoContrasena = GetOlvidoContrasenaHttpGet();
            ViewBag.TienePreferenciasOkta = CacheOkta.GetParametrosOkta() != null;

            var strLog = string.Empty;
            Usuario usuario = null;
            try
            {
                // A user already in the session is sent straight on without checking the posted
                // credentials. Only the logged name differs from the session user.
                if (Session[Constants.SessionUsuario] != null)
                {
                    usuario = (Usuario)Session[Constants.SessionUsuario];

                    ViewBag.UserFromSession = usuario.Login != username ? ((Usuario)Session[Constants.SessionUsuario]).Login : null;

                    strLog = string.Format("Usuario '{0}' ya se encuentra logueado.", username);
                    Logger.Instance.Log(LogType.Warning, strLog);
                    return RedirectToAction("Index", "Cfe");
                }

                // Clearing here keeps installation or company choices left by an earlier
                // unfinished attempt from counting. Later code reads Session[InstalacionSesion] ==
                // null to decide whether a choice is still needed.
                Session.Clear();
                RequestParameters rp = new RequestParameters
                {
                    Ip = Request.UserHostAddress,
                    FechaCreacion = DateTime.Now,
                    Usuario = username,
                    UserAgent = Request.UserAgent
                };
                // The posted name may match a login or a mail address. That is why the caches
                // below key on usuario.Login and not on username.
                usuario = Usuario.GetByLoginOrByMailWithIp(username, rp);

                if (usuario == null)
                {
                    // An unknown user with a captcha posted still has it checked. A wrong code
                    // returns at once, and a right one only keeps the captcha shown.
                    if (!string.IsNullOrEmpty(Request.Form["CaptchaInputText"]))
                    {
                        if (!this.IsCaptchaValid(Constants.ErrorAlValidarCaptcha))
                        {
                            ViewBag.fallaCommunicationException = "El código de verificación ingresado no es correcto.";
                            ViewBag.Username = username;
                            ViewBag.ShowCaptcha = true;
                            ModelState.Clear();
                            return View(ViewBag);
                        }
                        ViewBag.ShowCaptcha = true;
                    }
                    else
                    {
                        // Next(1, 4) yields 1, 2 or 3, and only 3 passes num % 3 == 0. So about
                        // one unknown-user attempt in three turns the captcha on without a posted
                        // code.
                        Random random = new Random();
                        int num = random.Next(1, 4);
                        if (num % 3 == 0)
                        {
                            ViewBag.ShowCaptcha = true;
                        }
                    }
                    // The fault is caught below, which shows the same "Usuario o contraseña
                    // incorrectos." text as a wrong password. Because usuario is null there, no
                    // attempt is counted.
                    throw new FaultException<ApplicationFault>(new ApplicationFault("El usuario " + username + " no existe."), "El usuario " + username + " no existe.");
                }

                if (!loginConOkta && usuario?.PoliticaSeguridadUsuarioEfectiva != null)
                {
                    var intentos = CacheIntentosFallidosLogin.GetValue(usuario.Login);
                    // The captcha applies once the count reaches one below the lockout limit. For
                    // example, with CantidadErroresParaBloqueo = 5 it applies from the fourth
                    // recorded failure on.
                    if ((usuario.PoliticaSeguridadUsuarioEfectiva.CantidadErroresParaBloqueo - 1) <= intentos)
                    {
                        // The marker in CacheCaptchaPrimerLogin is set when a first step succeeded
                        // and a second-step view was returned. So only a first post with no
                        // captcha text is stopped here.
                        if (string.IsNullOrEmpty(Request.Form["CaptchaInputText"]) && string.IsNullOrEmpty(CacheCaptchaPrimerLogin.GetValue(usuario.Login)))
                        {
                            ViewBag.fallaCommunicationException = "Debe ingresar el código de verificación.";
                            ViewBag.Username = username;
                            ViewBag.ShowCaptcha = true;
                            ModelState.Clear();
                            return View(ViewBag);
                        }
                        else
                        {
                            if (!this.IsCaptchaValid(Constants.ErrorAlValidarCaptcha))
                            {
                                // With no code, instance or company posted, this is a first-step
                                // post and the wrong captcha is rejected. A second-step post is
                                // rejected only if its user has no first-step marker.
                                if (string.IsNullOrEmpty(codigoDobleFactor) && string.IsNullOrEmpty(instanceId) && string.IsNullOrEmpty(rutEmpresa))
                                {
                                    ViewBag.fallaCommunicationException = "El código de verificación ingresado no es correcto.";
                                    ViewBag.Username = username;
                                    ViewBag.ShowCaptcha = true;
                                    ModelState.Clear();
                                    return View(ViewBag);
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(CacheCaptchaPrimerLogin.GetValue(usuario.Login)))
                                    {
                                        ViewBag.fallaCommunicationException = "Usuario o contraseña incorrectos.";
                                        ViewBag.Username = username;
                                        ViewBag.ShowCaptcha = true;
                                        ModelState.Clear();
                                        return View(ViewBag);
                                    }
                                }
                            }
                        }
                    }
                }

                bool esDeTipoUcfe = false;
                EmpresaPorInstalacionUcfe empresaSeleccionada = null;
                if (usuario.Tipo == TipoUsuario.Ucfe)
                {
                    // UCFE-type users are checked against installations with the password, not
                    // against companies. The list is sorted so the choice view shows it by
                    // description.
                    var instala = Usuario.InstalacionesUcfeQuePuedeAcceder(usuario.Login, password, rp);
                    if (instala != null && instala.Count > 0)
                    {
                        //ordeno por Descripcion
                        instala = instala.OrderBy(lambda => lambda.Descripcion).ToList();
                        esDeTipoUcfe = true;
                        if (string.IsNullOrWhiteSpace(instanceId))
                        {
                            // A single installation is chosen automatically. Several are handed to
                            // the view, and with no installation in the session the flow returns
                            // LoginToSystemUcfe for the user to pick one.
                            if (instala.Count == 1)
                                Session[Constants.InstalacionSesion] = instala[0];
                            else
                                ViewBag.InstalacionesQuePuedeAcceder = instala;
                        }
                        else
                        {
                            // Find returns null when instanceId is not in the list, which leaves
                            // the installation unset and leads back to the choice view.
                            Session[Constants.InstalacionSesion] = instala.Find(lambda => lambda.Id == instanceId);
                            Session[Constants.ViewBagInstalacionesQuePuedeAcceder] = instala;
                        }
                    }
                }
                else
                {
                    var fr = Usuario.EmpresasQuePuedeAcceder(usuario.Login, password, rp, null, tokenOkta);
                    var quePuedeAcceder = fr.EmpresasQuePuedeAcceder;

                    if (loginConOkta && quePuedeAcceder != null)
                    {
                        var puedeAccederAAlgunaEmpresa = quePuedeAcceder.All(lambda => lambda.IdInstalacionUcfe == null);
                        if (!puedeAccederAAlgunaEmpresa)
                        {
                            ViewBag.Username = null;
                            throw new FaultException<ApplicationFault>(new ApplicationFault("El usuario de Okta " + username + " no existe."));
                        }
                        ViewBag.Usuario = tokenOkta;
                    }

                    if (quePuedeAcceder != null && quePuedeAcceder.Count > 0)
                    {
                        esDeTipoUcfe = true;
                        if (string.IsNullOrWhiteSpace(rutEmpresa))
                        {
                            // One company with a UCFE installation is selected along with its
                            // installation. One without an installation clears esDeTipoUcfe, so
                            // the login continues as a plain system login.
                            if (quePuedeAcceder.Count == 1)
                            {
                                if (quePuedeAcceder[0].IdInstalacionUcfe != null)
                                {
                                    empresaSeleccionada = quePuedeAcceder[0];
                                    Session[Constants.EmpresaSesion] = empresaSeleccionada;
                                    Session[Constants.InstalacionSesion] = InstalacionUcfe.Get(empresaSeleccionada.IdInstalacionUcfe);
                                }
                                else
                                {
                                    esDeTipoUcfe = false;
                                }
                            }
                            else
                            {
                                // Several companies go to the view for a choice. The posted
                                // rutEmpresa then selects one on the next round.
                                ViewBag.EmpresasRelacionadas = fr.EmpresaActualDelUsuario;
                                ViewBag.InstalacionesPorEmpresaQuePuedeAcceder = quePuedeAcceder;
                            }
                        }
                        else
                        {
                            // The full list is kept in the session for use after login, and the
                            // posted RUT picks the company and, if it has one, its installation.
                            Session[Constants.ViewBagEmpresasQuePuedeAcceder] = quePuedeAcceder;
                            empresaSeleccionada = quePuedeAcceder.Find(lambda => lambda.RutEmpresa == rutEmpresa);
                            Session[Constants.EmpresaSesion] = empresaSeleccionada;

                            if (empresaSeleccionada.IdInstalacionUcfe != null)
                            {
                                Session[Constants.InstalacionSesion] = InstalacionUcfe.Get(empresaSeleccionada.IdInstalacionUcfe);
                            }
                            else
                            {
                                esDeTipoUcfe = false;
                            }
                        }
                    }
                }

                // A null code marks the first step. A posted code skips both the second-factor
                // prompt and the installation check and logs in with the code directly.
                if (codigoDobleFactor == null)
                {
                    //Valida si el usuario tiene la autenticacion doble factor habilitada y lo obliga a ingresar el codigo.
                    if (!loginConOkta && Usuario.UsuarioTieneAutenticacionDobleFactor(username, password))
                    {
                        // The view reposts username and password with the code. The first-step
                        // marker lets that repost through the captcha rule.
                        ViewBag.autenticacionDobleFactor = true;
                        ViewBag.Username = username;
                        ViewBag.Password = password;
                        CacheCaptchaPrimerLogin.AddValue(usuario.Login);
                        return View();
                    }
                    else if (esDeTipoUcfe && Session[Constants.InstalacionSesion] == null)
                    {
                        // Returned when a UCFE installation is still unchosen, either because
                        // several exist or because instanceId matched none.
                        ViewBag.Username = username;
                        ViewBag.Password = password;
                        CacheCaptchaPrimerLogin.AddValue(usuario.Login);
                        return View("LoginToSystemUcfe");
                    }
                    if (empresaSeleccionada == null)
                    {
                        // The Okta token is always wrapped and passed, null when the login used a
                        // password. The company RUT is added only when a company was selected.
                        usuario = Usuario.LoginToSystem(username, password, new OktaTokenWrapper() { Token = tokenOkta });
                    }
                    else
                    {
                        usuario = Usuario.LoginToSystem(username, password, empresaSeleccionada.RutEmpresa, new OktaTokenWrapper() { Token = tokenOkta });
                    }
                }
                else
                {
                    if (empresaSeleccionada == null)
                        usuario = Usuario.LoginToSystemConAutenticacionDobleFactor(username, password, codigoDobleFactor);
                    else
                        usuario = Usuario.LoginToSystemConAutenticacionDobleFactor(username, password, codigoDobleFactor, empresaSeleccionada.RutEmpresa);
                }

                // The selected company's RUT replaces whatever the login call returned, so the
                // Empresa lookup below uses the chosen company.
                if (empresaSeleccionada != null)
                    usuario.RutEmpresa = empresaSeleccionada.RutEmpresa;

                // The false argument makes the forms-authentication cookie non-persistent.
                FormsAuthentication.SetAuthCookie(username, false);
                Session[Constants.SessionUsuario] = usuario;
                // The names the POS, Mercado Libre, account and received-CFE label screens read the signed-in user under.
                Session["UsuarioIniciado"] = usuario;
                Session["CurrentUsuario"] = usuario;
                Session["UsuarioLogueado"] = usuario;
                // Cached feature list for the permission checks made on later requests.
                Session[Constants.SessionPermisos] = usuario.GetFeatures();

                strLog = string.Format("Usuario '{0}' logueado!", username);
                Logger.Instance.Log(LogType.Debug, strLog);

                if (Session[Constants.InstalacionSesion] != null)
                {
                    // Registers the installation's connection data with the WCF factory under the
                    // label "Id - Descripcion".
                    var inst = (InstalacionUcfe)Session[Constants.InstalacionSesion];
                    ((WebWcfServicesFactory)ServicesFactoryProvider.Factory).RegistrarConfiguracion(inst.InformacionConexion, inst.Id + " - " + inst.Descripcion);
                    // After an automatic single-installation choice no list was stored, so a
                    // one-element list is stored in its place.
                    if (Session[Constants.ViewBagInstalacionesQuePuedeAcceder] == null)
                        Session[Constants.ViewBagInstalacionesQuePuedeAcceder] = (new[] { inst }).ToList();
                }

                if (usuario.RutEmpresa != null)
                {
                    Empresa empresaUsuario = Empresa.Get(usuario.RutEmpresa);
                    Session[Constants.ViewBagIdEmpresa] = empresaUsuario.Id;
                    Session["TipoPOS"] = empresaUsuario.TipoPos; // the POS kind PosController dispatches on
                }
                // Called after the session is filled, so those values are written under the new id
                // at the end of the request and the id held before login is dropped.
                ReGenerateSessionId();
                stopwatch.Stop();
                Session[Constants.LoginExecutionTime] = stopwatch.Elapsed;
                // Success clears both caches, so the next failure starts counting from one again.
                CacheIntentosFallidosLogin.RemoveValue(usuario.Login);
                CacheCaptchaPrimerLogin.RemoveValue(usuario.Login);
                return RedirectToAction("Index", "Cfe");
            }
            catch (FaultException<ApplicationFault> e)
            {
                if (codigoDobleFactor != null)
                {
                    ViewBag.autenticacionDobleFactor = true;
                }
                if (usuario != null && usuario?.PoliticaSeguridadUsuarioEfectiva != null)
                {
                    // The count is read, incremented and stored back. Re-reading it means a limit
                    // of 5 turns the captcha on when this failure makes the count 4.
                    CacheIntentosFallidosLogin.AddValue(usuario.Login, CacheIntentosFallidosLogin.GetValue(usuario.Login) + 1);
                    var intentos = CacheIntentosFallidosLogin.GetValue(usuario.Login);

                    if ((usuario.PoliticaSeguridadUsuarioEfectiva.CantidadErroresParaBloqueo - 1) <= intentos)
                    {
                        ViewBag.ShowCaptcha = true;
                    }
                }

                ViewBag.fallaCommunicationException = "Usuario o contraseña incorrectos.";
                strLog = string.Format("Error intentando loguear al Usuario '{0}': {1} {2}", username, e.Message, e.StackTrace);
                Logger.Instance.Log(LogType.Warning, strLog);
                // Drops any installation, company or list stored earlier in this attempt, so the
                // next post starts clean.
                Session.Clear();

                ViewBag.Username = username;
                // The password is never sent back on failure, so every retry starts again from the
                // first step.
                ViewBag.Password = null;
                ViewBag.autenticacionDobleFactor = false;
                ViewBag.Usuario = null;
                return View("LoginToSystemUcfe");
            }
            catch (CommunicationException e)
            {
                // FaultException derives from CommunicationException, so ApplicationFault faults
                // are taken by the catch above and only other WCF communication failures reach
                // here. None of these touch the attempt counter.
                ViewBag.fallaCommunicationException = Constants.FaultCommunicationException;
                strLog = string.Format("Error intentando loguear al Usuario '{0}': {1} {2}", username, e.Message, e.StackTrace);
                Logger.Instance.Log(LogType.Warning, strLog);
                Session.Clear();

                ViewBag.Username = username;
                ViewBag.Password = null;
                ViewBag.autenticacionDobleFactor = false;
                ViewBag.Usuario = null;
                return View("LoginToSystemUcfe");
            }
            catch (Exception e)
            {
                // Any other error shows the same generic communication message and also leaves the
                // attempt counter unchanged.
                ViewBag.fallaCommunicationException = Constants.FaultCommunicationException;
                strLog = string.Format("Error intentando loguear al Usuario '{0}': {1} {2}", username, e.Message, e.StackTrace);
                Logger.Instance.Log(LogType.Warning, strLog);
                Session.Clear();

                ViewBag.Username = username;
                ViewBag.Password = null;
                ViewBag.autenticacionDobleFactor = false;
                ViewBag.Usuario = null;
                return View("LoginToSystemUcfe");
            }
        }

        /// <summary>Address of the forgotten-password page (RecuperarContrasena, its GET form) that the login links to.</summary>
        private string GetOlvidoContrasenaHttpGet()
        {
            return Url.Action("RecuperarContrasena", "Usuario");
        }
    }
}

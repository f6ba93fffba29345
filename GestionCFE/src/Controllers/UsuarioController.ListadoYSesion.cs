/*
 * Serves the user list and session checks for this controller. GetUsuarios turns posted search
 * fields into a UsuariosFilter, fetches one page of users and returns them as JSON view models,
 * while GetUsuario loads a single user by login. CheckUserSession compares the user in session
 * state with the one Usuario.GetUserSession reports, and sends the client to the login page when
 * they differ. ReGenerateSessionId gives the current request a new session id and uses reflection
 * on the session module's private fields so the rest of the request uses that id. A nested class
 * maps token response JSON onto properties.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using System.Net.Http.Headers;
using System.Web;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Security.Cryptography;
using System.Net.Http;
using Newtonsoft.Json;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class UsuarioController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.UsuariosGet)]
        [HttpPost]
        public ActionResult GetUsuarios(int tam, int page, string login, string apellido, string tipoUsuario, string empresa, Boolean? bloqueado = null)
        {
            try
            {
                Logger.Instance.Log(LogType.Info, string.Format("GetUsuarios, login: {0} apellido: {1} tipoUsuario: {2} empresa: {3} bloqueado: {4} pagina: {5} sesion: {6}", login, apellido, tipoUsuario, empresa, bloqueado, page, ((Usuario)Session["Usuario"]).Login));
                // A company named by the caller is passed to Autorizador.autorizarEmpresas first;
                // any exception it throws lands in the catch below.
                if (!string.IsNullOrWhiteSpace(empresa))
                    Autorizador.autorizarEmpresas(empresa);

                var user = (Usuario)Session["Usuario"];
                // Audit-only users other than Cylarix who give no company are pinned to their own
                // RutEmpresa. This runs after the check at line 33, so a company supplied by the
                // caller is authorized, while this substituted one is not checked.
                if (user.Tipo != TipoUsuario.Cylarix && string.IsNullOrWhiteSpace(empresa) && (bool?)Session["UserAuditOnly"] == true)
                {
                    empresa = user.RutEmpresa;
                }
                UsuariosFilter filter = new UsuariosFilter();
                filter.Apellidos = string.IsNullOrEmpty(apellido) ? null : apellido;
                filter.Login = string.IsNullOrEmpty(login) ? null : login;
                // Unlike login and apellido, empresa is assigned as is, so an empty string reaches
                // the filter as "" rather than null unless the audit branch above replaced it.
                filter.RutEmpresa = empresa;
                if (bloqueado == null)
                    filter.Bloqueado = null;
                else
                    filter.Bloqueado = bloqueado;
                 // Unknown or null values match no case and leave filter.Tipo untouched; for
                 // example "ADMINISTRATIVO" selects TipoUsuario.Cylarix and "SERVICIO" selects
                 // ServicioEmision.
                 switch (tipoUsuario)
                 {
                    case "ADMINISTRATIVO":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.Cylarix;										
                        break;
                    case "ESTANDAR":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.Estandar;										
                        break;
                    case "ADMINEMISION":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.AdminEmision;
                        break;
                    case "CONSULTAEMISION":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.ConsultaEmision;
                        break;
                    case "SERVICIO":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.ServicioEmision;
                        break;
                    case "EMISIONEWS":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.EmisionEws;
                        break;
                    case "CONSULTAEWS":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.ConsultaEws;
                        break;
                    case "CONSULTAPROVEEDOR":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.ConsultaProveedor;
                        break;
                    case "ADMINREPRESENTANTE":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.AdminRepresentante;
                        break;
                    case "CONSREPRESENTANTE":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.ConsRepresentante;
                        break;
                    case "ADMINEMISORRECEPTOR":
                        filter.Tipo = BelreVex.Cfe.Common.TipoUsuario.AdminEmisorReceptor;
                        break;
                }
                 var ret = new ListaVM<UsuarioVM>();
                List<Usuario> result = Usuario.GetWithFilterPage(filter, tam, page, true);
                ret.rows = new List<UsuarioVM>();
                // A null result still returns an object whose rows list is empty.
                if (result != null)
                {
                    // Each "+tr0x+" marker in a login becomes "<" before the view models are
                    // built. The change is made on the Usuario objects returned by
                    // GetWithFilterPage.
                    result.ForEach(p => p.Login = p.Login.Replace("+tr0x+", "<"));
                    result.ForEach(p => ret.rows.Add(new UsuarioVM(p)));
                }
                return Json(ret);
            }
            catch (Exception ex)
            {
                String loggedTxt = "Error al obtener los usuarios.";
                Logger.Instance.Log(LogType.Error, loggedTxt, ex);
                // Only an exception whose message equals this exact text clears the session user
                // and redirects to the login page with an alert. Any other failure returns null,
                // which MVC turns into an empty response.
                if (ex.Message == "El usuario no tiene permisos suficientes para realizar la operación.")
                {
                    Session["Usuario"] = null;
                    TempData["mensajeDeAlerta"] = "Su sesión expiró, por favor, inicie sesión nuevamente.";
                    return RedirectToAction("Login", "Login");
                }
                else 
                {
                    return null;
                }
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.UsuariosGet)]
        public Usuario GetUsuario(string login)
        {
            // A non-empty login returns Usuario.Get(login, false). A null or empty login returns a
            // blank Usuario instead of null.
            var user = (Usuario)Session["Usuario"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetUsuario login: {0} sesion: {1}", login, user.Login));
            if (!string.IsNullOrEmpty(login))
            {
                return Usuario.Get(login, false);
            }
            return new Usuario();
        }
            
        [Authorize]
        [HttpGet]
        public ActionResult CheckUserSession()
        {
            Usuario usuarioElCliente = (Usuario)Session["Usuario"];
            Usuario usuarioEnBd = Usuario.GetUserSession();
            // The session counts as expired when either user is missing or the two logins differ.
            // The session user is then cleared and an alert is left in TempData for the login
            // page. On a match the fixed text API.checkUserSession is returned.
            if (usuarioElCliente == null || usuarioEnBd == null || usuarioElCliente.Login != usuarioEnBd.Login)
            {
                Session["Usuario"] = null;
                TempData["mensajeDeAlerta"] = "Su sesión expiró, por favor, inicie sesión nuevamente.";
                return RedirectToAction("Login", "Login");
            }
            return Content("API.checkUserSession");
        }

        /// <summary>
        /// Works on HttpContext.Current, so it must run inside a request. The old id is read before
        /// a new one is created, and the cookie is then swapped through RemoveSessionID and
        /// SaveSessionID, so the response carries newId.
        /// </summary>
        protected void ReGenerateSessionId()
        {
            SessionIDManager manager = new SessionIDManager();
            string oldId = manager.GetSessionID(System.Web.HttpContext.Current);
            string newId = manager.CreateSessionID(System.Web.HttpContext.Current);
            bool isRedirected = false;
            bool supportSessionIDReissue = false;

            manager.RemoveSessionID(System.Web.HttpContext.Current);
            manager.SaveSessionID(System.Web.HttpContext.Current, newId, out isRedirected, out supportSessionIDReissue);
            HttpApplication ctx = (HttpApplication)System.Web.HttpContext.Current.ApplicationInstance;
            HttpModuleCollection mods = ctx.Modules;
            System.Web.SessionState.SessionStateModule ssm = (System.Web.SessionState.SessionStateModule)mods.Get("Session");
            // The session module has no public access to its store, lock id or current item, so
            // its non-public instance fields are found by name. A name that is absent leaves the
            // matching variable null.
            System.Reflection.FieldInfo[] fields = ssm.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            System.Web.SessionState.SessionStateStoreProviderBase store = null;
            System.Reflection.FieldInfo rqIdField = null, rqLockIdField = null, rqStateNotFoundField = null;
            System.Web.SessionState.SessionStateStoreData rqItem = null;
            object rqIdTarget = ssm;
            foreach (System.Reflection.FieldInfo field in fields)
            {
                // Mono names the same fields handler, storeLockId, storeIsNew and storeData, and keeps the id in its container.
                if (field.Name.Equals("_store") || field.Name.Equals("handler")) store = (System.Web.SessionState.SessionStateStoreProviderBase)field.GetValue(ssm);
                if (field.Name.Equals("_rqId")) rqIdField = field;
                // When a container field exists, the id is kept there. rqIdTarget therefore moves
                // from the module to the container, and the write at the end goes to that object.
                if (field.Name.Equals("container")) { rqIdTarget = field.GetValue(ssm); rqIdField = rqIdTarget.GetType().GetField("id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); }
                if (field.Name.Equals("_rqLockId") || field.Name.Equals("storeLockId")) rqLockIdField = field;
                if (field.Name.Equals("_rqSessionStateNotFound") || field.Name.Equals("storeIsNew")) rqStateNotFoundField = field;
                if (field.Name.Equals("_rqItem") || field.Name.Equals("storeData")) rqItem = (System.Web.SessionState.SessionStateStoreData)field.GetValue(ssm);
            }
            // The old item is removed from the store only when the request holds a lock id and an
            // old id existed. A request with no prior id skips removal.
            object lockId = rqLockIdField.GetValue(ssm);
            if ((lockId != null) && (oldId != null)) store.RemoveItem(System.Web.HttpContext.Current, oldId, lockId, rqItem);
            // Setting the not-found flag and then the request id makes the module treat the
            // session as new and tied to newId for the rest of this request.
            rqStateNotFoundField.SetValue(ssm, true);
            rqIdField.SetValue(rqIdTarget, newId);
        }

        /// <summary>
        /// Deserialization target for a token endpoint reply. Each JsonProperty maps a snake_case
        /// JSON name, such as access_token, onto a PascalCase property.
        /// </summary>
        public class OktaTokenResponse
        {
            [JsonProperty("token_type")]
            public string TokenType { get; set; }

            [JsonProperty("expires_in")]
            public int ExpiresIn { get; set; }

            [JsonProperty("access_token")]
            public string AccessToken { get; set; }

            [JsonProperty("scope")]
            public string Scope { get; set; }

            [JsonProperty("id_token")]
            public string IdToken { get; set; }
        }
    }
}

/*
 * Handles the admin screen's AJAX POSTs. It saves and tests the system SMTP settings, inserts,
 * edits and deletes the predefined legends (AdendaPredefinida) of the company in session, and
 * imports a CAE. Each action reads the logged-in Usuario from session, logs who did what, and
 * answers with a JSON string: a translated message on success, and either a translated message or
 * the exception text on failure. Both SMTP actions share one password rule: the translated
 * "initial password" placeholder keeps the stored encrypted password, and any other value is
 * encrypted before use.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
    [GestionCFE.Utils.ExceptionHandling]
    [GestionCFE.Utils.SessionExpireFilter]
    public class AllowIntroduceHTMLController : Controller
    {
        #region Ctors

        public AllowIntroduceHTMLController() { }

        #endregion

        #region Public Classes

        /// <summary>
        /// Bound from the posted form. SmtpPassword arrives as typed text or as the placeholder and
        /// is overwritten with an encrypted value before it is passed on. MailTo is read only by
        /// ProbarSmtpSistema, and DestinatariosCorreoSistema only by
        /// ActualizarInformacionEnvioCorreosSistema.
        /// </summary>
        public class InfoEnvioCorreoSistema
        {
            public string SmtpHost { get; set; }

            public int SmtpPort { get; set; }

            public int SmtpTimeoutMs { get; set; }

            public bool SmtpEnableSsl { get; set; }

            public bool SmtpAuthentication { get; set; }

            public bool SmtpUseDefaultCredentials { get; set; }

            public string SmtpUsername { get; set; }

            public string SmtpPassword { get; set; }

            public string MailFrom { get; set; }

            public string MailTo { get; set; }

            public string DestinatariosCorreoSistema { get; set; }
        }

        /// <summary>
        /// nombre is the key used to find an existing legend when editing or deleting. idPlantilla
        /// is read only by EliminarLeyenda.
        /// </summary>
        public class LeyendaClass
        {
            public string nombre { get; set; }
            public string valor { get; set; }
            public int idPlantilla { get; set; }
        }

        public class WrapperCAE
        {
            public BelreVex.Cfe.Common.Entities.Cae cae { get; set; }
            public int idEmpresa { get; set; }
        }

        #endregion

        #region Actions

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.EdicionParametrosSistema)]
        [ValidateInput(false)]
        public ActionResult ActualizarInformacionEnvioCorreosSistema(InfoEnvioCorreoSistema info)
        {
            // Read and logged before the try, so a missing or wrong session value fails outside
            // the catch below and never becomes the translated error message.
            var usuario = (Usuario)HttpContext.Session["LoginUsuario"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Usuario {0} actualiza configuración de servidor de correo."
                , usuario.Login));

            try
            {
                string passwordInicial = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.Abm.PasswordInicial);
                // Example: if the form posts back the unchanged placeholder, the already encrypted
                // password from Parametros is kept as is. A new password typed by the user is
                // encrypted here, so only encrypted text reaches the service.
                info.SmtpPassword = info.SmtpPassword != passwordInicial ? Password.Encrypt(info.SmtpPassword) : Parametros.Get().SmtpPassword;
                // Every field except MailTo is persisted. DestinatariosCorreoSistema is the
                // recipient list stored with the settings.
                BelreVex.Cfe.Common.Entities.ServiciosUcfe.ActualizarInformacionEnvioCorreosSistema(info.SmtpHost, info.SmtpPort, info.SmtpTimeoutMs, info.SmtpEnableSsl, 
                    info.SmtpAuthentication, info.SmtpUseDefaultCredentials, info.SmtpUsername, info.SmtpPassword, info.MailFrom, info.DestinatariosCorreoSistema);
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ConfiguracionActualizadaExitosamente));
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Ocurrió un error al actualizar la configuración del servidor de correos del sistema: ", ex);
                // Success and failure both return a JSON string with a normal status, so the
                // client tells them apart only by the message text.
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.Resources.OperacionInvalida));
            }
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.SmtpTest)]
        [ValidateInput(false)]
        public ActionResult ProbarSmtpSistema(InfoEnvioCorreoSistema info)
        {
            var usuario = (Usuario)HttpContext.Session["LoginUsuario"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(
                "Iniciando consulta SMTP para los siguientes parámetros. Host: {0}  Port: {1} Usuario: {2} Ssl: {3}. El usuario que realiza la consulta es: {4}."
                , info.SmtpHost, info.SmtpPort, info.SmtpUsername, info.SmtpEnableSsl, usuario.Login));

            string passwordInicial = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.Abm.PasswordInicial);
            // Same placeholder rule as when saving, so a test can run against the stored password
            // without the user retyping it. The mailer parameters below take the password only in
            // encrypted form.
            info.SmtpPassword = info.SmtpPassword != passwordInicial ? Password.Encrypt(info.SmtpPassword) : Parametros.Get().SmtpPassword;

            // Only null falls back to the SMTP username. An empty MailTo string is passed through
            // unchanged.
            string mailTo = info.MailTo ?? info.SmtpUsername;
            // The SMTP username is also used as the sender address of the test message.
            var resultado = BelreVex.Cfe.Common.Entities.ServiciosUcfe.ValidarSmtp(new BelreVex.Cfe.Common.Mail.BeeSmtpMailerParameters()
            {
                Authenticate       = info.SmtpAuthentication,
                EnableSsl          = info.SmtpEnableSsl,
                EncryptedPassword  = info.SmtpPassword,
                Host               = info.SmtpHost,
                Port               = info.SmtpPort,
                TimeoutMs          = info.SmtpTimeoutMs,
                Username           = info.SmtpUsername,
            }, info.SmtpUsername, mailTo, false);

            // Example reply: the validator's message followed by " Resultado: True" or "
            // Resultado: False". There is no try here, so an exception from the validation or the
            // encryption propagates out of the action.
            return Json(resultado.Mensaje + " Resultado: " + resultado.ProcesamientoExitoso.ToString());
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.ConfiguracionLeyendas)]
        [ValidateInput(false)]
        public ActionResult GuardarLeyenda(LeyendaClass leyenda)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Session[LoginController._sesLoginUsuario];
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(
                    "Insertar Leyenda para {0}. Nombre: {1}, Valor: {2}. El usuario que realiza la consulta es: {3}."
                    , user.NombreFantasiaEmpresa, leyenda.nombre, leyenda.valor, user.Login));
                // The company comes from the session, not from the client, so the legend is always
                // created for the logged-in company.
                AdendaPredefinida adenda = new AdendaPredefinida
                {
                    IdEmpresa = (int)HttpContext.Session[LoginController._sesIdEmpresa],
                    Nombre = leyenda.nombre,
                    Valor = leyenda.valor
                };
                adenda.Insert();
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.LegendaInsertadaCorrectamente));
            }
            catch (Exception ex)
            {
                string msg = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorInserionLeyenda);
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                return Json(ex.Message);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.ConfiguracionLeyendas)]
        [ValidateInput(false)]
        public ActionResult EditarLeyenda(LeyendaClass leyenda)
        {
            try
            {
                var user = (Usuario)HttpContext.Session[LoginController._sesLoginUsuario];
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(
                    "Editar Leyenda para {0}. Nombre: {1}, Valor: {2}. El usuario que realiza la consulta es: {3}."
                    , user.NombreFantasiaEmpresa, leyenda.nombre, leyenda.valor, user.Login));
                // Loads every legend of the session company; the match by name is then made in
                // memory.
                var legendas = AdendaPredefinida.GetAll((int)HttpContext.Session[LoginController._sesIdEmpresa]);
                // Exact, case-sensitive match on Nombre. If several legends share the name, the
                // first one in GetAll order is updated. With no match, indexing element 0 throws,
                // and the catch returns the translated edit error followed by the exception
                // message.
                AdendaPredefinida adendaPredefinida = legendas.Where(adenda => adenda.Nombre == leyenda.nombre).ToArray()[0];
                adendaPredefinida.Valor = leyenda.valor;
                adendaPredefinida.Update();
                // The reply echoes the new value after the success text.
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.LeyendaEditadaExitosamente) + leyenda.valor);
            }
            catch (Exception ex)
            {
                string msg = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorEditarLeyenda);
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorEditLeyenda) + ex.Message);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.ConfiguracionLeyendas)]
        [ValidateInput(false)]
        public ActionResult EliminarLeyenda(LeyendaClass leyenda)
        {
            try
            {
                var user = (Usuario)HttpContext.Session[LoginController._sesLoginUsuario];
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(
                    "Eliminar Leyenda para {0}. Nombre: {1}, Valor: {2}. El usuario que realiza la consulta es: {3}."
                    , user.NombreFantasiaEmpresa, leyenda.nombre, leyenda.valor, user.Login));

                var legendas = AdendaPredefinida.GetAll((int)HttpContext.Session[LoginController._sesIdEmpresa]);
                // Same lookup as in EditarLeyenda: an unknown name throws here and falls to the
                // generic catch.
                AdendaPredefinida adendaPredefinida = legendas.Where(adenda => adenda.Nombre == leyenda.nombre).ToArray()[0];
                // The template id passed to Delete comes from the posted data, not from the legend
                // that was found.
                adendaPredefinida.Delete(leyenda.idPlantilla);
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.LeyendaBorradaExitosamente));
                }
            catch (System.ServiceModel.FaultException<BelreVex.Cfe.Common.Services.Wcf.ApplicationFault> serviceException)
            {
                string msg = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorEliminarLeyenda);
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, serviceException);
                return Json(serviceException.Message);
            }
            catch (Exception ex)
            {
                string msg = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorEliminarLeyenda);
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                // Any other failure returns only the translated text, without exception details.
                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ErrorEliminarLeyenda));
            }
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeApi(feature = Features.CAEImport)]
        [ValidateInput(false)]
        public ActionResult ImportCAE(Cae cae)
        {
            var usuario = (Usuario)HttpContext.Session[LoginController._sesLoginUsuario];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(
                    "Iniciando importación de CAE. El usuario que realiza la consulta es: {0}."
                    , usuario.Login));

            try
            {
                try
                {
                    // Authorizes the company id posted inside the CAE. Any failure is replaced by
                    // a fixed message, which the outer catch then returns as the JSON reply. The
                    // original exception is not logged.
                    Utils.Autorizador.autorizarEmpresa(cae.IdEmpresa);
                }
                catch (Exception)
                {
                    throw new Exception("Error autorizar empresa CAE");
                }

                // The posted EntregadoHasta is stored as the number before it. Example:
                // NumeroDesde 100 and EntregadoHasta 100 gives null; 150 gives 149; 0 or null
                // stays as it is, since null > 0 is false.
                if (cae.EntregadoHasta == cae.NumeroDesde)
                    cae.EntregadoHasta = null;
                else if (cae.EntregadoHasta > 0)
                    cae.EntregadoHasta = cae.EntregadoHasta - 1;
                // The import uses only the XML, the branch and the adjusted value. IdEmpresa
                // served only for the authorization above.
                var result =  Cae.Import(cae.Xml, cae.IdSucursal, cae.EntregadoHasta);


                // Kept in its own try so that a failure to signal the shared memory is only
                // logged. The import has already finished, and the action still reports success.
                try
                {
                    Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, "Importacion de CAEs: Escribir en memoria compartida de Windows");
                    string auth = HttpContext.Request.Url.GetLeftPart(UriPartial.Authority);
                    Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Debug, "Llave a escribir en memoria compartida: " + auth);
                    BelreVex.Cfe.Common.MemoryMappedFileManager.writeBooleanValue(true, auth);
                }
                catch (Exception ex)
                {
                    string msg = "Problemas actualizar caches: al escribir en memoria compartida.";
                    Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                }

                return Json(Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ImportCAEOk));
            }
            catch (Exception ex)
            {
                string msg = Cylarix.Globalization.Translation.Instance.Translate(ResourcesNames.MessageShow.ImportCAEFail);
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                // Returns the raw exception message. For an authorization failure that is the
                // fixed text thrown above.
                return Json(ex.Message);
            }
        }

        #endregion
    }
}

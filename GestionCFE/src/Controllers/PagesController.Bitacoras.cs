/*
 * Controller actions that return the partial views for the user log, the reception log, CFE import
 * and the price list. Each action reads the logged-in Usuario from session, logs the call with its
 * login, fills ViewBag values the view reads, and returns PartialView(). Any exception, including
 * a missing session entry hitting a cast, is logged and answered with the "ErrorInesperado"
 * partial instead of propagating.
 */
using System;
using System.Web;
using System.Web.Mvc;

using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Http;




namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]

    public partial class PagesController : Controller
    {
        #region BitacoraUsuario

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.BitacoraUsuario)]
        public ActionResult BitacoraUsuario()
        {
            try 
            {
                // The same USUARIO session entry is read again through the controller's Session
                // further down; both refer to the current request's session.
                Usuario usuarioUserAgent = (Usuario)System.Web.HttpContext.Current.Session[SessionVarsEnum.USUARIO.ToString()];

                Logger.Instance.Log(LogType.Info, string.Format("Método BitacoraUsuario() . Usuario: {0}", usuarioUserAgent.Login));

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                Usuario usuario = (Usuario)Session[SessionVarsEnum.USUARIO.ToString()];

                ViewBag.Id = (int)usuario.Tipo;
                // Unboxing casts throw if these session keys are absent, which sends the request
                // to the catch block.
                ViewBag.MostrarUltimoReporte = (bool)Session[SessionVarsEnum.MOSTRARULTIMOREPORTE.ToString()];
                ViewBag.EnvioDiarioMasDeUnCertificado = (bool)Session[SessionVarsEnum.ENVIOREPORTEDIARIOMASDEUNCERTIFICADO.ToString()];
                // Falls back to "2500000" when the parameter is missing or its Valor is null.
                ViewBag.MontoEnvioReporteDiario = ParametroNvDeSistema.Get("MONTO_ENVIO_REPORTE_DIARIO")?.Valor ?? "2500000";
                ViewBag.MostrarAvisoRepDiario = (bool)Session[SessionVarsEnum.MOSTRARAVISODIARIO.ToString()];

                ViewBag.DiasFechaCertificadoVencer = (int)Session[SessionVarsEnum.FECHACERTIFICADOVENCER.ToString()];
                // Unlike the cast above, this key may be absent: a missing entry gives null rather
                // than an exception, so the view must handle a null day count.
                ViewBag.CantidadDiasVencer = Session[SessionVarsEnum.DIASVENCERCERTIFICADO.ToString()] != null ? (int?)(int)Session[SessionVarsEnum.DIASVENCERCERTIFICADO.ToString()] : null;

                // True when the session company has EnvioReporteDiario set, or for any
                // ADMINISTRADOR_EMPRESA user regardless of company; the && short-circuit means
                // Empresa.Get runs only when an EMPRESA id is in session.
                ViewBag.HabilitarRecepcion = (System.Web.HttpContext.Current.Session[SessionVarsEnum.EMPRESA.ToString()] != null
                    && Empresa.Get((int)System.Web.HttpContext.Current.Session[SessionVarsEnum.EMPRESA.ToString()]).EnvioReporteDiario)
                    || usuarioUserAgent.Tipo == TipoUsuario.ADMINISTRADOR_EMPRESA;

                ViewBag.Opcion = 1;

                return PartialView();

            }
            catch (Exception excepcion)
            {
                // A null user from session also ends here, since reading Login throws before any
                // ViewBag is set.
                Logger.Instance.Log(LogType.Error, excepcion);
            
                return PartialView("ErrorInesperado");
            }
        }


        #endregion

        #region BitacoraRecepcion

        /// <summary>
        /// Sets only the version; the view gets none of the certificate or report flags that
        /// BitacoraUsuario provides.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.BitacoraRecepcion)]
        public ActionResult BitacoraRecepcion()
        {
            try
            {
                Usuario usuarioUserAgent = (Usuario)System.Web.HttpContext.Current.Session[SessionVarsEnum.USUARIO.ToString()];

                Logger.Instance.Log(LogType.Info, string.Format("Método BitacoraRecepcion() . Usuario: {0}", usuarioUserAgent.Login));

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                return PartialView();
            }
            catch (Exception excepcion)
            {
                Logger.Instance.Log(LogType.Error, excepcion);
                return PartialView("ErrorInesperado");  
            }
        }
        #endregion

        #region Import CFE
        /// <summary>
        /// This action carries only the anti-forgery attribute, with no AuthorizeUser feature
        /// check, and logs its call at Error level.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult ImportarCFE()
        {
            try
            {
                Usuario usuarioUserAgent = (Usuario)System.Web.HttpContext.Current.Session[SessionVarsEnum.USUARIO.ToString()];

                Logger.Instance.Log(LogType.Error, string.Format("Método ImportarCFE() . Usuario: {0}", usuarioUserAgent.Login));

                return PartialView();
            }
            catch (Exception excepcion)
            {
                Logger.Instance.Log(LogType.Error, excepcion);

                return PartialView("ErrorInesperado");
            }

        }

        #endregion

        #region Lista Precios
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.ListaPrecios)]
        public ActionResult ListaPrecios()
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SessionVarsEnum.USUARIO.ToString()];

                Logger.Instance.Log(LogType.Info, string.Format("Método ListaPrecios() . Usuario: {0}", usuario.Login));

                // Company administrators skip this block, so IdListaPrecios is left unset for
                // them; other users need an EMPRESA id in session or the cast throws.
                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_EMPRESA)
                {
                    Empresa empresa = Empresa.Get((int)this.Session[SessionVarsEnum.EMPRESA.ToString()]);

                    ViewBag.IdListaPrecios = empresa.IdListaPrecios;
                }

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();
                return PartialView();
            }
            catch (Exception excepcion)
            {
                Logger.Instance.Log(LogType.Error, excepcion);

                return PartialView("ErrorInesperado");
            }
        }

        #endregion
    }
}

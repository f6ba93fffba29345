/*
 * Lets a signed-in user set up, turn on and turn off two-factor authentication, and lets an
 * administrator turn it off for another login. Each action reads the current Usuario from the web
 * session. GenerarSecreto gets a new secret from ServiciosUcfe and returns it with a QR image, and
 * the client then sends that secret, a code and the user's key to HabilitarDobleFactorAuth. The
 * enable and disable actions turn any exception into its message text, so callers must compare the
 * reply with "OK".
 */
using System;
using System.IO;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Web.Http.Controllers;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Gma.QrCodeNet.Encoding;
using System.Drawing;
using System.Drawing.Imaging;

namespace GestionCFE.Controllers
{
  [SessionExpireFilter]
  [ExceptionHandling]
  public class DobleFactorAuthController : ApiController
  {
    [HttpGet]
    [ValidateJsonAntiForgeryToken]
    [Authorize]
    public string GenerarSecreto()
    {
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO];

      Logger.Instance.Log(LogType.Info, string.Format("Generar secreto - Login {0}", usuario.Login));

      HttpRequest request = System.Web.HttpContext.Current.Request;

      // The issuer shown in authenticator apps is the company's NombreFantasia when the session
      // holds a company ID. A missing entry casts to an empty int? and falls back to host plus
      // application root, e.g. "example.org:8080" and "/app/" give "example.org:8080/app/".
      string issuer = ((int?)System.Web.HttpContext.Current.Session[SESSION_KEYS.ID_EMPRESA]).HasValue ? Empresa.Get((int)System.Web.HttpContext.Current.Session[SESSION_KEYS.ID_EMPRESA]).NombreFantasia : string.Format("{0}{1}", request.Url.Authority, new System.Web.Mvc.UrlHelper(request.RequestContext).Content("~"));

      SecretoDobleFactorAutenticacion secreto = ServiciosUcfe.GenerarSecretoDobleFactorAutenticacion(issuer, ((Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO]).Login);

      // The JSON is assembled by string formatting, where doubled braces produce literal ones, and
      // QR holds the PNG data URI from GenerarQR.
      return string.Format("{{\"QR\":\"{0}\",\"SECRETO\":\"{1}\",\"SECRETO_BASE32\":\"{2}\"}}", GenerarQR(secreto.Qr), secreto.Secreto, secreto.SecretoBase32);
    }

    [Authorize]
    [ValidateJsonAntiForgeryToken]
    [HttpGet]
    public string HabilitarDobleFactorAuth(string clave, string secreto, string codigo)
    {
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO];

      Logger.Instance.Log(LogType.Info, string.Format("Habilitar doble factor - Login: {0}", usuario.Login));

      try
      {
        ((Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO]).HabilitarAutenticacionDobleFactor(HttpUtility.UrlDecode(clave), secreto, codigo);
        return "OK";
      }
      catch (System.Exception e)
      {
        return e.Message;
      }
    }

    [ValidateJsonAntiForgeryToken]
    [Authorize]
    [HttpGet]
    public string DeshabilitarDobleFactorAuth(string clave)
    {
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO];

      Logger.Instance.Log(LogType.Info, string.Format("Deshabilitar doble factor - Login: {0}", usuario.Login));

      try
      {
        ((Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO]).DeshabilitarAutenticacionDobleFactor(HttpUtility.UrlDecode(clave));
        return "OK";
      }
      catch (System.Exception e)
      {
        return e.Message;
      }
    }

    [AuthorizeApi(feature = Features.accesoAdministrarUsuarios)]
    [HttpGet]
    [ValidateJsonAntiForgeryToken]
    public void DeshabilitarDobleFactorAdministrativo(string login)
    {
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO];

      Logger.Instance.Log(LogType.Info, string.Format("Deshabilitar Doble Factor Administrativo para usuario: {0} - Ejecutado por: {1}", login, usuario.Login));

      Usuario.DeshabilitacionAdministrativaAutenticacionDobleFactor(login);
    }

    private static string GenerarQR(string textoQr)
    {
      QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
      QrCode qrCode = qrEncoder.Encode(textoQr);
      // Output is a fixed 180-pixel image with no quiet zone and black modules on white, and level
      // H error correction keeps the code readable if part of it is damaged.
      GraphicsRenderer renderer = new GraphicsRenderer(new FixedCodeSize(180, QuietZoneModules.Zero), Brushes.Black, Brushes.White);
      using (MemoryStream ms = new MemoryStream())
      {
        renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, ms);
        var imageBytes = ms.ToArray();
        // The result starts with "data:image/png;base64, " so a page can use it directly as an
        // image source.
        return string.Format("data:image/png;base64, {0}", Convert.ToBase64String(imageBytes));
      }
    }
  }
}

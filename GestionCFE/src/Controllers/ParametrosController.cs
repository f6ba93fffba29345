/*
 * Serves the system-parameters screen as a Web API controller: it reads and writes yearly UI
 * values, visual theme and logo, SMTP and inbound-mail settings, licence data, monitoring options
 * and the user security policy. Each action first takes the logged-in user from the session and
 * logs its login, then reads or changes named ParametroNvDeSistema records or hands the work to
 * ServiciosUcfe, Monitoreo or ValorUi. Writes look the record up by name and insert it when
 * absent, otherwise update it; the logo and link flags also refresh CacheParametrosSistema, and
 * theme colours are also written to HttpContext.Cache. Mail passwords reach storage and the test
 * services only in Password.Encrypt form, and a password equal to a fixed literal means "keep the
 * stored one". Many actions catch exceptions and turn them into a returned string instead of
 * failing the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Globalization;
using BelreVex.Cfe.Common.Monitor;
using Newtonsoft.Json;
using GestionCFE.Models;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using GestionCFE.Utils;
using System.Web.WebSockets;
using System.Runtime.Caching;
using System.Web.Script.Serialization;


namespace GestionCFE.Controllers
{
    /// <summary>
    /// Every action in the class needs the feature named in its AuthorizeApi attribute,
    /// verParametros for reads and modificarParametros for writes, plus a valid JSON anti-forgery
    /// token. Most actions return a plain status or message string that the client reads, not an
    /// HTTP error code.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ParametrosController : ApiController
    {
        private const string MascaraPassword = "********";
       
        public ParametrosController()
        {
           
        }

        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        [ValidateJsonAntiForgeryToken]
        public List<string> GetValoresUI()
        {
            // A session entry is cast to Usuario only so its Login can go into the log. This line
            // is outside any try, so a missing user throws out of the action.
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            List<string> valores = new List<string>();
            DateTime ahora = DateTime.Now;
            // Each year key is built from year text plus a fixed literal and then parsed back to
            // int. The first pair uses the previous and current year; the payment-method pair uses
            // the current and next year. In 2025 they start from "2024", "2025", "2025" and
            // "2026".
            int fechaActual = int.Parse((ahora.Year - 1).ToString() + "");
            int fechaSiguiente = int.Parse(ahora.Year.ToString() + "");
            int fechaActualMediosPago = int.Parse(ahora.Year.ToString() + "");
            int fechaSiguienteMediosPago = int.Parse((ahora.Year + 1).ToString() + "");
            ValorUi valorActual = ValorUi.Get(fechaActual);
            ValorUi valorSiguiente = ValorUi.Get(fechaSiguiente);
            ValorUi valorActualMediosPago = ValorUi.Get(fechaActualMediosPago);
            ValorUi valorSiguienteMediosPago = ValorUi.Get(fechaSiguienteMediosPago);
            // The list always holds four entries in a fixed order: previous-year value,
            // current-year value, current-year payment value, next-year payment value. A missing
            // record adds a placeholder instead of being skipped, so the client can read each
            // value by its position.
            if (valorActual != null)
                valores.Add(valorActual.Valor.ToString());
            else
                valores.Add("");
            if (valorSiguiente != null)
                valores.Add(valorSiguiente.Valor.ToString());
            else
                valores.Add("");
            if (valorActualMediosPago != null)
                valores.Add(valorActualMediosPago.Valor.ToString());
            else
                valores.Add("");
            if (valorSiguienteMediosPago != null)
                valores.Add(valorSiguienteMediosPago.Valor.ToString());
            else
                valores.Add("");
            return valores;
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public string GuardarLogoAspectoVisual()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    // The record is saved to the database before the cache is set. A failed Insert
                    // throws before the cache changes, so the cache never holds a logo that was
                    // not stored.
                    parametro.Valor = (string)HttpContext.Current.Session[""];
                    parametro.Insert();
                    CacheParametrosSistema.SetCacheLogoAspectoVisual(parametro);
                }
                else
                {
                    parametro.Valor = (string)HttpContext.Current.Session[""];
                    parametro.Update();
                    CacheParametrosSistema.SetCacheLogoAspectoVisual(parametro);
                }
                return "";
            }
            catch (Exception ex)
            {
                return "" + ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string GuardarColoresAspectoVisual(int tema)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                string colores = ObtenerColoresTema(tema);
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    parametro.Valor = colores;
                    parametro.Insert();
                }
                else
                {
                    parametro.Valor = colores;
                    parametro.Update();
                }
                // The colour string is also put in the ASP.NET application cache so other readers
                // get it without a database call. CargarColoresAspectoVisual reads from the
                // database instead, and ObtenerTemaColores turns the stored string back into a
                // theme value.
                HttpContext.Current.Cache[""] = colores;
                return "";
            }
            catch (Exception ex)
            {
                return "" + ex.Message;
            }
        }

        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        public string CargarLogoAspectoVisual()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = CacheParametrosSistema.GetCacheLogoAspectoVisual();
                string logo = "";
                if (parametro != null)
                {
                    logo = parametro.Valor;
                    return logo;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string GuardarPantallaInicial(PantallaInicialGestion pantallaInicial)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", pantallaInicial, usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    parametro.Valor = ((int)pantallaInicial).ToString();
                    parametro.Insert();
                }
                else
                {
                    parametro.Valor = ((int)pantallaInicial).ToString();
                    parametro.Update();
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [ValidateJsonAntiForgeryToken]
        public string GuardarMostrarEnlacesMiFactura(bool seMuestraEnlace)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    if (seMuestraEnlace)
                        parametro.Valor = "";
                    else
                        parametro.Valor = "";
                    parametro.Insert();
                    CacheParametrosSistema.SetCacheMostrarEnlacesMiFactura(parametro);
                }
                else
                {
                    if (seMuestraEnlace)
                        parametro.Valor = "";
                    else
                        parametro.Valor = "";
                    parametro.Update();
                    CacheParametrosSistema.SetCacheMostrarEnlacesMiFactura(parametro);
                }
                return "";
            }
            catch (Exception ex)
            {
                return "" + ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        public bool MostrarEnlacesMiFactura()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = CacheParametrosSistema.GetCacheMostrarEnlacesMiFactura();
                // The stored text is compared with a literal, so any other value reads as false.
                if (parametro != null)
                    return parametro.Valor == "";
                // When the cache has no record, a default record is inserted and the method
                // answers true. This read can therefore create the parameter, and the cache itself
                // is not filled here. Any exception, including a failed insert, gives false.
                parametro = new ParametroNvDeSistema();
                parametro.Nombre = "";
                parametro.Valor = "";
                parametro.Insert();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        [ValidateJsonAntiForgeryToken]
        public string CargarColoresAspectoVisual()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                string tema = "";
                if (parametro != null)
                {
                    // The stored colour string goes back through ObtenerTemaColores. A known theme
                    // gives its theme value; an unknown string is returned unchanged.
                    tema = ObtenerTemaColores(parametro.Valor);
                    return tema;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        [ValidateJsonAntiForgeryToken]
        public ParametrosShow GetParametros()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            Parametros parametros = Parametros.Get();
            int minutosSinReportar = Monitoreo.ObtenerCantidadMinutosSinReportarTerminalReporteEstado();
            // Total minutes are split into hours and the remaining minutes. Each part below 10
            // gets a fixed prefix, and both parts are joined with a separator further down. For
            // example, 135 minutes gives horas 2 and minutos 15; only the hours text is prefixed.
            int minutos = minutosSinReportar % 60;
            int horas = minutosSinReportar / 60;
            string textoMinutos = minutos.ToString();
            string textoHoras = horas.ToString();
            if (minutos < 10)
                textoMinutos = string.Concat("", textoMinutos);
            if (horas < 10)
                textoHoras = string.Concat("", textoHoras);
            ParametroNvDeSistema parametroCorreo = ParametroNvDeSistema.Get("");
            ParametroNvDeSistema parametroTecnologia = ParametroNvDeSistema.Get("");
            WrapperCorreoIntercambioGeneral correo = new WrapperCorreoIntercambioGeneral();
            // The stored technology name picks how the mail-settings text is deserialized. A
            // missing technology record counts as no inbound mail, and a name that matches no
            // branch leaves correo with only its defaults. The password is never sent back; a
            // fixed literal is sent in its place.
            if (parametroTecnologia == null || parametroTecnologia.Valor == TecnologiaLecturaCorreo.Ninguna.ToString())
            {
                correo.tipo = "";
            }
            else if (parametroTecnologia.Valor == TecnologiaLecturaCorreo.Pop3.ToString())
            {
                correo.tipo = "";
                if (parametroCorreo != null)
                {
                    BeePop3MailReaderParameters pop3 = BeePop3MailReaderParameters.Deserialize(parametroCorreo.Valor);
                    correo.host = pop3.Host;
                    correo.authMetod = pop3.AuthenticationMethod;
                    correo.enableSSl = pop3.EnableSsl;
                    correo.port = pop3.Port;
                    correo.username = pop3.Username;
                    correo.pass = "";
                }
            }
            else if (parametroTecnologia.Valor == TecnologiaLecturaCorreo.Imap.ToString())
            {
                correo.tipo = "";
                if (parametroCorreo != null)
                {
                    BeeImap4MailReaderParameters imap4 = BeeImap4MailReaderParameters.Deserialize(parametroCorreo.Valor);
                    correo.host = imap4.Host;
                    correo.authMetod = imap4.AuthenticationMethod;
                    correo.enableSSl = imap4.EnableSsl;
                    correo.port = imap4.Port;
                    correo.username = imap4.Username;
                    correo.pass = "";
                }
            }
            else if (parametroTecnologia.Valor == TecnologiaLecturaCorreo.ImapMicrosoftOauth2.ToString())
            {
                // The Microsoft OAuth branch copies only host, port and username. Authentication
                // method, SSL and password are not used for that mode, and the refresh token stays
                // on the server.
                correo.tipo = "";
                if (parametroCorreo != null)
                {
                    BeeImap4MailReaderParameters imap4OAuth = BeeImap4MailReaderParameters.Deserialize(parametroCorreo.Valor);
                    correo.host = imap4OAuth.Host;
                    correo.port = imap4OAuth.Port;
                    correo.username = imap4OAuth.Username;
                }
            }
            return new ParametrosShow
            {
                DbVersion = parametros.DbVersion,
                FechaYHoraCargaXmlEmisores = parametros.FechaYHoraCargaXmlEmisores,
                Id = parametros.Id,
                IvaTasaBasica = parametros.IvaTasaBasica,
                IvaTasaMinima = parametros.IvaTasaMinima,
                Licencia = parametros.Licencia,
                ListaRucValidosDgi = parametros.ListaRucValidosDgi,
                MontoEnUiParaEnviarDgi = parametros.GetMontoEnUiParaEnviarDgi(DateTime.Now),
                RutReceptorDgi = parametros.RutReceptorDgi,
                UltimoIdCfeEmitidoPublicadoEnLaNube = parametros.UltimoIdCfeEmitidoPublicadoEnLaNube,
                UrlPublicacionCfeDgi = parametros.UrlPublicacionCfeDgi,
                UrlPublicacionWebEnLaNube = parametros.UrlPublicacionWebEnLaNube,
                UrlServiciosVariosWebEnLaNube = parametros.UrlServiciosVariosWebEnLaNube,
                UrlWebServiceConsultaDgi = parametros.UrlWebServiceConsultaDgi,
                UrlWebServiceDgi = parametros.UrlWebServiceDgi,
                SmtpHost = parametros.SmtpHost,
                SmtpPort = parametros.SmtpPort,
                SmtpTimeoutMs = parametros.SmtpTimeoutMs,
                SmtpEnableSsl = parametros.SmtpEnableSsl,
                SmtpAuthentication = parametros.SmtpAuthentication,
                SmtpUseDefaultCredentials = parametros.SmtpUseDefaultCredentials,
                SmtpUsername = parametros.SmtpUsername,
                SmtpPassword = parametros.SmtpPassword != null ? "" : null,
                MailFrom = parametros.MailFrom,
                DestinatariosCorreoSistema = parametros.DestinatariosCorreoSistema,
                UrlServicioWebDgiConsultaRut = parametros.UrlServicioWebDgiConsultaRut,
                UrlPortalMiFactura = parametros.UrlPortalMiFactura,
                DeshabilitarMonitoreoDisponibilidadCae = Monitoreo.ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado(),
                CantidadMinutosSinReportar = string.Concat(textoHoras, "", textoMinutos),
                eMailSoporte = ParametroNvDeSistema.Get("") != null ? ParametroNvDeSistema.Get("").Valor : "",
                CorreoIntercambioGeneral = correo,
                AceptacionAutomatica = ParametroNvDeSistema.Get("") != null ? ParametroNvDeSistema.Get("").Valor == "" : false,
                DeshabilitarCalculoReporteEstado = ParametroNvDeSistema.Get("") != null ? ParametroNvDeSistema.Get("").Valor == "" : false,
                PantallaInicial = (PantallaInicialGestion)(ParametroNvDeSistema.Get("") != null ? int.Parse(ParametroNvDeSistema.Get("").Valor) : 0)
            };
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string ActualizarInformacionEnvioCorreosSistema(InfoEnvioCorreoSistema info)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            // A password equal to the literal the screen sends back is replaced by the already
            // encrypted stored value. Anything else is encrypted now. Either way ServiciosUcfe
            // always gets the encrypted form, and an unchanged field never wipes the saved
            // password.
            info.SmtpPassword = info.SmtpPassword == "" ? Parametros.Get().SmtpPassword : Password.Encrypt(info.SmtpPassword);
            ServiciosUcfe.ActualizarInformacionEnvioCorreosSistema(info.SmtpHost, info.SmtpPort, info.SmtpTimeoutMs, info.SmtpEnableSsl, info.SmtpAuthentication, info.SmtpUseDefaultCredentials, info.SmtpUsername, info.SmtpPassword, info.MailFrom, info.DestinatariosCorreoSistema);
            return "";
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string SaveIntercambioGeneralCorreo(WrapperCorreoIntercambioGeneral props)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", props.tipo, props.host, props.port, props.username, props.enableSSl, props.authMetod, usuario.Login));
            try
            {
                // Both parameter objects are created up front. Only the one chosen by tipo is
                // filled, and the later serialize step reads the same one, so both series of tipo
                // checks must stay in the same order.
                BeePop3MailReaderParameters pop3 = new BeePop3MailReaderParameters();
                BeeImap4MailReaderParameters imap4 = new BeeImap4MailReaderParameters();
                if (props.tipo == "")
                {
                    // For POP3 and plain IMAP the submitted password is always encrypted here.
                    // Saving with the placeholder password therefore stores the encrypted
                    // placeholder, not the earlier password.
                    pop3.AuthenticationMethod = props.authMetod;
                    pop3.EnableSsl = props.enableSSl;
                    pop3.EncryptedPassword = Password.Encrypt(props.pass);
                    pop3.Host = props.host;
                    pop3.Port = props.port;
                    pop3.Username = props.username;
                }
                else if (props.tipo == "")
                {
                    imap4.AuthenticationMethod = props.authMetod;
                    imap4.EnableSsl = props.enableSSl;
                    imap4.EncryptedPassword = Password.Encrypt(props.pass);
                    imap4.Host = props.host;
                    imap4.Port = props.port;
                    imap4.Username = props.username;
                }
                else if (props.tipo == "")
                {
                    // The OAuth mode keeps only host, port and username. Authentication method,
                    // SSL and password are left at the object's defaults.
                    imap4.Host = props.host;
                    imap4.Port = props.port;
                    imap4.Username = props.username;
                    // A refresh token from the session is encrypted and kept. Without one, the
                    // previously stored token is carried over when the saved technology is
                    // Imap4MicrosoftOAuth.
                    imap4.EncryptedMicrosoftRefreshTokenOauth = HttpContext.Current.Session[""] != null
                        ? Password.Encrypt((string)HttpContext.Current.Session[""])
                        : ObtenerRefreshTokenGuardado();
                }

                // The technology and the settings are written as two separate saves. If the second
                // one fails after the first succeeded, the stored technology can describe a mode
                // whose settings were not saved.
                ParametroNvDeSistema parametroCorreo = ParametroNvDeSistema.Get("");
                ParametroNvDeSistema parametroTecnologia = ParametroNvDeSistema.Get("");
                if (parametroTecnologia != null)
                {
                    if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Pop3.ToString();
                    else if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Imap.ToString();
                    else if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.ImapMicrosoftOauth2.ToString();
                    else
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Ninguna.ToString();
                    parametroTecnologia.Update();
                }
                else
                {
                    parametroTecnologia = new ParametroNvDeSistema();
                    parametroTecnologia.Nombre = "";
                    if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Pop3.ToString();
                    else if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Imap.ToString();
                    else if (props.tipo == "")
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.ImapMicrosoftOauth2.ToString();
                    else
                        parametroTecnologia.Valor = TecnologiaLecturaCorreo.Ninguna.ToString();
                    parametroTecnologia.Insert();
                }

                if (parametroCorreo != null)
                {
                    if (props.tipo == "")
                        parametroCorreo.Valor = pop3.Serialize();
                    else if (props.tipo == "")
                        parametroCorreo.Valor = imap4.Serialize();
                    else if (props.tipo == "")
                        parametroCorreo.Valor = imap4.Serialize();
                    else
                        parametroCorreo.Valor = "";
                    parametroCorreo.Update();
                }
                else
                {
                    parametroCorreo = new ParametroNvDeSistema();
                    parametroCorreo.Nombre = "";
                    if (props.tipo == "")
                        parametroCorreo.Valor = pop3.Serialize();
                    else if (props.tipo == "")
                        parametroCorreo.Valor = imap4.Serialize();
                    else if (props.tipo == "")
                        parametroCorreo.Valor = imap4.Serialize();
                    else
                        parametroCorreo.Valor = "";
                    parametroCorreo.Insert();
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ProbarIntercambioGeneralPop3(WrapperCorreoIntercambioGeneral props)
        {
            // Tests POP3 settings before they are saved. A placeholder password reuses the stored
            // encrypted password only when the saved technology is POP3; in any other case the
            // placeholder is sent as it is.
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", props.host, props.port, props.username, props.enableSSl, props.authMetod, usuario.Login));
            try
            {
                if (props.pass == "")
                {
                    ParametroNvDeSistema parametroCorreo = ParametroNvDeSistema.Get("");
                    ParametroNvDeSistema parametroTecnologia = ParametroNvDeSistema.Get("");
                    if (parametroCorreo != null && parametroTecnologia != null && parametroTecnologia.Valor == TecnologiaLecturaCorreo.Pop3.ToString())
                    {
                        BeePop3MailReaderParameters guardados = BeePop3MailReaderParameters.Deserialize(parametroCorreo.Valor);
                        props.pass = guardados.EncryptedPassword;
                    }
                }
                else
                {
                    props.pass = Password.Encrypt(props.pass);
                }
                ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarPop3(new BeePop3MailReaderParameters
                {
                    AuthenticationMethod = props.authMetod,
                    EnableSsl = props.enableSSl,
                    EncryptedPassword = props.pass,
                    Host = props.host,
                    Port = props.port,
                    Username = props.username
                });
                // The message and the success flag are joined with a separator in one string, for
                // example a message plus "True". The client splits them, so the order and the
                // separator must stay the same.
                return resultado.Mensaje + "" + resultado.ProcesamientoExitoso.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message + "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ProbarIntercambioGeneralImap(WrapperCorreoIntercambioGeneral props)
        {
            // Same flow as the POP3 test, but the stored password is reused only when the saved
            // technology is plain IMAP, and the settings go to ValidarImap4.
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", props.host, props.port, props.username, props.enableSSl, props.authMetod, usuario.Login));
            try
            {
                if (props.pass == "")
                {
                    ParametroNvDeSistema parametroCorreo = ParametroNvDeSistema.Get("");
                    ParametroNvDeSistema parametroTecnologia = ParametroNvDeSistema.Get("");
                    if (parametroCorreo != null && parametroTecnologia != null && parametroTecnologia.Valor == TecnologiaLecturaCorreo.Imap.ToString())
                    {
                        BeeImap4MailReaderParameters guardados = BeeImap4MailReaderParameters.Deserialize(parametroCorreo.Valor);
                        props.pass = guardados.EncryptedPassword;
                    }
                }
                else
                {
                    props.pass = Password.Encrypt(props.pass);
                }
                ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarImap4(new BeeImap4MailReaderParameters
                {
                    AuthenticationMethod = props.authMetod,
                    EnableSsl = props.enableSSl,
                    EncryptedPassword = props.pass,
                    Host = props.host,
                    Port = props.port,
                    Username = props.username
                });
                return resultado.Mensaje + "" + resultado.ProcesamientoExitoso.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message + "";
            }
        }

        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [ValidateJsonAntiForgeryToken]
        public string ProbarIntercambioGeneralImapMicrosoftOAuth(WrapperCorreoIntercambioGeneral props)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", props.host, props.port, props.username, props.enableSSl, props.authMetod, usuario.Login));
            try
            {
                string refreshToken = null;
                // A refresh token in the session, from a sign-in just done, is encrypted and takes
                // priority. Without it, the token saved with the OAuth settings is reused, so a
                // new login is not needed for each test.
                if (HttpContext.Current.Session[""] != null)
                {
                    refreshToken = Password.Encrypt((string)HttpContext.Current.Session[""]);
                }
                else
                {
                    // Null when nothing matches: the test then runs without a token.
                    refreshToken = ObtenerRefreshTokenGuardado();
                }
                ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarImap4(new BeeImap4MailReaderParameters
                {
                    Host = props.host,
                    Port = props.port,
                    Username = props.username,
                    EncryptedMicrosoftRefreshTokenOauth = refreshToken
                });
                return resultado.Mensaje + "" + resultado.ProcesamientoExitoso.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message + "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.probarCorreoSistema)]
        [HttpPost]
        public string ProbarSmtpSistema(InfoEnvioCorreoSistema info)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", info.SmtpHost, info.SmtpPort, info.SmtpUsername, info.SmtpEnableSsl, usuario.Login));
            // Same placeholder rule as the save action: the literal keeps the stored encrypted
            // password, and anything else is encrypted now, so ValidarSmtp always gets an
            // encrypted password.
            info.SmtpPassword = info.SmtpPassword == "" ? Parametros.Get().SmtpPassword : Password.Encrypt(info.SmtpPassword);
            ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarSmtp(new BeeSmtpMailerParameters
            {
                Authenticate = info.SmtpAuthentication,
                EnableSsl = info.SmtpEnableSsl,
                EncryptedPassword = info.SmtpPassword,
                Host = info.SmtpHost,
                Port = info.SmtpPort,
                TimeoutMs = info.SmtpTimeoutMs,
                Username = info.SmtpUsername
            }, info.SmtpUsername, info.SmtpUsername, true);
            return resultado.Mensaje + "" + resultado.ProcesamientoExitoso.ToString();
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        public ResumenLicenciaUcfe GetLicencia()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            ResumenLicenciaUcfe resumen = ServiciosUcfe.ObtenerResumenLicenciaUcfe((Usuario)HttpContext.Current.Session[""]);
            // An expiry of DateTime.MaxValue is sent as null, so the client sees no end date
            // instead of the largest possible date.
            if (resumen.VencimientoLicencia.HasValue && resumen.VencimientoLicencia.Value >= DateTime.MaxValue)
            {
                resumen.VencimientoLicencia = null;
            }
            return resumen;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string SaveLicenciaManual([FromBody] string licencia)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
                ServiciosUcfe.ActualizarLicenciaUcfe(licencia);
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ActualizarParamMonitoreo(InfoMonitoreos monitoreo)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
                // The two monitoring settings are updated one after the other with no rollback. If
                // the minutes update throws, the CAE setting has already changed, and the client
                // gets only a fixed string.
                Monitoreo.ActualizarMonitoreoDisponibilidadCaeReporteEstado(monitoreo.DeshabilitarMonitoreoDisponibilidadCae);
                Monitoreo.ActualizarCantidadMinutosSinReportarTerminalReporteEstado(monitoreo.CantidadMinutosSinReportar);
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ActualizarEmailSoporte(CorreoSoporte c)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", c.emails, usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    parametro.Valor = c.emails;
                    parametro.Insert();
                }
                else
                {
                    parametro.Valor = c.emails;
                    parametro.Update();
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ActualizarAceptacionAutomatica(HabilitarAceptacionComercial h)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", h.habilitar, usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    parametro.Valor = h.habilitar ? "" : "";
                    parametro.Insert();
                }
                else
                {
                    parametro.Valor = h.habilitar ? "" : "";
                    parametro.Update();
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string ActualizarDeshabilitarCalculoReporteEstado(HabilitarCalcularReporteEstado h)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", h.habilitar, usuario.Login));
            try
            {
                ParametroNvDeSistema parametro = ParametroNvDeSistema.Get("");
                if (parametro == null)
                {
                    parametro = new ParametroNvDeSistema();
                    parametro.Nombre = "";
                    parametro.Valor = h.habilitar ? "" : "";
                    parametro.Insert();
                }
                else
                {
                    parametro.Valor = h.habilitar ? "" : "";
                    parametro.Update();
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        public string SaveLicenciaOnline(LicenciaOnlineVm licencia)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", licencia.UsuarioDistribuidor, licencia.NombreSolicitante, licencia.EmailSolicitante, licencia.NombreLicenciatario, licencia.Comentarios, licencia.Reactivacion, usuario.Login));
                string resultado;
                // Reactivacion picks between renewing an existing licence and requesting a new
                // one. Only a new request sends NombreLicenciatario.
                if (licencia.Reactivacion)
                {
                    resultado = ServiciosUcfe.ActualizarLicenciaDesdeServidorLicenciamientoUcfe(licencia.UsuarioDistribuidor, licencia.ClaveDistribuidor, licencia.NombreSolicitante, licencia.EmailSolicitante, licencia.Comentarios, licencia.EnvioPlataformasPago);
                }
                else
                {
                    resultado = ServiciosUcfe.SolicitarLicenciaAlServidorLicenciamientoUcfe(licencia.UsuarioDistribuidor, licencia.ClaveDistribuidor, licencia.NombreSolicitante, licencia.EmailSolicitante, licencia.NombreLicenciatario, licencia.Comentarios, licencia.EnvioPlataformasPago);
                }
                // A non-null result that lacks the fixed ending gets it added, so the client sees
                // the same ending on success and on the error path below. A null result is passed
                // on as null.
                if (resultado != null && !resultado.EndsWith(""))
                    return resultado + "";
                return resultado;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                // The error text gets a fixed prefix and, unless it already ends that way, the
                // same fixed ending as a normal result.
                string terminacion = "";
                if (!ex.Message.EndsWith(""))
                    terminacion = "";
                return "" + ex.Message + terminacion;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [HttpPost]
        public string ConsultarDatosLicencia([FromBody] string idLicencia)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", idLicencia, usuario.Login));
                // The service queries the licence server and also updates the local licence, so
                // this action changes data despite its name. That explains why it needs
                // modificarParametros.
                string resultado = ServiciosUcfe.ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(idLicencia);
                if (resultado != null && !resultado.EndsWith(""))
                    return resultado + "";
                return resultado;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                string terminacion = "";
                if (!ex.Message.EndsWith(""))
                    terminacion = "";
                return "" + ex.Message + terminacion;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.verParametros)]
        [HttpPost]
        public PoliticaSeguridadUsuario GetSeguridadSistema()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[""];
            Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
            return ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [HttpGet]
        public string UpdateUiSistema(string actualValor, string siguienteValor, string actualValorMediosPago, string siguienteValorMediosPago)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", actualValor, siguienteValor, actualValorMediosPago, siguienteValorMediosPago, usuario.Login));
                // Updates the same four yearly values that GetValoresUI reads, using the same
                // year-plus-literal keys. Amounts are parsed with InvariantCulture, so "1234.56"
                // is read with a dot as the decimal separator whatever the server culture.
                ValorUi valorActual = ValorUi.Get(int.Parse((DateTime.Now.Year - 1).ToString() + ""));
                ValorUi valorSiguiente = ValorUi.Get(int.Parse(DateTime.Now.Year.ToString() + ""));
                // For the earlier year, empty input leaves an existing record as it is, and no
                // record plus empty input creates nothing.
                if (valorActual != null)
                {
                    if (!string.IsNullOrEmpty(actualValor))
                    {
                        valorActual.Valor = decimal.Parse(actualValor, CultureInfo.InvariantCulture);
                        valorActual.Update();
                    }
                }
                else if (!string.IsNullOrEmpty(actualValor))
                {
                    valorActual = new ValorUi();
                    valorActual.Fecha = int.Parse((DateTime.Now.Year - 1).ToString() + "");
                    valorActual.Valor = decimal.Parse(actualValor, CultureInfo.InvariantCulture);
                    valorActual.Insert();
                }

                // For the later year, empty input on an existing record sets it to zero instead of
                // leaving it as it is. The current-year pair and the payment pair follow this same
                // split.
                if (valorSiguiente != null)
                {
                    valorSiguiente.Valor = string.IsNullOrEmpty(siguienteValor) ? decimal.Zero : decimal.Parse(siguienteValor, CultureInfo.InvariantCulture);
                    valorSiguiente.Update();
                }
                else if (!string.IsNullOrEmpty(siguienteValor))
                {
                    valorSiguiente = new ValorUi();
                    valorSiguiente.Fecha = int.Parse(DateTime.Now.Year.ToString() + "");
                    valorSiguiente.Valor = decimal.Parse(siguienteValor, CultureInfo.InvariantCulture);
                    valorSiguiente.Insert();
                }

                // The payment-method pair is read only after the first pair has been written, so
                // these lookups see any record just inserted or updated above.
                ValorUi valorActualMediosPago = ValorUi.Get(int.Parse(DateTime.Now.Year.ToString() + ""));
                ValorUi valorSiguienteMediosPago = ValorUi.Get(int.Parse((DateTime.Now.Year + 1).ToString() + ""));
                if (valorActualMediosPago != null)
                {
                    if (!string.IsNullOrEmpty(actualValorMediosPago))
                    {
                        valorActualMediosPago.Valor = decimal.Parse(actualValorMediosPago, CultureInfo.InvariantCulture);
                        valorActualMediosPago.Update();
                    }
                }
                else if (!string.IsNullOrEmpty(actualValorMediosPago))
                {
                    valorActualMediosPago = new ValorUi();
                    valorActualMediosPago.Fecha = int.Parse(DateTime.Now.Year.ToString() + "");
                    valorActualMediosPago.Valor = decimal.Parse(actualValorMediosPago, CultureInfo.InvariantCulture);
                    valorActualMediosPago.Insert();
                }

                if (valorSiguienteMediosPago != null)
                {
                    valorSiguienteMediosPago.Valor = string.IsNullOrEmpty(siguienteValorMediosPago) ? decimal.Zero : decimal.Parse(siguienteValorMediosPago, CultureInfo.InvariantCulture);
                    valorSiguienteMediosPago.Update();
                }
                else if (!string.IsNullOrEmpty(siguienteValorMediosPago))
                {
                    valorSiguienteMediosPago = new ValorUi();
                    valorSiguienteMediosPago.Fecha = int.Parse((DateTime.Now.Year + 1).ToString() + "");
                    valorSiguienteMediosPago.Valor = decimal.Parse(siguienteValorMediosPago, CultureInfo.InvariantCulture);
                    valorSiguienteMediosPago.Insert();
                }
                return "";
            }
            catch (Exception ex)
            {
                // A value that will not parse throws FormatException here. Records written before
                // the bad value stay changed, and the message is returned.
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.modificarParametros)]
        [HttpGet]
        public string UpdatePoliticaSeguridadSistema(string politicaSeguridad)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[""];
                Logger.Instance.Log(LogType.Info, string.Format("", usuario.Login));
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The policy arrives as JSON text in a query-string parameter and is deserialized
                // with JavaScriptSerializer. Malformed JSON throws and comes back as the exception
                // message.
                PoliticaSeguridadUsuario politica = serializer.Deserialize<PoliticaSeguridadUsuario>(politicaSeguridad);
                ServiciosUcfe.ActualizarPoliticaSeguridadUsuarioSistema(politica);
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "", ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the stored refresh token still encrypted, ready to go into
        /// EncryptedMicrosoftRefreshTokenOauth. It returns null when either parameter record is
        /// missing.
        /// </summary>
        private string ObtenerRefreshTokenGuardado()
        {
            ParametroNvDeSistema parametroCorreo = ParametroNvDeSistema.Get("");
            ParametroNvDeSistema parametroTecnologia = ParametroNvDeSistema.Get("");
            // The stored blob is read only when the saved technology is Imap4MicrosoftOAuth.
            // Otherwise an IMAP or POP3 blob would be read with the wrong parameter shape.
            if (parametroCorreo != null && parametroTecnologia != null && parametroTecnologia.Valor == TecnologiaLecturaCorreo.ImapMicrosoftOauth2.ToString())
                return BeeImap4MailReaderParameters.Deserialize(parametroCorreo.Valor).EncryptedMicrosoftRefreshTokenOauth;
            return null;
        }

        /// <summary>
        /// Maps theme numbers 1 to 5 to their stored colour strings, and any other number to the
        /// default string. ObtenerTemaColores must match these same strings to map them back.
        /// </summary>
        private string ObtenerColoresTema(int tema)
        {
            switch (tema)
            {
                case 1:
                    return "";
                case 2:
                    return "";
                case 3:
                    return "";
                case 4:
                    return "";
                case 5:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Checks the themes in order with Contains, and the first match wins. If one theme's
        /// string contains another's, the earlier one is chosen. A string that matches none, such
        /// as a custom palette, is returned unchanged.
        /// </summary>
        private string ObtenerTemaColores(string colores)
        {
            string coloresTema1 = "";
            string coloresTema2 = "";
            string coloresTema3 = "";
            string coloresTema4 = "";
            string coloresTema5 = "";
            if (colores.Contains(coloresTema1))
                return "";
            else if (colores.Contains(coloresTema2))
                return "";
            else if (colores.Contains(coloresTema3))
                return "";
            else if (colores.Contains(coloresTema4))
                return "";
            else if (colores.Contains(coloresTema5))
                return "";
            else
                return colores;
        }

        /// <summary>
        /// View model filled by GetParametros. CantidadMinutosSinReportar holds hours and minutes
        /// as formatted text, not a number, and SmtpPassword holds only a presence marker.
        /// </summary>
        public class ParametrosShow
        {
            public string DbVersion { get; set; }
            public DateTime? FechaYHoraCargaXmlEmisores { get; set; }
            public int Id { get; set; }
            public decimal IvaTasaBasica { get; set; }
            public decimal IvaTasaMinima { get; set; }
            public string Licencia { get; set; }
            public string ListaRucValidosDgi { get; set; }
            public decimal MontoEnUiParaEnviarDgi { get; set; }
            public string RutReceptorDgi { get; set; }
            public long? UltimoIdCfeEmitidoPublicadoEnLaNube { get; set; }
            public string UrlPublicacionCfeDgi { get; set; }
            public string UrlPublicacionWebEnLaNube { get; set; }
            public string UrlServiciosVariosWebEnLaNube { get; set; }
            public string UrlWebServiceConsultaDgi { get; set; }
            public string UrlWebServiceDgi { get; set; }
            public string SmtpHost { get; set; }
            public int? SmtpPort { get; set; }
            public int? SmtpTimeoutMs { get; set; }
            public bool? SmtpEnableSsl { get; set; }
            public bool? SmtpAuthentication { get; set; }
            public bool? SmtpUseDefaultCredentials { get; set; }
            public string SmtpUsername { get; set; }
            public string SmtpPassword { get; set; }
            public string MailFrom { get; set; }
            public string DestinatariosCorreoSistema { get; set; }
            public string UrlPortalMiFactura { get; set; }
            public string UrlServicioWebDgiConsultaRut { get; set; }
            public bool? DeshabilitarMonitoreoDisponibilidadCae { get; set; }
            public string CantidadMinutosSinReportar { get; set; }
            public string eMailSoporte { get; set; }
            public WrapperCorreoIntercambioGeneral CorreoIntercambioGeneral { get; set; }
            public PantallaInicialGestion PantallaInicial { get; set; }
            public bool AceptacionAutomatica { get; set; }
            public bool DeshabilitarCalculoReporteEstado { get; set; }
        }

        /// <summary>
        /// Request body for SaveLicenciaOnline. ClaveDistribuidor is passed to the licence service
        /// but left out of the log line.
        /// </summary>
        public class LicenciaOnlineVm
        {
            public string UsuarioDistribuidor { get; set; }
            public string ClaveDistribuidor { get; set; }
            public string NombreSolicitante { get; set; }
            public string EmailSolicitante { get; set; }
            public string NombreLicenciatario { get; set; }
            public string Comentarios { get; set; }
            public bool Reactivacion { get; set; }
            public bool EnvioPlataformasPago { get; set; }
        }

        public class InfoMonitoreos
        {
            public bool DeshabilitarMonitoreoDisponibilidadCae { get; set; }
            /// <summary>
            /// Sent to Monitoreo as a plain minute count. GetParametros later returns it as
            /// formatted hours and minutes.
            /// </summary>
            public int CantidadMinutosSinReportar { get; set; }
        }

        public class CorreoSoporte
        {
            public string emails { get; set; }
        }

        public class HabilitarAceptacionComercial
        {
            public bool habilitar { get; set; }
        }
        public class HabilitarCalcularReporteEstado
        {
            public bool habilitar { get; set; }
        }

        /// <summary>
        /// Carries inbound-mail settings both ways. tipo picks the technology branch in the save
        /// and read code. pass holds plain text or the placeholder on input, and the test actions
        /// overwrite it with the encrypted form before use.
        /// </summary>
        public class WrapperCorreoIntercambioGeneral
        {
            public string tipo { get; set; }
            public int idEmpresa { get; set; }
            public bool enableSSl { get; set; }
            public string pass { get; set; }
            public string host { get; set; }
            public int port { get; set; }
            public string username { get; set; }
            public string authMetod { get; set; }
            public bool authenticate { get; set; }
            public int timeout { get; set; }
            public string destination { get; set; }
        }

        /// <summary>
        /// Request body for the SMTP save and test actions. SmtpPassword holds plain text or the
        /// placeholder on arrival and is replaced by the encrypted value before it is passed on.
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
            public string DestinatariosCorreoSistema { get; set; }
        }
    }
}

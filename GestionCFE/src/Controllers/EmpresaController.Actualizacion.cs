/*
 * Implements the company-administration endpoints. PutEmpresa takes an edited company from the
 * view model, merges it with the stored record and persists it. Two smaller actions keep OAuth
 * state values in the session, and two report whether companies authenticate their users through
 * Active Directory. PutEmpresa loads the stored company first and uses it to restore or encrypt
 * each secret. It then rebuilds validator configurations and calls the printing service for colour
 * and logo changes, and only at the end calls Empresa.Update. The HTTP session is the shared
 * state: it supplies the logged-in Usuario, OAuth refresh tokens and the Instalacion, and it is
 * written back with company flags.
 */
using Gma.QrCodeNet.Encoding;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Net;
using System.Net.Http;
using GestionCFE.Utils;
using System.Web;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Security;
using RenlaNor.Client.Common;
using BelreVex.Cfe.Common;
using System.Net.Http.Headers;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : ApiController
    {
        /// <summary>
        /// Returns 200 with "ok" only when every step up to and including Update succeeds. Any
        /// exception in the outer try becomes a 400 with the generic "Al dar de alta o modificar
        /// una empresa" message. The inbox-key block returns its own, more specific 400. The
        /// attributes require the ADM_EMPRESA feature and a valid JSON anti-forgery token.
        /// </summary>
        [HttpPost]
        [AuthorizeApi(feature = Features.ADM_EMPRESA)]
        [ValidateJsonAntiForgeryToken]
        public HttpResponseMessage PutEmpresa(EmpresaVM empresaVM)
        {
            try
            {
                // Login and Tipo are read from this object with no null check, so a session
                // without a Usuario ends in the outer catch as a 400 before anything is saved.
                var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Metodo EmpresaController.PutEmpresa, Nom.Fantasia = {0}, Login = {1}", empresaVM.empresa.NombreFantasia, usuario.Login));

                // The request's company object is changed in place and is what Update persists;
                // fields the screen does not edit are copied back from the stored record further
                // down.
                Empresa empresa = empresaVM.empresa;
                // The view model carries the printed-representation options as flat properties;
                // they are copied one by one into the nested OpcionesRepImpresa object.
                empresa.OpcionesRepImpresa.PorCfe = empresaVM.FormatoRepImpresaPorCfe;
                empresa.OpcionesRepImpresa.Formato = empresaVM.FormatoRepImpresa;
                empresa.OpcionesRepImpresa.FormatoTicket = empresaVM.FormatoRepImpresaTicket;
                empresa.OpcionesRepImpresa.FormatoFactura = empresaVM.FormatoRepImpresaFactura;
                empresa.OpcionesRepImpresa.FormatoRemito = empresaVM.FormatoRepImpresaRemito;
                empresa.OpcionesRepImpresa.FormatoRemitoExp = empresaVM.FormatoRepImpresaRemitoExp;
                empresa.OpcionesRepImpresa.FormatoFacturaExp = empresaVM.FormatoRepImpresaFacturaExp;
                empresa.OpcionesRepImpresa.FormatoResguardo = empresaVM.FormatoRepImpresaResguardo;
                empresa.OpcionesRepImpresa.FormatoTicketCtaAj = empresaVM.FormatoRepImpresaTicketCtaAj;
                empresa.OpcionesRepImpresa.FormatoFacturaCtaAj = empresaVM.FormatoRepImpresaFacturaCtaAj;
                empresa.OpcionesRepImpresa.FormatoBoleta = empresaVM.FormatoRepImpresaBoleta;
                empresa.OpcionesRepImpresa.ImprimirDirectamente = empresaVM.ImprimirDirectamente;
                empresa.OpcionesRepImpresa.FormatoTicketCobranza = empresaVM.FormatoRepImpresaTicketCobranza;
                empresa.OpcionesRepImpresa.FormatoFacturaCobranza = empresaVM.FormatoRepImpresaFacturaCobranza;
                // The screen sends a "show" flag while the entity stores its negation, so
                // MostrarRepImpresa = true becomes NoMostrar = false.
                empresa.OpcionesRepImpresa.NoMostrar = !empresaVM.MostrarRepImpresa;
                empresa.OpcionesRepImpresa.LogoCentrado = empresaVM.LogoCentrado;

                // All six validator blocks follow one rule. A configuration is loaded and changed
                // only when the view model asks to modify it and the company already references
                // one by id; otherwise the variable stays null and Update receives null in that
                // slot. Habilitado is always copied, the thresholds only when altaValidador is
                // set, and IdEmpresa links the configuration to this company.
                ConfiguracionValidadorTotales cvt = null;
                if (empresaVM.ValidadorTotales.ModificarValidador && empresa.IdConfigValidadorTotales != null)
                {
                    // The "?? 0" never yields 0 here because the condition above already required
                    // a non-null id.
                    cvt = ConfiguracionValidadorTotales.Get(empresa.IdConfigValidadorTotales ?? 0);
                    cvt.Habilitado = empresaVM.ValidadorTotales.HabilitarValidador;
                    if (empresaVM.ValidadorTotales.altaValidador)
                    {
                        cvt.Rechazar = empresaVM.ValidadorTotales.Rechazar;
                        cvt.MaximaDesviacion = empresaVM.ValidadorTotales.MaximaDesviacion;
                        cvt.ImporteSignificativo = empresaVM.ValidadorTotales.ImporteSignificativo;
                        cvt.MaximaDesviacionEsImporte = empresaVM.ValidadorTotales.MaximaDesviacionEsImporte;
                    }
                    cvt.IdEmpresa = empresa.Id;
                }
                ConfiguracionValidadorCabVsDet cvcd = null;
                if (empresaVM.ValidadorCabVsDet.ModificarValidador && empresa.IdConfigValidadorCabVsDet != null)
                {
                    cvcd = ConfiguracionValidadorCabVsDet.Get(empresa.IdConfigValidadorCabVsDet ?? 0);
                    cvcd.Habilitado = empresaVM.ValidadorCabVsDet.HabilitarValidador;
                    if (empresaVM.ValidadorCabVsDet.altaValidador)
                    {
                        cvcd.Rechazar = empresaVM.ValidadorCabVsDet.Rechazar;
                        cvcd.MaximaDesviacion = empresaVM.ValidadorCabVsDet.MaximaDesviacion;
                        cvcd.ImporteSignificativo = empresaVM.ValidadorCabVsDet.ImporteSignificativo;
                        cvcd.MaximaDesviacionEsImporte = empresaVM.ValidadorCabVsDet.MaximaDesviacionEsImporte;
                    }
                    cvcd.IdEmpresa = empresa.Id;
                }
                ConfiguracionValidadorImpuestos cvi = null;
                if (empresaVM.ValidadorImpuestos.ModificarValidador && empresa.IdConfigValidadorImpuestos != null)
                {
                    cvi = ConfiguracionValidadorImpuestos.Get(empresa.IdConfigValidadorImpuestos ?? 0);
                    cvi.Habilitado = empresaVM.ValidadorImpuestos.HabilitarValidador;
                    if (empresaVM.ValidadorImpuestos.altaValidador)
                    {
                        cvi.Rechazar = empresaVM.ValidadorImpuestos.Rechazar;
                        cvi.MaximaDesviacion = empresaVM.ValidadorImpuestos.MaximaDesviacion;
                        cvi.ImporteSignificativo = empresaVM.ValidadorImpuestos.ImporteSignificativo;
                        cvi.MaximaDesviacionEsImporte = empresaVM.ValidadorImpuestos.MaximaDesviacionEsImporte;
                    }
                    cvi.IdEmpresa = empresa.Id;
                }
                // The validators for received CFE reuse the same configuration types but are
                // looked up through the CfeRecibido ids and passed to Update in their own argument
                // positions.
                ConfiguracionValidadorTotales cvtr = null;
                if (empresaVM.ValidadorTotalesRecibido.ModificarValidador && empresa.IdConfigValidadorTotalesCfeRecibido != null)
                {
                    cvtr = ConfiguracionValidadorTotales.Get(empresa.IdConfigValidadorTotalesCfeRecibido ?? 0);
                    cvtr.Habilitado = empresaVM.ValidadorTotalesRecibido.HabilitarValidador;
                    if (empresaVM.ValidadorTotalesRecibido.altaValidador)
                    {
                        cvtr.Rechazar = empresaVM.ValidadorTotalesRecibido.Rechazar;
                        cvtr.MaximaDesviacion = empresaVM.ValidadorTotalesRecibido.MaximaDesviacion;
                        cvtr.ImporteSignificativo = empresaVM.ValidadorTotalesRecibido.ImporteSignificativo;
                        cvtr.MaximaDesviacionEsImporte = empresaVM.ValidadorTotalesRecibido.MaximaDesviacionEsImporte;
                    }
                    cvtr.IdEmpresa = empresa.Id;
                }
                ConfiguracionValidadorCabVsDet cvcdr = null;
                if (empresaVM.ValidadorCabVsDetRecibido.ModificarValidador && empresa.IdConfigValidadorCabVsDetCfeRecibido != null)
                {
                    cvcdr = ConfiguracionValidadorCabVsDet.Get(empresa.IdConfigValidadorCabVsDetCfeRecibido ?? 0);
                    cvcdr.Habilitado = empresaVM.ValidadorCabVsDetRecibido.HabilitarValidador;
                    if (empresaVM.ValidadorCabVsDetRecibido.altaValidador)
                    {
                        cvcdr.Rechazar = empresaVM.ValidadorCabVsDetRecibido.Rechazar;
                        cvcdr.MaximaDesviacion = empresaVM.ValidadorCabVsDetRecibido.MaximaDesviacion;
                        cvcdr.ImporteSignificativo = empresaVM.ValidadorCabVsDetRecibido.ImporteSignificativo;
                        cvcdr.MaximaDesviacionEsImporte = empresaVM.ValidadorCabVsDetRecibido.MaximaDesviacionEsImporte;
                    }
                    cvcdr.IdEmpresa = empresa.Id;
                }
                ConfiguracionValidadorImpuestos cvir = null;
                if (empresaVM.ValidadorImpuestosRecibido.ModificarValidador && empresa.IdConfigValidadorImpuestosCfeRecibido != null)
                {
                    cvir = ConfiguracionValidadorImpuestos.Get(empresa.IdConfigValidadorImpuestosCfeRecibido ?? 0);
                    cvir.Habilitado = empresaVM.ValidadorImpuestosRecibido.HabilitarValidador;
                    if (empresaVM.ValidadorImpuestosRecibido.altaValidador)
                    {
                        cvir.Rechazar = empresaVM.ValidadorImpuestosRecibido.Rechazar;
                        cvir.MaximaDesviacion = empresaVM.ValidadorImpuestosRecibido.MaximaDesviacion;
                        cvir.ImporteSignificativo = empresaVM.ValidadorImpuestosRecibido.ImporteSignificativo;
                        cvir.MaximaDesviacionEsImporte = empresaVM.ValidadorImpuestosRecibido.MaximaDesviacionEsImporte;
                    }
                    cvir.IdEmpresa = empresa.Id;
                }
                // The stored company is read before any secret is processed, because every field
                // equal to HiddenPassword, or not managed by the selected protocol, is restored
                // from this copy.
                var empresaOld = Empresa.Get(empresa.Id);
                // Only the two listed sending technologies are handled; any other value leaves the
                // password and refresh-token fields exactly as the request sent them.
                switch (empresa.TecnologiaEnvioCorreo)
                {
                    case TecnologiaEnvioCorreo.Smtp:
                        empresa.SmtpRefreshTokenOauthMicrosoft = null;
                        // A value equal to HiddenPassword means the user left the field untouched,
                        // so the already encrypted stored password is kept; any other value is new
                        // plain text and is encrypted.
                        if (empresa.SmtpPassword != HiddenPassword) empresa.SmtpPassword = Password.Encrypt(empresa.SmtpPassword); else empresa.SmtpPassword = empresaOld.SmtpPassword;
                        break;
                    case TecnologiaEnvioCorreo.SmtpMicrosoftOauth2:
                        empresa.SmtpPassword = empresaOld.SmtpPassword;
                        // The refresh token is taken in this order: from the session (newly
                        // authorised, then encrypted); otherwise from the stored IMAP token when
                        // reading already used Microsoft OAuth; otherwise whatever the request
                        // carried stays.
                        if (HttpContext.Current.Session["SmtpRefreshTokenOauthMicrosoft"] != null) empresa.SmtpRefreshTokenOauthMicrosoft = Password.Encrypt((string)HttpContext.Current.Session["SmtpRefreshTokenOauthMicrosoft"]);
                        else if (empresaOld.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.ImapMicrosoftOauth2)
                        {
                            empresa.SmtpRefreshTokenOauthMicrosoft = empresaOld.ImapRefreshTokenOauthMicrosoft;
                        }
                        break;
                }
                // For each reading technology, the passwords of the protocols not selected are
                // restored from the stored record, and the refresh token is cleared unless the
                // OAuth variant is chosen.
                switch (empresa.TecnologiaLecturaCorreo)
                {
                    case TecnologiaLecturaCorreo.Pop3:
                        empresa.ImapRefreshTokenOauthMicrosoft = null;
                        if (empresa.Pop3Password != HiddenPassword) empresa.Pop3Password = Password.Encrypt(empresa.Pop3Password); else empresa.Pop3Password = empresaOld.Pop3Password;
                        empresa.ImapPassword = empresaOld.ImapPassword;
                        break;
                    case TecnologiaLecturaCorreo.Imap:
                        empresa.ImapRefreshTokenOauthMicrosoft = null;
                        empresa.Pop3Password = empresaOld.Pop3Password;
                        if (empresa.ImapPassword != HiddenPassword) empresa.ImapPassword = Password.Encrypt(empresa.ImapPassword); else empresa.ImapPassword = empresaOld.ImapPassword;
                        break;
                    case TecnologiaLecturaCorreo.ImapMicrosoftOauth2:
                        empresa.Pop3Password = empresaOld.Pop3Password;
                        empresa.ImapPassword = empresaOld.ImapPassword;
                        // This reads the same session key as the sending case, so a single
                        // authorisation fills both tokens when sending and reading both use
                        // Microsoft OAuth.
                        if (HttpContext.Current.Session["SmtpRefreshTokenOauthMicrosoft"] != null) empresa.ImapRefreshTokenOauthMicrosoft = Password.Encrypt((string)HttpContext.Current.Session["SmtpRefreshTokenOauthMicrosoft"]);
                        else if (empresaOld.TecnologiaEnvioCorreo == TecnologiaEnvioCorreo.SmtpMicrosoftOauth2)
                        {
                            empresa.ImapRefreshTokenOauthMicrosoft = empresaOld.SmtpRefreshTokenOauthMicrosoft;
                        }
                        break;
					// Ninguna and any unlisted value are handled identically: the token is cleared
					// and both passwords keep their stored values.
					case TecnologiaLecturaCorreo.Ninguna:
						empresa.ImapRefreshTokenOauthMicrosoft = null;
						empresa.Pop3Password = empresaOld.Pop3Password;
						empresa.ImapPassword = empresaOld.ImapPassword;
						break;
					default:
                        empresa.ImapRefreshTokenOauthMicrosoft = null;
                        empresa.Pop3Password = empresaOld.Pop3Password;
                        empresa.ImapPassword = empresaOld.ImapPassword;
                        break;
                }

                // With the integration on, session values replace the token and user id only when
                // present; otherwise the request's values remain.
                if (empresaVM.empresa.IntegracionConMercadoLibre)
                {
                    if (HttpContext.Current.Session["RefreshTokenOauthMercadoLibre"] != null) empresa.RefreshTokenOauthMercadoLibre = Password.Encrypt((string)HttpContext.Current.Session["RefreshTokenOauthMercadoLibre"]);
                    // The session value is unboxed as long, so it must have been stored as a long
                    // for this cast to succeed.
                    if (HttpContext.Current.Session["UserIdMercadoLibre"] != null) empresa.UserIdMercadoLibre = (long)HttpContext.Current.Session["UserIdMercadoLibre"];
                }
                else
                {
                    // Turning the integration off discards the stored token and user id.
                    empresa.RefreshTokenOauthMercadoLibre = null;
                    empresa.UserIdMercadoLibre = null;
                }
                
                // Al console manager le envia ClaveCertificado = "", con lo cual entraba por esta rama y se le encriptaba el "", cuando en realidad ahora era vacio y no debia encriptarse.
                if (empresa.ClaveCertificado == "") empresa.ClaveCertificado = null;
                // The certificate key follows a three-way rule. For example, "abc" is encrypted;
                // HiddenPassword restores the stored encrypted key; "" or null are stored as null.
                // The empty-string check above must run first, or "" would be encrypted.
                if (empresa.ClaveCertificado != null && empresa.ClaveCertificado != HiddenPassword) empresa.ClaveCertificado = Password.Encrypt(empresa.ClaveCertificado);
                else if (empresa.ClaveCertificado != null)                                          empresa.ClaveCertificado = empresaOld.ClaveCertificado;

                // The alternative key and the two WS keys below apply the same empty-to-null,
                // encrypt-or-restore rule.
                if (empresa.ClaveCertificadoAlternativo == "") empresa.ClaveCertificadoAlternativo = null;
                if (empresa.ClaveCertificadoAlternativo != null && empresa.ClaveCertificadoAlternativo != HiddenPassword) empresa.ClaveCertificadoAlternativo = Password.Encrypt(empresa.ClaveCertificadoAlternativo);
                else if (empresa.ClaveCertificadoAlternativo != null)                                                       empresa.ClaveCertificadoAlternativo = empresaOld.ClaveCertificadoAlternativo;


                if (empresa.ClaveCertificadoWs == "") empresa.ClaveCertificadoWs = null;
                if (empresa.ClaveCertificadoWs != null && empresa.ClaveCertificadoWs != HiddenPassword) empresa.ClaveCertificadoWs = Password.Encrypt(empresa.ClaveCertificadoWs);
                else if (empresa.ClaveCertificadoWs != null)                                            empresa.ClaveCertificadoWs = empresaOld.ClaveCertificadoWs;

                if (empresa.ClaveCertificadoAlternativoWs == "") empresa.ClaveCertificadoAlternativoWs = null;
                if (empresa.ClaveCertificadoAlternativoWs != null && empresa.ClaveCertificadoAlternativoWs != HiddenPassword) empresa.ClaveCertificadoAlternativoWs = Password.Encrypt(empresa.ClaveCertificadoAlternativoWs);
                else if (empresa.ClaveCertificadoAlternativoWs != null)                                                       empresa.ClaveCertificadoAlternativoWs = empresaOld.ClaveCertificadoAlternativoWs;


                // Missing certificate URIs are stored as empty strings rather than null.
                if (empresa.UriCertificado == null)             empresa.UriCertificado = "";
                if (empresa.UriCertificadoWs == null)           empresa.UriCertificadoWs = "";
                if (empresa.UriCertificadoAlternativoWs == null) empresa.UriCertificadoAlternativoWs = "";
                

                
                // Busco la empresa que existe para ver si cambio la propiedad Deshabilitada 
                var emp = Empresa.Get(empresa.Id);
                // A company marked for deletion can only be saved if the request keeps it
                // disabled. The exception is caught by the outer catch, so the caller sees the
                // generic 400 message, not this text.
                if (emp.MarcadaParaEliminar && (empresa.Deshabilitada == null || empresa.Deshabilitada == false))
                {
                    throw new Exception("No se puede modificar la empresa porque está marcada para eliminar");
                }
                // The disable date depends on the old and new flags. If both are true, the
                // existing date is kept. If both are false, or the company is being re-enabled,
                // the date is cleared. If it goes from enabled to disabled, today's date is set.
                // When either flag is null, the date sent by the client stays.
                if (empresa.Deshabilitada != null && emp.Deshabilitada != null)
                {
                    if (empresa.Deshabilitada == true && emp.Deshabilitada == true)
                    {
                        empresa.FechaDeshabilitacion = emp.FechaDeshabilitacion;
                    }
                    else if (empresa.Deshabilitada == false && emp.Deshabilitada == false)
                    {
                        empresa.FechaDeshabilitacion = null;
                    }
                    else if ((empresa.Deshabilitada == true) && (emp.Deshabilitada == !true))
                    {
                        // DateTime.Today has no time part, so only the day of disabling is
                        // recorded.
                        empresa.FechaDeshabilitacion = DateTime.Today;
                    }
                    else if ((empresa.Deshabilitada == false) && (emp.Deshabilitada == true))
                    {
                        empresa.FechaDeshabilitacion = null;
                    }
                }

                try
                {
                    if (!string.IsNullOrEmpty(empresa.ClaveInboxWs))
                    {
                        // The key and the initialization vector arrive as base64 text and are
                        // decoded to bytes before encryption. The vector is decoded only when the
                        // key is non-empty, so a key with a malformed or missing vector lands in
                        // the catch and returns 400.
                        empresa.ClaveInboxWs = Password.Encrypt(Convert.FromBase64String(empresa.ClaveInboxWs));
                        empresa.VectorInicializacionInboxWs = Password.Encrypt(Convert.FromBase64String(empresa.VectorInicializacionInboxWs));
                    }
                    else
                    {
                        // An empty key clears both values, whatever the vector field contained.
                        empresa.ClaveInboxWs = null;
                        empresa.VectorInicializacionInboxWs = null;
                    }
                }
                catch (Exception ex)
                {
                    // This return happens before Update, so a bad key leaves the stored company
                    // unchanged.
                    string mensaje = "La clave e inicializacion siempre deben venir en base64";
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
                }

                // The printing-service colour calls run before Update, so they take effect even if
                // a later step throws and the request returns 400.
                if (empresaVM.CambioColor)
                {
                    PrintingServiceClient ps = new PrintingServiceClient(empresa.Id);
                    ps.ActualizarColor(empresaVM.ColorHeader, empresa.Rut);
                }

                if (empresaVM.CambioColorLetra)
                {
                    PrintingServiceClient ps = new PrintingServiceClient(empresa.Id);
                    ps.ActualizarColorLetra(empresaVM.ColorLetra, empresa.Rut);
                }

                // A logo change takes precedence: when CambioLogo is set, EliminoLogo is not
                // checked.
                if (empresaVM.CambioLogo)
                {
                    string resultado = ImportLogo(empresa.Id);
                }
                else if (empresaVM.EliminoLogo)
                {
                    string resultado = EliminarLogo(empresa.Id);
                }

                // Admin users skip this, so their session keeps whatever decimal formatting it
                // already had.
                if (usuario.Tipo != TipoUsuario.Admin) // estoy guardando el formateo de decimales de la empresa que estoy gestionando
                {
                    HttpContext.Current.Session["FormateoDecimales"] = empresa.FormateoDecimales;
                }

                // Dar valor a la variable de Session "ComportamientoOrderBy"
                HttpContext.Current.Session["ComportamientoOrderBy"] = 0;
                // The session value encodes which payment-platform client options are active for
                // non-admin users. For example, both platform conditions true gives 1, then 3;
                // only the Sistarbanc ones true gives 2; neither gives 0.
                if (usuario.Tipo != TipoUsuario.Admin && empresa.OpcionesPlataformasPago != null && empresa.OpcionesPlataformasPago.EnviarAPfe && empresa.OpcionesPlataformasPago.EnviarPorClientePfe) 
                    HttpContext.Current.Session["ComportamientoOrderBy"] = 1;

                // This unbraced if wraps the whole if/else below, so the session value is read
                // only when the Sistarbanc conditions hold, and it is always an int set just
                // above.
                if (usuario.Tipo != TipoUsuario.Admin && empresa.OpcionesPlataformasPago != null && empresa.OpcionesPlataformasPago.EnviarASistarbanc && empresa.OpcionesPlataformasPago.EnviarPorClienteSistarbanc) 
                    if ((int)HttpContext.Current.Session["ComportamientoOrderBy"] == 1)
                    {
                        HttpContext.Current.Session["ComportamientoOrderBy"] = 3;
                    }
                    else
                    {
                        HttpContext.Current.Session["ComportamientoOrderBy"] = 2;
                    }

                // La pantalla al no usar estos campos manda el previo con lo cual habia que mantenerlos
                empresa.CfeRecibidoErpAuthReq = empresaOld.CfeRecibidoErpAuthReq;

                // A null or false DebeEnviarTodosLosCfeADgi forces ReceptorObligatorio to false.
                if (empresa.DebeEnviarTodosLosCfeADgi != true)
                    empresa.ReceptorObligatorio = false;

                // Se ejecuta si cambia el estado de la Empresa, de estar deshabilitada a pasar a estar habilitada
                try
                {
                    // Only a transition from disabled to enabled triggers the PDF replication
                    // signal; failures here are logged and the update continues.
                    if (empresaOld.Deshabilitada == true && empresa.Deshabilitada == false)
                    {
                        Logger.Instance.Log(LogType.Info, "Metodo EmpresaController.PutEmpresa, Se comienza a ejecutar la logica para el cambio de estado de Deshabilitada a habilitada.");

                        // Se obtiene el host
                        string ApplicationPath = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
                        // GetLeftPart(UriPartial.Authority) keeps scheme, host and port only, so
                        // the flag name below is unique per host the request came through.
                        Logger.Instance.Log(LogType.Debug, "Metodo EmpresaController.PutEmpresa, valor del ApplicationPath: " + ApplicationPath);

                        // Se escribe el valor true, con esto el MemoryMappedFileManager ejecutara la logica para replicar el PDF del array de PDF
                        MemoryMappedFileManager.writeBooleanValue(true, ApplicationPath + "ReplicarPDF");
                    }
                }
                catch (Exception ex)
                {
                    string mensaje = "Error al procesar el cambio de estado de la empresa a habilitada";
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                }


                // no sobreescribo si estoy actualizando desde la consola
                empresa.ActualizacionDeContactoTecnicoRealizada = empresaOld.ActualizacionDeContactoTecnicoRealizada;
                // Together with the line above, this ensures the console cannot reset these
                // completion flags.
                empresa.ActualizacionDeUrlRealizada = empresaOld.ActualizacionDeUrlRealizada;

                // The installation id is passed only when the session holds an Instalacion; the
                // validator configurations go in the order totals, taxes, header-vs-detail,
                // emitted then received.
                if (HttpContext.Current.Session["Instalacion"] != null) empresa.Update(null, null, null, null, cvt, cvi, cvcd, cvtr, cvir, cvcdr, ((InstalacionUcfe)(HttpContext.Current.Session["Instalacion"])).Id);
                else empresa.Update(null, null, null, null, cvt, cvi, cvcd, cvtr, cvir, cvcdr, null);

                // These session values are refreshed only after Update succeeded, so a failed save
                // leaves the session's previous flags intact.
                HttpContext.Current.Session["HabilitarSecretoProfesional"] = empresa.HabilitarSecretoProfesional;
                HttpContext.Current.Session["HabilitarCuentaTerceros"] = empresa.HabilitarCuentaTerceros;
                HttpContext.Current.Session["PermitirCodigosRepetidos"] = empresa.PermitirCodigosRepetidos;
                HttpContext.Current.Session["EsLiteralENuevo"] = empresa.EsLiteralENuevo;
            }
            catch (Exception ex)
            {
                string mensaje = "Al dar de alta o modificar una empresa";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
            }
            // Reached only when no exception escaped and the inbox-key block did not return early.
            return Request.CreateResponse(HttpStatusCode.OK, "ok");
        }
        
        /// <summary>
        /// Keeps the OAuth state under StateOauthReqMicrosoft, replacing any earlier value, for a
        /// later step in the same session to read. The result is the string "true" or "false", not
        /// a boolean.
        /// </summary>
        [HttpPost]
        [AuthorizeApi(feature = Features.ADM_EMPRESA)]
        [ValidateJsonAntiForgeryToken]
        public string SaveStateMicrosoftAuth([FromBody] string state)
        {
            try
            {
                HttpContext.Current.Session["StateOauthReqMicrosoft"] = state;
                return "true";
            }
            catch (Exception)
            {
                return "false";
            }
        }

        /// <summary>
        /// Same as the Microsoft variant but under its own session key, so the two authorisation
        /// flows never overwrite each other's state.
        /// </summary>
        [HttpPost]
        [AuthorizeApi(feature = Features.ADM_EMPRESA)]
        [ValidateJsonAntiForgeryToken]
        public string SaveStateMercadoLibreAuth([FromBody] string state)
        {
            try
            {
                HttpContext.Current.Session["StateOauthReqMercadoLibre"] = state;
                return "true";
            }
            catch (Exception)
            {
                return "false";
            }
        }
        
        /// <summary>
        /// Requires only an authenticated user, not the ADM_EMPRESA feature. Returns true only when
        /// a company with this rut exists and is set to UsadoActiveDirectory; an unknown rut gives
        /// false.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public bool AutenticacionConAds(string rut)
        {
            // Only Login is used from the session user, for logging; a missing Usuario throws
            // here, since there is no try block.
            var usuario = (Usuario)HttpContext.Current.Session["Usuario"];

            Logger.Instance.Log(LogType.Info, string.Format("Metodo EmpresaController.AutenticacionConAds, rut = {0}, Login = {1}", rut, usuario.Login));

            var empresa = Empresa.Get(rut);
            if (empresa != null)
                return (empresa.TipoAutenticacionUsuarios == TipoAutenticacionUsuarios.UsadoActiveDirectory);
            return false;
        }
        
        /// <summary>
        /// Answers whether at least one listed company does not use Active Directory. An unknown
        /// rut counts as not using it.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public bool AlgunaEmpresaNoAutenticaConAds(string vector)
        {
            // The parameter is JSON array text of ruts; the serializer turns it into a string
            // array.
            var empresas = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<string[]>(vector);
            // Returns on the first company that does not use Active Directory. An empty array
            // returns false. Each lookup writes its own log entry through AutenticacionConAds.
            foreach (var emp in empresas)
            {
                if (!AutenticacionConAds(emp))
                    return true;
            }
            return false;
        }
    }
}

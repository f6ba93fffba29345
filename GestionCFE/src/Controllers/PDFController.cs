/*
 * Produces printed documents for received CFEs, received CFNEs and emitted CFEs. Each action loads
 * the document, checks the company with Autorizador, turns the requested format into template
 * names and calls GenerarReporteImpresa, which adds optional parameters and asks
 * PrintingServiceClient for the bytes. SetearTituloHeaderZip gets the type, series, number and a
 * name for the download, and the bytes go back as a PDF file or Base64 text. Exceptions caught in
 * the actions become short text through GetErrorCode, so a failed request returns text rather than
 * an HTTP error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using RenlaNor.Client.Common;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class PDFController : Controller
    {
        public PDFController()
        {
        }

        /// <summary>
        /// The code joins the year, month, day, hour, minute and second with no zero padding, so
        /// 9:07:02 adds "972" after the date digits. The logged text joins up to three levels of
        /// exception messages. The exception passed to the logger is the inner one, not ex, and the
        /// caller only gets the code plus a fixed message.
        /// </summary>
        private string GetErrorCode(Exception ex)
        {
            DateTime now = DateTime.Now;
            String codigoError = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
            String descError = ex.Message;
            if (ex.InnerException != null)
            {
                descError += ex.InnerException.Message;
                if (ex.InnerException.InnerException != null)
                    descError += ex.InnerException.InnerException.Message;
            }
            Logger.Instance.Log(LogType.Error, descError, ex.InnerException);
            return codigoError + "-" + "Error inesperado. Comuníquese con soporte";
        }

        /// <summary>
        /// Overload resolution uses the argument's compile-time type, so this overload runs only
        /// for a variable typed FaultException&lt;ApplicationFault&gt;. Unlike the Exception
        /// overload, it returns the joined messages themselves and not the timestamp code.
        /// </summary>
        private string GetErrorCode(FaultException<ApplicationFault> ex)
        {
            DateTime now = DateTime.Now;
            String codigoError = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
            String descError = ex.Message;
            if (ex.InnerException != null)
            {
                descError += ex.InnerException.Message;
                if (ex.InnerException.InnerException != null)
                    descError += ex.InnerException.InnerException.Message;
            }
            Logger.Instance.Log(LogType.Error, descError, ex.InnerException);
            return descError;
        }

        /// <summary>
        /// A format starting with "html" turns on cfeExportacion, which makes GenerarReporteImpresa
        /// add the regenerated QR image. "xml" selects the QR template when codigo is true, "pdf"
        /// selects none, and any other value passes through unchanged.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(features = new Features[] { 
            Features.EmitirCfeYCfeContingencia,
            Features.FuncionalidadesGestionPos,
            Features.PermitirEmitirCfeDesdeApp,
            Features.ReimprimirComprobanteDadoDeBaja,
            Features.ConfigurarInchequeable})]
        public object GetPdfCFERecibido(Int32 id, String formato, Boolean adenda, Boolean codigo, String __RequestVerificationToken)
        {
            try
            {
                Usuario usr = (Usuario)HttpContext.Session[GlobalSession.USUARIO];
                Logger.Instance.Log(LogType.Info, String.Format("Parámetros _ id:{0}; Usuario:{1}", id, usr.Login));
                CfeRecibido cfeRecibido = CfeRecibido.Get(id);
                Autorizador.autorizarEmpresa(cfeRecibido.IdEmpresa);

                bool cfeExportacion = false;

                if (formato.StartsWith("html"))
                {
                    cfeExportacion = true;
                    // Substring(5) skips the five-character prefix, so "html_80" gives "80". An
                    // html value shorter than five characters throws and ends in GetErrorCode.
                    // Every html value other than the "80" one yields an empty format.
                    if (formato.Substring(5) == "80") formato = (codigo) ? "ncodigoqrgen.xml" : "";
                    else formato = "";
                    
                }
                
                else
                {
                    if (formato == "xml")
                    {
                        formato = (codigo) ? "ncodigoqrgen.xml" : "";
                        if (cfeRecibido.TipoCfe == CfeTypes.EFacturaExp || cfeRecibido.TipoCfe == CfeTypes.EFacturaExpContingencia ||
                            cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia ||
                            cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia)
                        {
                            RenlaNor.Client.Common.PrintingServiceClient renlaNorClient = new RenlaNor.Client.Common.PrintingServiceClient(cfeRecibido.IdEmpresa);
                            string xslDecripcionItems = renlaNorClient.RepresentacionesPersonalizadas(cfeRecibido.RucEmisor);
                            // The extra template is added when the issuer has no custom
                            // representation, or when the text returned for it does not contain
                            // that template name.
                            if (xslDecripcionItems == null || (xslDecripcionItems != null && !xslDecripcionItems.Contains("noIncluirDatosQrCodeEnDescripcion")))
                            {
                                // The template is joined to any earlier one with '|'. With codigo
                                // true the result is "ncodigoqrgen.xml|" followed by this path.
                                formato += ((formato != "") ? "|" : "") + @"noIncluirDatosQrCodeEnDescripcion\noIncluirDatosQrCodeEnDescripcion.pdf";
                            }
                        }
                    }
                    else if (formato == "pdf")
                    {
                        formato = "";
                        if (cfeRecibido.TipoCfe == CfeTypes.EFacturaExp || cfeRecibido.TipoCfe == CfeTypes.EFacturaExpContingencia ||
                            cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia ||
                            cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia
                            )
                        {
                            RenlaNor.Client.Common.PrintingServiceClient renlaNorClient = new RenlaNor.Client.Common.PrintingServiceClient(cfeRecibido.IdEmpresa);
                            string xslDecripcionItems = renlaNorClient.RepresentacionesPersonalizadas(cfeRecibido.RucEmisor);
                            if (xslDecripcionItems == null || (xslDecripcionItems != null && !xslDecripcionItems.Contains("noIncluirDatosQrCodeEnDescripcion")))
                            {
                                // formato was just set to empty, so in the pdf branch the result
                                // is this path alone.
                                formato += @"noIncluirDatosQrCodeEnDescripcion\noIncluirDatosQrCodeEnDescripcion.pdf";
                            }
                        }
                    }
                }

                // The adenda flag adds the "adenda" parameter inside GenerarReporteImpresa. The
                // format string and cfeExportacion are applied there as well.
                byte[] bytesArchivo = GenerarReporteImpresa(cfeRecibido.IdEmpresa, formato, cfeRecibido.ObtenerParametrosRepImpresa(), cfeExportacion, adenda);

                // A null Cobranza counts as false, so no suffix is added.
                String cobranza = cfeRecibido.Cobranza.GetValueOrDefault() ? "_cobranza" : "";

                // Convert.ToString returns an empty string when the session has no company id.
                SetearTituloHeaderZip(cfeRecibido.TipoCfe.ToString() + cobranza, cfeRecibido.Serie, cfeRecibido.Numero.ToString(), cfeRecibido.NombreFantasiaRucEmisor, Convert.ToString(HttpContext.Session[GlobalSession.EMPRESA_ID]));
                return File(bytesArchivo, "application/pdf");
            }
            catch (System.Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Returns the PDF as Base64 text instead of a file. Export types always get the template
        /// that leaves out QR data, with no lookup of a custom representation. A failure while
        /// loading or authorizing returns the fixed message with no code. A failure while
        /// generating or naming returns GetErrorCode's coded text.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Cfes)]
        public string GetPdfCFERecibidoById(Int32 id, String __RequestVerificationToken)
        {
            try
            {
                Usuario usr = (Usuario)HttpContext.Session[GlobalSession.USUARIO];
                Logger.Instance.Log(LogType.Info, String.Format("Parámetros _ id:{0}; Usuario:{1}", id, usr.Login));
                CfeRecibido cfeRecibido = CfeRecibido.Get(id);
                Autorizador.autorizarEmpresa(cfeRecibido.IdEmpresa);

                String formato = "";
                if (cfeRecibido.TipoCfe == CfeTypes.EFacturaExp || cfeRecibido.TipoCfe == CfeTypes.EFacturaExpContingencia ||
                    cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia ||
                    cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExp || cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia)
                {
                    formato = @"noIncluirDatosQrCodeEnDescripcion\noIncluirDatosQrCodeEnDescripcion.pdf";
                }

                Boolean cobranza = cfeRecibido.Cobranza ?? false;

                try
                {
                    byte[] bytesArchivo = GenerarReporteImpresa(cfeRecibido.IdEmpresa, formato, cfeRecibido.ObtenerParametrosRepImpresa(), false, false);
                    var nombreEmpresa = cfeRecibido.NombreFantasiaRucEmisor != null ?  cfeRecibido.NombreFantasiaRucEmisor : "";
                    var cob = cobranza ? "_cobranza" : "";
                    SetearTituloHeaderZip(cfeRecibido.TipoCfe.ToString() + cob, cfeRecibido.Serie, cfeRecibido.Numero.ToString(), nombreEmpresa, "");
                    return Convert.ToBase64String(bytesArchivo);
                }
                catch (System.Exception ex2)
                {
                    Logger.Instance.Log(LogType.Error, ex2.Message, ex2);
                    return GetErrorCode(ex2);
                }
            }
            catch (System.Exception ex)
            {
                string errorOutput = "Error al formatear respuesta:";
                Logger.Instance.Log(LogType.Error, errorOutput, ex);
                return "Error inesperado. Comuníquese con soporte";
            }
        }

        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(features = new Features[] {
            Features.CfnesRecibidos,
            Features.ReimprimirComprobanteDadoDeBaja })]
        public object GetPdfCFNERecibido(Int32 id, String formato, String __RequestVerificationToken)
        {
            try
            {
                Usuario usr = (Usuario)HttpContext.Session[GlobalSession.USUARIO];
                Logger.Instance.Log(LogType.Info, String.Format("Parámetros _ id:{0}; Usuario:{1}", id, usr.Login));
                CfneRecibido cfneRecibido = CfneRecibido.Get(id);
                Autorizador.autorizarEmpresa(cfneRecibido.IdEmpresa);

                ParametrosBaseGenRepImpresa parametrosGenRepImp = new ParametrosBaseGenRepImpresa();
                parametrosGenRepImp.Xml = cfneRecibido.Xml;

                System.Xml.XmlDocument xmlDocumento = new System.Xml.XmlDocument();
                xmlDocumento.LoadXml(parametrosGenRepImp.Xml);

                // The root's first child must be an element whose name can be found. Otherwise
                // nodoPadre[0] is null and the exception returns error text through the catch.
                String padre = xmlDocumento.DocumentElement.FirstChild.Name;
                XmlNodeList nodoPadre = xmlDocumento.GetElementsByTagName(padre);
                //Se agrega un tag con la fecha actual, para que sea procesado como raiz del xml interno
                XmlElement child = xmlDocumento.CreateElement("FechaActual");
                // "hh" is the 12-hour clock with no AM/PM, so 14:05 prints as "02:05". The '/'
                // separator follows the current culture.
                child.InnerText = DateTime.Now.ToString("dd/MM/yyyy hh:mm");
                nodoPadre[0].AppendChild(child);

                // The three empty elements are appended, in this order, to the first Encabezado in
                // document order. The XML must contain one.
                nodoPadre = xmlDocumento.GetElementsByTagName("Encabezado");
                child = xmlDocumento.CreateElement("HoraEmisionCFE");
                child.InnerText = "";
                nodoPadre[0].AppendChild(child);

                child = xmlDocumento.CreateElement("LeyendaNotaCreditoSiprFijo");
                child.InnerText = "";
                nodoPadre[0].AppendChild(child);

                child = xmlDocumento.CreateElement("LeyendaQrCode");
                child.InnerText = "";
                XmlNode ncDesc = nodoPadre[0].AppendChild(child);

                // The edited XML is stored back before the next call, so that call sees the added
                // nodes.
                parametrosGenRepImp.Xml = xmlDocumento.OuterXml;
                prepararParametrosImpresionForTest(parametrosGenRepImp);

                parametrosGenRepImp.Adenda = cfneRecibido.Adenda;

                // formato is passed exactly as received, with no html/xml/pdf mapping as in the
                // other actions.
                byte[] bytesArchivo = GenerarReporteImpresa(cfneRecibido.IdEmpresa, formato, parametrosGenRepImp, false, false);

                // ?? binds tighter than ?:, so a null Cobranza is treated as false before the
                // suffix is chosen.
                var cobranza = cfneRecibido.Cobranza ?? false ? "_cobranza" : "";
                // Each Replace works on substrings, so any type name that contains those words is
                // shortened too.
                var nombreCfe = cfneRecibido.TipoCfe.ToString().Replace("eTicketNotaCredito", "eTicketNCred").Replace("eFacturaNotaCredito", "eFacturaNCred");
                SetearTituloHeaderZip(nombreCfe + cobranza, cfneRecibido.Serie, cfneRecibido.Numero.ToString(), cfneRecibido.RazonSocial, Convert.ToString(HttpContext.Session[GlobalSession.EMPRESA_ID]));
                return File(bytesArchivo, "application/pdf");
            }
            catch (System.Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// A new client is created for each call. UrlPublicacionCfeDgi is always overwritten with
        /// the global value, even when the caller already set it. Parametros is created only when a
        /// parameter is added. NameValueCollection.Add appends, so a key already supplied by the
        /// caller keeps both values. An empty format adds no format parameter.
        /// </summary>
        private byte[] GenerarReporteImpresa(int empresa, String formato, ParametrosBaseGenRepImpresa parametrosGenRepImp, bool agregarRegeneradoEnPdf, bool agregarAdenda)
        {
            PrintingServiceClient printingServiceClient = new PrintingServiceClient(empresa);
            parametrosGenRepImp.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
            if (formato != "")
            {
                if (parametrosGenRepImp.Parametros == null) parametrosGenRepImp.Parametros = new NameValueCollection();
                parametrosGenRepImp.Parametros.Add("formatoRepresentacionImpresaXML", formato);
            }
            if (agregarRegeneradoEnPdf)
            {
                if (parametrosGenRepImp.Parametros == null) parametrosGenRepImp.Parametros = new NameValueCollection();
                parametrosGenRepImp.Parametros.Add("rutArchivoQrRegenerado", @"QrCodes\RE44.png");
            }
            if (agregarAdenda)
            {
                if (parametrosGenRepImp.Parametros == null) parametrosGenRepImp.Parametros = new NameValueCollection();
                parametrosGenRepImp.Parametros.Add("adenda", "test");
            }
            return printingServiceClient.Generar(parametrosGenRepImp);
        }

        /// <summary>
        /// Finds the emitted CFE named by the response stored in the session and returns the roll
        /// text from GenerarRollo. When no matching CFE exists the result is null. Any exception,
        /// including a non-numeric type or number, returns an empty string. Callers can therefore
        /// tell "not found" apart from "failed".
        /// </summary>
        public string GetComprobanteImpresionTermica(string parametros)
        {
            try
            {
                Usuario usr = (Usuario)HttpContext.Session[GlobalSession.USUARIO];
                Logger.Instance.Log(LogType.Info, "Solicitud de comprobante empresa: " + usr.NombreFantasiaEmpresa + ", de usuario: " + usr.Login);

                RespuestaDeUcfe xmlRespuesta = (RespuestaDeUcfe)HttpContext.Session[GlobalSession.RESPUESTA_CFE_EMITIDO];
                var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(usr.RutEmpresa);
                var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)Int32.Parse(xmlRespuesta.TipoCfe), xmlRespuesta.Serie, Int32.Parse(xmlRespuesta.NumeroCfe), true, true, false);
                if (cfeEmitido == null) return null;

                PrintingServiceClient printingServiceClient = new PrintingServiceClient(cfeEmitido.IdEmpresa);

                // The parameters are built with the company already loaded above.
                // GenerarReporteImpresa is not used here, so no format, QR or adenda parameters
                // are added.
                ParametrosBaseGenRepImpresa parametrosGenRepImp = cfeEmitido.ObtenerParametrosRepImpresa(empresa, null);
                parametrosGenRepImp.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
                if (parametros != null && parametros != "")
                {
                    // A new collection replaces any Parametros returned by
                    // ObtenerParametrosRepImpresa. Every ';'-separated entry needs '=', or
                    // claveValor[1] throws and the method returns an empty string.
                    parametrosGenRepImp.Parametros = new NameValueCollection();
                    String[] param = parametros.Split(';');
                    foreach (String p in param)
                    {
                        String[] claveValor = p.Split('=');
                        parametrosGenRepImp.Parametros.Add(claveValor[0], claveValor[1]);
                    }
                }

                return printingServiceClient.GenerarRollo(parametrosGenRepImp);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The session user and the format are handled before the try. A null format or a missing
        /// user therefore throws out of the action instead of becoming error text.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(features = new Features[] {
            Features.Cfes,
            Features.CfesEnPapel,
            Features.Reportes,
            Features.AccesoComoRs, 
            Features.ReimprimirASucursales,
            Features.DescargarArchivosYCamposNoVisiblesPorAccesoComoRS, 
            Features.VerDatosCfeParaAdministrador,
            Features.VerTodosComprobantes  })]
        public object GetPdfCFEEmitido(Int32 id, String formato, Boolean codigo, Boolean adenda, Boolean ingles, String __RequestVerificationToken)
        {
            Usuario usr = (Usuario)HttpContext.Session[GlobalSession.USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("Parámetros _ id:{0}; formato:{1}; codigo:{2}; adenda:{3}; Usuario:{4}", id, formato, codigo, adenda, usr.Login));

            Boolean cfeExportacion = false;

            if (formato.StartsWith("html"))
            {
                cfeExportacion = true;
                // For other html values, Substring(6) drops a six-character prefix, so
                // "html_a.xml" becomes "a.xml". Every occurrence of the fixed marker text is then
                // removed. An html value of five characters that is not followed by "80" throws
                // here.
                if (formato.Substring(5) == "80") formato = (codigo) ? "ncodigoqrgen.xml" : "";
                else formato = formato.Substring(6).Replace("26.1222.0.403.1.0.5.6", "");
            }
            else
            {
                if (formato == "xml")
                {
                    // English together with the QR code selects both templates, joined with '|'.
                    // English alone selects only the English template.
                    if (ingles && codigo)
                    {
                        formato = "ncodigoQrGen.xml|ncodigoQrEnIngles.xml";
                    }
                    else if (codigo)
                    {
                        formato = "ncodigoqrgen.xml";
                    }
                    else
                    {
                        formato = (ingles) ? "nCodigoQrEnIngles.xml" : "";
                    }
                }
                else if (formato == "pdf")
                    formato = "";
                else
                    formato = formato.Replace("26.1222.0.403.1.0.5.6", "");
            }
            try
            {
                // Authorization is checked against the CFE's own company before any printing.
                CfeEmitido cfeEmitido = CfeEmitido.Get(id);
                Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);

                byte[] bytesArchivo = GenerarReporteImpresa(cfeEmitido.IdEmpresa, formato, cfeEmitido.ObtenerParametrosRepImpresa(), cfeExportacion, adenda);

                var nombreReceptor = cfeEmitido.Receptor != null ? cfeEmitido.Receptor.RznSocRecep : "";
                String cobranza = cfeEmitido.Cobranza.GetValueOrDefault() ? "_cobranza" : "";

                // The receiver's business name, or an empty string, goes in the last argument, and
                // the fourth argument stays empty.
                SetearTituloHeaderZip(cfeEmitido.TipoCfe.ToString() + cobranza, cfeEmitido.Serie, cfeEmitido.Numero.ToString(), "", nombreReceptor);
                return File(bytesArchivo, "application/pdf");
            }
            catch (System.Exception ex)
            {
                return GetErrorCode(ex);
            }
        }
    }
}

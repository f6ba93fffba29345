/*
 * Serves PDF downloads for a signed CFE held in the session and for three monthly reports: tax
 * amounts by voucher date, debtor balances and supplier debt balances. The CFE action reads the
 * user, the UCFE response and optional print options from the session. It deserializes the signed
 * XML to get the series, number, type and receiver name for the document's kind, then builds
 * ParametrosBaseGenRepImpresa. It either prepares a client copy (QR data plus injected XML
 * elements) or fills in DGI publication data, and renders the result with GenerarReporteImpresa.
 * Each report action works out month bounds from the given date, decompresses the exported PDF and
 * names it through SetearTituloHeaderZip; failures inside each try block become GetErrorCode
 * results.
 */
namespace GestionCFE.Controllers
{
    #region Using Directives

    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.SessionState;
    using System.Xml;
    using System.Xml.Serialization;

    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Exportation;
    using BelreVex.Cfe.Common.Xml.Types;

    using GestionCFE.Utils;
    using static MvcApplication;

    using DevExpress.Utils;
    using DevExpress.Web.Mvc;
    using Ionic.Zip;


    using RenlaNor.Client;
    using Cylarix.GestionUcfe.Logging;


    #endregion

    public partial class PDFController
    {
        /// <summary>
        /// Renders the printed representation of the CFE stored in the session. The identifier
        /// parameter is not read; esCFNE chooses between the client-copy layout and the standard
        /// layout with DGI data. Session state is only read here, which matches the ReadOnly
        /// behaviour requested.
        /// </summary>
        [ValidateAntiForgeryTokenPDFAttribute]
        [ActionSessionState(SessionStateBehavior.ReadOnly)]
        [AuthorizeUser(features = new[] { Features.ConsultarCfeEmitidoHistorico, Features.ConsultarCfeEmitidoPorSerieNumero, Features.ConsultarCfeEmitidoPorFormaPago, Features.ConsultarTicketesClientesFinales, Features.ConsultarEFacturasClientesFinales })]
        public object GetPdfCFEEmitidoSession(string identifier = "", bool esCFNE = false, string __RequestVerificationToken = "")
        {
            // Everything, including reading the session, sits inside the try, so a missing session
            // entry ends up as a GetErrorCode result instead of an unhandled exception.
            try
            {
                // Start time used only for the duration written to the closing log entry.
                DateTime horaInicio = DateTime.Now;

                // If the session has no user, the log call below throws NullReferenceException,
                // which is caught and returned through GetErrorCode.
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[PlaceHolder.usuario];


                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, string.Format("Iniciando generacion de PDF Empresa: [{0}] Usuario :[{1}]", usuario.NombreFantasiaEmpresa, usuario.Login));


                // The UCFE response supplies the signed XML, adenda, commerce code and security
                // code; RepresentacionImpresa is an optional "key=value;key=value" string of print
                // options.
                BelreVex.Cfe.Common.Inbox.RespuestaDeUcfe r = (BelreVex.Cfe.Common.Inbox.RespuestaDeUcfe)System.Web.HttpContext.Current.Session[PlaceHolder.RespuestaDeUcfe];
                String representacionImpresa = (String)System.Web.HttpContext.Current.Session["RepresentacionImpresa"];

                // An empty adenda is passed on as null, so the renderer sees no adenda at all.
                var parametros = new ParametrosBaseGenRepImpresa { Xml = r.XmlCfeFirmado, Adenda = string.IsNullOrEmpty(r.Adenda) ? null : r.Adenda, CodigoComercio = r.CodComercio };

                // The XML is deserialized only to read header fields; the PDF itself is rendered
                // from the XML string in parametros.
                XmlSerializer serializer = new XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.CFE));
                BelreVex.Cfe.Common.Xml.Types.CFE cfeXmlActual;
                using (TextReader textReader = new StringReader(r.XmlCfeFirmado))
                {
                    cfeXmlActual = (BelreVex.Cfe.Common.Xml.Types.CFE)serializer.Deserialize(textReader);
                }

                // These stay empty when Item matches none of the six types below. On the standard
                // path, an empty documentoT then fails in Substring and the request returns the
                // error result.
                string documentoS = "";
                string documentoN = "";
                string documentoT = "";
                string documentoClave = "";
                String documentoNombrePdf = "";
                int lastNroDocumento = 0;
                String indCobPropia = "";
                // GetType().Equals is an exact type match, so a subclass of these types would fall
                // through. Only e-Factura and e-Ticket set indCobPropia, to "e" when
                // IndCobPropiaSpecified is true; it is later appended to the file name.
                if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeEFact)))
                {
                    documentoS = ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    // documentoClave is the tag name looked up later with GetElementsByTagName;
                    // boletas use the prefixed "fe:Adenda", which matches on the qualified name.
                    documentoClave = "Adenda";
                    indCobPropia = ((CFEDefTypeEFact)cfeXmlActual.Item).Encabezado.IdDoc.IndCobPropiaSpecified ? "e" : "";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeETck)))
                {
                    documentoS = ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "Adenda";
                    indCobPropia = ((CFEDefTypeETck)cfeXmlActual.Item).Encabezado.IdDoc.IndCobPropiaSpecified ? "e" : "";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeEBoleta)))
                {
                    documentoS = ((CFEDefTypeEBoleta)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeEBoleta)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeEBoleta)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeEBoleta)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeEBoleta)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "fe:Adenda";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeERem)))
                {
                    documentoS = ((CFEDefTypeERem)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeERem)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeERem)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeERem)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeERem)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "Adenda";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeEResg)))
                {
                    documentoS = ((CFEDefTypeEResg)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeEResg)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeEResg)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeEResg)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeEResg)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "Adenda";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeEFact_Exp)))
                {
                    documentoS = ((CFEDefTypeEFact_Exp)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeEFact_Exp)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeEFact_Exp)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeEFact_Exp)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeEFact_Exp)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "Adenda";
                }
                else if (cfeXmlActual.Item.GetType().Equals(typeof(CFEDefTypeERem_Exp)))
                {
                    documentoS = ((CFEDefTypeERem_Exp)cfeXmlActual.Item).Encabezado.IdDoc.Serie;
                    documentoN = ((CFEDefTypeERem_Exp)cfeXmlActual.Item).Encabezado.IdDoc.Nro;
                    documentoT = ((CFEDefTypeERem_Exp)cfeXmlActual.Item).Encabezado.IdDoc.TipoCFE.ToString();
                    documentoNombrePdf = ((CFEDefTypeERem_Exp)cfeXmlActual.Item).Encabezado.Receptor != null ? ((CFEDefTypeERem_Exp)cfeXmlActual.Item).Encabezado.Receptor.RznSocRecep : "";
                    documentoClave = "Adenda";
                }

                // Parses the print options as ';'-separated pairs. "A=1;B=2" adds A→1 and B→2. An
                // entry without '=', including the empty one left by a trailing ';', throws
                // IndexOutOfRangeException. A repeated key makes NameValueCollection join its
                // values with commas.
                if (representacionImpresa != null && representacionImpresa != "")
                {
                    parametros.Parametros = new NameValueCollection();

                    string[] entradas = representacionImpresa.Split(';');
                    foreach (var entrada in entradas)
                    {
                        string[] claveValor = entrada.Split('=');
                        parametros.Parametros.Add(claveValor[0], claveValor[1]);
                    }
                }
                else
                {
                    // Para clientes finales
                    if (esCFNE)
                    {
                        // The client-copy flag is added only when no print options were stored;
                        // when options exist they replace it, even for esCFNE.
                        parametros.Parametros = new NameValueCollection();

                        parametros.Parametros.Add("ReadOnlyPDFCopiaDelCliente", "SI");
                    }
                }
                // The company is looked up by the user's RUT; with no print options configured,
                // LogoCentrado defaults to false.
                Empresa empresa = Empresa.Get(usuario.RutEmpresa);
                parametros.LogoCentrado = empresa.OpcionesRepImpresa != null ? empresa.OpcionesRepImpresa.LogoCentrado : false;

                // Client-copy path: adds QR data and marks the XML as a copy instead of supplying
                // DGI publication data.
                if (esCFNE)
                {
                    // QR data is added first; the XML edits below start from parametros.Xml as it
                    // stands after this call.
                    AgregaDatosQR(parametros);

                    // The XML is loaded into a DOM so the extra elements can be appended and then
                    // serialized back into parametros.Xml.
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(parametros.Xml);
                    var elementos = doc.GetElementsByTagName(documentoClave);

                    // The two-argument CreateElement takes a qualified name and a namespace URI,
                    // so this creates a DtCFE element in the namespace given by the second string.
                    // It holds the current local time in ISO-like form.
                    var element = doc.CreateElement("DtCFE", "FechaHoraRepresentacionImpresa");
                    element.InnerText = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                    // elementos[0] is null when the document has no element with the
                    // documentoClave tag, and AppendChild on it throws; the catch turns that into
                    // the error result.
                    elementos[0].AppendChild(element);

                    // The same rule applies here: the XML must contain at least one medioAgregado
                    // element, or the append fails.
                    elementos = doc.GetElementsByTagName("medioAgregado");
                    element = doc.CreateElement("observacionesAgregado", "observacionAgregado");
                    element.InnerText = "Este documento es una copia del original, donde son visibles los Datos Adicionales agregados por la empresa a su criterio. El comprobador QR permite visualizar datos de identificación del documento original.";
                    elementos[0].AppendChild(element);

                    // The modified XML replaces the original one that GenerarReporteImpresa
                    // receives.
                    parametros.Xml = doc.OuterXml;

                    //Convierte 'eTck' en 'eTcknf' de acuerdo a los requerimientos de representacion de Ucfe segun el formato indicado en CodigosDeLlamada.txt
                    documentoT = ComprobanteOriginalADescargar(documentoT);
                }


                else
                {
                    // Standard path: adds the security code and the DGI publication URL, which the
                    // client copy does not include.
                    parametros.CodigoSeguridad = r.CodigoSeguridad;
                    parametros.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
                    // Takes the last three characters of the type text as an integer, so a type
                    // ending in "111" gives 111. Non-digit endings throw FormatException, and text
                    // shorter than three characters throws ArgumentOutOfRangeException.
                    lastNroDocumento = int.Parse(documentoT.Substring(documentoT.Length - 3));
                    // The number is read before the type text is changed for display, because the
                    // transformed text may no longer end in digits.
                    documentoT = TransformarTipoDocParaMostrarEnPDF(documentoT);


                    // The number is passed along, but the resolution returned comes from the
                    // company record.
                    parametros.ResolucionDgi = ObtenerResolucionDgi(empresa, lastNroDocumento);

                    parametros.SitioPublicacion = empresa.SitioPublicacion;

                    parametros.FormateoDecimales = empresa.FormateoDecimales;

                }

                // Renders the PDF bytes for the company using the assembled parameters.
                byte[] export = GenerarReporteImpresa(empresa.Id, "", parametros, false, false);

                // For example, a type text T with indCobPropia "e" gives the name "Te"; for other
                // kinds the suffix is empty.
                var documentoNombre = documentoT + indCobPropia;
                // Series, number and receiver business name go into the download title together
                // with the type.
                SetearTituloHeaderZip(documentoNombre, documentoS, documentoN, "", documentoNombrePdf);

                DateTime horaFin = DateTime.Now;

                // The duration is measured between the two DateTime.Now readings, so it covers
                // deserialization, XML edits and rendering.
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, string.Format("Generacion de PDF finalizados Empresa: [{0}] Usuario :[{1}], Duracion total del proceso (segs): [{2}]", usuario.NombreFantasiaEmpresa, usuario.Login, horaFin.Subtract(horaInicio).TotalSeconds));

                // The Content-Disposition value is the request URL with the action segment
                // removed, plus "/" and the current time as text.
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", System.Web.HttpContext.Current.Request.Url.OriginalString.Replace("/GetPdfCFEEmitidoSession", "") + "/" + DateTime.Now.ToString().Trim());

                // ContentType comes from the controller and is shared with the report actions.
                return File(export, ContentType);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Returns the company's DGI resolution, or null when no company is given.
        /// </summary>
        private string ObtenerResolucionDgi(Empresa empresa, int nroResolucion)
        {
            return empresa != null ? empresa.ResolucionDgi : null;
        }

        /// <summary>
        /// Builds the tax-amount report for the calendar month that contains fecha.
        /// </summary>
        [ValidateAntiForgeryTokenPDFAttribute]
        [AuthorizeUser(feature = Features.ConsultarComprobantesPorFechaComprobante)]
        public object GetReporteImpuestosComprobantesPDF(DateTime fecha, string __RequestVerificationToken)
        {
            // The user is read and logged before the try, so a missing session user raises an
            // exception that this action does not catch.
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[PlaceHolder.usuario];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, string.Format("Generacion de reporte en PDF GetReporteImpuestos Usuario :[{0}]", usuario.Login));
            try
            {
                // Uses the first four characters of the session "empresa" value as a file prefix:
                // "Acme SA" becomes "Acme", and shorter names are kept whole.
                var nombreEmpresa = ((String)System.Web.HttpContext.Current.Session["empresa"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["empresa"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["empresa"];
                // For a date in February of a leap year, the filter covers day 1 through day 29;
                // DaysInMonth handles month length and leap years.
                var fechaInicio = new DateTime(fecha.Year, fecha.Month, 1);
                var fechaFin = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                ComprobanteFiltroImpuestosFechaComprobante filtro = new ComprobanteFiltroImpuestosFechaComprobante
                {
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session[PlaceHolder.idEmpresa],
                    FechaComprobanteDesde = fechaInicio,
                    FechaComprobanteHasta = fechaFin,
                    TipoDoc = 2
                };

                // The export is cast to the compressed-PDF result, and Descomprimir yields the
                // bytes to send; a different result type makes the cast throw inside the try.
                var resultado = (ResultadoExportacionComprimidaPdf)ComprobanteImpuestosFechaComprobante.Exportar(filtro, FormatoGeneracionReporte.Pdf);
                var fileBytes = resultado.Descomprimir();

                // InvariantCulture formats the end date with time as "MM/dd/yyyy HH:mm:ss", unlike
                // the "yyyy-MM-dd" used by the two balance reports.
                SetearTituloHeaderZip(nombreEmpresa + "_" + "CantidadYMontos", "", "", "", fechaFin.ToString(CultureInfo.InvariantCulture));

                return File(fileBytes, this.ContentType);

            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Exports debtor balances as of the last day of fecha's month; as in the tax report, the
        /// user is read outside the try.
        /// </summary>
        [ValidateAntiForgeryTokenPDFAttribute]
        [AuthorizeUser(feature = Features.ConsultarComprobantesPorFechaComprobante)]
        public object GetReporteDeudores(DateTime fecha, string __RequestVerificationToken)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[PlaceHolder.usuario];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, string.Format("Generacion de reporte en PDF GetReporteDeudores, Fecha: [{0}], Usuario :[{1}]", fecha, usuario.Login));

            try
            {
                var nombreEmpresa = ((String)System.Web.HttpContext.Current.Session["empresa"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["empresa"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["empresa"];
                var fechaFin = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                // Only the cutoff date is passed, with no start date, so the export is bounded by
                // the end of the month alone.
                var resultado = (ResultadoExportacionComprimidaPdf)Deudor.ExportarBalances((int)System.Web.HttpContext.Current.Session[PlaceHolder.idEmpresa], FormatoGeneracionReporte.Pdf, fechaFin);
                var fileBytes = resultado.Descomprimir();

                // The title is the four-character company prefix plus "_Balance", with the cutoff
                // in "yyyy-MM-dd".
                SetearTituloHeaderZip(nombreEmpresa + "_" + "Balance", "", "", "", fechaFin.ToString("yyyy-MM-dd"));

                return File(fileBytes, this.ContentType);

            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Exports supplier debt balances as of the last day of fecha's month, following the same
        /// steps as GetReporteDeudores.
        /// </summary>
        [ValidateAntiForgeryTokenPDFAttribute]
        [AuthorizeUser(feature = Features.ConsultarComprobantesPorFechaComprobante)]
        public object GetReporteProveedorDeuda(DateTime fecha, string __RequestVerificationToken)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[PlaceHolder.usuario];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, string.Format("Generacion de reporte en PDF GetReporteProveedorDeudoresCuentasPorPagar, Fecha: [{0}], Usuario :[{1}]", fecha, usuario.Login));

            try
            {
                var nombreEmpresa = ((String)System.Web.HttpContext.Current.Session["empresa"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["empresa"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["empresa"];
                var fechaFin = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                // This uses ProveedorDeuda instead of Deudor; the bytes come back compressed and
                // are decompressed on the next line before being sent.
                var resultado = (ResultadoExportacionComprimidaPdf)ProveedorDeuda.ExportarBalances((int)System.Web.HttpContext.Current.Session[PlaceHolder.idEmpresa], FormatoGeneracionReporte.Pdf, fechaFin);
                var fileBytes = resultado.Descomprimir();

                // The title suffix "_BalanceCuentasPorPagar" sets this download apart from the
                // debtor balance file.
                SetearTituloHeaderZip(nombreEmpresa + "_" + "BalanceCuentasPorPagar", "", "", "", fechaFin.ToString("yyyy-MM-dd"));

                return File(fileBytes, this.ContentType);

            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }
    }
}

/*
 * Builds report files from session-scoped company data and returns them as downloads. Each report
 * action reads the user and company id from session, logs the call, builds a filter, runs an
 * exporter, decompresses its result and returns it through File. Any exception inside the try
 * becomes GetErrorCode's result. The preview action reads a receipt and an optional
 * "key=value;..." string from session and turns the receipt into CFE XML. It adds signature-date,
 * CAE and adenda nodes to that XML, fills print parameters from company settings and asks a
 * printing service client for the PDF bytes.
 */
using DevExpress.Web.Mvc;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Models;
using GestionCFE.Utils;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using Cylarix.GestionLib.Business;
using Cylarix.GestionUcfe.Logging;
using Usuario = BelreVex.Cfe.Common.Entities.Usuario;

namespace GestionCFE.Controllers
{
    public partial class PDFController : Controller
    {
        /// <summary>
        /// Obtiene el archivo resumen del consolidado de ventas del dia
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteCierreParcial(DateTime fecha, int sucursal, int terminal, string __RequestVerificationToken)
        {
            // This runs before the try block, so an exception from a missing session user
            // propagates instead of going through GetErrorCode.
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"PDFController.GetReporteCierreParcial, fecha:{fecha}, username: {usuario.Login} ");            
            try
            {
                // The file name prefix is the first four characters of RucEmpresa plus a space:
                // "12345678" gives "1234 " and "AB" gives "AB ". A null RucEmpresa throws at
                // Length and is caught below.
                string nombre = (((HttpContext.Session["RucEmpresa"] as string).Length > 4) ? (HttpContext.Session["RucEmpresa"] as string).Substring(0, 4) : (string)HttpContext.Session["RucEmpresa"]) + " ";
                // Drops the time of day, so 14:30 on the 15th becomes midnight of the 15th for
                // both the filter and the file name.
                DateTime fechaSinHora = new DateTime(fecha.Year, fecha.Month, fecha.Day);
                ReporteCierreDeOperacionesFiltro filtro = new ReporteCierreDeOperacionesFiltro()
                {
                    Fecha = fechaSinHora,
                    IdCaja = terminal,
                    IdSucursal = sucursal,
                    IdEmpresa = (int)HttpContext.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa]
                };
                // The cast assumes the Pdf format yields a compressed PDF result; any other result
                // type throws InvalidCastException, which is caught below.
                ResultadoExportacionComprimidaPdf resultado = (ResultadoExportacionComprimidaPdf)ReporteCierreDeOperaciones.ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte.Pdf, filtro);
                byte[] bytes = resultado.Descomprimir();
                // The download name is set through a header because File is called here with only
                // content and content type.
                SetearHeaderFileName(nombre + "CierreParcial_" + fechaSinHora.ToString("ddMMyyyy"));
                return File(bytes, Constantes.EXTENSION_ARCHIVO_PDF);
            }
            catch (Exception ex)
{
                // Any failure from the session reads, the export or decompression returns this
                // error result instead of a file.
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Obtiene el archivo resumen del reporte de clientes no inicializados
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.ClientesReporteNoInicializados)]
        public object GetReporteClientesNoInicializados(string __RequestVerificationToken)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"PDFController.GetReporteClientesNoInicializados, username: {usuario.Login} ");            
            try
            {
                // This variant adds no trailing space, so the download is named, for example,
                // "1234ClientesNoInicializados".
                string nombre = (((HttpContext.Session["RucEmpresa"] as string).Length <= 4) ? ((string)HttpContext.Session["RucEmpresa"]) : (((string)HttpContext.Session["RucEmpresa"]).Substring(0, 4)))?.ToString() ?? "";                
                // The unboxing cast of the session company id throws if that entry is missing, and
                // the catch below handles it.
                ResultadoExportacionComprimidaPdf resultado = (ResultadoExportacionComprimidaPdf)Deudor.ExportarNoInicializados((int)HttpContext.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa], FormatoGeneracionReporte.Pdf);
                byte[] bytes = resultado.Descomprimir();
                SetearHeaderFileName(nombre + "ClientesNoInicializados");
                return File(bytes, Constantes.EXTENSION_ARCHIVO_PDF);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Obtiene el archivo resumen del reporte de proveedores no inicializados
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.ProveedoresReporteNoInicializados)]
        public object GetReporteProveedoresNoInicializados(string __RequestVerificationToken)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"PDFController.GetReporteProveedoresNoInicializados, username: {usuario.Login}");
            
            try
            {
                // Unlike the clients report, this prefix ends with a space, giving names like
                // "1234 ProveedoresNoInicializados".
                string nombre = ((((HttpContext.Session["RucEmpresa"] as string).Length <= 4) ? ((string)HttpContext.Session["RucEmpresa"]) : (((string)HttpContext.Session["RucEmpresa"]).Substring(0, 4)))?.ToString() ?? "") + " ";
                ResultadoExportacionComprimidaPdf resultado = (ResultadoExportacionComprimidaPdf)ProveedorDeuda.ExportarNoInicializados((int)HttpContext.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa], FormatoGeneracionReporte.Pdf);
                byte[] bytes = resultado.Descomprimir();
                SetearHeaderFileName(nombre + "ProveedoresNoInicializados");
                return File(bytes, Constantes.EXTENSION_ARCHIVO_PDF);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Exports per-receipt tax data for the whole calendar month containing fecha as a text
        /// file.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteImpuestosComprobantesTXT(DateTime fecha, string __RequestVerificationToken = "")
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"PDFController.GetReporteImpuestoComprobantesTXT, username: {usuario.Login}");
            
            try
            {
                string nombre = (((HttpContext.Session["RucEmpresa"] as string).Length <= 4) ? ((string)HttpContext.Session["RucEmpresa"]) : (((string)HttpContext.Session["RucEmpresa"]).Substring(0, 4)))?.ToString() ?? "";
                // The range spans the full month of fecha whatever its day: any day of a leap-year
                // February gives the 1st through the 29th.
                DateTime fechaDesde = new DateTime(fecha.Year, fecha.Month, 1);
                DateTime fechaHasta = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));
                ComprobanteFiltroImpuestosFechaComprobante filtro = new ComprobanteFiltroImpuestosFechaComprobante()
                {
                    IdEmpresa = (int)HttpContext.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa], 
                    FechaComprobanteDesde = fechaDesde, 
                    FechaComprobanteHasta = fechaHasta,
                    TipoDoc = 2
                };
                // The Txt exporter returns a compressed result whose Descomprimir yields a string,
                // which the next line encodes as UTF-8 bytes.
                ResultadoExportacionComprimida resultado = (ResultadoExportacionComprimida) ComprobanteImpuestosFechaComprobante.Exportar(filtro, BelreVex.Cfe.Common.FormatoGeneracionReporte.Txt);
                byte[] bytes = Encoding.UTF8.GetBytes(resultado.Descomprimir());
                // Here the file name goes straight to File instead of SetearHeaderFileName, and it
                // carries the month's last day in ddMMyyyy.
                return File(bytes, Constantes.EXTENSION_ARCHIVO_TXT, nombre + "ImpuestosPorComprobante_" + fechaHasta.ToString("ddMMyyyy") + ".txt");
            }
            catch (Exception x)
            {
                return GetErrorCode(x);
            }
        }

        #region PoliticaDeSeguridadWeb
        
        /// <summary>
        /// Renders a preview PDF of the receipt held in session, without signing it, as either a
        /// regular CFE or a CFNE.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [System.Web.Mvc.Authorize]
        public object GetPdfCFEEmitidoPreview(bool esCFNE = false, string __RequestVerificationToken = "")
        {
            Comprobante comprobante = null;
            // Records whether tipoCfe was shifted, so the finally block undoes only a shift that
            // actually happened.
            bool revertirTipoCfeContingencia = false;

            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"PDFController.GetPdfCFEEmitidoPreview, emp: {usuario.NombreFantasiaEmpresa}, username: {usuario.Login}");                
                
                // A null session entry makes the next check throw; the catch handles it and the
                // finally block skips the revert because comprobante is null.
                comprobante = (Comprobante)Session["comprobantePreview"];
                String reporte = (string)System.Web.HttpContext.Current.Session["AdendaReporte"];

                if (comprobante.porCuentaAjena)
                {
                    // Receipts with porCuentaAjena are built with tipoCfe raised by 30, so 11
                    // becomes 41 here and goes back to 11 in the finally block.
                    comprobante.tipoCfe += 30;
                    revertirTipoCfeContingencia = true;
                }

                // Clearing the client legends is not reverted, so the receipt object keeps them
                // null after this request.
                if (comprobante.TieneSecretoProfesional)
                {
                    comprobante.LeyendasObligatoriasCliente = null;
                }

                Cylarix.LibUcfe.Xml.CFE cfe = CfeFactory.CrearCfe(comprobante, esCFNE);

                // Busco el ID de CFE
                string idCfeXml = "";
                // The first non-null document element decides the tag. If none is set, idCfeXml
                // stays empty, the lookup below finds nothing, and tagIdentificacion[0] is null,
                // so AppendChild throws into the catch.
                if (cfe.ETck != null)
                    idCfeXml = Constantes.TAG_ETCK;
                else if (cfe.EFact != null)
                    idCfeXml = Constantes.TAG_EFACT;
                else if (cfe.ERem != null)
                    idCfeXml = Constantes.TAG_EREMITO;
                else if (cfe.EResg != null)
                    idCfeXml = Constantes.TAG_ERESGUARDO;
                else if (cfe.EFact_Exp != null)
                    idCfeXml = Constantes.TAG_EFACT_EXP;
                else if (cfe.ERem_Exp != null)
                    idCfeXml = Constantes.TAG_EREMITO_EXP;
                else if (cfe.EBoleta != null)
                    idCfeXml = Constantes.TAG_EBOLETA;

                var cfeXml = string.Empty;
                cfeXml = cfe.ToXml();

                ParametrosBaseGenRepImpresa parametrosReporte = new ParametrosBaseGenRepImpresa();
                parametrosReporte.Xml = cfeXml;
                parametrosReporte.CodigoComercio = comprobante.CodigoComercio;

                // Parses "k1=v1;k2=v2" into report parameters k1 and k2.
                if (reporte != null && reporte != "")
                {
                    Logger.Instance.Log(LogType.Info, $"PDFController.GetPdfCFEEmitidoPreview, emp: {usuario.NombreFantasiaEmpresa}, reporte: {reporte}");
                    parametrosReporte.Parametros = new System.Collections.Specialized.NameValueCollection();
                    string[] valores = reporte.Split(';');
                    foreach (string s in valores)
                    {
                        string[] canal = s.Split('=');
                        // Each segment must contain '='. A segment without one, including the
                        // empty segment after a trailing ';', throws IndexOutOfRangeException. A
                        // repeated key is combined by NameValueCollection into one comma-separated
                        // value.
                        parametrosReporte.Parametros.Add(canal[0], canal[1]);
                    }
                }
                else
                {
                    // Setting reporte to an empty string lets the Contains checks below run
                    // without a null check and treats the receipt as not in contingency.
                    reporte = "";
                    if (esCFNE)
                    {
                        parametrosReporte.Parametros = new System.Collections.Specialized.NameValueCollection();
                        // A CFNE with no report string still gets the default QR error code
                        // parameter.
                        parametrosReporte.Parametros.Add(Trx.Cfe.Common.Constantes.CODIGO_ERRROR_QR, Trx.Cfe.Common.Constantes.CODIGO_ERRROR_DGI_DEFAULT);
                    }
                }

                //agrego la fecha de firma en el XML
                XmlDocument xmlDoc = new XmlDocument();
                // The generated XML is parsed again so nodes can be inserted; the edited text is
                // written back at the end of this block.
                xmlDoc.LoadXml(parametrosReporte.Xml);
                XmlNodeList tagIdentificacion = xmlDoc.GetElementsByTagName(idCfeXml);
                XmlElement child = xmlDoc.CreateElement(Constantes.TAG_FORMAFIRMADOFECHA, Constantes.NAMESPACE_URI);
                // The signature date is the server's current local time, added under the first
                // element with the document tag.
                child.InnerText = DateTime.Now.ToString(Constantes.FORMATO_FECHAHORA_FIRMA_XML);
                XmlNode node = tagIdentificacion[0].AppendChild(child);

                //Si es CFE de contingencia que se imprima el CAE de contingencia, en caso contrario, el CAE de operativa
                tagIdentificacion = xmlDoc.GetElementsByTagName(Constantes.TAGCFE);
                // Both CAE nodes go under the first CFE element, and the same contingency marker
                // check sets their text; otherwise their text is empty.
                child = xmlDoc.CreateElement(Constantes.TAG_DCAE_NOMBREAUTENTICACION, Constantes.NAMESPACE_URI);
                if (reporte.Contains(Trx.Cfe.Common.Constantes.ESCONTINGENCIA))
                {
                    child.InnerText = Constantes.TEXTO_TIPO_CFE_CONTINGENCIA;
                }
                else
                {
                    child.InnerText = "";
                }

                node = tagIdentificacion[0].AppendChild(child);

                child = xmlDoc.CreateElement(Constantes.TAG_DCAE_FCHVENCCAE, Constantes.NAMESPACE_URI);
                if (reporte.Contains(Trx.Cfe.Common.Constantes.ESCONTINGENCIA))
                {
                    child.InnerText = Constantes.FECHA_VENC_CAE_CONTINGENCIA;
                }
                else
                {
                    child.InnerText = "";
                }
                node = tagIdentificacion[0].AppendChild(child);
                //proceso adenda (se carga en preview)
                tagIdentificacion = xmlDoc.GetElementsByTagName(Constantes.TAG_ADENDA);
                // The XML must already contain an adenda element, or tagIdentificacion[0] is null
                // and AppendChild throws.
                child = xmlDoc.CreateElement(Constantes.TAG_ADENDA_DOCUMENTO, Constantes.NAMESPACE_URI);
                child.InnerText = "<![CDATA[Preview]]>";
                node = tagIdentificacion[0].AppendChild(child);

                parametrosReporte.Xml = xmlDoc.OuterXml;

                // The company is loaded for both branches, but only the non-CFNE branch reads its
                // settings.
                Empresa empresa = BelreVex.Cfe.Common.Entities.Empresa.Get((int)System.Web.HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa]);
                if (esCFNE)
                {
                    // The CFNE path fills QR data through AgregaDatosQR and skips the resolution,
                    // publication and formatting settings.
                    AgregaDatosQR(parametrosReporte);
                    parametrosReporte.Adenda = comprobante.CfeBaseLocal.AdendaCompuesta;
                }
                else
                {
                    // The preview has no security code. LogoCentrado falls back to false when the
                    // company has no print options.
                    parametrosReporte.CodigoSeguridad = String.Empty;

                    parametrosReporte.Adenda = comprobante.CfeBaseLocal.AdendaCompuesta;
                    parametrosReporte.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
                    parametrosReporte.ResolucionDgi = ObtenerResolucionDgi(empresa, comprobante.tipoCfe);
                    parametrosReporte.SitioPublicacion = empresa.SitioPublicacion;
                    parametrosReporte.FormateoDecimales = empresa.FormateoDecimales;
                    parametrosReporte.LogoCentrado = (empresa.OpcionesRepImpresa != null) ? empresa.OpcionesRepImpresa.LogoCentrado : false;
                }

                //Texto de las Leyendas de Adenda Compuesta
                string leyendasObligatoriasAdenda = "";

                // Mandatory adenda legends apply only to ticket, invoice and export-invoice
                // documents that are not collections and have at least one legend.
                if ((idCfeXml == Constantes.TAG_ETCK || 
                   idCfeXml == Constantes.TAG_EFACT || 
                   idCfeXml == Constantes.TAG_EFACT_EXP) && 
                   !comprobante.esCobranza && 
                   comprobante.LeyendasObligatoriasAdenda != null && 
                   comprobante.LeyendasObligatoriasAdenda.Count > 0)
                {
                    leyendasObligatoriasAdenda = "";
                    // For legends "A" and "B", this builds start+A+end, a newline, then
                    // start+B+end.
                    for (int i = 0; i < comprobante.LeyendasObligatoriasAdenda.Count; i++)
                    {
                        LeyendaObligatoria leyenda = comprobante.LeyendasObligatoriasAdenda[i];                        
                        if (i != 0)
                        {
                            leyendasObligatoriasAdenda += Environment.NewLine;
                        }
                        leyendasObligatoriasAdenda += Constantes.TAG_ADENDA_CUENTA_INICIO + leyenda.Texto + Constantes.TAG_ADENDA_CUENTA_FIN;
                    }
                    // Legends go before the existing adenda, separated from it by a newline.
                    parametrosReporte.Adenda = leyendasObligatoriasAdenda + (string.IsNullOrEmpty(leyendasObligatoriasAdenda) ? "" : Environment.NewLine) + parametrosReporte.Adenda; //Le agrego la Adenda de Cuenta con Leyendas Obligatorias
                }

                // The printing client is created for the session company and returns the finished
                // PDF bytes.
                var client = new RenlaNor.Client.Common.PrintingServiceClient((int)System.Web.HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa]);
                byte[] bytes = client.Generar(parametrosReporte);

                //Aplico auditoria
                accesoAuditoriaPanelAdministracionCfe( AccesoAuditoriaAttribute.LDONG_PV, "", "", "", "");

                // The audit call above runs only when PDF generation succeeded.
                return File(bytes, Constantes.EXTENSION_ARCHIVO_PDF);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
            finally
            {
                // Runs after both success and failure, so the session receipt does not keep the
                // shifted tipoCfe.
                if (revertirTipoCfeContingencia && comprobante != null)
                {
                    comprobante.tipoCfe -= 30;
                }
            }
        }

        #endregion PoliticaDeSeguridadWeb
    }
}

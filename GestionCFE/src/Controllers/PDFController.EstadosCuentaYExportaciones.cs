/*
 * Serves PDF downloads for customer and supplier account statements, daily report totals and
 * ranges, and stored product and stock exports. Each action reads the logged-in Usuario from
 * session for an info log entry, obtains PDF bytes from a domain call, and returns them with the
 * application/pdf content type. The statement and report actions also build a descriptive file
 * name, which is only recorded through RegistroAccesoController.GrabarAccesoArchivos and is not
 * attached to the response. Exceptions raised inside each try block become the response through
 * GetErrorCode.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;

using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;

using GestionCFE;
using GestionCFE.Models;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Utils;

using Cylarix.GestionUcfe.Logging;
using UCFETreeListTheme;


namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class PDFController : Controller
    {

        #region PDF / WEB

        #region Estado de Cuenta
        /// <summary>
        /// Exporta a PDF el Estado de Cuenta del Cliente
        /// </summary>
        [ValidateAntiForgeryTokenPDF, AuthorizeUser(feature = Features.EstadoCuentaCliente)]
        public object ExportarPDFEstadoCuenta(long idCliente, string moneda, DateTime FechaDesde, DateTime FechaHasta, string __RequestVerificationToken)
        {
            // The __RequestVerificationToken argument is never read in the body; token and feature
            // checks are left to the attributes on the action.
            try
            {
                // The session user is used only for its Login in the log line below.
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
                Logger.Instance.Log(LogType.Info, $"Exportar PDF Edo de Cuenta de cliente con Id={idCliente}, Moneda={moneda}, Usuario={usuario.Login}");
                byte[] archivo = null;

                // The statement is produced for the company held in Session["IDEMPRESA"] in Pdf
                // format, so the result is cast to the compressed PDF result type, and
                // Descomprimir yields the bytes that are returned.
                var resultado = (ResultadoExportacionComprimidaPdf)MovimientoCuentaCliente.ExportarEstadoCuenta(idCliente, (int)Session["IDEMPRESA"], moneda, FechaDesde, FechaHasta, FormatoGeneracionReporte.Pdf);
                archivo = resultado.Descomprimir();

                string nombreCliente = Cliente.Get(idCliente, false).RazonSocial;
                // Every apostrophe is stripped from RazonSocial before it goes into the name; for
                // example "A'B Ltda" gives "EdoCuenta_AB Ltda_<desde>_<hasta>.pdf", with both
                // dates in yyyy-MM-dd form.
                Regex rgx = new Regex(@"'");
                nombreCliente = rgx.Replace(nombreCliente, "");
                string nombre = string.Format("EdoCuenta_" + nombreCliente + "_{0}_{1}.pdf", FechaDesde.ToString("yyyy-MM-dd"), FechaHasta.ToString("yyyy-MM-dd"));

                // The built name is only written to the access log; File is called without a
                // download name.
                RegistroAccesoController.GrabarAccesoArchivos(nombre);
                return File(archivo, "application/pdf");
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Exporta a PDF el Estado de Cuenta del Proveedor
        /// </summary>
        [ValidateAntiForgeryTokenPDF, AuthorizeUser(feature = Features.EstadoCuentaProveedor)]
        public object ExportarPDFEstadoCuentaProveedor(long idProveedor, string moneda, DateTime FechaDesde, DateTime FechaHasta, string __RequestVerificationToken)
        {
            // Mirrors the customer statement, but takes its movements from
            // MovimientoCuentaProveedor for the given supplier id.
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
                Logger.Instance.Log(LogType.Info, $"Exportar PDF Edo de Cuenta del proveedor con Id={idProveedor}, Moneda={moneda}, Usuario={usuario.Login}");
                byte[] archivo = null;

                var resultado = (ResultadoExportacionComprimidaPdf)MovimientoCuentaProveedor.ExportarEstadoCuenta(idProveedor, (int)Session["IDEMPRESA"], moneda, FechaDesde, FechaHasta, FormatoGeneracionReporte.Pdf);
                // Same decompression step as the customer statement; the bytes returned are the
                // uncompressed PDF.
                archivo = resultado.Descomprimir();

                string nombreCliente = Cliente.Get(idProveedor, false).RazonSocial;
                Regex rgx = new Regex(@"'");
                nombreCliente = rgx.Replace(nombreCliente, "");
                string nombre = string.Format("EdoCuenta_" + nombreCliente + "_{0}_{1}.pdf", FechaDesde.ToString("yyyy-MM-dd"), FechaHasta.ToString("yyyy-MM-dd"));
                RegistroAccesoController.GrabarAccesoArchivos(nombre);
                return File(archivo, "application/pdf");
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        #endregion

        #region Reportes
        /// <summary>
        /// Builds the daily totals PDF for one report version; either of the two report features is
        /// enough for access.
        /// </summary>
        [ValidateAntiForgeryTokenPDF, AuthorizeUser(features = new Features[] { Features.ReportesGenerar, Features.ReportesConsultar })]
        public object GetPdfTotalesReporte(int id, string __RequestVerificationToken)
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
                Logger.Instance.Log(LogType.Info, $"GETPDF reporte diario totales con id '{id}' para el usuario '{usuario.Login}'");

                // The version, loaded with true as its second argument, supplies both the XML and
                // IdReporte, which leads to the parent Reporte that holds the company and the
                // report date.
                var wrapper = VersionReporte.Get(id, true);
                var repo = Reporte.Get(wrapper.IdReporte);
                // The company check runs before any PDF is generated, so if it throws, control
                // goes straight to the catch.
                Autorizador.autorizarEmpresa(Reporte.Get(wrapper.IdReporte).IdEmpresa);

                // The PDF is built from the version XML alone; the parent report contributes only
                // the date in the file name.
                var rep = Reporte.GenerarPDFReporteDiarioTotales(wrapper.Xml);
                string nombre = "ReporteDiario_" + repo.FechaReporte.ToString("yyyy_MM_dd") + "_Totales.pdf";
                RegistroAccesoController.GrabarAccesoArchivos(nombre);
                return File(rep, "application/pdf");
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Same flow as the totals report, but it renders the ranges view of the same version XML.
        /// </summary>
        [ValidateAntiForgeryTokenPDF, AuthorizeUser(features = new Features[] { Features.ReportesGenerar, Features.ReportesConsultar })]
        public object GetPdfRangosReporte(int id, string __RequestVerificationToken)
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
                Logger.Instance.Log(LogType.Info, $"GETPDF reporte diario rangos con id '{id}' para el usuario '{usuario.Login}'");

                var wrapper = VersionReporte.Get(id, true);
                var rep = Reporte.Get(wrapper.IdReporte);
                // Unlike the totals action, this reuses the already loaded report for the company
                // check instead of fetching it again.
                Autorizador.autorizarEmpresa(rep.IdEmpresa);

                byte[] reporte = Reporte.GenerarPDFReporteDiarioRango(wrapper.Xml);
                string nombre = "ReporteDiario_" + rep.FechaReporte.ToString("yyyy_MM_dd") + "_Rangos.pdf";
                RegistroAccesoController.GrabarAccesoArchivos(nombre);
                return File(reporte, "application/pdf");
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }
        #endregion

        #region Exportaciones

        /// <summary>
        /// Unlike the actions above, this has no anti-forgery attribute and no token parameter, and
        /// the session and log lines run outside the try block.
        /// </summary>
        [AuthorizeUser(feature = Features.ExportacionDeComprobantesConsultar)]
        public object GetPdfProductos(int idExportacion)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"GETPDF productos para el usuario '{usuario.Login}'");

            try
            {
                // A null result means no stored file is available for this export id.
                byte[] pdf = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);
                if (pdf != null)
                {
                    // The stored data is zlib-compressed Base64 text: ZlibCodecDecompress gives
                    // the Base64 string, and FromBase64String turns it into the PDF bytes.
                    byte[] buf = Convert.FromBase64String(ZlibUtils.ZlibCodecDecompress(pdf));
                    return File(buf, "application/pdf");
                }
                else
                {
                    // In the null case the action returns a plain message string instead of a
                    // file, after logging the export id as an error.
                    Logger.Instance.Log(LogType.Error, "No se pudo desencriptar el archivo de exportacion de productos con id" + idExportacion.ToString());
                    return "Se produjo un error al generar el reporte";
                }
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }
        #endregion


        /// <summary>
        /// Stock exports use the same retrieval and decoding path as product exports, keyed only by
        /// idExportacion.
        /// </summary>
        [AuthorizeUser(feature = Features.ExportacionDeComprobantesConsultar)]
        public object GetPdfStock(int idExportacion)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"GETPDF stock para el usuario '{usuario.Login}'");
            try
            {
                byte[] pdf = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);
                if (pdf != null)
                {
                    // The same two-stage decode applies: zlib decompression to Base64 text, then
                    // Base64 to PDF bytes.
                    byte[] buf = Convert.FromBase64String(ZlibUtils.ZlibCodecDecompress(pdf));
                    return File(buf, "application/pdf");
                }
                else
                {
                    // A missing file returns the same generic message string as the products
                    // action.
                    Logger.Instance.Log(LogType.Error, "No se pudo desencriptar el archivo de exportacion de productos con id" + idExportacion.ToString());
                    return "Se produjo un error al generar el reporte";
                }
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }


        #endregion
    }
}

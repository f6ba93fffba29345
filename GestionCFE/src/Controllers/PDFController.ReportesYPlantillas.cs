/*
 * Serves report PDFs and print-template files for the current session's company. The two download
 * actions stream back a MemoryStream that an earlier request left in session under "PDFBytes". The
 * template actions resolve the company by RUT and authorize it, and only EmpresaConductora users
 * get through. They then call PrintingServiceClient to fetch or store the template. The report
 * actions build a filter from their arguments and the session company id, defaulting the date
 * range to the previous calendar month. They export the PDF, store its title in session under
 * "header", and pass any failure to GetErrorCode.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mime;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Utils;
using System.ServiceModel;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;
using Trx;
using RenlaNor.Client.Common;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class PDFController : Controller
    {
        /// <summary>
        /// Returns the stream stored in session under "PDFBytes" as an octet-stream download named
        /// for emitted documents. This action never fills that key, so an earlier request in the
        /// same session must have stored it.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.ReportesEmitidos)]
        public virtual ActionResult DownloadPdfSessionCfeEmitidos(string __RequestVerificationToken)
        {
            if (Session["PDFBytes"] != null)
                return File(((MemoryStream)Session["PDFBytes"]), MediaTypeNames.Application.Octet, "ReporteArchivoEmitidosGenerado.pdf");
            else
            {
                // With no stored stream the action returns null, which MVC turns into an empty
                // response instead of an error status.
                return null;
            }
        }

        /// <summary>
        /// Reads the same "PDFBytes" key as the emitted-documents download, so the file served is
        /// whatever stream was stored last, whatever its origin. Only the suggested file name
        /// differs.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.ReportesRecibidos)]
        public virtual ActionResult DownloadPdfSessionCfeRecibidos(string __RequestVerificationToken)
        {
            if (Session["PDFBytes"] != null)
                return File(((MemoryStream)Session["PDFBytes"]), MediaTypeNames.Application.Octet, "ReporteArchivoRecibidosGenerado.pdf");
            else
            {
                return null;
            }
        }


        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.RepresentacionImpresa)]
        [HttpGet]
        public ActionResult DowloadTemplateRepImpresa(string rutEmpresa, string nombreReporte, bool personalizada, string __RequestVerificationToken)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, $"Intentando descargar plantilla {nombreReporte} de la empresa {usuario.NombreFantasiaEmpresa} - usuario {usuario.Login} - rut empresa {rutEmpresa}");
            Empresa empresa = Empresa.Get(rutEmpresa);
            Utils.Autorizador.autorizarEmpresa(empresa.Id);
            try
            {
                // Users of any type other than EmpresaConductora get a plain-text file with the
                // localized not-authorized message instead of an HTTP error status.
                if (usuario.Tipo != BelreVex.Cfe.Common.TipoUsuario.EmpresaConductora)
                {
                    string error_msg = Resources.NoAutorizado1;
                    Logger.Instance.Log(LogType.Error, "No tiene permisos de descarga de reportes / plantilla");
                    byte[] buffer_msg = System.Text.Encoding.UTF8.GetBytes(error_msg);
                    return File(buffer_msg, "text/plain", Resources.TXT_UTF8);
                }
                else
                {
                    // A new service client is created for each call, keyed by the company id
                    // resolved from the RUT.
                    var client = new PrintingServiceClient(empresa.Id);

                    var archivoBytes = client.DescargarRepresentacionImpresa(rutEmpresa, nombreReporte,personalizada);

                    // A name containing ".rdlx" anywhere is served under its own name with a
                    // generic content type. Any other name is wrapped, so "Factura" downloads as
                    // "Plantilla-Factura.rpt".
                    if(nombreReporte.Contains(".rdlx"))
                        return this.File(archivoBytes, "application/x-unknown-content-type", nombreReporte);
                    else
                        return this.File(archivoBytes, MediaTypeNames.Application.Octet, "Plantilla-" + nombreReporte + ".rpt");
                }
            }
            catch (Exception ex)
            {
                // Every exception, service faults included, produces the same fixed message as a
                // text file. The exception detail goes only to the log.
                String error_msg = "Error al descargar la plantilla de la representación impresa.";
                Logger.Instance.Log(LogType.Error, error_msg, ex);
                byte[] buffer_msg = System.Text.Encoding.UTF8.GetBytes(error_msg);
                return this.File(buffer_msg, "text/plain", Resources.TXT_UTF8);
            }
        }

        /// <summary>
        /// Everything runs inside the try block, so any failure comes back as JSON. A Tuple
        /// serializes with Item1 (success flag) and Item2 (message or list), sent with a text/plain
        /// content type.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.RepresentacionImpresa)]
        [HttpPost]
        public ActionResult UploadRepImpresa(string rutEmpresa, string __RequestVerificationToken)
        {
            try
            {
                Empresa empresa = Empresa.Get(rutEmpresa);
                Utils.Autorizador.autorizarEmpresa(empresa.Id);
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Cargando la plantilla de la representación impresa de la empresa {0} - usuario {1} - rut {2}", usuario.NombreFantasiaEmpresa, usuario.Login, rutEmpresa));
                if (usuario.Tipo != BelreVex.Cfe.Common.TipoUsuario.EmpresaConductora)
                {
                    string error_msg = Resources.NoAutorizado1;
                    Logger.Instance.Log(LogType.Error, "No tiene permisos de descarga de reportes / plantilla");
                    return Json(new Tuple<Boolean, String>(false, error_msg), "text/plain");
                }
                else
                {
                    // When the request has a posted file, the first one is used along with its
                    // name. Otherwise the raw request body is read and fileName stays empty, which
                    // sends it down the non-rdlx branch.
                    Stream fs = Request.InputStream;
                    string fileName = "";
                    if (Request.Files.Count > 0)
                    {
                        HttpPostedFileBase hpf = Request.Files[0];
                        fileName = Request.Files[0].FileName; 
                        fs = hpf.InputStream;
                    }
                    else
                        fs= Request.InputStream;
                    
                    // The whole stream is read into one buffer sized from its Length, in a single
                    // Read call.
                    byte[] bytes = new byte[fs.Length];
                    int numBytesToRead = (int)fs.Length;
                    int numBytesRead = fs.Read(bytes, 0, numBytesToRead);
                    var client = new PrintingServiceClient(empresa.Id);
                    string res = "";
                    // ".rdlx" uploads are sent with their file name. Everything else uses the
                    // overload that takes only the RUT and the bytes.
                    if (fileName.Contains(".rdlx"))
                    {
                        res = client.CargarRepresentacionImpresa(rutEmpresa, bytes,fileName);
                    }
                    else
                    {
                     res = client.CargarRepresentacionImpresa(rutEmpresa, bytes);   
                    }
                    // A non-null result is treated as the service's error text and returned with
                    // false. Null means the upload succeeded. The log line labels every such
                    // result as an invalid company, whatever its content.
                    if (res != null)
                    {
                        Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, String.Format("La empresa no es válida: {0}", res));
                        return Json(new Tuple<Boolean, String>(false, res), "text/plain");

                    }
                    else
                    {
                        // On success the current list of customized representations is fetched
                        // first, and an audit entry is written. The list is then returned as
                        // Item2. The entry's comment includes the file name, followed by a space,
                        // only when one was posted.
                        var listaRep = client.RepresentacionesPersonalizadas(rutEmpresa);
                        var bitacoraUsuario = new BitacoraUsuario
                        {
                            Comentario = "Se realizó la carga del template "+ (fileName != "" ? $"{fileName} " : "") + $"para la empresa {empresa.NombreFantasia} mediante la utilización del PrintingService",
                            FechaEntrada = DateTime.Now,
                            RutEmpresa = rutEmpresa,
                            TipoEntrada = BitacoraUsuarioTiposEntrada.RepresentacionImpresa,
                            TipoUsuario = usuario.Tipo,
                            Usuario = usuario.Login
                        };
                        bitacoraUsuario.Insert();
                        return Json(new Tuple<Boolean, String>(true, listaRep), "text/plain");
                    }
                }
            }
            catch (Exception ex)
            {
                String error_msg = "Error al subir la plantilla de la representación impresa.";
                Logger.Instance.Log(LogType.Error, error_msg, ex);
                return Json(new Tuple<Boolean, String>(false, error_msg), "text/plain");
            }
        }

        /// <summary>
        /// Both FechaComprobante bounds fall back to the previous calendar month. A call on any day
        /// in March with no dates covers 1 February 00:00 through the last day of February at
        /// 00:00.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteTotalesMesComprobantes(bool tipoEsEmitidos, bool detallado, bool pesos, DateTime? fechaDesde, DateTime? fechaHasta, int? sucursal, int? terminal, int? tipoDoc, string nroDoc, string __RequestVerificationToken, Boolean? tipoCambioFiscal)
        {
            try
            {
                var usuario = (Usuario)(System.Web.HttpContext.Current.Session["usuario"]);

                Logger.Instance.Log(LogType.Info, "Desde: " + fechaDesde + "  Hasta: " + fechaHasta + " Detallado: " + detallado + " Pesos: " + pesos + " TipoEsEmitido: " + tipoEsEmitidos + "  Usuario" + usuario.Login);
                // The title prefix is the first four characters of the session RUT, or the whole
                // RUT if it has four or fewer. A null session RUT throws here and ends up in
                // GetErrorCode.
                var tipoNombre = ((String)System.Web.HttpContext.Current.Session["RUT"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["RUT"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["RUT"];
                String Doc = null;
                // The document number is passed only when a document type is given. An nroDoc
                // without tipoDoc is ignored.
                if (tipoDoc.HasValue)
                    Doc = nroDoc != null ? nroDoc.ToString() : null;
                byte[] pdfBytes = null;

                DateTime fechaActual = DateTime.Now;

                ComprobanteFiltroTotalesFechaComprobante p = new ComprobanteFiltroTotalesFechaComprobante()
                {
                    IdEmpresa = (int)(System.Web.HttpContext.Current.Session[Constants.ViewBagIdEmpresa] as int?),
                    Detallado = detallado,
                    Emitidos = tipoEsEmitidos,
                    FechaComprobanteDesde = fechaDesde != null ? ((DateTime)fechaDesde) : new DateTime(fechaActual.Year, fechaActual.Month, 1).AddMonths(-1),
                    FechaComprobanteHasta = fechaHasta != null ? ((DateTime)fechaHasta) : new DateTime(fechaActual.Year, fechaActual.Month, 1).AddDays(-1),
                    IdSucursal = sucursal,
                    IdCaja = terminal,
                    TipoDoc = tipoDoc,
                    Doc = Doc
                };

                TipoMonedaReporte tipoMonedaReporte;
                // Fiscal exchange rate takes precedence over pesos. For example, tipoCambioFiscal
                // true with pesos false still gives PesosTipoDeCambioFiscal. Dollars apply only
                // when neither flag is set.
                if (tipoCambioFiscal.HasValue && tipoCambioFiscal.Value)
                    tipoMonedaReporte = TipoMonedaReporte.PesosTipoDeCambioFiscal;
                else if (pesos)
                    tipoMonedaReporte = TipoMonedaReporte.Pesos;
                else
                    tipoMonedaReporte = TipoMonedaReporte.Dolares;

                pdfBytes = ComprobanteTotalesFechaComprobante.ExportarReportePdfDeTotalesPorFechaComprobante(p, tipoMonedaReporte);

                // The title is chosen from two flags: emitted or received, and detailed or
                // summary, giving four resource strings.
                String Titulo = detallado ? Resources.Reporte_de_Totales_por_fecha_de_emisión : Resources.Reporte_Resumen_de_Totales_por_fecha_de_emisión;
                if (!tipoEsEmitidos)
                {
                    Titulo = detallado ? Resources.Reporte_de_Totales_por_Fecha_del_comprobante : Resources.Reporte_Resumen_de_Totales_por_Fecha_del_comprobante;
                }
                Titulo = tipoNombre + Titulo;
                // The currency suffix repeats the precedence used for tipoMonedaReporte. The
                // concatenated resources serve as the format string, so the two short-format dates
                // fill their placeholders. Any other literal braces in them would make
                // String.Format throw.
                Titulo = String.Format(Titulo + ((tipoCambioFiscal == true) ? (Resources.Moneda_TipoCambioFiscal) : (pesos ? Resources.Moneda_Pesos : Resources.Moneda_Dolar)) + Resources.de_entre_las_fechas, p.FechaComprobanteDesde.ToString(Resources.formato_fecha_corta), p.FechaComprobanteHasta.ToString(Resources.formato_fecha_corta));
                // The title is kept in session for later requests to read; the PDF bytes
                // themselves are not stored.
                Session.Add("header", Titulo);

                // The PDF is returned with no download name, so the browser gets it inline.
                return File(pdfBytes, MediaTypeNames.Application.Pdf);
            }
            catch (System.ServiceModel.FaultException<ApplicationFault> ex)
            {
                return GetErrorCode(ex);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Follows the same steps as the totals report, but without branch, terminal or detail
        /// options. Currency is only pesos or dollars.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteMandante(DateTime? fechaDesde,DateTime? fechaHasta, bool pesos, int? tipoDoc, string nroDoc, string __RequestVerificationToken)
        {
            try
            {

                var usuario = (Usuario)(System.Web.HttpContext.Current.Session["usuario"]);
                Logger.Instance.Log(LogType.Info, $"El usuario: {usuario.Login} ha generado el reporte mandante con las fechas fechaDesde: {fechaDesde} fechaHasta {fechaHasta} pesos {pesos} tipodoc {tipoDoc} nroDoc {nroDoc}.");
                var tipoNombre = ((String)System.Web.HttpContext.Current.Session["RUT"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["RUT"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["RUT"];
                String Doc = null;
                // As in the totals report, the mandante document number counts only when its type
                // is supplied.
                if (tipoDoc.HasValue)
                    Doc = nroDoc != null ? nroDoc.ToString() : null;
                byte[] pdfBytes = null;

                DateTime fechaActual = DateTime.Now;

                ComprobanteFiltroTotalesPorMandante p = new ComprobanteFiltroTotalesPorMandante()
                {
                    IdEmpresa = (int)(System.Web.HttpContext.Current.Session[Constants.ViewBagIdEmpresa] as int?),
                    FechaComprobanteDesde = fechaDesde != null ? ((DateTime)fechaDesde) : new DateTime(fechaActual.Year, fechaActual.Month, 1).AddMonths(-1),
                    FechaComprobanteHasta = fechaHasta != null ? ((DateTime)fechaHasta) : new DateTime(fechaActual.Year, fechaActual.Month, 1).AddDays(-1),
                    TipoDocMandante = tipoDoc,
                    DocMandante = Doc
                };

                // The pesos flag is passed straight to the export. There is no fiscal-rate choice
                // for this report.
                pdfBytes = ComprobanteTotalesPorMandante.ExportarReportePdfDeTotalesPorMandante(p, pesos);

                String Titulo = Resources.Reporte_de_Totales_de_comprobantes_recibidos_por_Mandante;
                Titulo = tipoNombre + Titulo;
                // The title always uses the received-documents-by-mandante resource, followed by
                // the currency and the date range.
                Titulo = String.Format(Titulo + (pesos ? Resources.Moneda_Pesos : Resources.Moneda_Dolar) + Resources.de_entre_las_fechas, p.FechaComprobanteDesde.ToString(Resources.formato_fecha_corta), p.FechaComprobanteHasta.ToString(Resources.formato_fecha_corta));
                Session.Add("header", Titulo);

                return File(pdfBytes, MediaTypeNames.Application.Pdf);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Takes only a date range and a grouping flag. The company comes from the session.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteResguardos(DateTime? fechaDesde, DateTime? fechaHasta, string __RequestVerificationToken, bool sinAgrupar)
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, $"El usuario: {usuario.Login} ha generado el reporte resguardos con las fechas fechaDesde: {fechaDesde} fechaHasta {fechaHasta}.");
                byte[] pdfBytes = null;
                var tipoNombre = ((String)System.Web.HttpContext.Current.Session["RUT"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["RUT"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["RUT"];
                var fechaActual = DateTime.Now;
                // The ?? defaults give the same previous-month range as the other reports.
                var desde = fechaDesde ?? new DateTime(fechaActual.Year, fechaActual.Month, 1).AddMonths(-1);
                var hasta = fechaHasta ?? new DateTime(fechaActual.Year, fechaActual.Month, 1).AddDays(-1);
                // The company id is unboxed directly, so a missing session value throws
                // NullReferenceException. If the export returns anything other than a
                // ResultadoExportacionComprimidaPdf, "as" gives null and the next line throws.
                // Both cases land in the catch.
                var resultado = RetencionResguardo.ExportarReporteRetencionResguardo((int)System.Web.HttpContext.Current.Session[Constants.ViewBagIdEmpresa], desde, hasta, FormatoGeneracionReporte.Pdf, sinAgrupar) as ResultadoExportacionComprimidaPdf;
                // The export result is compressed, and Descomprimir yields the raw PDF bytes sent
                // to the client.
                pdfBytes = resultado.Descomprimir();
                // The title uses the four-character RUT prefix and the resolved dates, so
                // defaulted ranges appear in the header too.
                Session.Add("header", String.Format(tipoNombre + Resources.ReporteResguardosTituloDescargarReporteResguardos, desde.ToString(Resources.formato_fecha_corta), hasta.ToString(Resources.formato_fecha_corta)));
             
                return File(pdfBytes, MediaTypeNames.Application.Pdf);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }

        /// <summary>
        /// Mirrors the resguardos report: same date defaults, same compressed PDF result and the
        /// same session header, built from its own title resource.
        /// </summary>
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.Reportes)]
        public object GetReporteMisanex(DateTime? fechaDesde, DateTime? fechaHasta, string __RequestVerificationToken)
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, $"El usuario: {usuario.Login} ha generado el reporte de servicios misanex con las fechas fechaDesde: {fechaDesde} fechaHasta {fechaHasta}.");
                byte[] pdfBytes = null;
                var tipoNombre = ((String)System.Web.HttpContext.Current.Session["RUT"]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session["RUT"]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session["RUT"];
                var fechaActual = DateTime.Now;
                var desde = fechaDesde ?? new DateTime(fechaActual.Year, fechaActual.Month, 1).AddMonths(-1);
                var hasta = fechaHasta ?? new DateTime(fechaActual.Year, fechaActual.Month, 1).AddDays(-1);
                // The same "as" cast applies. A result of another type leaves resultado null, and
                // Descomprimir then throws into the catch.
                var resultado = ServiciosUcfe.ExportarServiciosMisanex((int)System.Web.HttpContext.Current.Session[Constants.ViewBagIdEmpresa], desde, hasta, FormatoGeneracionReporte.Pdf) as ResultadoExportacionComprimidaPdf;
                pdfBytes = resultado.Descomprimir();
                // The header is formatted from the resolved desde and hasta, not the raw
                // arguments.
                Session.Add("header", String.Format(tipoNombre + Resources.ReporteMisanexTituloDescargarReporteResguardos, desde.ToString(Resources.formato_fecha_corta), hasta.ToString(Resources.formato_fecha_corta)));
              
                return File(pdfBytes, MediaTypeNames.Application.Pdf);
            }
            catch (Exception ex)
            {
                return GetErrorCode(ex);
            }
        }
    }
}

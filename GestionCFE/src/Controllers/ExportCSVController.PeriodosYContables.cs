/*
 * Builds the downloadable export files for the accounting screens: a zipped delta export of a
 * period, received CFNE spreadsheets, a reconciliation result, unused number ranges, accounting
 * exports of issued and received CFEs, and a stock history. The delta export picks its files from
 * invalidation flags, adds the Codigo.txt built by getContenidoTXT(List<string>) from their
 * download names, and zips them in memory. The accounting exports block until the asynchronous
 * export finishes and only return compressed Excel results. Most actions read "user", "user_id" or
 * "nombre_empresa" from session, so those must be set before the actions are called.
 */
using log4net;
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using LogType = Cylarix.GestionUcfe.Logging.LogType;
using System.IO;
using System.Xml.Serialization;
using System.Net.Http.Headers;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common;
using System.ServiceModel;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Utils;
using Ionic.Zip;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController : Controller
    {
        [AuthorizeApi(feature = Features.IListarExcelCarga)]
        [System.Web.Http.HttpGet]
        public FileStreamResult getExportacionDeltaPeriodo(int id, DateTime fecha, bool modificarFechaExport, int invalidadoPor)
        {
            // The session user and "user_id" are read before the try block, so if either is
            // missing the exception reaches the caller instead of being logged and turned into a
            // null result.
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, "ExportacionExcelController::getExportacionDeltaPeriodo " + id + ", loguser=" + (int)System.Web.HttpContext.Current.Session["user_id"] + ", login=" + user.Login);
            try
            {
                // The integer is cast to the flags enum, and each flag set in it adds its own file
                // below. A value with both the CfeEmitido and ReciboAnulado flags yields two
                // spreadsheets plus Codigo.txt.
                InvalidacionPeriodoContable invalidadoPorFlags = (InvalidacionPeriodoContable)invalidadoPor;
                var filesToExport = new List<FileStreamResult>();
                var filesNamesToExport = new List<string>();

                // Generar nombres para cada excel
                DateTime fechaFin = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));
                // Only the first four characters of the company name are used as a file prefix, so
                // "Acme Corp" becomes "Acme" and a shorter name is kept whole. A null name throws
                // inside the try and ends in a null result.
                string nombreEmpresa = ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session["nombre_empresa"];
                #region INVALIDACION BCE
                if (invalidadoPorFlags.HasFlag(InvalidacionPeriodoContable.CfeEmitido))
                {
                    // The column configuration is loaded through a new ExportacionExcelController
                    // instance, and the cast requires it to be the issued-CFE column type.
                    var confiuracion = (CfeEmitidosColumnasReporte)new ExportacionExcelController().LoadConfiguration(TipoExportacion.CfeEmitidosCabezal);
                    var exportBCE = PeriodoContableExportable.ExportarDeltaCfeEmitidos(id, confiuracion);
                    // fechaFin is the last day of fecha's month, so the name covers fecha through
                    // month end, not the whole month unless fecha is the first.
                    var fileBCE = CrearFileExcel(exportBCE,
                        string.Format(nombreEmpresa + "-Comprobantes-Fiscales-Emitidos-BCE-{0}-{1}", fecha.ToString("yyyyMMdd"), fechaFin.ToString("yyyyMMdd")));
                    // The names list feeds Codigo.txt, and the file list feeds the zip, so every
                    // file is added to both lists in step.
                    filesNamesToExport.Add(fileBCE.FileDownloadName);
                    filesToExport.Add(fileBCE);
                }

                if (invalidadoPorFlags.HasFlag(InvalidacionPeriodoContable.CfeEmitidoAnulado))
                {
                    // Cancelled issued CFEs are exported by date range and session user rather
                    // than by period id. The download name is then overwritten, with the .xlsx
                    // extension added explicitly.
                    var fileAnuladoBCE = ExportarEmitidosAnulados(fecha, fechaFin, (int)System.Web.HttpContext.Current.Session["user_id"]);
                    fileAnuladoBCE.FileDownloadName = string.Format(nombreEmpresa + "-Comprobantes-Fiscales-Emitidos-Anulados-Abm-{0}-{1}", fecha.ToString("yyyyMMdd"), fechaFin.ToString("yyyyMMdd")) + ".xlsx";
                    filesNamesToExport.Add(fileAnuladoBCE.FileDownloadName);
                    filesToExport.Add(fileAnuladoBCE);
                }
                #endregion

                #region INVALIDACION BCC
                if (invalidadoPorFlags.HasFlag(InvalidacionPeriodoContable.ReciboEmitido))
                {
                    // The false argument selects non-cancelled receipts, and the block at 324
                    // passes true for cancelled ones.
                    var exportBCC = PeriodoContableExportable.ExportarDeltaRecibos(id, false);
                    var fileBCC = CrearFileExcel(exportBCC,
                        string.Format(nombreEmpresa + "-Comprobantes-Fiscales-Recibidos-BCC-{0}-{1}", fecha.ToString("yyyyMMdd"), fechaFin.ToString("yyyyMMdd")));
                    filesNamesToExport.Add(fileBCC.FileDownloadName);
                    filesToExport.Add(fileBCC);
                }

                if (invalidadoPorFlags.HasFlag(InvalidacionPeriodoContable.ReciboAnulado))
                {
                    var exportBCCANU = PeriodoContableExportable.ExportarDeltaRecibos(id, true);
                    var fileBCCANU = CrearFileExcel(exportBCCANU,
                        string.Format(nombreEmpresa + "-Comprobantes-Fiscales-Recibidos-Anulados-BCC-{0}-{1}", fecha.ToString("yyyyMMdd"), fechaFin.ToString("yyyyMMdd")));
                    filesNamesToExport.Add(fileBCCANU.FileDownloadName);
                    filesToExport.Add(fileBCCANU);
                }
                #endregion


                // getContenidoTXT returns null when it fails, so the zip is still built without
                // Codigo.txt. The text file only gets lines for names that contain its markers.
                var txt = getContenidoTXT(filesNamesToExport);
                if (txt != null)
                {
                    filesToExport.Add(txt);
                }

                var res = new MemoryStream();

                using (ZipFile zip = new ZipFile())
                {
                    foreach (var file in filesToExport)
                    {
                        // Entries are keyed by download name, so two files with the same name make
                        // AddEntry throw and the catch returns null.
                        zip.AddEntry(file.FileDownloadName, file.FileStream);
                    }

                    // Save runs before the ZipFile is disposed, because the entries read their
                    // source streams while saving.
                    zip.Save(res);
                }

                // The stream is rewound after saving so File() sends the archive from its first
                // byte.
                res.Position = 0;
                if (modificarFechaExport)
                {
                    // The period is marked as exported with the current time only after the zip
                    // was built. A failure earlier leaves the period unmarked.
                    PeriodoContableExportable.MarcarComoExportado(id, DateTime.Now);
                }

                // The archive name uses the full company name from session, not the four-character
                // prefix.
                return File(res, MimeTypes.app_zip, "Comprobantes-Contable-" + (string)System.Web.HttpContext.Current.Session["nombre_empresa"] + "_" + fechaFin.ToString("dd.MM.yyyy") + ".zip");
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "ExportacionExcelController::getExportacionDeltaPeriodo - fallo la exportacion", ex);
                return null;
            }
        }

        [AuthorizeUser(feature = Features.InCfneRecibidosExportContable)]
        public FileStreamResult ExportarExcelCfneRecibidos(int Filtro, int? TipoCfne, string Serie, string NumeroDesde, string NumeroHasta,
            int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, string Rut)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, "ExportCSVController.ExportarExcelCFERecibidos login=" + user.Login);
            // An IdEmpresa of 0 skips the company authorization check, and the filters then carry
            // 0 as the company.
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);
            ExportacionExcelController exportCSVController = new ExportacionExcelController();
            var columnasReporte = (CfneRecibidosColumnasReporte)exportCSVController.LoadConfiguration(TipoExportacion.CfneRecibidos);
            // Filtro 1 filters by receipt date range, Filtro 2 by series and number range, and any
            // other value returns null. The date filter reads .Value on both dates, so a missing
            // date throws InvalidOperationException here, since this action has no try block.
            if (Filtro == 1)
            {
                //ExportarCfneRecibidoPorFechaComprobante
                var filtroFechaComprobante = new CfneRecibidoFilterByFechaComprobante()
                {
                    FechaComprobanteDesde = FechaComprobanteDesde.Value,
                    FechaComprobanteHasta = FechaComprobanteHasta.Value,
                    IdEmpresa = IdEmpresa,
                    TipoCfe = TipoCfne != null ? (CfeTypes?)TipoCfne.Value : null,
                    RutEmisor = Rut,
                };
                var resultado = CfneRecibido.ExportarExcel(columnasReporte, filtroFechaComprobante);
                return CrearFileExcel(resultado, "cfe-Recibidos.xlsx");
            }
            else if (Filtro == 2)
            {
                //ExportarCfneRecibidoFiltro
                var filtroNumeroCfe = new CfneRecibidoFilterByNumber()
                {
                    Serie = Serie,
                    NumeroDesde = NumeroDesde,
                    NumeroHasta = NumeroHasta,
                    IdEmpresa = IdEmpresa,
                    RutEmisor = Rut,
                };
                // The CFE type is only set when one was sent, leaving the filter's default
                // otherwise.
                if (TipoCfne.HasValue)
                    filtroNumeroCfe.TipoCfe = (CfeTypes)TipoCfne.Value;
                var resultado = CfneRecibido.ExportarExcel(columnasReporte, filtroNumeroCfe);
                return CrearFileExcel(resultado, "cfe-Recibidos.xlsx");
            }
            else
                return null;
        }

        [AuthorizeUser(features = new Features[] { Features.ExportarResultadoConciliacion, Features.ExportarConciliacionFueraPlazo })]
        public FileStreamResult ExportarConciliacion(int idConciliacion)
        {
            var conciliacion = ConciliacionCfe.Get(idConciliacion);
            // With ?. a conciliation that is not found passes a null company id to the
            // authorization call.
            Autorizador.autorizarEmpresa(conciliacion?.IdEmpresa);
            var originalBase64 = ConciliacionCfe.ConsultarResultadoDescarga(idConciliacion);
            var filename = "ResultadoConciliacion";

            // The name gets the .zip extension only when there is content. With no content the
            // download is "ResultadoConciliacion" with zero bytes, because decoding an empty
            // string yields an empty array.
            if (!String.IsNullOrEmpty(originalBase64))
                filename = conciliacion.NombreArchivo + ".zip";

            byte[] data = Convert.FromBase64String(originalBase64 ?? String.Empty);

            MemoryStream stream = new MemoryStream(data);

            // The script-readable cookie lets the page detect that the download started, as in the
            // other download actions.
            HttpCookie cookie = new HttpCookie("fileDownload", "true")
            {
                HttpOnly = false
            };

            Response.Cookies.Add(cookie);

            return File(stream, MimeTypes.app_zip, filename);
        }

        public FileStreamResult ExportarExcelNoInformados(int id)
        {
            // Takes only the id, and the result goes straight to CrearFileExcel with a fixed name.
            var resultado = Cae.ExportarRangosNoInformadosExcel(id);
            return CrearFileExcel(resultado, "NumRangosNoUtilizado.xlsx");
        }

        public FileStreamResult ExportarContableCfeEmitidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta,
            int IdEmpresa, bool? Anulado, bool? ObservadoPorDgi, bool? RechazadoPorDgi, bool? RechazadoPorReceptor, int? TipoDocumentoReceptor,
            string DocumentoReceptor, DateTime? FechaFirmaDesde, DateTime? FechaFirmaHasta, string HoraDesde, string HoraHasta, DateTime? FechaDesde, DateTime? FechaHasta,
            string IdExterno, int? sucursal, int? caja, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, string moneda = null, bool? tieneRecibo = null, int? estadoPlataformaPago = null,
            bool? vencidos = null, int? TipoCfePago = null, bool? pendienteDeCobro = null, long? clienteCobranza = null, int? TipoDocumentoMandante = null, string DocumentoMandante = "",
            string NombreMandante = "", int? ModalidadDeVenta = null, bool IncluirCobranza = false, string usuario = null, bool? CuentaTerceros = null)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, "ExportacionExcelController::ExportarContableCfeEmitidos login=" + user.Login);
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);

            try
            {
                // The filter is built by the shared accounting helper, with the default export
                // type as its last argument.
                var filter = ExportacionContableController.GetFilterEmitidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa,
                    Anulado, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, TipoDocumentoReceptor,
                    DocumentoReceptor, FechaFirmaDesde, FechaFirmaHasta, HoraDesde, HoraHasta, FechaDesde, FechaHasta,
                    IdExterno, sucursal, caja, Etiqueta, ImporteDesde, ImporteHasta, moneda, tieneRecibo, estadoPlataformaPago,
                    vencidos, TipoCfePago, pendienteDeCobro, clienteCobranza, TipoDocumentoMandante, DocumentoMandante,
                    NombreMandante, ModalidadDeVenta, IncluirCobranza, usuario, CuentaTerceros, default(TipoExportacionContable));

                // Requests a compressed result with comma-separated fields in Excel mode, and
                // IncluirCobranza is passed both to the filter and here.
                var resultado = ExportacionMemory.Exportar(new ParametrosExportacion() { ComprimirResultado = true, SeparadorCampos = ',' }, filter, IncluirCobranza, TipoExportacionContable.Excel);

                // Blocks the request thread until the asynchronous export reports it is finished.
                var resultadoFinalizado = BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(resultado);

                var empresaPrepend = ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session["nombre_empresa"];

                // Only a compressed Excel result is returned as a file. Any other finished result
                // type yields null without an error.
                if (resultadoFinalizado is ResultadoExportacionComprimidaExcel)
                    return CrearFileExcel((ResultadoExportacion)resultadoFinalizado, empresaPrepend + "-exportacion-contable.zip");

                return null;
            }
            catch (FaultException<ApplicationFault> ex)
            {
                return MostrarMensajeYLogearErrorFaultException(ex);
            }
        }

        public FileStreamResult ExportarContableCfeRecibidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta,
            int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta,
            DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde,
            decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago,
            long? proveedorDeuda, bool? tieneRecibo, bool? vencidos, bool IncluirCobranza = false)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, "ExportacionExcelController::ExportarContableCfeRecibidos login=" + user.Login);
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);
            try
            {
                var filter = ExportacionContableController.GetFilterRecibidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, FechaAltaHasta,
                        FechaAltaDesde, Rut, Anulado, Estado, Etiqueta, ImporteDesde, ImporteHasta, Orden, CuentaTerceros, moneda, pendienteDePago,
                        proveedorDeuda, tieneRecibo, vencidos, IncluirCobranza);

                // Same flow as the issued-CFE export, but through the purchases exporter and the
                // received-CFE filter.
                var resultado = ExportacionMemoryCompras.Exportar(new ParametrosExportacion() { ComprimirResultado = true, SeparadorCampos = ',' }, filter, IncluirCobranza, TipoExportacionContable.Excel);

                var resultadoFinalizado = BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(resultado);

                var empresaPrepend = ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session["nombre_empresa"]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session["nombre_empresa"];

                if (resultadoFinalizado is ResultadoExportacionComprimidaExcel)
                    return CrearFileExcel((ResultadoExportacion)resultadoFinalizado, empresaPrepend + "-exportacion-contable.zip");

                return null;
            }
            catch (FaultException<ApplicationFault> ex)
            {
                return MostrarMensajeYLogearErrorFaultException(ex);
            }
        }


        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeUser(feature = Features.InVerHistorialStock)]
        public FileStreamResult ExportarExcelHistorialStock(long idProducto, int idSucursal, DateTime fechaDesde, DateTime fechaHasta)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, $"ExportCSVController::ExportarExcelHistorialStock idProducto={idProducto} idSucursal={idSucursal}, login={user.Login}");
            // The end date is moved to 23:59:59 of its day, so records from the whole last day are
            // included. Passing a date at midnight would otherwise cut that day off.
            var ultimoDiaHasta = new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day, 23, 59, 59);
            var resultado = BitacoraStock.ExportarHistorialStock(idProducto, idSucursal, fechaDesde, ultimoDiaHasta);
            // The file name uses the dates as received, without the end-of-day adjustment.
            string filename = "HistorialStock_" + fechaDesde.ToString("yyyyMMdd") + "_" + fechaHasta.ToString("yyyyMMdd");
            return CrearFileExcel(resultado, filename);
        }
    }
}

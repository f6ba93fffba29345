/*
 * Exposes HTTP actions for one company's accounting periods: list them, page through them, add
 * one, toggle its alert flag, and queue export files for a chosen month. Every action reads the
 * company id and user from the ASP.NET session and writes an info log before working. Reads go
 * through PeriodoContableExportable's filter queries, and writes go through its Insert and
 * MarcarParaAlertar. The write and export actions return "-1" on success, and "0" or an error text
 * on failure. Export results are appended to two parallel session lists, one of file results and
 * one of file names, which build up across calls in the same session.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using System.IO;
using BelreVex.Cfe.Common.Entities;
using Newtonsoft.Json.Serialization;
using RenlaNor.Client.Common;
using BelreVex.Cfe.Common;
using Trx.Messaging;
using Cylarix.GestionUcfe.Logging;
using FileStreamResult = System.Web.Mvc.FileStreamResult;
using FileContentResult = System.Web.Mvc.FileContentResult;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Filters declared on the class apply to every action below, so each one has the same session
    /// and error handling around it.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [SessionExpireFilter]
    [ExceptionHandling]
    public class PeriodoContadorController : ApiController
    {
        [AuthorizeApi(feature = Features.PeriodoContable)]
        [HttpGet]
        public ListaVM<PeriodoContableExportable> GetPeriodoContadorInicial(int tam, DateTime? fecha)
        {
            // The session must hold a Usuario; without it the log call below throws on the null
            // reference before any query runs.
            var usuario = ((BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, String.Format("Consulta Periodo contable de la empresa {0} en fecha {1}. Ejecutado por {2}",
                usuario.NombreFantasiaEmpresa,
                fecha,
                usuario.Login));
            // Filled by the out parameter of the query; in this action it is the only source of
            // r.total.
            var total = 0;
            var r = new ListaVM<PeriodoContableExportable>();
            var filter = new PeriodoContableExportableFilter()
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                Fecha = fecha
            };
            // The ?? swaps a null result for an empty list, so the Count and index checks below
            // always have a list to read.
            r.rows = PeriodoContableExportable.GetWithFilterFirst(filter, tam, out total) ?? new List<PeriodoContableExportable>();

            // left is day 1 of the previous month at midnight. A call on any day of month 5 gives
            // day 1 of month 4, and in January AddMonths rolls back to December of the prior year.
            DateTime dt = DateTime.Now.AddMonths(-1);
            var left = new DateTime(dt.Year, dt.Month, 1);
            // && binds tighter than ||. A period is created only when no fecha was given and
            // either the company has no rows or the first returned row is older than left. A
            // request with a fecha never inserts.
            if (!fecha.HasValue && r.rows.Count == 0 || (!fecha.HasValue && r.rows.Count != 0 && r.rows[0].Fecha < left))
            {
                // The placeholder period is not alerted, not invalidated, belongs to the session
                // company and is dated left.
                PeriodoContableExportable pcm = new PeriodoContableExportable();
                pcm.Alertar = false;
                pcm.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
                pcm.Invalidado = false;
                pcm.Fecha = left;
                pcm.Insert();

                // The same filter is queried again so the inserted row is returned, and total is
                // refreshed to count it.
                r.rows = PeriodoContableExportable.GetWithFilterFirst(filter, tam, out total) ?? new List<PeriodoContableExportable>();
            }
            // total comes from whichever query ran last.
            r.total = total;
            return r;
        }

        [AuthorizeApi(feature = Features.PeriodoContable)]
        [HttpGet]
        public ListaVM<PeriodoContableExportable> GetPeriodoContadorPaginado(int tam, DateTime? fecha, int page)
        {
            var usuario = ((BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, String.Format("Consulta Periodo contable de la empresa {0} en fecha {1} paginada página {2}. Ejecutado por {3}",
                usuario.NombreFantasiaEmpresa,
                fecha,
                page,
                usuario.Login));
            var r = new ListaVM<PeriodoContableExportable>();
            var filter = new PeriodoContableExportableFilter()
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                Fecha = fecha
            };
            // Only the requested page is returned; r.total is never assigned here.
            r.rows = PeriodoContableExportable.GetWithFilterPage(filter, tam, page) ?? new List<PeriodoContableExportable>();
            return r;
        }

        [AuthorizeApi(feature = Features.PeriodoContable)]
        [HttpPost]
        public string altaPeriodo(PeriodoContableExportable periodo)
        {
            var usuario = ((BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, String.Format("Alta nuevo periodo de la empresa {0} en fecha {1} alertar {2}. Ejecutado por {3}",
                usuario.NombreFantasiaEmpresa,
                periodo.Fecha,
                periodo.Alertar,
                usuario.Login));
            try
            {
                // A new entity is built instead of inserting the posted object. Only Fecha and
                // Alertar come from the request, Invalidado is forced false and IdEmpresa comes
                // from the session, so a client cannot set the company.
                PeriodoContableExportable pe = new PeriodoContableExportable();
                pe.Fecha = periodo.Fecha;
                pe.Alertar = periodo.Alertar;
                pe.Invalidado = false;
                pe.IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
                pe.Insert();
                // "-1" means success to callers of this controller; "0" means the insert threw and
                // the error was logged.
                return "-1";
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, "Error altaPeriodo", e);
                return "0";
            }
        }

        [AuthorizeApi(feature = Features.PeriodoContable)]
        [HttpPost]
        public string MarcarParaAlertar(PeriodoContableExportable p)
        {
            var usuario = ((BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, String.Format("Cambiar a alertar en Periodo de la empresa {0} id {1} a {2}. Ejecutado por {3}",
                usuario.NombreFantasiaEmpresa,
                p.Id,
                p.Alertar,
                usuario.Login));
            try
            {
                // The filter has no date, so it matches every period of the session company.
                var filter = new PeriodoContableExportableFilter()
                {
                    IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"]
                };
                int total;
                // This first call asks for one row only to learn the company's total count through
                // the out parameter.
                PeriodoContableExportable.GetWithFilterFirst(filter, 1, out total);
                var propio = false;
                if (total > 0)
                {
                    // The second call asks for total rows, fetching the whole list. If the company
                    // has 7 periods, the first call sets total to 7 and this one reads all 7.
                    foreach (var x in PeriodoContableExportable.GetWithFilterFirst(filter, total, out total) ?? new List<PeriodoContableExportable>())
                    {
                        // Ownership check: the posted Id must be one of the session company's
                        // periods. The loop keeps going after a match, which does not change the
                        // result.
                        if (x.Id == p.Id)
                        {
                            propio = true;
                        }
                    }
                }
                if (!propio)
                {
                    // An Id from another company, or a company with no periods, returns the same
                    // "0" as an exception, and nothing is changed.
                    return "0";
                }
                // Only the id and the new flag are passed, so other posted fields are ignored.
                PeriodoContableExportable.MarcarParaAlertar(p.Id, p.Alertar);
                return "-1";
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, "Error MarcarParaAlertar", e);
                return "0";
            }
        }

        [AuthorizeApi(feature = Features.PeriodoContable)]
        [HttpGet]
        public string exportarPeriodo(DateTime fecha, string tipo)
        {
            var usuario = ((BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, String.Format("Exportar {0} en fecha {1}, empresa {2}. Ejecutado por {3}",
                tipo,
                fecha,
                (int)HttpContext.Current.Session["IdEmpresa"],
                usuario.Login));

            try
            {
                // The session currency is cut to at most its first 4 characters and used as a file
                // name prefix. A 6-character value keeps characters 0 to 3, and a 3-character
                // value is kept whole. If "Moneda" is missing, this throws and the catch returns
                // the message.
                String moneda = ((string)HttpContext.Current.Session["Moneda"]).Length > 4 ? ((string)HttpContext.Current.Session["Moneda"]).Substring(0, 4) : (string)HttpContext.Current.Session["Moneda"];
                // The lists are created only once per session, so exports from earlier calls stay
                // queued next to new ones.
                if (HttpContext.Current.Session["ListExports"] == null)
                {
                    HttpContext.Current.Session["ListExports"] = new List<FileStreamResult>();
                }
                if (HttpContext.Current.Session["ListExportsNames"] == null)
                {
                    HttpContext.Current.Session["ListExportsNames"] = new List<string>();
                }
                var ge = new ExportCSVController();
                int idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
                FileStreamResult resultTemp = null;
                // fecha2 is the last day of fecha's month at midnight; a fecha on day 10 of a
                // 30-day month gives day 30. fecha itself keeps its own day, so the range starts
                // at fecha, not necessarily on day 1.
                var fecha2 = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));
                // Stored on every call, before the switch, whatever tipo is.
                HttpContext.Current.Session["ExcelMesExportacion"] = fecha2;
                switch (tipo) {
                    case "csv_emitidos":
                        // The start time is recorded only for this export type.
                        HttpContext.Current.Session["ExportCSVCfeEmitidosStart"] = DateTime.Now;
                        resultTemp = ge.ExportarCsvCfeEmitidos(6,
                            null, null, null, null, idEmpresa, null, null,
                        null, null, null, null, null, null, null, null,
                        fecha,
                        fecha2,
                        null, null, null,
                        null, null, null,
                        null, null, null, null, null, null, null,
                        null, null, null,
                        "", "", null, null
                        );
                        resultTemp.FileDownloadName = string.Format(moneda + "CFE_Emitidos_{0}_{1}", fecha.ToString("yyyyMMdd"), fecha2.ToString("yyyyMMdd")) + ".csv";
                        break;
                    case "csv_recibidos":
                        // Here the end-of-month value is passed before fecha, the reverse of the
                        // order in the emitidos call.
                        resultTemp = ge.ExportarCsvCfeRecibidos(2, null, null, null, null, idEmpresa,
                        fecha2, fecha, null, null, null, null, null, null, null, null, null,
                        null, null, null, null, null, null);
                        resultTemp.FileDownloadName = string.Format(moneda + "CFE_Recibidos_{0}_{1}", fecha.ToString("yyyyMMdd"), fecha2.ToString("yyyyMMdd")) + ".csv";
                        break;
                    case "xlsx_recibidos":
                        resultTemp = ge.ExportarExcelCfneRecibidos(1, null, null, null, null, idEmpresa, fecha2, fecha, null);
                        resultTemp.FileDownloadName = string.Format(moneda + "CFE_Recibidos_{0}_{1}", fecha.ToString("yyyyMMdd"), fecha2.ToString("yyyyMMdd")) + ".xlsx";
                        break;
                    case "xlsx_reporte_emitidos":
                        // The report cases do not set FileDownloadName here; they keep whatever
                        // name the returned result carries. The three flags choose between emitted
                        // and received documents and the extra variant.
                        resultTemp = ge.GetReporteTotalesComprobantesExcel(true, false, false, fecha, fecha2);
                        break;
                    case "xlsx_reporte_emitidos_recibidos":
                        resultTemp = ge.GetReporteTotalesComprobantesExcel(true, false, true, fecha, fecha2);
                        break;
                    case "xlsx_reporte_recibidos":
                        resultTemp = ge.GetReporteTotalesComprobantesExcel(false, false, false, fecha, fecha2);
                        break;
                    case "xlsx_reporte_recibidos_propios":
                        resultTemp = ge.GetReporteTotalesComprobantesExcel(false, false, true, fecha, fecha2);
                        break;
                    case "xlsx_reporte_impuestos":
                        resultTemp = ge.GetReporteImpuestosComprobantesExcel(fecha);
                        break;
                    case "txt_reporte_impuestos":
                        PDFController pc = new PDFController();
                        var temp = (FileContentResult)pc.GetReporteImpuestosComprobantesTXT(fecha, "");
                        // The text report arrives as a byte array and is wrapped in a
                        // MemoryStream, so it fits the FileStreamResult list used for every other
                        // type.
                        resultTemp = new FileStreamResult(new MemoryStream(temp.FileContents), temp.ContentType);
                        resultTemp.FileDownloadName = moneda + "CFE_Impuestos_" + fecha.ToString("yyyyMMdd") + ".txt";
                        break;
                    case "contable_xml":
                        var cont = new ExportacionContableController();
                        // This call returns a status string rather than a file. The file is
                        // fetched afterwards with a second call, so the two calls must stay in
                        // this order.
                        var res = cont.ExportarContableCfeEmitidos(6,
                            null, null, null, null, idEmpresa, null, null,
                        null, null, null, null, null, null, null, null,
                        fecha,
                        fecha2,
                        null, null, null,
                        null, null, null,
                        null, null, null, null, null, null, null,
                        null,
                        "", "", null, true, null, null
                        );
                        if (res == "-1")
                        {
                            resultTemp = ge.DownloadExportContableCfeEmitidos();
                            resultTemp.FileDownloadName = moneda + "CONTABLE_Emitidos_" + fecha.ToString("yyyyMMdd") + ".xml";
                        }
                        else
                        {
                            // On failure the status text is logged and returned prefixed with
                            // tipo, and nothing is added to the session lists.
                            Logger.Instance.Log(LogType.Error, res);
                            return tipo + ": " + res;
                        }

                        break;
                    case "CFE_EmitidosAnulados_csv":
                        resultTemp = ge.ExportarEmitidosAnulados(fecha,
                            fecha2, idEmpresa);
                        resultTemp.FileDownloadName = string.Format(moneda + "CFE_EmitidosAnulados_Anulados_Emitidos_{0}_{1}", fecha.ToString("yyyyMMdd"), fecha2.ToString("yyyyMMdd")) + ".csv";
                        break;
                    case "xml_recibos_invalidados":
                        // The file name gets an .xlsx extension while the case key says xml.
                        resultTemp = ge.GetRecibosExcel(1, null, idEmpresa, null, fecha, fecha2, false);
                        resultTemp.FileDownloadName = string.Format(moneda + "Recibos_Invalidados_{0}_{1}", fecha.ToString("yyyyMMdd"), fecha2.ToString("yyyyMMdd")) + ".xlsx";
                        break;
                }
                

                // A tipo that matches no case leaves resultTemp null, so reading its name below
                // throws and the catch returns tipo plus the exception message.
                var exportaciones = ((List<FileStreamResult>)HttpContext.Current.Session["ListExports"]);
                var nombresExportaciones = ((List<string>)HttpContext.Current.Session["ListExportsNames"]);
                // The two lists are appended together so the index of a file matches the index of
                // its name.
                exportaciones.Add(resultTemp);
                nombresExportaciones.Add(resultTemp.FileDownloadName);
                // The same list objects are written back to the session keys they came from.
                HttpContext.Current.Session["ListExports"] = exportaciones;
                HttpContext.Current.Session["ListExportsNames"] = nombresExportaciones;
                return "-1";
            }
            catch (Exception e)
            {
                // The catch covers every export type, and its message text is the same whichever
                // tipo failed.
                Logger.Instance.Log(LogType.Error, "Error ExportarCSVCFEEmitidos" + tipo, e);
                return tipo + ": " + e.Message;
            }
        }
    }
}

/*
 * Builds Excel reports and returns each one as a file download, one controller action per report.
 * Most actions first read the signed-in user from session and log the call. They then take the
 * company id and a company code from session, and build either a filter object or plain arguments
 * for a static export method on an entity class. The export result and a file name go to the
 * shared MandarArchivoDeExportacion helper. Session must already hold the user, the company code
 * and the company id, since a missing entry makes a cast or member access throw. File names start
 * with the first four characters of the company code, followed by the report name and often a
 * yyyyMMdd date.
 */
using System;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController : Controller
    {
        /// <summary>
        /// Exports totals per mandante for a date range. The pesos flag is used twice: it goes to
        /// the export call and it picks the wording of the file name.
        /// </summary>
        [AuthorizeUser(feature = Features.Consultas)]
        public FileStreamResult GetReporteMandante(DateTime fechaDesde, DateTime fechaHasta, bool pesos, int? tipoDoc, string nroDoc)
        {
            // The session user is cast without a check, so with no user in session the user.Login
            // access on the next line throws a NullReferenceException before anything is exported.
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            // The log line records the raw request values, including nroDoc even when it ends up
            // ignored below.
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteMandante by {0} with parameters: fechaDesde: {1}   fechaHasta: {2}  pesos: {3}  tipoDoc: {4}  nroDoc: {5}", user.Login, fechaDesde, fechaHasta, pesos, tipoDoc, nroDoc));

            // A document filter applies only when a document type is given. With tipoDoc null and
            // nroDoc "123", DocMandante stays null and the number is dropped.
            string docMandante = null;

            if (tipoDoc != null)
                docMandante = nroDoc;

            // Company-name prefix of the file name: keeps at most the first four characters, so
            // "12345" gives "1234" and "AB" stays "AB". A missing session value makes the cast
            // null and .Length throws before any report is built.
            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // The company id always comes from session, so a request can only export data for the
            // company of its own session.
            ComprobanteFiltroTotalesPorMandante filtro = new ComprobanteFiltroTotalesPorMandante()
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa]
                , FechaComprobanteDesde = fechaDesde
                , FechaComprobanteHasta = fechaHasta
                , TipoDocMandante = tipoDoc
                , DocMandante = docMandante
            };
            // The same pesos flag goes to the export, so the file name below matches the amounts
            // in the file.
            var resultado = ComprobanteTotalesPorMandante.ExportarReporteExcelDeTotalesPorMandante(filtro, pesos);

            // The two branches differ only in the middle word, Pesos or UnidadIndexada. Both use
            // the filter's dates, not the raw parameters, though here they are the same values.
            var nombreArchivoSinExt = "_ReporteTotales";
            string nombreArchivoConExt;
            if (pesos)
            {
                // Gives names like "_ReporteTotalesPesosDesde…_Hasta…", with both dates as
                // yyyyMMdd and with any time of day removed by the format.
                nombreArchivoConExt = string.Format(nombreArchivoSinExt + "PesosDesde{0}_Hasta{1}", filtro.FechaComprobanteDesde.ToString("yyyyMMdd"), filtro.FechaComprobanteHasta.ToString("yyyyMMdd"));
            }
            else
            {
                // Same shape as the pesos name with "UnidadIndexada" in its place.
                nombreArchivoConExt = string.Format(nombreArchivoSinExt + "UnidadIndexadaDesde{0}_Hasta{1}", filtro.FechaComprobanteDesde.ToString("yyyyMMdd"), filtro.FechaComprobanteHasta.ToString("yyyyMMdd"));
            }

            // The company prefix is joined straight onto a name that starts with "_", giving e.g.
            // "1234_ReporteTotalesPesosDesde20240101_Hasta20240131".
            return MandarArchivoDeExportacion(resultado, prefijoEmpresa + nombreArchivoConExt);
        }

        /// <summary>
        /// Tax report for one whole calendar month: only the year and month of fecha are used.
        /// </summary>
        [AuthorizeUser(feature = Features.Consultas)]
        public FileStreamResult GetReporteImpuestosComprobantesExcel(DateTime fecha)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteImpuestosComprobantesExcel by {0} ", user.Login));

            // Same four-character company prefix rule as the other actions.
            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // Month bounds: a fecha on the 17th of a 31-day month gives fechaDesde on the 1st and
            // fechaHasta on the 31st, both at midnight. DaysInMonth returns 29 for February in
            // leap years, so no day is lost.
            DateTime fechaDesde = new DateTime(fecha.Year, fecha.Month, 1);
            DateTime fechaHasta = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));
            // TipoDoc is fixed at 2 for every request, and the caller has no parameter to change
            // it.
            ComprobanteFiltroImpuestosFechaComprobante filtro = new ComprobanteFiltroImpuestosFechaComprobante()
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa],
                FechaComprobanteDesde = fechaDesde,
                FechaComprobanteHasta = fechaHasta,
                TipoDoc = 2
            };
            // The report format is fixed to Excel here, unlike the mandante report whose export
            // call takes no format.
            var resultado = ComprobanteImpuestosFechaComprobante.Exportar(filtro, FormatoGeneracionReporte.Excel);
            // The file name carries only the month-end date, so any fecha within the same month
            // yields the same name.
            var nombreArchivoFinal = prefijoEmpresa + "_ImpuestosFechaComprobante" + fechaHasta.ToString("yyyyMMdd");

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        [AuthorizeUser(feature = Features.Consultas)]
        public FileStreamResult GetReporteDeudoresExcel(DateTime fecha)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteDeudoresExcel for fecha {0} by {1}", fecha, user.Login));

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // Only the month's last day reaches the export, so any day in the month produces the
            // same balances and the same file name.
            DateTime fechaHasta = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

            // Both inputs of the export come from session and the computed month end; no filter
            // object is built.
            var resultado = Deudor.ExportarBalances((int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa], FormatoGeneracionReporte.Excel, fechaHasta);
            var nombreArchivoFinal = prefijoEmpresa + "_Deudores" + fechaHasta.ToString("yyyyMMdd");

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        [AuthorizeUser(feature = Features.Consultas)]
        public FileStreamResult GetReporteProveedorDeudaExcel(DateTime fecha)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteProveedorDeudaExcel for fecha {0} by {1}", fecha, user.Login));

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            DateTime fechaHasta = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

            // Same pattern as the debtor export, but through ProveedorDeuda with the month-end
            // cutoff.
            var resultado = ProveedorDeuda.ExportarBalances((int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa], FormatoGeneracionReporte.Excel, fechaHasta);
            // The file name is built exactly as in the debtor export, with its own fixed word and
            // the month-end date.
            var nombreArchivoFinal = prefijoEmpresa + "_CuentasPorCobrar" + fechaHasta.ToString("yyyyMMdd");

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// Daily closing report for one branch and one till, chosen by the sucursal and terminal
        /// parameters.
        /// </summary>
        [AuthorizeUser(feature = Features.Consultas)]
        public FileStreamResult GetReporteCierreParcialExcel(DateTime fecha, int sucursal, int terminal)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteCierreParcialExcel for fecha {0} by {1}", fecha, user.Login));

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // Rebuilding the date from its parts drops the time of day, so 14:30 on a day becomes
            // midnight of that day. Both the filter and the file name use this date.
            DateTime date = new DateTime(fecha.Year, fecha.Month, fecha.Day);

            ReporteCierreDeOperacionesFiltro filtro = new ReporteCierreDeOperacionesFiltro()
            {
                Fecha = date
                ,
                IdCaja = terminal
                ,
                IdSucursal = sucursal
                ,
                IdEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa]
            };

            var resultado = ReporteCierreDeOperaciones.ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte.Excel, filtro);
            var nombreArchivoFinal = prefijoEmpresa + "_ReporteCierreDiario" + date.ToString("yyyyMMdd");

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// Takes no parameters and exports the whole list of uninitialised clients for the
        /// session's company.
        /// </summary>
        [AuthorizeUser(feature = Features.Cobranzas)]
        public FileStreamResult GetReporteClientesNoInicializadosExcel()
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteCompletoClientesNoInicializadosExcel for user {0} ", user.Login));

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // The company id is the only input besides the fixed Excel format.
            var resultado = Deudor.ExportarNoInicializados((int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa], FormatoGeneracionReporte.Excel);
            var nombreArchivoFinal = prefijoEmpresa + "_ClientesNoInicializadosCompletos";

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// The supplier counterpart of the client export above, guarded by the CxP feature instead
        /// of Cobranzas.
        /// </summary>
        [AuthorizeUser(feature = Features.CxP)]
        public FileStreamResult GetReporteProveedoresNoInicializadosExcel()
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetReporteCompletoProveedoresNoInicializadosExcel for user {0} ", user.Login));

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            var resultado = ProveedorDeuda.ExportarNoInicializados((int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa], FormatoGeneracionReporte.Excel);
            var nombreArchivoFinal = prefijoEmpresa + "_ProveedoresNoInicializadosCompletos";

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// filtro picks the filter kind: 1 filters by date range and 2 by receipt number range.
        /// Parameters that belong to the other kind are ignored.
        /// </summary>
        [AuthorizeUser(feature = Features.Cobranzas)]
        public FileStreamResult GetRecibosExcel(int filtro, long? idCliente, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde = null, long? numeroHasta = null, string serie = null, int? cobrador = null, int? order = null)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetRecibosExcel by {0}", user.Login));

            // The literal text "null" in moneda is treated the same as no currency at all.
            if (moneda == "null") moneda = null;

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // The idEmpresa request parameter is overwritten by the session company, so its
            // incoming value never reaches the filter.
            idEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa];

            ReciboFilter filter = null;
            // Any filtro other than 1 or 2 leaves filter null, and that null is passed straight to
            // Recibo.ExportarExcel.
            switch (filtro)
            {
                case 1:
                    filter = new ReciboFilterByFecha
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        IdCobrador = cobrador,
                        Moneda = moneda,
                        Anulado = anulado,
                        Order = (order == null) ? (ReciboOrder?)null : (ReciboOrder)order
                    };
                    break;

                case 2:
                    filter = new ReciboFilterByNumero
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        IdCobrador = cobrador,
                        Order = (order == null) ? (ReciboOrder?)null : (ReciboOrder)order
                    };
                    break;
            }

            var resultado = Recibo.ExportarExcel(filter);
            var nombreArchivoFinal = prefijoEmpresa + "_Recibos";

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// Mirrors GetRecibosExcel for supplier receipts, with idProveedor in place of idCliente
        /// and no collector filter.
        /// </summary>
        [AuthorizeUser(feature = Features.CxP)]
        public FileStreamResult GetRecibosProveedorExcel(int filtro, long? idProveedor, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde, long? numeroHasta, string serie, int? order)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionVar_UserInfo];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("GetRecibosExcel by {0}", user.Login));

            // As for client receipts, the literal text "null" counts as no currency.
            if (moneda == "null") moneda = null;

            var prefijoEmpresa = ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Length > 4 ? ((string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa]).Substring(0, 4) : (string)System.Web.HttpContext.Current.Session[Constants.SessionVar_SucDsa];

            // The session company replaces the idEmpresa parameter here too.
            idEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.SessionVar_Empresa];

            ReciboProveedorFilter filter = null;
            // Values other than 1 or 2 again leave filter null for the export call.
            switch (filtro)
            {
                case 1:
                    filter = new ReciboProveedorFilterByFecha
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        Moneda = moneda,
                        Anulado = anulado,
                        Order = (order == null) ? (ReciboProveedorOrder?)null : (ReciboProveedorOrder)order
                    };
                    break;

                case 2:
                    filter = new ReciboProveedorFilterByNumero
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        Order = (order == null) ? (ReciboProveedorOrder?)null : (ReciboProveedorOrder)order
                    };
                    break;
            }

            var resultado = ReciboProveedor.ExportarExcel(filter);
            var nombreArchivoFinal = prefijoEmpresa + "_RecibosProveedor";

            return MandarArchivoDeExportacion(resultado, nombreArchivoFinal);
        }

        /// <summary>
        /// Unlike the other exports, this name has no company prefix and no date, and the signed-in
        /// user is not logged here.
        /// </summary>
        [AuthorizeUser(feature = Features.AdministracionCentralRecibidos)]
        public FileStreamResult ExportarCsvAceptacionComercial(int Filtro, int? TipoCfe, string Serie, int? Numero, string Rut, int? FormPago, DateTime? FechaDocumentoDesde, DateTime? FechaDocumentoHasta, int? Etiqueta, int? Orden)
        {
            // The filter arguments go unchanged to ExportacionExcelController's loader, with false
            // as its last argument.
            var resultadoExportacion = ExportacionExcelController.CargarExportacionCsvAceptacionComercial(Filtro, TipoCfe, Serie, Numero, Rut, FormPago, FechaDocumentoDesde, FechaDocumentoHasta, Etiqueta, Orden, false);

            // The two items of the returned tuple are passed, in order, to
            // CfeRecibido.ExportarExcel.
            var resultado = CfeRecibido.ExportarExcel(resultadoExportacion.Item1, resultadoExportacion.Item2);
            return MandarArchivoDeExportacion(resultado, "CFE_Recibidos");
        }
    }
}

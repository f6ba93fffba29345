/*
 * Turns report and document filters from a request into export calls and returns the produced file
 * or text. The emitted-document actions pass every request parameter to
 * ExportacionExcelController.CargarExportacionCsvCfeEmitidos and use the Item1 and Item2 of its
 * result, so filter rules live there rather than here. The download actions fetch an already
 * stored export by its id. The collection reports fill missing dates with the previous calendar
 * month and prefix file names with up to four characters of the session's company name. A
 * FaultException<ApplicationFault> from the totals report becomes a text file through
 * CargarErrorControlado.
 */
using System;
using System.ServiceModel;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Models;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Exportation;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class ExportCSVController : Controller
    {
        public ExportCSVController() {
        }

        #region "Privadas"

        /// <summary>
        /// Turns a failure into a small downloadable text result instead of letting the exception
        /// escape, and logs the same message it returns.
        /// </summary>
        private FileStreamResult CargarErrorControlado(Exception ex)
        {
            DateTime ahora = DateTime.Now;

            string mensaje = ex.Message;
            // Only two inner levels are read, with no separator between messages: messages "A",
            // "B" and "C" give "ABC", and a fourth level would be dropped.
            if (ex.InnerException != null)
            {
                mensaje += ex.InnerException.Message;
                if (ex.InnerException.InnerException != null)
                    mensaje += ex.InnerException.InnerException.Message;
            }
            // The inner exception is logged, not ex itself, so with no inner exception the
            // exception argument is null and only the joined message is recorded.
            Logger.Instance.Log(LogType.Error, mensaje, ex.InnerException);

            string nombre = "GestionUCFE27122222.txt";
            string texto = mensaje;
            // The text is encoded as UTF-8 and wrapped in a MemoryStream, which FileStreamResult
            // streams to the response.
            var bytes = Encoding.UTF8.GetBytes(texto);
            var viewFile = new MemoryStream(bytes);
            FileStreamResult fileStreamResult = new FileStreamResult(viewFile, nombre);

            Response.Charset = "UTF-16LE";
            return fileStreamResult;

        }

        #endregion

        #region "Emitidos"

        /// <summary>
        /// Full spreadsheet export of emitted documents; it shares its parameter list and
        /// filter-building call with ExportarCsvCfeEmitidosIdsList, and the two differ only in the
        /// final flag passed to that call and in what they return.
        /// </summary>
        [AuthorizeUser(feature = Features.VistaComprobantesEmitidos)]
        public FileStreamResult ExportarCsvCfeEmitidos(Int32 Filtro, 
            Int32? TipoCfe, 
            string Serie, 
            Int32? NumeroDesde, 
            Int32? NumeroHasta, 
            Int32 IdEmpresa, 
            Boolean? Anulado, 
            Boolean? ObservadoPorDgi, 
            Boolean? RechazadoPorDgi, 
            Boolean? RechazadoPorReceptor, 
            Int32? TipoDocumentoReceptor,
            string DocumentoReceptor, 
            DateTime? FechaFirmaDesde, 
            DateTime? FechaFirmaHasta, 
            string HoraDesde, 
            string HoraHasta, 
            DateTime? FechaDesde, 
            DateTime? FechaHasta,
            string IdExterno, 
            Int32? Sucursal, 
            Int32? Caja, 
            Int32? Etiqueta, 
            Decimal? ImporteDesde, 
            Decimal? ImporteHasta, 
            Int32? Orden,
            string moneda = null,
            bool? tieneRecibo = null,
            int? estadoPlataformaPago = null,
            bool? vencidos = null,
            int? TipoCfePago = null,
            bool? pendienteDeCobro = null,
            long? clienteCobranza = null,
            bool? cuentaTerceros = null,
            int? TipoDocumentoMandante = null, 
            string DocumentoMandante = "", 
            string NombreMandante= "",
            int? ModalidadDeVenta=null,
            string Usuario = null
            )
        {

            // Argument order must match CargarExportacionCsvCfeEmitidos exactly: the literal false
            // after cuentaTerceros and the trailing false are fixed here, and the trailing one is
            // the flag the ids-list action sets to true.
            var parametrosArmados = ExportacionExcelController.CargarExportacionCsvCfeEmitidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Anulado, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, TipoDocumentoReceptor, DocumentoReceptor,
                FechaFirmaDesde, FechaFirmaHasta, HoraDesde, HoraHasta, FechaDesde, FechaHasta, IdExterno, Sucursal, Caja, Etiqueta, ImporteDesde, ImporteHasta, Orden, moneda, tieneRecibo, estadoPlataformaPago, vencidos, TipoCfePago, pendienteDeCobro, clienteCobranza, cuentaTerceros, false, TipoDocumentoMandante, DocumentoMandante, NombreMandante, ModalidadDeVenta, Usuario , false);
            
            return GetArchivoExcel(CfeEmitido.ExportarExcel(parametrosArmados.Item1, parametrosArmados.Item2), "Comprobantes");
        }


        /// <summary>
        /// Returns the matching document ids as text instead of a file, built from a separate
        /// compressed export that holds only the id column.
        /// </summary>
        [AuthorizeUser(feature = Features.VistaComprobantesEmitidos)]
        public string ExportarCsvCfeEmitidosIdsList(Int32 Filtro,
            Int32? TipoCfe,
            string Serie,
            Int32? NumeroDesde,
            Int32? NumeroHasta,
            Int32 IdEmpresa,
            Boolean? Anulado,
            Boolean? ObservadoPorDgi,
            Boolean? RechazadoPorDgi,
            Boolean? RechazadoPorReceptor,
            Int32? TipoDocumentoReceptor,
            string DocumentoReceptor,
            DateTime? FechaFirmaDesde,
            DateTime? FechaFirmaHasta,
            string HoraDesde,
            string HoraHasta,
            DateTime? FechaDesde,
            DateTime? FechaHasta,
            string IdExterno,
            Int32? Sucursal,
            Int32? Caja,
            Int32? Etiqueta,
            Decimal? ImporteDesde,
            Decimal? ImporteHasta,
            Int32? Orden,
            string moneda = null,
            bool? tieneRecibo = null,
            int? estadoPlataformaPago = null,
            bool? vencidos = null,
            int? TipoCfePago = null,
            bool? pendienteDeCobro = null,
            long? clienteCobranza = null,
            bool? cuentaTerceros = null,
            int? TipoDocumentoMandante = null,
            string DocumentoMandante = "",
            string NombreMandante = "",
            int? ModalidadDeVenta = null,
            string Usuario = null
            )
        {

            var parametrosArmados = ExportacionExcelController.CargarExportacionCsvCfeEmitidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Anulado, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, TipoDocumentoReceptor, DocumentoReceptor,
                FechaFirmaDesde, FechaFirmaHasta, HoraDesde, HoraHasta, FechaDesde, FechaHasta, IdExterno, Sucursal, Caja, Etiqueta, ImporteDesde, ImporteHasta, Orden, moneda, tieneRecibo, estadoPlataformaPago, vencidos, TipoCfePago, pendienteDeCobro, clienteCobranza, cuentaTerceros, false, TipoDocumentoMandante, DocumentoMandante, NombreMandante, ModalidadDeVenta, Usuario, true);

            // Pipe-separated fields, no header line and a compressed result, so the text
            // decompressed below holds only data values.
            var parametrosExportacion = new ParametrosExportacion()
            {
                SeparadorCampos = '|',
                PrimeraLineaConEncabezado = false,
                ComprimirResultado = true
            };

            // Only CfeEmitido_Id is switched on, so every other column of the report is left out
            // of this export.
            var columnas = new CfeEmitidosColumnasReporte()
            {
                CfeEmitido_Id = true
            };

            ResultadoExportacion resultadoExportacion = null;

            // Filtro decides which filter type Item2 is cast to, so it must agree with the value
            // given to CargarExportacionCsvCfeEmitidos; a mismatched type throws
            // InvalidCastException. The values handled are 1 to 6, 8, 9 and 10; 7 or any other
            // value leaves resultadoExportacion null when it reaches the wait call.
            if (Filtro == 1)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByNumber)parametrosArmados.Item2); }
            else if (Filtro == 2)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterBySignDate)parametrosArmados.Item2); }
            else if (Filtro == 3)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByUuid)parametrosArmados.Item2); }
            else if (Filtro == 4)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByReceptor)parametrosArmados.Item2); }
            else if (Filtro == 5)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByTerminal)parametrosArmados.Item2); }
            else if (Filtro == 6)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByFechaComprobante)parametrosArmados.Item2); }
            else if (Filtro == 8)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterPendientes)parametrosArmados.Item2); }
            else if (Filtro == 9)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByMandante)parametrosArmados.Item2); }
            else if (Filtro == 10)
            { resultadoExportacion = CfeEmitido.Exportar(parametrosExportacion, columnas, (CfeEmitidoFilterByModalidadDeVenta)parametrosArmados.Item2); }

            // Only the object returned by EsperarPorExportacionFinalizada is inspected, not the
            // first result.
            var resultadoFinal = Exportacion.EsperarPorExportacionFinalizada(resultadoExportacion);

            string stringAsociado = "";
            // Text comes only from a ResultadoExportacionComprimida; for any other result type the
            // action returns an empty string.
            if (resultadoFinal is ResultadoExportacionComprimida)
            {
                var resultadoComprimido = resultadoFinal as ResultadoExportacionComprimida;
                stringAsociado = resultadoComprimido.Descomprimir();
            }

            return  stringAsociado; 

        }

        [AuthorizeUser(feature = Features.VistaComprobantesEmitidos)]
        public FileStreamResult GetExcelCfeEmitidos(int idExportacion)
        {
            // Reads the user under SesionBase.SesionUsuario; if that session entry is missing the
            // cast gives null and .Login throws before the file is fetched.
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo excel de CFE emitidos. Usuario: {0}.", usuario.Login));

            // The export is looked up only by idExportacion, and the returned value goes straight
            // to GetArchivoExcel under the name "Comprobantes".
            var array = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);
            return GetArchivoExcel(array, "Comprobantes");
        }

        #endregion

        #region Reportes de Cobranza
        /// <summary>
        /// Same download-by-id pattern as GetExcelCfeEmitidos, but gated by ReportesCobranza and
        /// named "Productos".
        /// </summary>
        [AuthorizeUser(feature = Features.ReportesCobranza)]
        public FileStreamResult GetExcelCfeProductos(int idExportacion)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo excel de CFE Productos. Usuario: {0}.", usuario.Login));
            var array = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);
            return GetArchivoExcel(array, "Productos");
        }

        /// <summary>
        /// Same download-by-id pattern, named "Stock".
        /// </summary>
        [AuthorizeUser(feature = Features.ReportesCobranza)]
        public FileStreamResult GetExcelCfeStock(int idExportacion)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo excel de Productos Stock. Usuario: {0}.", usuario.Login));
            var array = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);
            return GetArchivoExcel(array, "Stock");
        }
        
        /// <summary>
        /// Builds a totals-by-document-date report for emitted or received documents, detailed or
        /// summarised, in one of three currency modes.
        /// </summary>
        [AuthorizeUser(feature = Features.ReportesCobranza)]
        public FileStreamResult GetReporteTotalesComprobantesExcel(bool tipoEsEmitidos, bool detallado, bool pesos, DateTime? fechaDesde, DateTime? fechaHasta,
            Int32? sucursal = null, Int32? terminal = null, Int32? tipoDoc = null, string nroDoc = null, bool? tipoCambioFiscal = null)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo Excel de totales por fecha de comprobantes. tipoEsEmitidos '{0}', Usuario: {1}.", tipoEsEmitidos, usuario.Login));
            string Doc = null;
            // nroDoc is forwarded only when tipoDoc has a value; without a type the filter's Doc
            // stays null.
            if (tipoDoc.HasValue)
                Doc = nroDoc;
            // Keeps at most four characters of the company name: "Acme S.A." gives "Acme" and "AB"
            // stays "AB". A missing session value makes .Length throw.
            string nombreEmpresa = ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial];

            DateTime ahora = DateTime.Now;
            // Missing dates default to the whole previous month: on 2024-03-15 they give
            // 2024-02-01 to 2024-02-29, and on 2024-01-10 they give 2023-12-01 to 2023-12-31.
            ComprobanteFiltroTotalesFechaComprobante filter = new ComprobanteFiltroTotalesFechaComprobante()
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session[SesionBase.SesionIdEmpresa],
                FechaComprobanteDesde = fechaDesde ?? new DateTime(ahora.Year, ahora.Month, 1).AddMonths(-1),
                FechaComprobanteHasta = fechaHasta ?? new DateTime(ahora.Year, ahora.Month, 1).AddDays(-1),
                IdSucursal = sucursal,
                IdCaja = terminal,
                TipoDoc = tipoDoc,
                Doc = Doc,
                Detallado = detallado,
                Emitidos = tipoEsEmitidos
            };

            // Precedence: tipoCambioFiscal true wins over pesos, then pesos picks Pesos, and
            // anything else gives Dolares; a null or false tipoCambioFiscal falls through to the
            // pesos check.
            TipoMonedaReporte tMoneda;
            if(tipoCambioFiscal != null && tipoCambioFiscal == true)
            {
                tMoneda = TipoMonedaReporte.PesosTipoDeCambioFiscal;
            }else
            if (pesos == true)
            {
                tMoneda = TipoMonedaReporte.Pesos;
            }
            else
            {
                tMoneda = TipoMonedaReporte.Dolares;
            }

            // Only FaultException<ApplicationFault> is caught here, from the export call or the
            // name building; any other exception leaves the action.
            try
            {
                ResultadoExportacion resultadoGeneracion = ComprobanteTotalesFechaComprobante.ExportarReporteExcelDeTotalesPorFechaComprobante(filter, tMoneda);

                String titulo = detallado ? "Comprobantes totales por fecha de Comprobantes Detallado" : "Comprobantes totales por fecha de Comprobantes Resumido";

                // A received-documents report swaps in a title with "Recibidos", keeping the
                // detailed or summarised ending.
                if (tipoEsEmitidos == false)
                {
                    titulo = detallado ? "Comprobantes Recibidos totales por fecha de Comprobantes Detallado" : "Comprobantes Recibidos totales por fecha de Comprobantes Resumido";
                }

                // The currency suffix follows the same precedence as tMoneda, and the dates come
                // from the filter, so defaulted dates also appear: e.g. "Comprobantes totales por
                // fecha de Comprobantes Resumido en moneda Pesos. Desde 2024-02-01 Hasta
                // 2024-02-29".
                string nombreArchivo = tipoCambioFiscal == true ? titulo + " a tipo de cambio fiscal. Desde " + filter.FechaComprobanteDesde.ToString("yyyy-MM-dd") + " Hasta " + filter.FechaComprobanteHasta.ToString("yyyy-MM-dd")
                    : pesos == true ? titulo + " en moneda Pesos. Desde " + filter.FechaComprobanteDesde.ToString("yyyy-MM-dd") + " Hasta " + filter.FechaComprobanteHasta.ToString("yyyy-MM-dd")
                    : titulo + " en moneda Dólares. Desde " + filter.FechaComprobanteDesde.ToString("yyyy-MM-dd") + " Hasta " + filter.FechaComprobanteHasta.ToString("yyyy-MM-dd");

                // The four-character prefix is joined directly to the title with no separator,
                // e.g. "AcmeComprobantes totales ...".
                return GetArchivoExcel(resultadoGeneracion, nombreEmpresa + nombreArchivo);
            }
            catch (FaultException<ApplicationFault> fex)
            {
                return CargarErrorControlado(fex);
            }
        }

        /// <summary>
        /// Exports the Misanex services report for the session company over a date range that
        /// defaults to the previous month.
        /// </summary>
        [AuthorizeUser(feature = Features.ReportesCobranza)]
        public FileStreamResult GetReporteMisanex(DateTime? fechaDesde, DateTime? fechaHasta)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo Excel del reporte misanex. FechaDesde '{0}', FechaHasta '{1}', Usuario: {2}.", fechaDesde, fechaHasta, usuario.Login));

            string nombreEmpresa = ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial];

            DateTime ahora = DateTime.Now;
            // Same defaulting as the totals report: both dates missing on 2024-03-15 give
            // 2024-02-01 to 2024-02-29; each date defaults on its own, so one may come from the
            // request and the other from the default.
            DateTime fDesde = fechaDesde ?? new DateTime(ahora.Year, ahora.Month, 1).AddMonths(-1);
            DateTime fHasta = fechaHasta ?? new DateTime(ahora.Year, ahora.Month, 1).AddDays(-1);

            // Unlike the totals report, there is no fault handling here; any exception from this
            // call leaves the action.
            ResultadoExportacion resultadoGeneracion = BelreVex.Cfe.Common.Entities.ServiciosUcfe.ExportarServiciosMisanex((int)System.Web.HttpContext.Current.Session[SesionBase.SesionIdEmpresa], fDesde, fHasta, FormatoGeneracionReporte.Excel);

            // The defaulted dates, not the raw parameters, go into the name, e.g. "AcmeMisanex.
            // Desde 2024-02-01 Hasta 2024-02-29".
            String nombreArchivo = String.Format("{0}Misanex. Desde {1} Hasta {2}", nombreEmpresa, fDesde.ToString("yyyy-MM-dd"), fHasta.ToString("yyyy-MM-dd"));

            return GetArchivoExcel(resultadoGeneracion, nombreArchivo);
        }

        /// <summary>
        /// Withholdings and receipts report for the session company; sinAgrupar is passed unchanged
        /// to the export and does not change the file name.
        /// </summary>
        [AuthorizeUser(feature = Features.ReportesCobranza)]
        public FileStreamResult GetReporteResguardos(DateTime? fechaDesde, DateTime? fechaHasta, bool sinAgrupar)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SesionBase.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("Descargar archivo Excel de retenciones y resguardos. FechaDesde '{0}', FechaHasta '{1}', Usuario: {2}.", fechaDesde, fechaHasta, usuario.Login));

            string nombreEmpresa = ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Length > 4 ? ((String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial]).Substring(0, 4) : (String)System.Web.HttpContext.Current.Session[SesionBase.RazonSocial];

            DateTime ahora = DateTime.Now;
            // Same previous-month defaults as the other collection reports, worked out from the
            // server clock at request time.
            DateTime fDesde = fechaDesde ?? new DateTime(ahora.Year, ahora.Month, 1).AddMonths(-1);
            DateTime fHasta = fechaHasta ?? new DateTime(ahora.Year, ahora.Month, 1).AddDays(-1);

            ResultadoExportacion resultadoGeneracion = RetencionResguardo.ExportarReporteRetencionResguardo((int)System.Web.HttpContext.Current.Session[SesionBase.SesionIdEmpresa], fDesde, fHasta,
                FormatoGeneracionReporte.Excel, sinAgrupar);

            // Name layout matches the Misanex report: company prefix, report title, then both
            // dates as yyyy-MM-dd.
            String nombreArchivo = String.Format("{0}RetenciónYResguardos. Desde {1} Hasta {2}", nombreEmpresa, fDesde.ToString("yyyy-MM-dd"), fHasta.ToString("yyyy-MM-dd"));

            return GetArchivoExcel(resultadoGeneracion, nombreArchivo);
        }

        #endregion
    }
}

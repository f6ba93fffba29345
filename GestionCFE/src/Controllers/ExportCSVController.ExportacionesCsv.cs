/*
 * Serves export downloads and export-file names for received CFEs, sent and received envelopes,
 * issuers/receivers, CAEs, CAE ranges, daily reports and customer/supplier account statements.
 * Each action logs the session user's login, mostly checks the company with Autorizador, and loads
 * column settings from a stored configuration. It then builds a filter object from the query
 * parameters and asks the matching entity class for the export. The result is passed, with a file
 * name from Resources, to FileStreamResultFromResult, except for the id-list action, which returns
 * a file name string. The received-CFE actions delegate filter building to
 * ExportacionExcelController.CargarExportacionCsvCfeRecibidos, which returns a pair whose second
 * item is the filter.
 */
using GestionCFE.Utils;
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController : Controller
    {
        /// <summary>
        /// Unlike the other actions, this one does no logging and no Autorizador call here; filter
        /// building is left to CargarExportacionCsvCfeRecibidos.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeRecibidosDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvCfeRecibidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta, DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos)
        {
            // Item1 and Item2 of the returned tuple are passed as they are to
            // CfeRecibido.ExportarExcel; the two trailing literals are false here, while the
            // id-list variant passes false, true.
            var exportacion = ExportacionExcelController.CargarExportacionCsvCfeRecibidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, FechaAltaHasta, FechaAltaDesde, Rut, Anulado, Estado, Etiqueta,
                ImporteDesde, ImporteHasta, Orden, CuentaTerceros,
                moneda, pendienteDePago, proveedorDeuda, tieneRecibo, vencidos, false, false);

            var result = CfeRecibido.ExportarExcel(exportacion.Item1, exportacion.Item2);

            return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionCfeProcesados);
        }

        /// <summary>
        /// Builds a pipe-separated, compressed export holding only received-CFE ids, waits for it,
        /// and returns the name produced by decompressing it.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeRecibidosDadaDeAltaConsultar)]
        public string ExportarCsvCfeRecibidosIdsList(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta, DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos)
        {
            var exportacion = ExportacionExcelController.CargarExportacionCsvCfeRecibidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, FechaAltaHasta, FechaAltaDesde, Rut, Anulado, Estado, Etiqueta,
                ImporteDesde, ImporteHasta, Orden, CuentaTerceros,
                moneda, pendienteDePago, proveedorDeuda, tieneRecibo, vencidos, false, true);

            // Pipe as field separator, no header line and a compressed result: the output is a
            // bare list of values, one per line, as the CSV writer lays it out.
            var paramExportacion = new ParametrosExportacion() { SeparadorCampos = '|', PrimeraLineaConEncabezado = false, ComprimirResultado = true };
            // Only the CfeRecibido_Id column is switched on, so every record yields just its id.
            var columnasAExportar = new CfeRecibidosColumnasReporte() { CfeRecibido_Id = true };

            ResultadoExportacion resultadoExportacion = null;
            // Filtro picks the concrete filter type that Item2 is cast to; the cast throws
            // InvalidCastException if Item2 is not that type. Filtro 2 and 6 both use
            // CfeRecibidoFilterByFechaComprobante.
            if (Filtro == 1)
            {
                resultadoExportacion = CfeRecibido.Exportar(paramExportacion, columnasAExportar, (CfeRecibidoFilterByNumber)exportacion.Item2);
            }
            else if (Filtro == 2)
            {
                resultadoExportacion = CfeRecibido.Exportar(paramExportacion, columnasAExportar, (CfeRecibidoFilterByFechaComprobante)exportacion.Item2);

            }
            else if (Filtro == 3)
            {
                resultadoExportacion = CfeRecibido.Exportar(paramExportacion, columnasAExportar, (CfeRecibidoFilterByFechaEnvioErp)exportacion.Item2);

            }
            else if (Filtro == 5)
            {
                resultadoExportacion = CfeRecibido.Exportar(paramExportacion, columnasAExportar, (CfeRecibidoFilterByFechaAlta)exportacion.Item2);
            }
            else if (Filtro == 6)
            {
                resultadoExportacion = CfeRecibido.Exportar(paramExportacion, columnasAExportar, (CfeRecibidoFilterByFechaComprobante)exportacion.Item2);

            }

            // Blocks until the export reports it has finished, then inspects the final result.
            var resultado = Exportacion.EsperarPorExportacionFinalizada(resultadoExportacion);
            string nombreArchivo = "";

            // Only a compressed result yields a name; any other result type leaves nombreArchivo
            // as the empty string.
            if (resultado is ResultadoExportacionComprimida)
            {
                var resultadoComprimido = resultado as ResultadoExportacionComprimida;
                // Descomprimir's returned string becomes the action's response body.
                nombreArchivo = resultadoComprimido.Descomprimir();
            }

            return nombreArchivo;
        }

        /// <summary>
        /// Downloads an export that was already produced, looked up by its id, under the
        /// processed-CFE file name.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeRecibidosDadaDeAltaConsultar)]
        public FileStreamResult GetExcelCfeRecibidos(int idExportacion)
        {
            // The session user is cast to Usuario and its Login is read for the log line; a
            // missing session entry makes usr null and the Login access throws.
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelCfeRecibidos, usr.Login));

            // The stored export is fetched through CfeBase, not CfeRecibido, using only the id
            // passed in.
            var archivoBytes = CfeBase.ObtenerArchivoExportacionCfe(idExportacion);

            return FileStreamResultFromResult(archivoBytes, Resources.NombreArchivoExportacionCfeProcesados);
        }

        /// <summary>
        /// filter 1 exports by date, 3 by receiver RUT, and any other value, e.g. 2, exports queued
        /// envelopes.
        /// </summary>
        [AuthorizeUser(feature = Features.SobresCfeEmitidosDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvSobresEmitidos(int filter, bool? esEnvioADgi, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutReceptor)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelSobreEmitidos, usr.Login));

            // Runs before any column configuration or data is loaded, so the company check comes
            // first.
            Autorizador.autorizarEmpresa(idEmpresa);

            var exportacion = new ExportacionExcelController();
            // The loaded configuration is cast to SobresEmitidosColumnasReporte; a stored
            // configuration of another type throws InvalidCastException.
            var columnasAExportar = (SobresEmitidosColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasSobreEmitidos);

            if (filter == 1)
            {
                // Requires idEmpresa, fechaFrom and fechaTo to have values; .Value on a null
                // Nullable throws InvalidOperationException. estado stays nullable and is cast
                // straight to the enum.
                var finterFecha = new SobreEmitidoFilterByDate()
                {
                    IdEmpresa = idEmpresa.Value,
                    EsEnvioADgi = esEnvioADgi,
                    Estado = (EstadoSobreEmitido?)estado,
                    FechaSobreFrom = fechaFrom.Value,
                    FechaSobreTo = fechaTo.Value
                };

                var result = SobreEmitido.ExportarExcel(columnasAExportar,finterFecha);

                return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionSobresEmitidos);
            }
            else if (filter == 3)
            {
                // Same date and company preconditions as the date filter; rutReceptor is passed
                // through as received, empty string included.
                var finterRutReceptor = new SobreEmitidoFilterByRutReceptor()
                {
                    FechaSobreFrom = fechaFrom.Value,
                    FechaSobreTo = fechaTo.Value,
                    IdEmpresa = idEmpresa.Value,
                    RutReceptor = rutReceptor
                };

                var result = SobreEmitido.ExportarExcel(columnasAExportar, finterRutReceptor);

                return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionSobresEmitidos);
            }
            else
            {
                // Here IdEmpresa keeps its nullable form, but esEnvioADgi must have a value or
                // .Value throws.
                var filterEncolado = new SobreEmitidoFilterByEncolado() {
                    IdEmpresa = idEmpresa,
                    EsEnvioADgi = esEnvioADgi.Value
                };
                var result = SobreEmitido.ExportarExcel(columnasAExportar, filterEncolado);

                return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionSobresEmitidos);
            }
        }

        /// <summary>
        /// filter 1 exports by date; every other value exports by issuer RUT. Both branches need
        /// idEmpresa, fechaFrom and fechaTo to be non-null.
        /// </summary>
        [AuthorizeUser(feature = Features.SobresCfeRecibidosDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvSobresRecibidos(int filter, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutEmisor)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelSobreRecibidos, usr.Login));

            Autorizador.autorizarEmpresa(idEmpresa);

            var exportacion = new ExportacionExcelController();
            var columnasAExportar = (SobresRecibidosColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasSobreRecibidos);

            if (filter == 1)
            {
                var finterFecha = new SobreRecibidoFilterByDate()
                {
                    IdEmpresa = idEmpresa.Value,
                    Estado = (EstadoSobreRecibido?)estado,
                    FechaSobreFrom = fechaFrom.Value,
                    FechaSobreTo = fechaTo.Value
                };

                var result = SobreRecibido.ExportarExcel(columnasAExportar,finterFecha);

                return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionSobresRecibidos);
            }
            else
            {
                // Reached for any filter other than 1, e.g. 0 or 2, not only for one specific
                // code.
                var finterRutEmisor = new SobreRecibidoFilterByRutEmisor()
                {
                    FechaSobreFrom = fechaFrom.Value,
                    FechaSobreTo = fechaTo.Value,
                    IdEmpresa = idEmpresa.Value,
                    RutEmisor = rutEmisor
                };

                var result = SobreRecibido.ExportarExcel(columnasAExportar,finterRutEmisor);

                return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionSobresRecibidos);
            }
        }

        /// <summary>
        /// No company check here; the filter works only on the name, business name and RUT fields.
        /// </summary>
        [AuthorizeUser(feature = Features.EmisorReceptorDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvEmisorReceptor(string NombreFantasia, string RazonSocial, string RUT)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelEmisorReceptor, usr.Login));

            // Empty text boxes arrive as "", so they are turned into null before going into
            // EmisorReceptorFilter.
            if (NombreFantasia == "") NombreFantasia = null;
            if (RazonSocial == "") RazonSocial = null;
            if (RUT == "") RUT = null;

            var exportacion = new ExportacionExcelController();
            var columnasAExportar = (EmisorReceptorColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasEmisorReceptor);
            var type = typeof(EmisorReceptorColumnasReporte);
            // Reads every public property of the column settings and casts its value to bool, so
            // all properties must be bool. If none is true, e.g. all false in the stored
            // configuration, AsignarCamposPorDefecto is called so the export has at least the
            // default columns.
            if (type.GetProperties().Where(pi => (bool)pi.GetValue(columnasAExportar, null)).Count() == 0) columnasAExportar.AsignarCamposPorDefecto();

            var filter = new EmisorReceptorFilter() { NombreFantasia = NombreFantasia, RazonSocial = RazonSocial, Rut = RUT };
            var result = EmisorReceptor.ExportarExcel(columnasAExportar,filter);

            return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionEmisorReceptor);
        }

        /// <summary>
        /// Ints from the query are cast to CfeTypes, and totUtilizado and vencido stay null when
        /// not given.
        /// </summary>
        [AuthorizeUser(feature = Features.CaeDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvCae(int? TipoCfe, string Serie, int? Numero, int? idEmpresa, bool? totUtilizado, bool? vencido)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelCae, usr.Login));

            Autorizador.autorizarEmpresa(idEmpresa);

            // A blank series becomes null before it goes into CaesFilter.
            if (Serie == "") Serie = null;

            var exportacion = new ExportacionExcelController();
            var columnasAExportar = (CaeColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasCae);
            var filter = new CaesFilter()
            {
                TipoCfe = (CfeTypes?)TipoCfe,
                Serie = Serie,
                Numero = Numero,
                IdEmpresa = idEmpresa,
                TotalmenteUtilizado = totUtilizado,
                Vencido = vencido
            };

            var result = Cae.ExportarExcel(columnasAExportar, filter);

            return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionCae);
        }

        /// <summary>
        /// Same flow as the CAE export, with extra filters for cash-register assignment and
        /// numbering gaps.
        /// </summary>
        [AuthorizeUser(feature = Features.CaeDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvRangoCae(int? asignadoCaja, int? TipoCfe, string Serie, int? Numero, int? idEmpresa, bool? totUtilizado, bool? saltosNumeracion)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelRangoCae, usr.Login));

            Autorizador.autorizarEmpresa(idEmpresa);

            if (Serie == "") Serie = null;

            var exportacion = new ExportacionExcelController();
            var columnasAExportar = (RangoCaeColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasRangoCae);
            var filter = new RangosCaeFilter()
            {
                AsignadoACaja = asignadoCaja,
                IdEmpresa = idEmpresa,
                Numero = Numero,
                Serie = Serie,
                TotalmenteUtilizado = totUtilizado,
                HaySaltosDeNumeracion = saltosNumeracion
            };

            // TipoCfe is assigned only when supplied; otherwise the filter keeps the value
            // RangosCaeFilter starts with.
            if (TipoCfe != null) filter.TipoCfe = (CfeTypes?)TipoCfe;
            var result = RangoCae.ExportarExcel(columnasAExportar, filter);

            return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionRangoCae);
        }

        /// <summary>
        /// estado is optional; fechaFrom and fechaTo are non-nullable, so binding needs both.
        /// </summary>
        [AuthorizeUser(feature = Features.ReporteDiarioDadaDeAltaConsultar)]
        public FileStreamResult ExportarCsvReporteDiario(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, EstadoReporte? estado)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelReporteDiario, usr.Login));

            Autorizador.autorizarEmpresa(idEmpresa);

            var exportacion = new ExportacionExcelController();
            var columnasAExportar = (ReporteDiarioColumnasReporte)exportacion.LoadConfiguration(Resources.CnfExportExcelColumnasReporteDiario);
            var filter = new ReporteFilterByDate() { IdEmpresa = idEmpresa, FechaFrom = fechaFrom, FechaTo = fechaTo, Estado = estado };

            var result = Reporte.ExportarExcel(columnasAExportar, filter);

            return FileStreamResultFromResult(result, Resources.NombreArchivoExportacionReporteDiario);
        }

        /// <summary>
        /// Builds an Excel account statement for a customer in one currency and names the file
        /// after the customer's business name and the date range.
        /// </summary>
        [AuthorizeUser(feature = Features.CuentaCorrienteClientesDadaDeAltaConsultar)]
        public FileStreamResult ExportarExcelEstadoCuenta(long idCliente, string moneda, DateTime FechaDesde, DateTime FechaHasta)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaEstadoCuenta, idCliente, moneda, usr.Login));

            // The rounding setting is unboxed from Session as int; a missing entry or a value of
            // another type throws when cast.
            var result = MovimientoCuentaCliente.ExportarEstadoCuenta(idCliente, (int)Session[Resources.SessionRoundingValue], moneda, FechaDesde, FechaHasta, FormatoGeneracionReporte.Excel);
            var razonSocial = Cliente.Get(idCliente,false).RazonSocial;
            // Every match of the RegExpNombreArchivo pattern is removed from the business name
            // before it is used in the file name.
            Regex rgx = new Regex(Resources.RegExpNombreArchivo);
            razonSocial = rgx.Replace(razonSocial, "");
            // The cleaned name is joined between two resource fragments to form the format string,
            // and the two dates, formatted with FormatDateyMDash, then fill its placeholders.
            var nombreArchivo = string.Format(Resources.NombreArchivoExportacionEstadoCuenta + razonSocial + Resources.NombreArchivoExportacionEstadoCuentaDespuesRazonSocial, FechaDesde.ToString(Resources.FormatDateyMDash), FechaHasta.ToString(Resources.FormatDateyMDash));

            return FileStreamResultFromResult(result, nombreArchivo);
        }

        /// <summary>
        /// Same steps as the customer statement, built from supplier account movements under the
        /// supplier-statement file prefix.
        /// </summary>
        [AuthorizeUser(feature = Features.CuentasCorrientesProveedoresDadaDeAltaConsultar)]
        public FileStreamResult ExportarExcelEstadoCuentaProveedor(long idProveedor, string moneda, DateTime FechaDesde, DateTime FechaHasta)
        {
            var usr = (Usuario)System.Web.HttpContext.Current.Session[Resources.SessionKeyForUsuario];
            Logger.Instance.Log(LogType.Info, string.Format(Resources.MensajeUsuarioExportaExcelEstadoCuenta, idProveedor, moneda, usr.Login));

            var result = MovimientoCuentaProveedor.ExportarEstadoCuenta(idProveedor, (int)Session[Resources.SessionRoundingValue], moneda, FechaDesde, FechaHasta, FormatoGeneracionReporte.Excel);
            // The business name for the file is read through Cliente.Get with idProveedor as the
            // id.
            var razonSocial = Cliente.Get(idProveedor, false).RazonSocial;
            Regex rgx = new Regex(Resources.RegExpNombreArchivo);
            razonSocial = rgx.Replace(razonSocial, "");
            // Only the leading fragment differs from the customer statement; the trailing fragment
            // and the date placeholders are the same.
            var nombreArchivo = string.Format(Resources.NombreArchivoExportacionCtaCteProveedor + razonSocial + Resources.NombreArchivoExportacionEstadoCuentaDespuesRazonSocial, FechaDesde.ToString(Resources.FormatDateyMDash), FechaHasta.ToString(Resources.FormatDateyMDash));

            return FileStreamResultFromResult(result, nombreArchivo);
        }
    }
}

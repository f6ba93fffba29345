/*
 * Service operations over received and emitted CFEs. They build daily totals per CFE type, mark
 * earlier own CFEs as substituted when the incoming XML references them, and render received CFEs
 * to HTML and PDF. They also export CFE number ranges in batches, import CAE ranges, and apply
 * status changes that publish a notification. Data comes from UnitOfWork repositories, from an
 * IEntitiesPersistenceSession supplied by the caller, from in-memory caches, and from database
 * functions called by name through SqlProvider. Export runs are resumable: each call takes up to
 * 26 numbers, closes the Exportacion and records the next available range.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Exceptions raised by these operations go to CfeServiceFaultProvider for conversion into
    /// faults; EnforceFaultContract is off, so operations need no declared fault contract.
    /// </summary>
    [ErrorHandlingBehavior(EnforceFaultContract = false, ExceptionToFaultConverter = typeof(CfeServiceFaultProvider))]
    public class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Totals for a date range and house codes, collapsed to one row per day and CFE type and
        /// sorted by year, month, day, then type.
        /// </summary>
        public List<ComprobanteTotalesFechaComprobante> ObtenerTotalesFacturasPorCfe(DateTime desde, DateTime hasta, int codigoCasaMatriz, int codigoSucursalEmisor, int codigoCasaDgi)
        {
            // The repository may return several rows with the same day and type, for example rows
            // that differ in currency or CFNE flag; the grouping below merges them.
            var query = UnitOfWork.CfeRecibidoRepository.ObtenerTotalesFacturasPorCfe(desde, hasta, codigoCasaMatriz, codigoSucursalEmisor, codigoCasaDgi);


            // Grouping is on Year, Mes, Dia and TipoCfe only. Counts and amounts are summed: rows
            // with Cantidad 3 and 2 for the same day and type 101 yield one row with Cantidad 5.
            // EsCfne, TipoMoneda and CodigoCasaDgi come from the first row of each group, so a
            // group that mixes currencies is labelled with the first row's currency while its
            // amounts add across currencies.
            var result = query.GroupBy(g => new { g.Year, g.Mes, g.Dia, g.TipoCfe }).Select(c => new ComprobanteTotalesFechaComprobante()
            {
                Year = c.First().Year,
                Mes = c.First().Mes,
                Dia = c.First().Dia,
                Cantidad = c.Sum(cc => cc.Cantidad),
                MontoExportacionYAsimilados = c.Sum(cc => cc.MontoExportacionYAsimilados),
                MontoImpuestoPercibido = c.Sum(cc => cc.MontoImpuestoPercibido),
                MontoIvaEnSuspenso = c.Sum(cc => cc.MontoIvaEnSuspenso),
                MontoNetoIvaOtraTasa = c.Sum(cc => cc.MontoNetoIvaOtraTasa),
                MontoNetoIvaTasaBasica = c.Sum(cc => cc.MontoNetoIvaTasaBasica),
                MontoNetoIvaTasaMinima = c.Sum(cc => cc.MontoNetoIvaTasaMinima),
                MontoNoFacturable = c.Sum(cc => cc.MontoNoFacturable),
                MontoNoGravado = c.Sum(cc => cc.MontoNoGravado),
                MontoTotal = c.Sum(cc => cc.MontoTotal),
                MontoTotalAPagar = c.Sum(cc => cc.MontoTotalAPagar),
                TotalCreditosFiscales = c.Sum(cc => cc.TotalCreditosFiscales),
                TotalIvaOtraTasa = c.Sum(cc => cc.TotalIvaOtraTasa),
                TotalIvaTasaBasica = c.Sum(cc => cc.TotalIvaTasaBasica),
                TotalIvaTasaMinima = c.Sum(cc => cc.TotalIvaTasaMinima),
                TotalMontoRetenido = c.Sum(cc => cc.TotalMontoRetenido),
                EsCfne = c.First().EsCfne,
                TipoCfe = c.First().TipoCfe,
                TipoMoneda = c.First().TipoMoneda,
                CodigoCasaDgi = c.First().CodigoCasaDgi
            }).OrderBy(o => o.Year).ThenBy(o => o.Mes).ThenBy(o => o.Dia).ThenBy(o => o.TipoCfe).ToList();
            return result;
        }

        /// <summary>
        /// Marks own received CFEs of the same CodigoCasaMatriz as Sustituido when the incoming
        /// CFE's XML references them, then marks the incoming CFE as Parcialmente_sustituido if at
        /// least one was marked. Every read and state change goes through the caller's session, so
        /// all of them share its persistence scope.
        /// </summary>
        public void SustituirCfesAnteriores(CfeRecibido cfe, IEntitiesPersistenceSession session)
        {
            // When this house has no own CFEs, the method returns at once, and the current
            // document is never loaded or parsed.
            var cfesPropios = session.CfeRecibidoRepository.ObtenerCfesRecibidosPropios(cfe.CodigoCasaMatriz);
            if (cfesPropios.Count == 0) return;

            // Reads the stored original bytes of the incoming CFE's current document; its root
            // element's namespace declarations are the only part used here.
            var document = session.CfeRecibidoRepository.ObtenerDocumentoCfeActual(cfe.Id);
            var xmlDocument = XmlUtils.XmlDocumenFromBytes(document.DatosOriginales);
            var xmlAtributes = xmlDocument.DocumentElement.Attributes;

            // Collects the prefixes under which the DGI namespace is declared on the root element.
            var referencias = new List<string>();
            foreach (XmlAttribute attr in xmlAtributes)
            {
                // Only attributes whose name contains "xmlns:" and whose value is exactly
                // XmlUtils.DgiNamespace are kept. A default xmlns declaration has no colon and is
                // skipped.
                if (!attr.Name.Contains("xmlns:") || attr.Value != XmlUtils.DgiNamespace) continue;
                // Strips the six characters of "xmlns:" to keep the bare prefix, so xmlns:ns0
                // becomes ns0.
                referencias.Add(attr.Name.Remove(0, 6));
            }

            // Becomes true once any own CFE is marked, so the incoming CFE's state changes once at
            // most, after the loop.
            var parcialmenteSustituido = false;
            foreach (var cfePropio in cfesPropios)
            {
                // Own CFEs already recorded as substituted or partially substituted for their date
                // are skipped and keep their current state.
                if (CfeJaSustituido(cfePropio, session)) continue;
                // The own CFE's key (series, number, type and country of issue) is checked against
                // the collected prefixes; a positive result marks it Sustituido.
                if (existendoReferencia(cfePropio.Serie, cfePropio.NroCfe, cfePropio.TipoCfe, cfePropio.PaisEmision, referencias))
                {
                    CambiarEstadoCFE(cfePropio, EstadoCfe.Sustituido, session);
                    parcialmenteSustituido = true;
                }
                
            }
            // The incoming CFE is left unchanged when no own CFE matched.
            if(parcialmenteSustituido)
            {
                CambiarEstadoCFE(cfe, EstadoCfe.Parcialmente_sustituido, session);
            }

        }
        /// <summary>
        /// Reports whether a CFE with the same series, number, type and issuing country already
        /// sits in state Sustituido or Parcialmente_sustituido among the received CFEs of its
        /// voucher date.
        /// </summary>
        private Boolean CfeJaSustituido(CfeRecibido cfePropio, IEntitiesPersistenceSession session)
        {
            // The date is sent as a yyyy-MM-dd string, so only the calendar day of
            // FechaComprobante affects the lookup.
            var frefFec = cfePropio.FechaComprobante.ToString("yyyy-MM-dd");

            // Loads every received CFE for that day with 0 as the second argument, and does the
            // state and key filtering in memory.
            var listadoTodos = session.CfeRecibidoRepository.ObtenerCfesRecibidosFecha(frefFec, 0);
            var sustituidos = listadoTodos.Where(s => s.Estado == EstadoCfeRecibido.Sustituido);
            var sustituidosParciales = listadoTodos.Where(s => s.Estado == EstadoCfeRecibido.Parcialmente_sustituido);
            // Both filters use the same four-part key; a match in either state counts as already
            // substituted.
            var misSust = sustituidos.Where(x => x.Serie == cfePropio.Serie && x.NroCfe == cfePropio.NroCfe && x.TipoCfe == cfePropio.TipoCfe && x.PaisEmision == cfePropio.PaisEmision);
            var misSustParciales = sustituidosParciales.Where(x => x.Serie == cfePropio.Serie && x.NroCfe == cfePropio.NroCfe && x.TipoCfe == cfePropio.TipoCfe && x.PaisEmision == cfePropio.PaisEmision);
            if (misSust.Count() != 0) return true;
            if (misSustParciales.Count() != 0) return true;
            return false;
        }

        /// <summary>
        /// Returns received CFEs from the in-memory cache in the given state, with their lists
        /// loaded through UnitOfWork.LoadLists before returning.
        /// </summary>
        public List<CfeRecibido> ListarCfeRecibidoPorEstadoMemoryCache(EstadoCfeRecibido estado)
        {
            // Blocks on the cache's asynchronous read through Result. FindAll builds a new list,
            // so the filter does not change what the cache returns.
            var listado = EntitiesMemoryCache.CfesRecibidos.GetAllAsync().Result.FindAll(s => s.Estado == estado);

            UnitOfWork.LoadLists(listado);
            return listado;
        }

        /// <summary>
        /// For each received CFE, looks up PDF margins for its report and sets AltoLogo from the
        /// height of its generated QR image. The entities in the list are modified in place.
        /// </summary>
        public void SetDimensionesYAltoImagenEnCfePdfFormato(List<CfeRecibido> listado)
        {
            var dimensiones = ListarDimensionesPdf();

            foreach (var cfeRecibido in listado)
            {
                // The report name is derived from the CAE number, and it drives both the skip rule
                // and the margin lookup.
                var nombreReporte = Reports.Reports.GetNombreReporteDocPorNumero(cfeRecibido.CAE.Numero);
                // Reports whose name contains Prueba or ETicket are skipped, so their AltoLogo and
                // Definicion stay as they were.
                if (nombreReporte.Contains("Prueba") || nombreReporte.Contains("ETicket"))
                    continue;

                #region Calcular dimensiones
                // Uses the runtime type's direct base class, so only items whose immediate parent
                // is CfeExportacionItem count as export items.
                var itemsBase = cfeRecibido.Items.Select(s => s.GetType().BaseType);
                var tieneExportacion = itemsBase.Any(a => a == typeof(CfeExportacionItem));

                int marginLeft, marginRight, marginTop, marginButton;
                // First throws InvalidOperationException when the CFE has no document of type
                // Original.
                var doc = XmlUtils.XmlDocumenFromBytes(cfeRecibido.Documentos.First(s => s.TipoDocCfe == TipoDocumentoCfe.Original).DatosOriginales);
                var reportsUrl = doc.SelectSingleNode("/CFE/Addenda/Personalizado/ReportsUrl");
                // A stored dimension must match the export flag and the report name, compared in
                // upper case; for example, "efactura" matches a stored "EFactura" only when
                // TieneExportacion also agrees.
                var dimensionPdf = dimensiones.FirstOrDefault(ss => ss.TieneExportacion == tieneExportacion && ss.Nombre.ToUpper() == nombreReporte.ToUpper());
                var reporte = HelperPdf.GetNombreReporte(nombreReporte);
                // With no stored dimension, HelperPdf supplies the margins from the report name,
                // with its boolean options passed as false.
                if (dimensionPdf == null)
                {
                    marginLeft = HelperPdf.GetMarginLeft(nombreReporte, reporte);
                    marginRight = HelperPdf.GetMarginRight(nombreReporte, reporte, false, false);
                    marginTop = HelperPdf.GetMarginTop(nombreReporte, reporte);
                    marginButton = HelperPdf.GetMarginButton(nombreReporte, reporte, false);
                }
                else
                {
                    marginLeft = dimensionPdf.MarginLeft;
                    marginRight = dimensionPdf.MarginRight;
                    marginTop = dimensionPdf.MarginTop;
                    marginButton = dimensionPdf.MarginButton;
                }

                #endregion

                var reportGenerator = new ReportGeneratorPdf();
                // The CFE definition is built only when absent, so repeated calls reuse the one
                // already set.
                cfeRecibido.Definicion = cfeRecibido.Definicion ?? cfeRecibido.GetCfeDefinition();
                // EmisorAuxiliar is copied from Emisor before the QR image is generated from this
                // CFE.
                cfeRecibido.EmisorAuxiliar = cfeRecibido.Emisor;
                var image = reportGenerator.GetQrCode(cfeRecibido, cfeRecibido.Definicion, cfeRecibido.CodigoCasaMatriz);
                // The logo height is the QR image height in page units, truncated to int, plus 10:
                // a height of 80.6 gives 90.
                cfeRecibido.AltoLogo = ((int)image.Height.PageUnitValue) + 10;
            }
        }

        #region ObtenerTotalMontosPorEstado
        /// <summary>
        /// Adds one total per received state (Aprobado, Rechazado, Observado, Sustituido,
        /// Parcialmente_sustituido), with the IVA total added for Aprobado only.
        /// </summary>
        private void ObtenerTotalMontosCfesRecibidos(List<CfeRecibido> cfesRecibidos, Dictionary<string, decimal> totales)
        {
            ObtenerTotalMontosPorEstado(cfesRecibidos, EstadoCfeRecibido.Aprobado, totales, "Recibido");
            ObtenerTotalMontosPorEstado(cfesRecibidos, EstadoCfeRecibido.Rechazado, totales, "Recibido");
            ObtenerTotalMontosPorEstado(cfesRecibidos, EstadoCfeRecibido.Observado, totales, "Recibido");
            ObtenerTotalMontosPorEstado(cfesRecibidos, EstadoCfeRecibido.Sustituido, totales, "Recibido");
            ObtenerTotalMontosPorEstado(cfesRecibidos, EstadoCfeRecibido.Parcialmente_sustituido, totales, "Recibido");
        }
        /// <summary>
        /// Adds one total per emitted state (Enviado, Sustituido, Parcialmente_sustituido), with
        /// the IVA total added for Enviado only.
        /// </summary>
        private void ObtenerTotalMontosCfesEmitidos(List<CfeEmitido> cfesEmitidos, Dictionary<string, decimal> totales)
        {
            ObtenerTotalMontosPorEstado(cfesEmitidos, EstadoCfeEmitido.Enviado, totales, "Emitido");
            ObtenerTotalMontosPorEstado(cfesEmitidos, EstadoCfeEmitido.Sustituido, totales, "Emitido");
            ObtenerTotalMontosPorEstado(cfesEmitidos, EstadoCfeEmitido.Parcialmente_sustituido, totales, "Emitido");
        }

        /// <summary>
        /// Sums MontoTotal of the CFEs in one state into totales, under the state name followed by
        /// tipoCfe.
        /// </summary>
        private void ObtenerTotalMontosPorEstado(List<CfeRecibido> cfesRecibidos, EstadoCfeRecibido estado, Dictionary<string, decimal> totales, string tipoCfe)
        {
            var totalesMontos = cfesRecibidos.Where(s => s.Estado == estado);

            // The key is the enum name followed by the suffix, for example AprobadoRecibido. A
            // state with no CFEs still adds its key, with value 0. Dictionary.Add throws on a key
            // that already exists, so a dictionary can be filled only once per state and suffix.
            totales.Add(estado + tipoCfe, totalesMontos.Sum(s => s.MontoTotal));

            // Approved CFEs also get an IVA total under the same key plus MontoIva, for example
            // AprobadoRecibidoMontoIva.
            if (estado == EstadoCfeRecibido.Aprobado)
                totales.Add(estado + tipoCfe + "MontoIva", totalesMontos.Sum(s => s.MontoIva));
        }
        /// <summary>
        /// Emitted-CFE counterpart of the overload above; keys look like EnviadoEmitido and
        /// EnviadoEmitidoMontoIva.
        /// </summary>
        private void ObtenerTotalMontosPorEstado(List<CfeEmitido> cfesEmitidos, EstadoCfeEmitido estado, Dictionary<string, decimal> totales, string tipoCfe)
        {
            var totalesMontos = cfesEmitidos.Where(s => s.Estado == estado);

            totales.Add(estado + tipoCfe, totalesMontos.Sum(s => s.MontoTotal));

            if (estado == EstadoCfeEmitido.Enviado)
                totales.Add(estado + tipoCfe + "MontoIva", totalesMontos.Sum(s => s.MontoIva));
        }
        #endregion


        #region ObtenerTotalMovimientoPorMoneda
        /// <summary>
        /// Supplier-account totals split into pesos and dollars; the input totals act as defaults
        /// for a currency with no movements.
        /// </summary>
        private void ObtenerTotalMovimientoPorMoneda(List<MovimientoCuentaProveedor> movimientosCuentaProveedor, decimal totalPesos, decimal totalDolares, out decimal totalCobranzaPesos, out decimal totalCobranzaDolares)
        {
            var movimientosCuentaPesos = movimientosCuentaProveedor.Where(s => s.TipoMoneda == TipoMoneda.Peso);
            var movimientosCuentaDolares = movimientosCuentaProveedor.Where(s => s.TipoMoneda == TipoMoneda.Dolar);

            // Two or more movements are summed and exactly one gives its own Monto. With none, the
            // passed-in value stays: movements of 100 and 50 give 150, while an empty peso set
            // returns totalPesos unchanged.
            if (movimientosCuentaPesos.Count() > 1)
                totalPesos = movimientosCuentaPesos.Sum(s => s.Monto);
            else if (movimientosCuentaPesos.Count() == 1)
            {
                var movimiento = movimientosCuentaPesos.FirstOrDefault();
                totalPesos = movimiento.Monto;
            }

            if (movimientosCuentaDolares.Count() > 1)
                totalDolares = movimientosCuentaDolares.Sum(s => s.Monto);
            else if (movimientosCuentaDolares.Count() == 1)
            {
                var movimiento = movimientosCuentaDolares.FirstOrDefault();
                totalDolares = movimiento.Monto;
            }

            // The totals are returned through the out parameters, since totalPesos and
            // totalDolares are value copies and the caller's variables are not changed.
            totalCobranzaPesos = totalPesos;
            totalCobranzaDolares = totalDolares;
        }

        /// <summary>
        /// Customer-account decimal totals, handed to ObtenerTotalMovimientoPorMonedaCuentaCliente.
        /// </summary>
        private void ObtenerTotalMovimientoPorMoneda(List<MovimientoCuentaCliente> movimientosCuentaCliente, decimal totalPesos, decimal totalDolares, out decimal totalCobranzaPesos, out decimal totalCobranzaDolares)
        {
            ObtenerTotalMovimientoPorMonedaCuentaCliente(movimientosCuentaCliente, totalPesos, totalDolares, out totalCobranzaPesos, out totalCobranzaDolares);
        }

        /// <summary>
        /// Customer-account movement counts per currency, handed to the int overload of
        /// ObtenerTotalMovimientoPorMonedaCuentaCliente.
        /// </summary>
        private void ObtenerTotalMovimientoPorMoneda(List<MovimientoCuentaCliente> movimientosCuentaCliente, int cantidadDePeros, int cantidadDeDolar, out int cantidadDePerosNueva, out int cantidadDeDolarNueva)
        {
            ObtenerTotalMovimientoPorMonedaCuentaCliente(movimientosCuentaCliente, cantidadDePeros, cantidadDeDolar, out cantidadDePerosNueva, out cantidadDeDolarNueva);
        }

        /// <summary>
        /// Customer-account balances per currency, computed by the same rule as the decimal totals.
        /// </summary>
        private void ObtenerTotalMovimientoSaldo(List<MovimientoCuentaCliente> movimientosCuentaCliente, decimal totalPesos, decimal totalDolares, out decimal saldoPesos, out decimal saldoDolares)
        {
            ObtenerTotalMovimientoPorMonedaCuentaCliente(movimientosCuentaCliente, totalPesos, totalDolares, out saldoPesos, out saldoDolares);
        }

        /// <summary>
        /// Same rule as the supplier version, but customer movements are split by Moneda: the sum
        /// for two or more movements, the single Monto for one, the passed-in default for none.
        /// </summary>
        private void ObtenerTotalMovimientoPorMonedaCuentaCliente(List<MovimientoCuentaCliente> movimientosCuentaCliente, decimal totalPesos, decimal totalDolares, out decimal totalCobranzaPesos, out decimal totalCobranzaDolares)
        {
            var movimientosCuentaPesos = movimientosCuentaCliente.Where(s => s.Moneda == TipoMoneda.Peso);
            var movimientosCuentaDolares = movimientosCuentaCliente.Where(s => s.Moneda == TipoMoneda.Dolar);

            if (movimientosCuentaPesos.Count() > 1)
                totalPesos = movimientosCuentaPesos.Sum(s => s.Monto);
            else if (movimientosCuentaPesos.Count() == 1)
            {
                var movimiento = movimientosCuentaPesos.FirstOrDefault();
                totalPesos = movimiento.Monto;
            }

            if (movimientosCuentaDolares.Count() > 1)
                totalDolares = movimientosCuentaDolares.Sum(s => s.Monto);
            else if (movimientosCuentaDolares.Count() == 1)
            {
                var movimiento = movimientosCuentaDolares.FirstOrDefault();
                totalDolares = movimiento.Monto;
            }

            totalCobranzaPesos = totalPesos;
            totalCobranzaDolares = totalDolares;
        }

        /// <summary>
        /// Returns a movement count per currency; Count() runs the currency filter again on each
        /// call.
        /// </summary>
        private void ObtenerTotalMovimientoPorMonedaCuentaCliente(List<MovimientoCuentaCliente> movimientosCuentaCliente, int cantidadDePeros, int cantidadDeDolar, out int cantidadDePerosNueva, out int cantidadDeDolarNueva)
        {
            var movimientosCuentaPesos = movimientosCuentaCliente.Where(s => s.Moneda == TipoMoneda.Peso);
            var movimientosCuentaDolares = movimientosCuentaCliente.Where(s => s.Moneda == TipoMoneda.Dolar);

            // The real count is used only above one, so zero or one movements return the passed-in
            // value: three peso movements give 3, one gives cantidadDePeros.
            if (movimientosCuentaPesos.Count() > 1)
                cantidadDePerosNueva = movimientosCuentaPesos.Count();
            else
                cantidadDePerosNueva = cantidadDePeros;

            if (movimientosCuentaDolares.Count() > 1)
                cantidadDeDolarNueva = movimientosCuentaDolares.Count();
            else
                cantidadDeDolarNueva = cantidadDeDolar;
        }
        #endregion

        /// <summary>
        /// Puts a received CFE back to Recibido by adding a history entry and saving it; ids of
        /// zero or less, and ids that are not found, are ignored.
        /// </summary>
        public void CambiarEstadoComprobantePendiente(int idCfeRecibido, IEntitiesPersistenceSession session)
        {
            if (idCfeRecibido > 0)
            {
                var cfeRecibido = session.CfeRecibidoRepository.GetById(idCfeRecibido);
                if (cfeRecibido != null)
                {
                    // The new state goes into the CFE's history through AgregarEstadoHistorico
                    // with both extra arguments null, then Update persists the entity through the
                    // session.
                    cfeRecibido.AgregarEstadoHistorico(EstadoCfeRecibido.Recibido, null, null);
                    session.CfeRecibidoRepository.Update(cfeRecibido);
                }
            }
        }

        /// <summary>
        /// Renders a received CFE to HTML, adds the doctype and optional approval data, and turns
        /// it into a PDF through BaseServices.GetPdf, whose string result is returned as is.
        /// </summary>
        public string GenerarPdf(int id, bool conAprobacion, int Output, bool cuponera, string nombreCuponera, bool esReporteEstandar = false, int idDocsXml = 0)
        {
            bool imprimirQr = true;
            var cfe = GetCfeRecibido(id);
            CfeBase cfeBase = cfe;

            #region Logo
            // A missing logo is fetched by the issuer's RUT. The subtotal issuers' first RUT is
            // used only when Emisor itself is null.
            if (cfe.Emisor.LogoCfe == null)
                cfe.Emisor.LogoCfe = UnitOfWork.LogoCfeRepository.GetLogoByRut(cfe.Emisor == null ? cfe.Subtotales.Select(s => s.Emisor.RUT).FirstOrDefault() : cfe.Emisor.RUT);

            if (cfe.Emisor.LogoCfe != null)
                cfe.Emisor.LogoCfe.LoadImageLibroDataImage();

            if (cfe.Emisor.LogoCfe != null)
            {
                // The base64 logo text has its spaces replaced with '+'; space is not a base64
                // character, while '+' is.
                cfe.Emisor.LogoCfe.Base64LogoPdf = cfe.Emisor.LogoCfe.GetBase64LogoPdf();
                if (cfe.Emisor.LogoCfe.Base64LogoPdf != null)
                    cfe.Emisor.LogoCfe.Base64LogoPdf = cfe.Emisor.LogoCfe.Base64LogoPdf.Replace(" ", "+");
            }
                

            #endregion

            SetNombreVendedor(cfe);
            

    
            
            // An Output value of 2 is passed as the cuponera flag of the HTML step.
            string htmlContent = CrearGenerarHtmlRecibido(cfe, cfeBase, conAprobacion, Output == 2 ? true : false);

            // The HTML is passed by ref, so this standard-format step can rewrite it before the
            // doctype is added.
            new ReportPortalPersonalizado().GeneraFormatoESTandarHtmlEntregas(ref htmlContent, null, null, null, null, cfe, null);

            // The original XML may carry a custom reports URL under
            // /CFE/Addenda/Personalizado/ReportsUrl.
            var doc = XmlUtils.XmlDocumenFromBytes(cfe.Documentos.First(s => s.TipoDocCfe == TipoDocumentoCfe.Original).DatosOriginales);
            var urlReportsDir = doc.SelectSingleNode("/CFE/Addenda/Personalizado/ReportsUrl");
            var urlVirtualDir = Configuraciones.ObtenerUrlVirtualDir();
            // A non-blank ReportsUrl always wins. Otherwise the configured virtual directory is
            // used, and when that is empty as well, "./img/" is used. For example, no
            // configuration and no addenda give "./img/".
            if (urlVirtualDir == null || urlVirtualDir == "")
            {
                if (urlReportsDir != null && urlReportsDir.InnerText.Trim() != "")
                    urlVirtualDir = urlReportsDir.InnerText;
                else
                    urlVirtualDir = "./img/";
            }
            else
            {
                if (urlReportsDir != null && urlReportsDir.InnerText.Trim() != "")
                    urlVirtualDir = urlReportsDir.InnerText;
            }

            // The report name for the doctype step comes from the CAE number, as in
            // SetDimensionesYAltoImagenEnCfePdfFormato.
            var doctypeResult = HelperPdf.AppendXhtmlDocType(htmlContent, GetNombreReporte(cfeBase.CAE.Numero));

            // Approval data, state and reason are inserted into the HTML only after the doctype is
            // added.
            if (conAprobacion)
                doctypeResult.Html = AgregarDatosAprobacionEnHtml(doctypeResult.Html, cfeBase.DatosAprobacion, cfeBase.Estado, cfeBase.Motivo);

            // The PDF step gets the chosen URL directory, the company name from configuration, the
            // receiver's name, the output mode, the coupon settings, QR printing (on) and the
            // approval data.
            var result = BaseServices.GetPdf(doctypeResult, urlVirtualDir, cfeBase.CAE.Numero, Configuraciones.ObtenerNombreEmpresa(), cfeBase.Informacion.Receptor.Nombre, Output, cuponera, nombreCuponera, true, cfeBase, imprimirQr, cfeBase.DatosAprobacion, esReporteEstandar, cfeBase.Estado);

            return result;
        }

        /// <summary>
        /// Builds the preview HTML of the received CFE with a new ReportGeneratorPdf.
        /// </summary>
        public string CrearGenerarHtmlRecibido(CfeRecibido cfe, CfeBase cfeBase, bool conAprobacion, bool cuponera)
        {
            bool imprimirQr = true;
            var reportGenerator = new ReportGeneratorPdf();
            var htmlContent = reportGenerator.GeneratePreview(cfe);

            return htmlContent;
        }

        /// <summary>
        /// Migrated-invoice totals with the same grouping and summing rules as
        /// ObtenerTotalesFacturasPorCfe, but with no sort step, so rows come in the order the
        /// grouping yields them.
        /// </summary>
        public List<ComprobanteTotalesFechaComprobante> ObtenerFacturasMigradas(DateTime desde, DateTime hasta, int idCasaMatriz, int idCasaDgi)
        {
            var query = UnitOfWork.CfeRecibidoRepository.ObtenerFacturasMigradas(desde, hasta, idCasaMatriz, idCasaDgi);


            // As above, the CFNE flag, currency and DGI house code come from the first row of each
            // day-and-type group.
            var result = query.GroupBy(g => new { g.Year, g.Mes, g.Dia, g.TipoCfe }).Select(c => new ComprobanteTotalesFechaComprobante()
            {
                Year = c.First().Year,
                Mes = c.First().Mes,
                Dia = c.First().Dia,
                Cantidad = c.Sum(cc => cc.Cantidad),
                MontoExportacionYAsimilados = c.Sum(cc => cc.MontoExportacionYAsimilados),
                MontoImpuestoPercibido = c.Sum(cc => cc.MontoImpuestoPercibido),
                MontoIvaEnSuspenso = c.Sum(cc => cc.MontoIvaEnSuspenso),
                MontoNetoIvaOtraTasa = c.Sum(cc => cc.MontoNetoIvaOtraTasa),
                MontoNetoIvaTasaBasica = c.Sum(cc => cc.MontoNetoIvaTasaBasica),
                MontoNetoIvaTasaMinima = c.Sum(cc => cc.MontoNetoIvaTasaMinima),
                MontoNoFacturable = c.Sum(cc => cc.MontoNoFacturable),
                MontoNoGravado = c.Sum(cc => cc.MontoNoGravado),
                MontoTotal = c.Sum(cc => cc.MontoTotal),
                MontoTotalAPagar = c.Sum(cc => cc.MontoTotalAPagar),
                TotalCreditosFiscales = c.Sum(cc => cc.TotalCreditosFiscales),
                TotalIvaOtraTasa = c.Sum(cc => cc.TotalIvaOtraTasa),
                TotalIvaTasaBasica = c.Sum(cc => cc.TotalIvaTasaBasica),
                TotalIvaTasaMinima = c.Sum(cc => cc.TotalIvaTasaMinima),
                TotalMontoRetenido = c.Sum(cc => cc.TotalMontoRetenido),
                EsCfne = c.First().EsCfne,
                TipoCfe = c.First().TipoCfe,
                TipoMoneda = c.First().TipoMoneda,
                CodigoCasaDgi = c.First().CodigoCasaDgi
            }).ToList();
            return result;
        }

        /*GENERA CONSULTAS PARA EL PORTAL Y REPORTE PORTAL*/
        public List<List<bool>> ObtenerLineasYColumnasAMostrar()
        {
            List<List<bool>> listado = new List<List<bool>>();
            // Calls the database function by name with the parameters built by ListColumns; its
            // result replaces the list created above.
            listado = SqlProvider.Instance.GetDataSet.InvokeFunction<List<List<bool>>>("fp_obtener_lineas_y_columnas_a_mostrar", new ListColumns().LineasYColumnasAMostrarInstance());

            return listado;
        }

        /// <summary>
        /// Builds the collections summary keyed Cobranza, Pagado, Saldo, PorVencer, Vencidos and
        /// TotalVencidoPorVencer. Each helper reports its figure through an out parameter.
        /// </summary>
        public Dictionary<string, decimal> ObtenerProximosVencimientosPorCobranza(DateTime fecha, TipoExportacion tipoExportacion, EstadoCfeRecibido? estado, int? estadoCobranzaRecibido, int? soloCobrar, string tipoDocumento, string sortField, string sortOrder, string filtro, int idCobrador, int idClienteAdministrador, int idSucursalAdministradora, int idClienteEntrega, int idUsuarioAdicional, Dictionary<string, dynamic> filtrosPortal, int rutUsuarioNormal, int userDgi)
        {
            var totales = new Dictionary<string, decimal>();
            var saldo = 0m;
            ObtenerProximosVencimientosComprobantes(fecha, tipoExportacion, estado, estadoCobranzaRecibido, soloCobrar, tipoDocumento, sortField, sortOrder, filtro, idCobrador, idClienteAdministrador, idSucursalAdministradora, idClienteEntrega, idUsuarioAdicional, filtrosPortal, rutUsuarioNormal, userDgi, out saldo);
            totales.Add("Cobranza", saldo);
            var pagado = 0m;
            ObtenerComprobantesPagados(fecha, tipoExportacion, estado, estadoCobranzaRecibido, soloCobrar, tipoDocumento, sortField, sortOrder, filtro, idCobrador, idClienteAdministrador, idSucursalAdministradora, idClienteEntrega, idUsuarioAdicional, filtrosPortal, rutUsuarioNormal, userDgi, out pagado);
            totales.Add("Pagado", pagado);
            // Saldo is Cobranza minus Pagado: 1000 to collect and 300 paid give 700.
            totales.Add("Saldo", saldo - pagado);

            var porVencer = 0m;
            // This figure takes only the date, so the portal filters passed in do not narrow
            // PorVencer.
            GestionComprobantes.ObtenerVencerVencidoPorFecha(fecha, out porVencer);
            totales.Add("PorVencer", porVencer);

            var vencidos = 0m;
            ObtenerComprobantesVencidos(fecha, tipoExportacion, estado, estadoCobranzaRecibido, soloCobrar, tipoDocumento, sortField, sortOrder, filtro, idCobrador, idClienteAdministrador, idSucursalAdministradora, idClienteEntrega, idUsuarioAdicional, filtrosPortal, rutUsuarioNormal, userDgi, out  vencidos);
            totales.Add("Vencidos", vencidos);

            // Sum of the amounts still to fall due and those already overdue: 200 and 150 give
            // 350.
            totales.Add("TotalVencidoPorVencer", porVencer + vencidos);

            return totales;
        }

        public List<List<StringBuilder>> ObtenerColumnasYCssPorGrillasPersonalizadasPortal(string nombreColumnas, string idUsuario, string clientesAdministrados, string sucursalesAdministradas)
        {
            List<List<StringBuilder>> listado = new List<List<StringBuilder>>();

            // Asks the database function for the column and CSS settings of the user's custom
            // portal grids, filtered by the managed clients and branches given as text.
            listado = SqlProvider.Instance.GetDataSet.InvokeFunction<List<List<StringBuilder>>>("fp_obtener_columnas_y_css_por_grillas_personalizadas_portal",
                new ListColumns().ColumnasYCssPorGrillasPersonalizadasPortalInstance(nombreColumnas, idUsuario, clientesAdministrados, sucursalesAdministradas));

            return listado;
        }
        /// <summary>
        /// Builds one batch of received CFEs for a requested number range and closes the
        /// Exportacion with its totals and the next available range. A run over a long range is
        /// resumed by calling again with RangoActual set.
        /// </summary>
        public Exportacion CrearCfe(ExportacionXmlPlanificada parametrosExportacion, TipoExportacionXml tipoAExportar, TipoCasa casaEmisor)
        {
            var exportacion = parametrosExportacion.Exportacion;
            // Negative start numbers and reversed ranges are rejected before any CFE is built.
            if (exportacion.NroInicial < 0)
                throw new Exception("Nro. inicial inválido.");

            if (exportacion.NroFinal < exportacion.NroInicial)
                throw new Exception("Rango inválido. Nro. final es menor que nro. inicial.");

            // The requested range may hold at most 500 numbers: 1 to 500 passes and 1 to 501
            // throws.
            if (exportacion.NroFinal - exportacion.NroInicial + 1 > 500)
                throw new Exception("La cantidad máxima de Cfes a obtener es de 500. Ingrese otro rango.");

            var cfesRecibidos = new List<CfeRecibido>();
            var cantidadExportada = 0;
            // Starts at RangoActual when set, so a resumed run continues where the caller points,
            // and otherwise at NroInicial.
            for (var i = parametrosExportacion.RangoActual ?? exportacion.NroInicial; i <= exportacion.NroFinal; i++)
            {
                var cfe = CrearCfe(parametrosExportacion, tipoAExportar, casaEmisor, i);
                cfesRecibidos.Add(cfe);
                cantidadExportada++;
                // The check runs after the increment, so a batch stops at 26 CFEs even when the
                // range is longer.
                if (cantidadExportada > 25)
                    break;
            }

            // A full batch of 26 records the last CFE's CAE number; a shorter batch means the
            // range was finished, and 0 marks that.
            var ultimoNroExportado = cantidadExportada == 26 ? cfesRecibidos.Last().CAE.Numero : 0;
            // This must run before NroRangoDisponibleBTree is built. It rewrites NroFinal, so the
            // finished branch below reads the requested value, kept before the call.
            var nroFinalSolicitado = exportacion.NroFinal;
            CerrarExportacion(exportacion, cfesRecibidos, ultimoNroExportado);

            const int rangoDisponible = 500;
            // The next available range spans 500 numbers. A finished run of 1 to 10 gives 11 to
            // 510; a full batch whose last CAE number is 26 gives 27 to 526.
            exportacion.NroRangoDisponibleBTree = new List<int> { (int)(ultimoNroExportado == 0 ? nroFinalSolicitado + 1 : cfesRecibidos.Last().CAE.Numero + 1), (int)(ultimoNroExportado == 0 ? nroFinalSolicitado + rangoDisponible : cfesRecibidos.Last().CAE.Numero + rangoDisponible) };
            exportacion.NroComprobantes = cantidadExportada;

            return exportacion;
        }

        /// <summary>
        /// Sets the batch's totals overall and per currency, marks the export closed and rewrites
        /// NroFinal.
        /// </summary>
        private void CerrarExportacion(Exportacion exportacion, List<CfeRecibido> cfesRecibidos, int ultimoNroExportado)
        {
            // With an empty batch, the last CAE number and all three totals are null rather than
            // 0.
            var ultimoNroCae = cfesRecibidos.Any() ? cfesRecibidos.Last().CAE.Numero : (int?)null;
            exportacion.MontoTotal = cfesRecibidos.Any() ? cfesRecibidos.Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.MontoTotalPesos = cfesRecibidos.Any() ? cfesRecibidos.Where(s => s.Moneda == TipoMoneda.Peso).Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.MontoTotalDolares = cfesRecibidos.Any() ? cfesRecibidos.Where(s => s.Moneda == TipoMoneda.Dolar).Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.Cerrada = true;
            // A full batch sets NroFinal to the last CAE number; a finished, non-empty batch keeps
            // the requested NroFinal; an empty batch sets it to null.
            exportacion.NroFinal = ultimoNroExportado != 0 ? ultimoNroCae : ultimoNroCae != null ? exportacion.NroFinal : null;
        }

        /// <summary>
        /// Applies an approve, reject or pending-objection action to a received CFE and then
        /// publishes a notification named after the state.
        /// </summary>
        public void CambiarEstado(CfeRecibido cfe, EstadoCfe estadoCfe, IEntitiesPersistenceSession session)
        {
            global::BelreVex.Cfe.Common.Notificaciones.Model.CfeModel cfeModel = null;
            // Only Aprobado, Rechazado and Pendiente produce a model, and only they notify;
            // Enviado, Observado and any other value change nothing.
            switch (estadoCfe)
            {
                case EstadoCfe.Aprobado:
                    {
                        cfe.AceptarCompleta(false, session);
                        cfeModel = cfe.ToModel();
                        break;
                    }
                case EstadoCfe.Rechazado:
                    {
                        cfe.Rechazar(session);
                        cfeModel = cfe.ToModel();
                        break;
                    }
                case EstadoCfe.Pendiente:
                    {
                        cfe.PendienteReparo(session);
                        cfeModel = cfe.ToModel();
                        break;
                    }
                case EstadoCfe.Enviado:
                    break;
                case EstadoCfe.Observado:
                    break;
            }

            if (cfeModel != null)
            {
                // Looks for the matching received CFE by series, number, type, date and receiver
                // RUT, so its id can go into the message.
                var cfeRecibidoReceptor = session.CfeRecibidoRepository.ObtenerCfesRecibidosPorClave(cfe.Serie, cfe.NroCfe, cfe.TipoCfe, cfe.FechaComprobante, cfe.RutReceptor);
                // The message carries the CFE model, the matched receiver-side id (0 when none is
                // found) and the CFE's Spi value as accessCode.
                var payload = new
                {
                    cfe = cfeModel,
                    cfeReceptorId = (int?)(cfeRecibidoReceptor == null ? 0 : cfeRecibidoReceptor.Id),
                    accessCode = cfe.Spi
                };
                // The topic is the state's enum name, for example Aprobado.
                Common.Notificaciones.Notificador.Instance.PublicarMensaje(estadoCfe.ToString(), payload);
            }
        }

        /// <summary>
        /// Emitted-CFE counterpart of CrearCfe, with the same 500-number limit, 26-CFE batches and
        /// next-range rules.
        /// </summary>
        public Exportacion CrearCfeEmitidos(ExportacionXmlPlanificada parametrosExportacion, TipoExportacionXml tipoAExportar, TipoCasa casaEmisor)
        {
            var exportacion = parametrosExportacion.Exportacion;
            if (exportacion.NroInicial < 0)
                throw new Exception("Nro. inicial inválido.");

            if (exportacion.NroFinal < exportacion.NroInicial)
                throw new Exception("Rango inválido. Nro. final es menor que nro. inicial.");

            if (exportacion.NroFinal - exportacion.NroInicial + 1 > 500)
                throw new Exception("La cantidad máxima de Cfes a obtener es de 500. Ingrese otro rango.");

            var cfesEmitidos = new List<CfeEmitido>();
            var cantidadExportada = 0;
            for (var i = parametrosExportacion.RangoActual ?? exportacion.NroInicial; i <= exportacion.NroFinal; i++)
            {
                var cfe = CrearCfeEmitidos(parametrosExportacion, tipoAExportar, casaEmisor, i);
                cfesEmitidos.Add(cfe);
                cantidadExportada++;
                // As in the received path, the 26th CFE ends the batch.
                if (cantidadExportada > 25)
                    break;
            }

            // A full batch records the last CAE number; 0 means the requested range was finished.
            var ultimoNroExportado = cantidadExportada == 26 ? cfesEmitidos.Last().CAE.Numero : 0;
            // Read before CerrarExportacion rewrites NroFinal, because the next-range computation
            // below needs the value that was requested.
            var nroFinalSolicitado = exportacion.NroFinal;
            CerrarExportacion(exportacion, cfesEmitidos, ultimoNroExportado);

            const int rangoDisponible = 500;
            // The next range starts right after the requested end (finished run) or after the last
            // exported CAE number (full batch), and spans 500 numbers.
            exportacion.NroRangoDisponibleBTree = new List<int> { (int)(ultimoNroExportado == 0 ? nroFinalSolicitado + 1 : cfesEmitidos.Last().CAE.Numero + 1), (int)(ultimoNroExportado == 0 ? nroFinalSolicitado + rangoDisponible : cfesEmitidos.Last().CAE.Numero + rangoDisponible) };
            exportacion.NroComprobantes = cantidadExportada;

            return exportacion;
        }
        /// <summary>
        /// Emitted-CFE version of the closing step, with the same null-on-empty totals and NroFinal
        /// rule.
        /// </summary>
        private void CerrarExportacion(Exportacion exportacion, List<CfeEmitido> cfesEmitidos, int ultimoNroExportado)
        {
            var ultimoNroCae = cfesEmitidos.Any() ? cfesEmitidos.Last().CAE.Numero : (int?)null;
            exportacion.MontoTotal = cfesEmitidos.Any() ? cfesEmitidos.Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.MontoTotalPesos = cfesEmitidos.Any() ? cfesEmitidos.Where(s => s.Moneda == TipoMoneda.Peso).Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.MontoTotalDolares = cfesEmitidos.Any() ? cfesEmitidos.Where(s => s.Moneda == TipoMoneda.Dolar).Sum(s => s.MontoTotal) : (decimal?)null;
            exportacion.Cerrada = true;
            exportacion.NroFinal = ultimoNroExportado != 0 ? ultimoNroCae : ultimoNroCae != null ? exportacion.NroFinal : null;
        }

        /// <summary>
        /// Asks the DGI side for CAEs in a range and, when the first answer spans under 500
        /// numbers, asks once more for the range that follows.
        /// </summary>
        public List<DGICAE> ImportarRangoCae(List<long> rango, TipoCasa casaEmisor, int? idEmpresa, string direccionIpReal)
        {
            var cfeRecibido = new CfeRecibido();
            // The request body is built from the range list, the issuing house, the company and
            // the caller's IP address.
            var json = CfeUtils.ObtenerJsonDInv(rango, casaEmisor, idEmpresa, direccionIpReal);

            var CAEs = new List<DGICAE>();
            try
            {
                var rangoCae = cfeRecibido.ObtenerDGIRangoCAE(json);

                // A null answer returns the empty list.
                if (rangoCae == null) return CAEs;

                CAEs.AddRange(rangoCae);
                // Span is last number minus first: CAEs 100 to 199 give 99, which is under 500, so
                // a second request is made.
                if (rangoCae.Last().Numero - rangoCae.First().Numero < 500)
                {
                    // Two bounds are appended to the caller's own list, so rango grows by two
                    // entries. For 100 to 199 they are 200 and 299, a follow-up range of the same
                    // length.
                    rango.Add((rangoCae.Last().Numero) + 1);
                    rango.Add((rangoCae.Last().Numero) + (rangoCae.Last().Numero - rangoCae.First().Numero + 1));

                    json = CfeUtils.ObtenerJsonDInv(rango, casaEmisor, idEmpresa, direccionIpReal);
                    rangoCae = cfeRecibido.ObtenerDGIRangoCAE(json);
                    // The second batch is kept only when it is present and spans 500 numbers or
                    // fewer.
                    if (rangoCae != null && rangoCae.Last().Numero - rangoCae.First().Numero <= 500)
                        CAEs.AddRange(rangoCae);
                }
            }
            catch
            {
                // On any exception, the CAEs gathered before it, possibly the first batch, are
                // returned without error.
                return CAEs;
            }

            return CAEs;
        }

        /// <summary>
        /// Fills collection data on the CFE's client from the portfolio row for the RUT, with a
        /// repository lookup for the phone when no row exists.
        /// </summary>
        private void SetCondicionCliente(CfeRecibido cfe, string rutCliente, int idCasaMatriz, IEntitiesPersistenceSession session)
        {
            var params1 = new ListDictionary();
            params1.Add("Rut", rutCliente);
            // The stored procedure is called by name with the RUT as its only parameter.
            var carteraCliente = SqlProvider.Instance.GetDataSet.InvokeFunction<CarteraCliente>("sp_obtener_condicion_por_cliente", params1);
            // CarteraCobranza is set even when the procedure returns nothing, in which case it
            // becomes null.
            cfe.CarteraCobranza = carteraCliente;
            // Without a client on the CFE, only CarteraCobranza changes.
            if (cfe.Cliente != null)
            {
                if (carteraCliente != null)
                {
                    cfe.Cliente.Condicion = carteraCliente.Condicion;
                    cfe.Cliente.DomicilioPago = carteraCliente.Domicilio;
                    cfe.Cliente.Contacto = carteraCliente.ContactoCobranza;
                    cfe.Cliente.DomicilioGuiaDgi = cfe.Receptor.DomicilioFiscal;
                    cfe.Cliente.TelefonoContacto = carteraCliente.TelefonoContactoCobranza;
                }
                else
                {
                    // With no portfolio row, only the contact phone is set, from the session
                    // repository for this client and house.
                    var telefono = session.CfeRecibidoRepository.ObtenerCfesRecibidosPorCliente(rutCliente, idCasaMatriz);
                    cfe.Cliente.TelefonoContacto = telefono;
                }
            }

        }

        /// <summary>
        /// Fills seller and managing-client data from the portfolio row for the RUT. This needs
        /// both Cliente and Vendedor on the CFE.
        /// </summary>
        private void SetCondicionVendedor(CfeRecibido cfe, string rutCliente)
        {
            var params1 = new ListDictionary();
            params1.Add("Rut", rutCliente);
            var carteraCliente = SqlProvider.Instance.GetDataSet.InvokeFunction<CarteraCliente>("sp_obtener_condicion_por_cliente", params1);
            cfe.CarteraCobranza = carteraCliente;

            if (cfe.Cliente != null && cfe.Vendedor != null)
            {
                // CI is always replaced and becomes null when there is no portfolio row.
                cfe.Vendedor.CI = carteraCliente?.CI;
                // The portfolio e-mail wins, and the existing one stays only when the row or its
                // e-mail is missing.
                cfe.Vendedor.Email = carteraCliente?.EmailVendedor ?? cfe.Vendedor.Email;
                // An existing seller name is kept, and the portfolio name fills it only when
                // empty.
                cfe.Vendedor.Nombre = cfe.Vendedor.Nombre ?? carteraCliente?.Vendedor ?? null;

                // The lifted comparison is false when there is no portfolio row, so an
                // administrator is created only for a row with a positive id.
                if (cfe.Vendedor.ClienteAdministrador == null && carteraCliente?.IdClienteAdministrador > 0)
                {
                    cfe.Vendedor.ClienteAdministrador = new Cliente
                    {
                        Id = carteraCliente?.IdClienteAdministrador ?? 0,
                        Nombre = carteraCliente?.Administrador,
                        RUT = carteraCliente?.RUTClienteAdministrador
                    };
                    // In that same case, the CFE's own ClienteAdministrador is set to its Cliente.
                    cfe.ClienteAdministrador = cfe.Cliente;
                }

                // A missing issuing branch is created holding only the administering branch id, or
                // 0 without a portfolio row.
                if (cfe.SucursalEmisor == null)
                {
                    cfe.SucursalEmisor = new Sucursal
                    {
                        Id = carteraCliente?.IdSucursalAdministradora ?? 0
                    };
                }
            }
        }

        #region Exportaciones memory
        /// <summary>
        /// Builds export records that hold only record counts for the requested kinds over the date
        /// range and issuing house. An empty list comes back when no requested kind matches.
        /// </summary>
        public List<ExportacionMemory> ExportarMemory2021(DateTime desde, DateTime hasta, long? nroEmisionDesde, long? nroEmisionHasta, int dgiCasaEmisor, int? sucursal, List<TipoCfe> tiposComprobante, ExportacionMemoryHaber.TipoExportacion[] tiposExportables)
        {
            /*TOTALES*/
            var exportaciones = new List<ExportacionMemory>();
            // One id is shared by every record made in this call, so the records can be tied
            // together.
            var idTransaccionExportacion = Guid.NewGuid().ToString();

            // The CFE kind yields two records: the sales book, which also honours the
            // emission-number bounds, and the purchase book, which does not.
            if (tiposExportables.Contains(ExportacionMemoryHaber.TipoExportacion.Cfe))
            {
                /*LIBRO VENTAS*/
                var movimientosLibroVenta = MemoryCacheSingleton.Instance.ObtenerMovimientosPorRangoLibroVenta(desde, hasta, dgiCasaEmisor, sucursal, tiposComprobante, nroEmisionDesde, nroEmisionHasta);
                // FechaExportacion is read separately for each record, so records from one call
                // can differ slightly in time.
                var exportacionLibroVenta = new ExportacionMemory
                {
                    IdTransaccionExportacion = idTransaccionExportacion,
                    FechaExportacion = DateTime.UtcNow,
                    Desde = desde,
                    Hasta = hasta,
                    DGICasaEmisor = dgiCasaEmisor,
                    Tipo = ExportacionMemory.TipoExportacion.LibroVenta,
                    CantidadRegistros = movimientosLibroVenta.Count
                };
                exportaciones.Add(exportacionLibroVenta);

                /*LIBRO COMPRAS*/
                var movimientosLibroCompra = MemoryCacheSingleton.Instance.ObtenerMovimientosPorRangoLibroCompra(desde, hasta, dgiCasaEmisor, sucursal, tiposComprobante);

                var exportacionLibroCompra = new ExportacionMemory
                {
                    IdTransaccionExportacion = idTransaccionExportacion,
                    Hasta = hasta,
                    FechaExportacion = DateTime.UtcNow,
                    Desde = desde,
                    DGICasaEmisor = dgiCasaEmisor,
                    Tipo = ExportacionMemory.TipoExportacion.LibroCompra,
                    CantidadRegistros = movimientosLibroCompra.Count
                };

                exportaciones.Add(exportacionLibroCompra);
            }


            /*PROVEEDORES*/
            if (tiposExportables.Contains(ExportacionMemoryHaber.TipoExportacion.CuentaCorrienteProveedores))
            {
                // Supplier movements are filtered only by dates and issuing house; branch and CFE
                // types do not apply.
                var movimientosCuentaProveedor = MemoryCacheSingleton.Instance.ObtenerMovimientosCuentaProveedorPorRango(desde, hasta, dgiCasaEmisor);

                var exportacionCuentaProveedores = new ExportacionMemory
                {
                    IdTransaccionExportacion = idTransaccionExportacion,
                    Hasta = hasta,
                    Desde = desde,
                    FechaExportacion = DateTime.UtcNow,
                    CantidadRegistros = movimientosCuentaProveedor.Count,
                    DGICasaEmisor = dgiCasaEmisor,
                    Tipo = ExportacionMemory.TipoExportacion.CuentaCorrienteProveedores
                };

                exportaciones.Add(exportacionCuentaProveedores);

            }

            /*CLIENTES*/
            if (tiposExportables.Contains(ExportacionMemoryHaber.TipoExportacion.CuentaCorrienteClientes))
            {
                // Customer movements also use only dates and issuing house.
                var movimientosCuentaCliente = MemoryCacheSingleton.Instance.ObtenerMovimientosCuentaClientePorRango(desde, hasta, dgiCasaEmisor);

                var exportacionCuentaCliente = new ExportacionMemory
                {
                    IdTransaccionExportacion = idTransaccionExportacion,
                    Hasta = hasta,
                    Desde = desde,
                    FechaExportacion = DateTime.UtcNow,
                    CantidadRegistros = movimientosCuentaCliente.Count,
                    DGICasaEmisor = dgiCasaEmisor,
                    Tipo = ExportacionMemory.TipoExportacion.CuentaCorrienteClientes
                };


                exportaciones.Add(exportacionCuentaCliente);
            }

            // The list holds one or two records per requested kind, in the order sales book,
            // purchase book, suppliers, customers.
            return exportaciones;
        }
        #endregion
    }
}

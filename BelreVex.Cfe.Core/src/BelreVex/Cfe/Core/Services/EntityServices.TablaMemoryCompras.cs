/*
 * Builds a DataTable of accounting journal lines for a purchases export from a list of received
 * CFE documents. Each document that survives the type, annulment and cobranza filters gets a block
 * of rows sharing one sequence number: debit rows per amount category, tax rows and retention
 * rows, then one closing credit row. Resguardo documents instead get retention debit rows and up
 * to two credit rows. Rubro templates from the export configuration are expanded by replacing
 * LETRA_LIBROS with the currency code and supplier placeholders with codes found through
 * Cliente.BuscarClientes, cached per RUT for the whole call. Missing configuration aborts the
 * export with ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Returns the filled table, or a table with only the column definitions when cfes is null.
        /// Documents are processed in list order and every row is finished through
        /// FillAccountingRow, which is called after the rubro is set, and FillRowDetails, which is
        /// called after the amounts. The caller must supply a currency entry in exportacion.Monedas
        /// for every included document's TipoMoneda. When genenerarCobranza is false, documents
        /// flagged as cobranza are left out entirely.
        /// </summary>
        private DataTable BuildAccountingTable(List<CfeRecibido> cfes, ExportacionMemoryCompras exportacion, bool genenerarCobranza)
        {
            // Used both as the TipoDocumento of the supplier search filter and as the prefix of
            // every cache key: the int is concatenated with the emisor RUC string, so each key is
            // the digit followed by the RUC.
            const int tipoDocumentoRut = 2;

            // These seven locals hold Debe configuration entries found by IndFact. Each is
            // resolved the first time a document needs that category and then reused for all later
            // documents in this call. A missing entry therefore throws only when some document
            // actually has an amount in that category.
            ExportacionMemoryDebeCompras debeTasaBasica = null;
            ExportacionMemoryDebeCompras debeTasaMinima = null;
            ExportacionMemoryDebeCompras debeNoGravado = null;
            ExportacionMemoryDebeCompras debeExportacionYAsimilados = null;
            ExportacionMemoryDebeCompras debeIvaEnSuspenso = null;
            ExportacionMemoryDebeCompras debeNoFacturable = null;
            ExportacionMemoryDebeCompras debeIvaIVA = null;

            // Columns are created before any row exists, and rows are always filled by column
            // name, so the order here fixes only the output column order.
            var ret = new DataTable();
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_MONEDA, Type.GetType("System.Int32")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_FECHA, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_RUBRO, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_NROASIENTO, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_LINEAL, Type.GetType("System.Int32")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_DEBE, Type.GetType("System.Decimal")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_HABER, Type.GetType("System.Decimal")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_DEBEDOLARES, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_HABERDOLARES, Type.GetType("System.Decimal")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_CODOPERACION, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_FOLIO, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_DEBECONCEPTO, Type.GetType("System.Int32")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_TIPOCAMBIO, Type.GetType("System.String")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_PLAZOVTO, Type.GetType("System.Int32")));
            ret.Columns.Add(new DataColumn(ExportacionMemoryCompras.COLUMN_CONCEPTO, Type.GetType("System.String")));

            // A null list returns the empty table. A non-null empty list reaches Min below, which
            // throws InvalidOperationException.
            if (cfes != null)
            {
                // The span check uses every document in the list, including those skipped later as
                // remitos, e-boletas or annulled.
                var fechas = cfes.Select(c => c.FechaComprobante).ToList();
                var minFecha = fechas.Min();
                var maxFecha = fechas.Max();
                // TimeSpan.Days counts whole days, so a span of 31 days and some hours passes,
                // while a span of 32 days throws.
                if (maxFecha.Subtract(minFecha).Days > 31)
                    throw new ApplicationException(@"Los comprobantes del exportable de Contabilidad exceden el mes de fecha");

                // Caches that live for the whole call and are keyed by the document-type prefix
                // plus the emisor RUC. By the code, proveedorRubroGastoXRUT stores
                // CodigoProveedor, clientesRubroGastoXRUT stores CodigoGasto, and
                // proveedorRubroRetencionXRUT stores CodigoContable. A value may be null when no
                // supplier was found, so every reader applies its own fallback.
                var clientesRubroGastoXRUT = new Dictionary<string, string>();
                var proveedorRubroGastoXRUT = new Dictionary<string, string>();
                var proveedorRubroRetencionXRUT = new Dictionary<string, string>();
                // One filter object is shared by every supplier search, and only NroDocumento
                // changes between searches. IdEmpresa comes from the first document, so all
                // searches run under that company.
                var filter = new ClientesFilter() { IdEmpresa = cfes.First().IdEmpresa, TipoDocumento = tipoDocumentoRut };

                // i counts the documents that pass the three skip checks below. Every row of a
                // document stores i in COLUMN_MONEDA, so all rows of one document share the same
                // number.
                int i = 0;
                foreach (var cfe in cfes)
                {
                    //SE IGNORAN REMITOS Y EBOLETAS
                    if (cfe.TipoCfe == CfeTypes.ERemito ||
                        cfe.TipoCfe == CfeTypes.ERemitoExp ||
                        cfe.TipoCfe == CfeTypes.ERemitoContingencia ||
                        cfe.TipoCfe == CfeTypes.ERemitoExpContingencia ||
                        cfe.TipoCfe.EsEBoleta())
                    {
                        continue;
                    }

                    //PARA QUE UN CFE SE INGRESE AL EXPORTABLE LIBRO COMPRAS NO DEBE ESTAR ANULADO NI TENER UN TOTAL A PAGAR IGUAL A CERO.
                    if (cfe.IdReporteCfeAnulado != null || cfe.Estado == EstadoCfeRecibido.Anulado)
                    {
                        // A document counts as annulled when either an annulment report id is set
                        // or its state is Anulado. The zero-total condition in the comment above
                        // is applied later, and only on the non-resguardo path.
                        continue;
                    }

                    //CUANDO GENERARCOBRANZA ESTA EN FALSE NO SE GENERAN LINEAS DE CFES DE COBRANZAS.
                    if (!genenerarCobranza && cfe.Cobranza == true)
                    {
                        // Cobranza is compared with true, so a null flag is treated as not
                        // cobranza and the document is kept.
                        continue;
                    }

                    var xTotalesRetencPercep = (TotalesRetencPercep[])null;
                    var xTotalesRetencPercepResg = (Totales_ResgRetencPercep[])null;
                    // Fills both arrays through ref and returns a total. The plain array feeds the
                    // retention debit rows of ordinary documents. The resguardo array feeds the
                    // resguardo debit rows, and the returned total is used only on resguardo
                    // documents, where it is subtracted from TotalCreditosFiscales.
                    var totalCreditosFiscales = SumRetencionesPercepciones(cfe, ref xTotalesRetencPercep, ref xTotalesRetencPercepResg);

                    // The counter advances before the zero-total check at the start of the
                    // non-resguardo path, so a document dropped there still consumes a number.
                    i++;
                    // A DataRow can be added to its table only once, so after every Rows.Add the
                    // code replaces row with a fresh NewRow. Reusing an added row would make the
                    // next Add throw.
                    var row = ret.NewRow();
                    // Takes the first currency entry matching the document's TipoMoneda. Because
                    // of the null-conditional call, a null Monedas list gives the same exception
                    // as a currency that is not configured.
                    var moneda = exportacion.Monedas?.Find(
                        delegate (ExportacionMemoryMoneda x)
                        {
                            return x.TipoMoneda == cfe.TipoMoneda;
                        });
                    if (moneda == null)
                        throw new ApplicationException(@"El tipo de moneda de un documento del exportable de contabilidad no está configurado, tipo de moneda: " + cfe.TipoMoneda);

                    // Writes the trimmed code back onto the shared configuration entry. Later
                    // documents, and the exportacion object after this method returns, see the
                    // trimmed value.
                    moneda.CodigoRubro = moneda.CodigoRubro.Trim();

                    // Any document type other than the two resguardo types takes this branch,
                    // including cobranza documents.
                    if (cfe.TipoCfe != CfeTypes.EResguardo &&
                        cfe.TipoCfe != CfeTypes.EResguardoContingencia)
                    {
                        // Debe and Haber are checked per document and only on this path, so an
                        // export made only of resguardos does not need them.
                        if (exportacion.Debe == null)
                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado Debe.");
                        if (exportacion.Haber == null)
                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado Habe.");

                        // A document with no total or a zero total produces no rows at all.
                        if (cfe.MontoTotalAPagar == null || cfe.MontoTotalAPagar == decimal.Zero)
                            continue;

                        // One flag per amount category. A flag is set when that category's debit
                        // row has been written, so each pass of the loop below picks the first
                        // category that has an amount and no row yet.
                        var debeIva = false;
                        var debeIvaMinimo = false;
                        var debeNoGrav = false;
                        var debeIvaExp = false;
                        var debeIvaPercibido = false;
                        var debeIvaEnSusp = false;
                        var debeIvaNoFacturable = false;

                        // The default is written into the document entity itself, so the book
                        // choice below and the Caja versus Acreedores choice for the closing row
                        // both see Contado.
                        if (cfe.FormaPago == null) //todos los comprobantes sin forma de pago se pasan a contado
                            cfe.FormaPago = FormaPago.Contado;

                        // subcuenta is the book passed to FillRowDetails for every row of this
                        // document. Any FormaPago other than Contado maps to LibroCredito.
                        var subcuenta = (string)null;
                        if (cfe.Cobranza == true)
                        {
                            subcuenta = exportacion.LibroCobranzas;
                            if (subcuenta == null)
                                throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Libro de Cobranzas.");
                        }
                        else
                        {
                            subcuenta = cfe.FormaPago == FormaPago.Contado ? exportacion.LibroContado : exportacion.LibroCredito;
                            if (subcuenta == null)
                                throw new ApplicationException($"El exportable de contabilidad no tiene configurado el Libro {cfe.FormaPago} (Contado/Crédito).");
                        }

                        // On credit notes every debit and credit amount of this path is negated.
                        // For example, a net of 1000 becomes a debit of -1000, and a total of 1220
                        // becomes a credit of -1220.
                        var esNotaCredito = cfe.TipoCfe.EsNotaCredito();
                        var seguir = true;
                        // Shared by the cobranza rubro lookup, the ~PROVEEDOR:GASTO lookup and the
                        // closing credit lookup of this document, so a supplier found once is
                        // reused. The GASTO branch searches again and reassigns it whenever its
                        // cache misses.
                        Cliente proveedor = null;
                        // Writes one debit row per pass, and the body runs at least once. For a
                        // document with a basic-rate net of 1000 and a no-gravado amount of 200,
                        // the first pass writes the 1000 row and sets debeIva. The second pass
                        // writes the 200 row with code 504 and sets debeNoGrav, and the exit test
                        // then ends the loop.
                        while (seguir)
                        {
                            row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                            row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);

                            var rubroDeGasto = (string)null;
                            var rubro = @"";
                            // A cobranza document gets a single debit row for its whole total
                            // under the Acreedores template instead of one row per category.
                            if (cfe.Cobranza == true)
                            {
                                if (string.IsNullOrEmpty(exportacion.Haber.Acreedores)) throw new ApplicationException(@"Debe configurar el Rubro de Acreedores en la definición de libros.");
                                rubro = exportacion.Haber.Acreedores.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                                // The placeholder is tested after LETRA_LIBROS has been replaced,
                                // so it must survive that replacement intact.
                                if (rubro.Contains("~PROVEEDOR:RUBRO"))
                                {
                                    if (!proveedorRubroGastoXRUT.ContainsKey(tipoDocumentoRut + cfe.RucEmisor))
                                    {
                                        if (proveedor == null)
                                        {
                                            filter.NroDocumento = cfe.RucEmisor;
                                            var clientes = Cliente.BuscarClientes(filter, false, false);
                                            // The first search result is used. A missing supplier
                                            // or a null CodigoProveedor falls back to
                                            // RubroDeProveedorPorDefecto, but the cache stores the
                                            // raw code, so the fallback is applied again each time
                                            // the entry is read.
                                            proveedor = (clientes != null ? clientes.First() : null);
                                        }
                                        rubro = rubro.Replace("~PROVEEDOR:RUBRO", proveedor?.CodigoProveedor ?? exportacion.Haber.RubroDeProveedorPorDefecto);
                                        proveedorRubroGastoXRUT.Add(tipoDocumentoRut + cfe.RucEmisor, proveedor?.CodigoProveedor);
                                    }
                                    else
                                    {
                                        rubro = rubro.Replace("~PROVEEDOR:RUBRO", proveedorRubroGastoXRUT[tipoDocumentoRut + cfe.RucEmisor] ?? exportacion.Haber.RubroDeProveedorPorDefecto);
                                    }

                                }
                            }
                            else
                            {

                                // The chain tests categories in a fixed order: basic rate, minimum
                                // rate, no gravado, no facturable, exportación, percibido,
                                // suspenso. The amount chain further down must keep the same order
                                // and conditions; if the two differ, a row gets its rubro from one
                                // category and its amount from another. Null amounts fail the > 0
                                // tests.
                                if (cfe.MontoNetoIvaTasaBasica > 0 && !debeIva)
                                {
                                    if (debeTasaBasica == null)
                                    {
                                        // Each category is bound to the Debe entry with a fixed
                                        // IndFact value: 3 here, then 2, 1, 6, 10, 11 and 12
                                        // below.
                                        debeTasaBasica = exportacion.Debe.Find(x => x.IndFact == 3);
                                        if (debeTasaBasica == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para la Tasa Basica.");
                                    }
                                    rubro = debeTasaBasica.RubroVenta;
                                    rubroDeGasto = debeTasaBasica.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoNetoIvaTasaMinima > 0 && !debeIvaMinimo)
                                {
                                    if (debeTasaMinima == null)
                                    {
                                        debeTasaMinima = exportacion.Debe.Find(x => x.IndFact == 2);
                                        if (debeTasaMinima == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para la Tasa Minima.");
                                    }
                                    rubro = debeTasaMinima.RubroVenta;
                                    rubroDeGasto = debeTasaMinima.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoNoGravado > 0 && !debeNoGrav)
                                {
                                    if (debeNoGravado == null)
                                    {
                                        debeNoGravado = exportacion.Debe.Find(x => x.IndFact == 1);
                                        if (debeNoGravado == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para Monto No Gravado.");
                                    }
                                    rubro = debeNoGravado.RubroVenta;
                                    rubroDeGasto = debeNoGravado.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoNoFacturable != null && cfe.MontoNoFacturable != 0 && !debeIvaNoFacturable)
                                {
                                    if (debeNoFacturable == null)
                                    {
                                        debeNoFacturable = exportacion.Debe.Find(x => x.IndFact == 6);
                                        if (debeNoFacturable == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para Monto No Facturable.");
                                    }
                                    rubro = debeNoFacturable.RubroVenta;
                                    rubroDeGasto = debeNoFacturable.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoExportacionYAsimilados > 0 && !debeIvaExp)
                                {
                                    if (debeExportacionYAsimilados == null)
                                    {
                                        debeExportacionYAsimilados = exportacion.Debe.Find(x => x.IndFact == 10);
                                        if (debeExportacionYAsimilados == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para Monto de Exportación y Asimilados.");
                                    }
                                    rubro = debeExportacionYAsimilados.RubroVenta;
                                    rubroDeGasto = debeExportacionYAsimilados.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoImpuestoPercibido > 0 && !debeIvaPercibido)
                                {
                                    if (debeIvaIVA == null)
                                    {
                                        debeIvaIVA = exportacion.Debe.Find(x => x.IndFact == 11);
                                        if (debeIvaIVA == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para Monto de IVA.");
                                    }
                                    rubro = debeIvaIVA.RubroVenta;
                                    rubroDeGasto = debeIvaIVA.RubroDeGastoPorDefecto;
                                }
                                else if (cfe.MontoIvaEnSuspenso > 0 && !debeIvaEnSusp)
                                {
                                    if (debeIvaEnSuspenso == null)
                                    {
                                        debeIvaEnSuspenso = exportacion.Debe.Find(x => x.IndFact == 12);
                                        if (debeIvaEnSuspenso == null)
                                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para Monto de IVA En Suspenso.");
                                    }
                                    rubro = debeIvaEnSuspenso.RubroVenta;
                                    rubroDeGasto = debeIvaEnSuspenso.RubroDeGastoPorDefecto;
                                }
                            }
                            // Applied to every rubro of this loop. If no category matched, rubro
                            // stays empty and the row is written with an empty rubro.
                            rubro = rubro.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                            // The placeholder needs the selected category's default expense rubro.
                            // The cobranza path leaves rubroDeGasto null, so an Acreedores
                            // template containing this placeholder throws here.
                            if (rubro.Contains("~PROVEEDOR:GASTO"))
                            {
                                if (rubroDeGasto == null) throw new ApplicationException(@"No se encuentra especificado el rubro de gasto de recepción por defecto.");
                                // This cache stores the supplier's own code, which may be null;
                                // the current category's default is applied when it is read.
                                if (!clientesRubroGastoXRUT.ContainsKey(tipoDocumentoRut + cfe.RucEmisor))
                                {
                                    filter.NroDocumento = cfe.RucEmisor;
                                    var clientes = Cliente.BuscarClientes(filter, false, false);
                                    proveedor = clientes?.First();
                                    rubro = rubro.Replace("~PROVEEDOR:GASTO", proveedor?.CodigoGasto ?? rubroDeGasto);
                                    clientesRubroGastoXRUT.Add(tipoDocumentoRut + cfe.RucEmisor, proveedor?.CodigoGasto);
                                }
                                else
                                    rubro = rubro.Replace("~PROVEEDOR:GASTO", clientesRubroGastoXRUT[tipoDocumentoRut + cfe.RucEmisor] ?? rubroDeGasto);
                            }
                            // The rubro is stored before FillAccountingRow receives the row.
                            row[ExportacionMemoryCompras.COLUMN_RUBRO] = rubro;

                            FillAccountingRow(row, null, cfe, moneda);

                            // codigoDgi stays 0 for every category except no gravado, which passes
                            // 504 on to FillRowDetails.
                            var codigoDgi = 0;
                            var total = decimal.Zero;
                            if (cfe.Cobranza == true)
                            {
                                // The cast cannot fail here, because documents with a null total
                                // were already skipped.
                                total = (decimal)cfe.MontoTotalAPagar;
                            }
                            else
                            {
                                if (cfe.MontoNetoIvaTasaBasica > 0 && !debeIva)
                                {
                                    debeIva = true;
                                    total = (decimal)cfe.MontoNetoIvaTasaBasica;
                                }
                                else if (cfe.MontoNetoIvaTasaMinima > 0 && !debeIvaMinimo)
                                {
                                    debeIvaMinimo = true;
                                    total = (decimal)cfe.MontoNetoIvaTasaMinima;
                                }
                                else if (cfe.MontoNoGravado > 0 && !debeNoGrav)
                                {
                                    debeNoGrav = true;
                                    total = (decimal)cfe.MontoNoGravado;
                                    codigoDgi = 504;
                                }
                                else if (cfe.MontoNoFacturable != null && cfe.MontoNoFacturable != 0 && !debeIvaNoFacturable)
                                {
                                    debeIvaNoFacturable = true;
                                    total = (decimal)cfe.MontoNoFacturable;
                                }
                                else if (cfe.MontoExportacionYAsimilados > 0 && !debeIvaExp)
                                {
                                    debeIvaExp = true;
                                    total = (decimal)cfe.MontoExportacionYAsimilados;
                                }
                                else if (cfe.MontoImpuestoPercibido > 0 && !debeIvaPercibido)
                                {
                                    debeIvaPercibido = true;
                                    total = (decimal)cfe.MontoImpuestoPercibido;
                                }
                                else if (cfe.MontoIvaEnSuspenso > 0 && !debeIvaEnSusp)
                                {

                                    debeIvaEnSusp = true;
                                    total = (decimal)cfe.MontoIvaEnSuspenso;
                                }

                            }


                            // The Haber column of a debit row is always 0.
                            var debe = esNotaCredito ? total * (-1) : total;
                            row[ExportacionMemoryCompras.COLUMN_DEBE] = debe;
                            row[ExportacionMemoryCompras.COLUMN_HABER] = 0;

                            FillRowDetails(row, null, cfe, subcuenta, codigoDgi);

                            ret.Rows.Add(row);
                            row = ret.NewRow();
                            // The loop stops after one pass for cobranzas. Otherwise it stops when
                            // every category is null, not positive (or zero for no facturable), or
                            // already written. These tests must match the selection conditions
                            // above; if a category could keep the loop going without being
                            // selectable, the loop would never end.
                            if (cfe.Cobranza == true)
                                seguir = false;
                            else if ((cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica <= 0 || debeIva) &&
                                     (cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima <= 0 || debeIvaMinimo) &&
                                     (cfe.MontoExportacionYAsimilados == null || cfe.MontoExportacionYAsimilados <= 0 || debeIvaExp) &&
                                     (cfe.MontoImpuestoPercibido == null || cfe.MontoImpuestoPercibido <= 0 || debeIvaPercibido) &&
                                     (cfe.MontoNoFacturable == null || cfe.MontoNoFacturable == 0 || debeIvaNoFacturable) &&
                                     (cfe.MontoNoGravado == null || cfe.MontoNoGravado <= 0 || debeNoGrav) &&
                                     (cfe.MontoIvaEnSuspenso == null || cfe.MontoIvaEnSuspenso <= 0 || debeIvaEnSusp))
                                seguir = false;
                        }

                        // Adds one tax line per rate whose net amount is positive, debiting the
                        // tax amount under that rate's RubroIva. A basic-rate net of 1000 with a
                        // tax of 220 gives a 1000 debit above and a 220 debit here. The flags are
                        // reset so the same first-unwritten selection can be reused.
                        if (cfe.MontoNetoIvaTasaBasica > 0 || cfe.MontoNetoIvaTasaMinima > 0)
                        {
                            //EN CASO DE CFES CON IVA SE AGREGAN LAS LINEAS CON LOS NUEVOS RUBROS CORRESPONDIENTES.
                            if (debeTasaBasica == null && cfe.MontoNetoIvaTasaBasica > 0)
                                debeTasaBasica = exportacion.Debe.Find(x => x.IndFact == 3) ?? throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para la Tasa Basica.");
                            // The first loop resolves these entries only for non-cobranza
                            // documents, yet this section also runs for cobranza documents with a
                            // positive net. A cobranza document can therefore arrive here with
                            // them unresolved, and these lookups cover that case.
                            if (debeTasaMinima == null && cfe.MontoNetoIvaTasaMinima > 0)
                                debeTasaMinima = exportacion.Debe.Find(x => x.IndFact == 2) ?? throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Debe para la Tasa Minima.");
                            // The first loop has already set these two flags; clearing them lets
                            // the tax loop walk the same two rates again.
                            seguir = true;
                            debeIva = false;
                            debeIvaMinimo = false;
                            while (seguir)
                            {
                                row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                                row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);

                                // The rubro comes from RubroIva of the rate's Debe entry, not from
                                // RubroVenta, and no LETRA_LIBROS or supplier replacement is
                                // applied to it.
                                if (cfe.MontoNetoIvaTasaBasica > 0 && !debeIva)
                                {
                                    row[ExportacionMemoryCompras.COLUMN_RUBRO] = debeTasaBasica.RubroIva;
                                }
                                else if (cfe.MontoNetoIvaTasaMinima > 0 && !debeIvaMinimo)
                                {
                                    row[ExportacionMemoryCompras.COLUMN_RUBRO] = debeTasaMinima.RubroIva;
                                }

                                FillAccountingRow(row, null, cfe, moneda);

                                var codigoDgi = 0;
                                decimal credFiscal = decimal.Zero;
                                // A null tax total becomes 0, so the row is still written with a
                                // zero amount. Codes 505 and 506 are passed on to FillRowDetails.
                                if (cfe.MontoNetoIvaTasaBasica > 0 && !debeIva)
                                {
                                    debeIva = true;
                                    credFiscal = cfe.TotalIvaTasaBasica.GetValueOrDefault();
                                    codigoDgi = 505;
                                }
                                else if (cfe.MontoNetoIvaTasaMinima > 0 && !debeIvaMinimo)
                                {
                                    debeIvaMinimo = true;
                                    credFiscal = cfe.TotalIvaTasaMinima.GetValueOrDefault();
                                    codigoDgi = 506;
                                }
                                decimal debe = esNotaCredito ? credFiscal * (-1) : credFiscal;
                                row[ExportacionMemoryCompras.COLUMN_DEBE] = debe;
                                row[ExportacionMemoryCompras.COLUMN_HABER] = 0;

                                FillRowDetails(row, null, cfe, subcuenta, codigoDgi);

                                ret.Rows.Add(row);
                                row = ret.NewRow();

                                // At most two tax rows are written: one for the basic rate and one
                                // for the minimum rate.
                                if ((cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica <= 0 || debeIva) &&
                                    (cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima <= 0 || debeIvaMinimo))
                                    seguir = false;
                            }
                        }

                        // Adds one debit row per retention or perception entry of an ordinary
                        // document. The amount is negated on credit notes and booked in the same
                        // subcuenta as the rest of the document.
                        if (xTotalesRetencPercep != null &&
                            xTotalesRetencPercep.Length > 0)
                        {
                            foreach (var x in xTotalesRetencPercep)
                            {
                                int codRetencPercep;
                                // Both configured prefixes are removed and the rest is trimmed
                                // before parsing. If parsing fails, the code becomes 0, and the
                                // lookup below then searches for Codigo 0.
                                int.TryParse(
                                        x.CodRet.Replace(
                                            TotalesRetencPercep.CODIGO_RETENCION_DGI_PREFIJO, "").Replace(
                                            TotalesRetencPercep.CODIGO_RETENCION_DGI_PREFIJO_ALTERNO, "").Trim(),
                                        out codRetencPercep);
                                // Entries with this code produce no row, here and on the resguardo
                                // path alike.
                                if (codRetencPercep == 2181416)
                                    continue;

                                row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                                row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);

                                // Any code without a configured Debe entry aborts the whole
                                // export, not just this document.
                                var rubroDebeXRetencion = exportacion.RetencionDebe.Find(y => y.Codigo == codRetencPercep);
                                if (rubroDebeXRetencion == null)
                                    throw new ApplicationException(
                                        $"El exportable de contabilidad no tiene configurado el Debe para Retencion/Percepción '{codRetencPercep}'");
                                row[ExportacionMemoryCompras.COLUMN_RUBRO] = rubroDebeXRetencion.Rubro;

                                FillAccountingRow(row, null, cfe, moneda);

                                var codigoDgi = 0;
                                // The entry's ValRetPerc is used as the debit amount without a DGI
                                // code.
                                var total = x.ValRetPerc;

                                var debe = esNotaCredito ? total * (-1) : total;
                                row[ExportacionMemoryCompras.COLUMN_DEBE] = debe;
                                row[ExportacionMemoryCompras.COLUMN_HABER] = 0;

                                FillRowDetails(row, null, cfe, subcuenta, codigoDgi);

                                ret.Rows.Add(row);
                                row = ret.NewRow();
                            }
                        }

                        // The closing row puts the whole total on the Haber side, with Debe 0.
                        row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                        row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);

                        var conceptoHaber = "";
                        // Contado documents credit Caja, and every other FormaPago credits
                        // Acreedores.
                        if (cfe.FormaPago == FormaPago.Contado)
                        {
                            if (string.IsNullOrEmpty(exportacion.Haber.Caja)) throw new ApplicationException(@"Debe configurar el Rubro de Caja en la definición de libros.");
                            conceptoHaber = exportacion.Haber.Caja.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(exportacion.Haber.Acreedores)) throw new ApplicationException(@"Debe configurar el Rubro de Acreedores en la definición de libros.");
                            conceptoHaber = exportacion.Haber.Acreedores.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                        }

                        // Uses the same cache and the same proveedor variable as the cobranza
                        // debit row, so a cobranza document finds its supplier code here without
                        // searching again.
                        if (conceptoHaber.Contains("~PROVEEDOR:RUBRO"))
                        {
                            if (!proveedorRubroGastoXRUT.ContainsKey(tipoDocumentoRut + cfe.RucEmisor))
                            {
                                if (proveedor == null)
                                {
                                    filter.NroDocumento = cfe.RucEmisor;
                                    var clientes = Cliente.BuscarClientes(filter, false, false);
                                    proveedor = (clientes != null ? clientes.First() : null);
                                }
                                conceptoHaber = conceptoHaber.Replace("~PROVEEDOR:RUBRO", proveedor?.CodigoProveedor ?? exportacion.Haber.RubroDeProveedorPorDefecto);
                                proveedorRubroGastoXRUT.Add(tipoDocumentoRut + cfe.RucEmisor, proveedor?.CodigoProveedor);
                            }
                            else
                            {
                                conceptoHaber = conceptoHaber.Replace("~PROVEEDOR:RUBRO", proveedorRubroGastoXRUT[tipoDocumentoRut + cfe.RucEmisor] ?? exportacion.Haber.RubroDeProveedorPorDefecto);
                            }

                        }
                        row[ExportacionMemoryCompras.COLUMN_RUBRO] = conceptoHaber;
                        FillAccountingRow(row, null, cfe, moneda);

                        // Value is non-null because documents with a null total never reach this
                        // point.
                        var haber = esNotaCredito ? cfe.MontoTotalAPagar.Value * (-1) : cfe.MontoTotalAPagar.Value;
                        row[ExportacionMemoryCompras.COLUMN_DEBE] = 0;
                        row[ExportacionMemoryCompras.COLUMN_HABER] = haber;

                        FillRowDetails(row, null, cfe, subcuenta, 0);

                        ret.Rows.Add(row);
                        row = ret.NewRow();
                    }
                    else
                    {
                        //TICKETS DE RESGUARDO
                        var libroResg = exportacion.LibroResguardos;
                        // Resguardo rows are booked in LibroResguardos rather than in the contado,
                        // crédito or cobranza books.
                        if (libroResg == null)
                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurado el Libro de Resguardos de Retencion/Percepción.");

                        // Both are required before any resguardo row is written, even though
                        // RetencionHaber is read only in the credit loop below.
                        if (exportacion.RetencionDebe == null || exportacion.RetencionHaber == null)
                            throw new ApplicationException(@"El exportable de contabilidad no tiene configurados el Debe ni el Haber para Retencion/Percepción.");

                        // One debit row per resguardo detail entry. These amounts are never
                        // negated, since credit-note handling applies only to the other path.
                        foreach (var x in xTotalesRetencPercepResg)
                        {
                            int codRetencPercep;
                            int.TryParse(
                                    x.CodRet.Replace(
                                        TotalesRetencPercep.CODIGO_RETENCION_DGI_PREFIJO, "").Replace(
                                        TotalesRetencPercep.CODIGO_RETENCION_DGI_PREFIJO_ALTERNO, "").Trim(),
                                    out codRetencPercep);
                            if (codRetencPercep == 2181416)
                                continue;

                            row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                            row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);

                            var rubroDebeXRetencion = exportacion.RetencionDebe.Find(y => y.Codigo == codRetencPercep);
                            if (rubroDebeXRetencion == null)
                                throw new ApplicationException(
                                    $"El exportable de contabilidad no tiene configurado el Debe para Retencion/Percepción '{codRetencPercep}'");
                            row[ExportacionMemoryCompras.COLUMN_RUBRO] = rubroDebeXRetencion.Rubro;

                            FillAccountingRow(row, null, cfe, moneda);

                            var codigoDgi = 0;
                            var total = x.ValRetPerc;

                            row[ExportacionMemoryCompras.COLUMN_DEBE] = total;
                            row[ExportacionMemoryCompras.COLUMN_HABER] = 0;

                            FillRowDetails(row, null, cfe, libroResg, codigoDgi);

                            ret.Rows.Add(row);
                            row = ret.NewRow();
                        }

                        // Writes at most two credit rows. When the fiscal-credit difference is
                        // non-zero and a retained amount exists, iteration 0 writes the difference
                        // and iteration 1 writes TotalMontoRetenido. When the difference is zero,
                        // iteration 0 goes straight to the retention branch, which sets j to 1, so
                        // only the retention row is written.
                        for (var j = 0; j < 2; j++)
                        {
                            row[ExportacionMemoryCompras.COLUMN_MONEDA] = i;
                            row[ExportacionMemoryCompras.COLUMN_FECHA] = cfe.FechaComprobante.ToString(ExportacionMemoryCompras.COLUMN_FECHA_FORMAT);
                            var aProximoItem = false;
                            // The difference is TotalCreditosFiscales minus the total returned by
                            // SumRetencionesPercepciones. For example, 300 against a computed 250
                            // gives a 50 credit under RubroCreditosFiscales.
                            if (j == 0 && cfe.TotalCreditosFiscales != null && cfe.TotalCreditosFiscales - totalCreditosFiscales != 0)
                            {
                                if (string.IsNullOrEmpty(exportacion.RetencionHaber.RubroCreditosFiscales)) throw new ApplicationException(@"Debe configurar el Rubro de Créditos Fiscales en la definición de libros.");
                                var rubro = exportacion.RetencionHaber.RubroCreditosFiscales.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                                row[ExportacionMemoryCompras.COLUMN_RUBRO] = rubro;
                                if (cfe.TotalMontoRetenido == null || cfe.TotalMontoRetenido == decimal.Zero)
                                {
                                    // With nothing retained, setting j to 1 makes this the only
                                    // row. aProximoItem keeps the credit amount as the
                                    // fiscal-credit difference even though j is no longer 0.
                                    j = 1;
                                    aProximoItem = true;
                                }
                            }
                            else
                            {
                                if (cfe.TotalMontoRetenido != null && cfe.TotalMontoRetenido != decimal.Zero)
                                {
                                    if (string.IsNullOrEmpty(exportacion.RetencionHaber.RubroRetencion)) throw new ApplicationException(@"Debe configurar el Rubro de Retención en la definición de libros.");
                                    var rubro = exportacion.RetencionHaber.RubroRetencion.Replace(ExportacionMemoryCompras.LETRA_LIBROS, moneda.CodigoRubro);
                                    if (rubro.Contains("~AGENTE"))
                                    {
                                        // ~AGENTE is replaced with the supplier's CodigoContable
                                        // and has no default. String.Replace removes the
                                        // placeholder when the code is null, and a cached null
                                        // gives the same result.
                                        if (!proveedorRubroRetencionXRUT.ContainsKey(tipoDocumentoRut + cfe.RucEmisor))
                                        {
                                            filter.NroDocumento = cfe.RucEmisor;
                                            var clientes = Cliente.BuscarClientes(filter, false, false);
                                            var proveedor = (clientes != null ? clientes.First() : null);
                                            rubro = rubro.Replace("~AGENTE", proveedor?.CodigoContable);
                                            proveedorRubroRetencionXRUT.Add(tipoDocumentoRut + cfe.RucEmisor, proveedor?.CodigoContable);
                                        }
                                        else
                                            rubro = rubro.Replace("~AGENTE", proveedorRubroRetencionXRUT[tipoDocumentoRut + cfe.RucEmisor]);
                                    }
                                    row[ExportacionMemoryCompras.COLUMN_RUBRO] = rubro;
                                    // Setting j to 1 ends the loop after this row, whichever
                                    // iteration it was written in.
                                    j = 1;
                                }
                            }

                            FillAccountingRow(row, null, cfe, moneda);

                            row[ExportacionMemoryCompras.COLUMN_DEBE] = 0;
                            // The amount follows j and aProximoItem as set above: the
                            // fiscal-credit difference for a row written at j 0 or flagged by
                            // aProximoItem, otherwise the retained total.
                            row[ExportacionMemoryCompras.COLUMN_HABER] = j == 0 || aProximoItem ? cfe.TotalCreditosFiscales.Value - totalCreditosFiscales : cfe.TotalMontoRetenido.Value;

                            FillRowDetails(row, null, cfe, libroResg, 0);

                            ret.Rows.Add(row);
                            row = ret.NewRow();
                        }

                    }
                }
            }

            // Row order in the table is document order, and within a document it follows the order
            // in which the rows were added above.
            return ret;
        }
    }
}

/*
 * Turns a batch of emitted CFEs into a table of accounting journal lines, using the account rules
 * held in an ExportacionMemory. BuildExportTable first drops CFEs that are not exported. It then
 * resolves a currency, an optional branch and a book rule for each remaining CFE and writes a
 * group of rows that share one operation number. A normal CFE gets a Debe row for its total, one
 * Haber row per tax category with an amount, IVA rows for the basic and minimum rates, and
 * retention rows. A resguardo instead gets debit rows for fiscal credits and retained amounts,
 * plus one Haber row per retention. Placeholder tokens in the rule strings are replaced with the
 * currency rubro, the branch rubro and the client accounting code; the client code is cached per
 * receptor document for the whole call. FillAccountingRow and FillRowDetails complete each row
 * before it is added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using System.Xml;
using System.Xml.XPath;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using System.Xml.Schema;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region ExportarContabilidadCSV

        /// <summary>
        /// Returns a DataTable whose rows are grouped by an operation number that goes up once for
        /// each exported CFE. Any missing rule, currency or retention code throws
        /// ApplicationException and aborts the whole export, so no partial table is returned. When
        /// exportacionCobranzas is false, CFEs flagged as Cobranza are dropped. When it is true,
        /// they are written as two-row receipts against the book marked Cobranza.
        /// </summary>
        private DataTable BuildExportTable(List<CfeEmitido> cfesEmitidos, ExportacionMemory exportacionMemory, bool exportacionCobranzas)
        {
            // These Haber rules are looked up by IndFact the first time a CFE needs each tax
            // category. They are then reused for every later CFE in the same call, so each lookup
            // and its "not found" check runs at most once per category per export.
            ExportacionMemoryHaber haberIVATasaBasica = null;
            ExportacionMemoryHaber haberIVATasaMinima = null;
            ExportacionMemoryHaber haberIVANoGravada = null;
            ExportacionMemoryHaber haberIVANoFacturable = null;
            ExportacionMemoryHaber haberIVAExportcion = null;
            ExportacionMemoryHaber haberIVASuspendido = null;
            ExportacionMemoryHaber haberIVAEnSuspenso = null;

            // Later code writes cells by position, not by name. Index 0 gets the operation number
            // and index 1 the yyyyMMdd date string. Index 2 gets the account string built from a
            // rule. Index 5 gets the Debe-side amount and index 6 the Haber-side amount.
            // Reordering these columns changes what lands where.
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("COD_OPER", System.Type.GetType("System.Int32")));
            dataTable.Columns.Add(new DataColumn("COD_RUBRO", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("MON_DE_LINEA", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("REF", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("FECHA", System.Type.GetType("System.Int32")));
            dataTable.Columns.Add(new DataColumn("T_C", System.Type.GetType("System.Decimal")));
            dataTable.Columns.Add(new DataColumn("DMEX", System.Type.GetType("System.Decimal")));
            dataTable.Columns.Add(new DataColumn("DMN", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("CMEX", System.Type.GetType("System.Decimal")));
            dataTable.Columns.Add(new DataColumn("CMN", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("COD_LIBRO", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("COD_SUC", System.Type.GetType("System.Int32")));
            dataTable.Columns.Add(new DataColumn("COD_RESER_1", System.Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("COD_RESER_3", System.Type.GetType("System.Int32")));
            dataTable.Columns.Add(new DataColumn("GLOSA", System.Type.GetType("System.String")));

            if (cfesEmitidos != null && cfesEmitidos.Count > 0)
            {
                // Min and Max throw InvalidOperationException on an empty list. A null or empty
                // list skips straight to returning the empty table.
                List<DateTime> fechas = cfesEmitidos.Select(cfe => cfe.FechaComprobante).ToList();
                DateTime fechaInicial = fechas.Min();
                DateTime fechaFinal = fechas.Max();
                // TimeSpan.Days counts whole days only. A span of 31 days and 23 hours gives 31
                // and passes, while 32 whole days throws. The check uses every CFE in the list,
                // including those skipped below.
                if (fechaFinal.Subtract(fechaInicial).Days > 31)
                {
                    throw new ApplicationException("No se permite generar información de contabilidad de más de 31 días de antigüedad.");
                }
                // Maps the receptor key (TipoDocRecep text followed by DocRecep) to the client's
                // CodigoContable. Cliente.GetClienteFromCfeEmitido therefore runs once per
                // distinct receptor per call, and every later CFE for that receptor reuses the
                // stored code, including a stored null.
                var diccDocumentos = new Dictionary<String, String>();

                // Increments only for CFEs that pass the filters below. It increments before the
                // zero-total check, so a CFE dropped there still uses a number and the operation
                // numbers in the table can have gaps.
                int numeroComprobante = 0;
                foreach (var cfeV2_aux in cfesEmitidos)
                {
                    var cfeV2 = cfeV2_aux;
                    // Remitos, their export and contingency variants, and e-boletas produce no
                    // rows and do not use an operation number.
                    if (cfeV2.TipoCfe == CfeTypes.ERemito || cfeV2.TipoCfe == CfeTypes.ERemitoExp || cfeV2.TipoCfe == CfeTypes.ERemitoContingencia || cfeV2.TipoCfe == CfeTypes.ERemitoExpContingencia || XmlUtils.EsEBoleta(cfeV2.TipoCfe))
                    {
                        continue;
                    }
                    if (cfeV2.Anulado)
                    {
                        continue;
                    }
                    if (cfeV2.PagoTerceros != null && cfeV2.PagoTerceros.Value)
                    {
                        continue;
                    }
                    // Cobranzas are dropped only when the caller did not request them. Annulled
                    // and third-party-payment CFEs are always dropped.
                    if (!exportacionCobranzas && cfeV2.Cobranza != null && cfeV2.Cobranza.Value)
                    {
                        continue;
                    }

                    numeroComprobante += 1;
                    var fila = dataTable.NewRow();
                    // A null Monedas list makes Find yield null, which throws the same "no
                    // currency" error as a missing entry. The CFE's currency code is trimmed
                    // before it is compared, but the configured TipoMoneda is not.
                    var monedaFila = exportacionMemory.Monedas?.Find(m => m.TipoMoneda == cfeV2.TipoMoneda.Trim());

                    if (monedaFila == null)
                        throw new ApplicationException("No se especificó la moneda correspondiente a la moneda del documento. Código de moneda: " + cfeV2.TipoMoneda);

                    // Trims the configured entry in place, so later CFEs that use the same
                    // currency find it already trimmed. Trimming again does not change it.
                    monedaFila.CodigoRubro = monedaFila.CodigoRubro.Trim();

                    // The branch is optional here. When none matches, every <CAJAOCTA> replacement
                    // below substitutes null, which String.Replace treats as removing the token.
                    var sucursalFila = exportacionMemory.Sucursales?.Find(m => m.CodigoCasaDgi == cfeV2.CodigoCasaDgi);

                    // For a non-resguardo with no matching branch, any Debe Caja or Haber
                    // RubroVenta rule that still contains <CAJAOCTA> would produce an account with
                    // no branch part, so the export stops instead. Resguardos skip this check
                    // because they never use those rules.
                    if (sucursalFila == null && cfeV2.TipoCfe != CfeTypes.EResguardo && cfeV2.TipoCfe != CfeTypes.EResguardoContingencia)
                    {
                        bool existeCajaCuenta = false;
                        if (exportacionMemory.Debe?.Caja != null)
                        {
                            if (exportacionMemory.Debe.Caja.Contains("<CAJAOCTA>"))
                                existeCajaCuenta = true;
                        }
                        if (exportacionMemory.Haber != null)
                        {
                            foreach (var haberIVA in exportacionMemory.Haber)
                            {
                                if (haberIVA.RubroVenta != null)
                                {
                                    if (haberIVA.RubroVenta.Contains("<CAJAOCTA>"))
                                        existeCajaCuenta = true;
                                }
                            }
                        }
                        if (existeCajaCuenta)
                            throw new ApplicationException($"No se puede aplicar la regla [<CAJAO CTA>] para notas de crédito. Debe de especificar la casa matriz para este c.f.e.: {cfeV2.CodigoCasaDgi.Value}.");
                    }

                    // Like the currency, the matched branch's CodigoRubro is trimmed in place on
                    // the shared configuration object.
                    if (sucursalFila != null)
                        sucursalFila.CodigoRubro = sucursalFila.CodigoRubro.Trim();

                    // Runs before any read of cfeV2.Receptor below. The Debe account choice and
                    // the client-code lookup both read it.
                    cfeV2.CargarReceptor();

                    TotalesRetencPercep[] totalesRetencPercep = null;
                    Totales_ResgRetencPercep[] totalesResgRetencPercep = null;
                    // Fills the two retention arrays through ref and returns ivaST. The normal
                    // branch reads only totalesRetencPercep. The resguardo branch reads
                    // totalesResgRetencPercep and subtracts ivaST from TotalCreditosFiscales.
                    var ivaST = SumRetencionesPercepciones(cfeV2, ref totalesRetencPercep, ref totalesResgRetencPercep);

                    // Everything that is not an e-Resguardo or its contingency variant takes this
                    // branch and needs both Debe and Haber rules. Resguardos use the RetencionDebe
                    // and RetencionHaber rules in the else branch instead.
                    if (cfeV2.TipoCfe != CfeTypes.EResguardo && cfeV2.TipoCfe != CfeTypes.EResguardoContingencia)
                    {
                        if (exportacionMemory.Debe == null)
                            throw new ApplicationException($"No se especificó regla de exportación del Debe para un CFE que no es un Resguardo.");
                        if (exportacionMemory.Haber == null)
                            throw new ApplicationException($"No se especificó regla de exportación del Haber para un CFE que no es un Resguardo.");

                        // A null or zero total writes no rows, but numeroComprobante has already
                        // been incremented for this CFE.
                        if (cfeV2.MontoTotalAPagar == null || cfeV2.MontoTotalAPagar == decimal.Zero)
                        {
                            continue;
                        }

                        // Each flag records that the Haber row for its tax category has already
                        // been written for this CFE. The flags start false for every CFE and stop
                        // the loop below from writing the same category twice.
                        bool tieneIvaTasaBasica = false;
                        bool tieneIvaTasaMinima = false;
                        bool tieneIvaNoGravada = false;
                        bool tieneIvaNoFacturable = false;
                        bool tieneIvaExportacion = false;
                        bool tieneIvaSuspendido = false;
                        bool tieneIvaEnSuspenso = false;
                        bool esDebe = false;

                        // Sets the value on the CFE object itself, so a missing payment form is
                        // treated as Contado here and by anything that reads the object
                        // afterwards.
                        if (cfeV2.FormaPago == null)
                            cfeV2.FormaPago = Common.FormaPago.Contado;

                        ExportacionMemoryLibro libroFila = null;

                        // A cobranza always uses the book marked Cobranza, whatever its CFE type.
                        if (cfeV2.Cobranza != null && cfeV2.Cobranza.Value)
                        {
                            libroFila = exportacionMemory.Libros?.Find(l => l.Cobranza);
                            if (libroFila == null)
                            {
                                throw new ApplicationException("No se especificó regla de exportación para un CFE del tipo cobranza.");
                            }
                        }
                        else
                        {
                            // Folds each notes, debit-notes and contingency variant onto its base
                            // document type, so one book rule serves the whole family. For
                            // example, a NotaCreditoETicketContingencia looks up the ETicket book.
                            // A type not listed here keeps its own value for the lookup.
                            CfeTypes tipoCfeLibro = cfeV2.TipoCfe;
                            switch (tipoCfeLibro)
                            {
                                case CfeTypes.EFactura:
                                case CfeTypes.NotaCreditoEFactura:
                                case CfeTypes.NotaDebitoEFactura:
                                case CfeTypes.EFacturaContingencia:
                                case CfeTypes.NotaCreditoEFacturaContingencia:
                                case CfeTypes.NotaDebitoEFacturaContingencia:
                                    tipoCfeLibro = CfeTypes.EFactura;
                                    break;
                                case CfeTypes.ETicket:
                                case CfeTypes.NotaCreditoETicket:
                                case CfeTypes.NotaDebitoETicket:
                                case CfeTypes.ETicketContingencia:
                                case CfeTypes.NotaCreditoETicketContingencia:
                                case CfeTypes.NotaDebitoETicketContingencia:
                                    tipoCfeLibro = CfeTypes.ETicket;
                                    break;
                                case CfeTypes.ETicketCtaAjena:
                                case CfeTypes.NotaCreditoETicketCtaAjena:
                                case CfeTypes.NotaDebitoETicketCtaAjena:
                                case CfeTypes.ETicketCtaAjenaContingencia:
                                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                                case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                                    tipoCfeLibro = CfeTypes.ETicketCtaAjena;
                                    break;
                                case CfeTypes.EFacturaCtaAjena:
                                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                                case CfeTypes.NotaDebitoEFacturaCtaAjena:
                                case CfeTypes.EFacturaCtaAjenaContingencia:
                                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                                case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                                    tipoCfeLibro = CfeTypes.EFacturaCtaAjena;
                                    break;
                                case CfeTypes.EFacturaExp:
                                case CfeTypes.NotaCreditoEFacturaExp:
                                case CfeTypes.NotaDebitoEFacturaExp:
                                case CfeTypes.EFacturaExpContingencia:
                                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                                case CfeTypes.NotaDebitoEFacturaExpContingencia:
                                    tipoCfeLibro = CfeTypes.EFacturaExp;
                                    break;
                            }
                            libroFila = exportacionMemory.Libros?.Find(l => l.TipoCfe == tipoCfeLibro);
                            if (libroFila == null)
                            {
                                throw new ApplicationException($"No se especificó regla de exportación en las siguientes condiciones TipoCfe {tipoCfeLibro} TipoFormaPago {cfeV2.FormaPago}.");
                            }
                        }

                        // For credit notes, every amount written in the normal branch below is
                        // negated, so a credit note with a total of 1220 writes -1220 on its Debe
                        // row.
                        var esNotaCredito = Common.Xml.XmlUtils.EsNotaCredito(cfeV2.TipoCfe);
                        var aux = true;
                        int indice = 0;
                        // The first pass (indice 0) writes the Debe row for the total. Each later
                        // pass (indice 1) writes one Haber row: the receipt line for a cobranza,
                        // or otherwise the next tax category not yet written. The loop ends once
                        // every category with an amount has its row.
                        while (aux)
                        {
                            // The operation number and the date go into every row of this CFE, so
                            // all of its lines share the same operation number.
                            fila[0] = numeroComprobante;
                            fila[1] = cfeV2.FechaComprobante.ToString("yyyyMMdd");
                            if (indice == 0)
                            {
                                string strAux = "";

                                // Contado debits the cash account. Any other payment form debits a
                                // receivables account, and a foreign receptor gets the separate
                                // exterior receivables rule.
                                if (cfeV2.FormaPago.GetValueOrDefault() == Common.FormaPago.Contado)
                                {
                                    if (string.IsNullOrEmpty(exportacionMemory.Debe.Caja))
                                        throw new ApplicationException($"No se especificó regla de exportación del Debe (Caja) para un CFE de Forma Pago Contado/Cobranza.");

                                    // Replaces the currency token with the trimmed currency rubro
                                    // and <CAJAOCTA> with the branch rubro. If no branch matched,
                                    // the check above guarantees the Caja rule has no <CAJAOCTA>
                                    // left to replace.
                                    strAux = exportacionMemory.Debe.Caja.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                }
                                else
                                {
                                    // A receptor counts as foreign only if its document type is
                                    // neither RUC nor CI and its country code differs from
                                    // Uruguay's. A CFE with no Receptor falls through to the
                                    // domestic Deudores rule.
                                    if (cfeV2.Receptor != null && cfeV2.Receptor.TipoDocRecep != (int)TipoDocumentoReceptor.RUC && cfeV2.Receptor.TipoDocRecep != (int)TipoDocumentoReceptor.CI && cfeV2.Receptor.CodPaisRecep != Constants.CodigoUruguay)
                                    {
                                        if (string.IsNullOrEmpty(exportacionMemory.Debe.DeudoresExterior))
                                            throw new ApplicationException($"No se especificó regla de exportación del Debe (Deudores del Exterior) para un CFE de Forma Pago Crédito.");

                                        strAux = exportacionMemory.Debe.DeudoresExterior.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro);
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(exportacionMemory.Debe.Deudores))
                                            throw new ApplicationException($"No se especificó regla de exportación del Debe (Deudores) para un CFE de Forma Pago Credito.");

                                        strAux = exportacionMemory.Debe.Deudores.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro);
                                    }
                                }

                                // When the chosen rule contains the client token, it is replaced
                                // with the receptor's CodigoContable, which comes from the
                                // per-call cache or from one lookup. Without a receptor type and
                                // document, the token is simply removed.
                                if (strAux.Contains(Constants.ReglaSocio))
                                {
                                    if (cfeV2.Receptor != null && cfeV2.Receptor.TipoDocRecep.HasValue && !string.IsNullOrEmpty(cfeV2.Receptor.DocRecep))
                                    {
                                        // The key is the two values concatenated. Document type 2
                                        // with document "123" gives the key "2123".
                                        if (!diccDocumentos.ContainsKey(cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep))
                                        {
                                            // If no client is found, both the replacement and the
                                            // cached value are null. The token is removed now, and
                                            // it is removed again for later CFEs with the same key
                                            // without a second lookup.
                                            var cliente = Cliente.GetClienteFromCfeEmitido(cfeV2.Id);
                                            strAux = strAux.Replace(Constants.ReglaSocio, cliente?.CodigoContable);
                                            diccDocumentos.Add(cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep, cliente?.CodigoContable);
                                        }
                                        else
                                        {
                                            strAux = strAux.Replace(Constants.ReglaSocio, diccDocumentos[cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep]);
                                        }
                                    }
                                    else
                                        strAux = strAux.Replace(Constants.ReglaSocio, "");
                                }

                                fila[2] = strAux;
                            }
                            if (indice == 1)
                            {
                                // For a cobranza the second row credits receivables, using the
                                // same Deudores or DeudoresExterior choice and client-token
                                // handling as the credit-sale Debe row. This writes the receipt as
                                // Caja against Deudores.
                                if (cfeV2.Cobranza.HasValue && cfeV2.Cobranza.Value)
                                {
                                    // Es un recibo
                                    string strAux = "";
                                    if (cfeV2.Receptor != null && cfeV2.Receptor.TipoDocRecep != (int)TipoDocumentoReceptor.RUC && cfeV2.Receptor.TipoDocRecep != (int)TipoDocumentoReceptor.CI && cfeV2.Receptor.CodPaisRecep != Constants.CodigoUruguay)
                                    {
                                        if (string.IsNullOrEmpty(exportacionMemory.Debe.DeudoresExterior))
                                            throw new ApplicationException($"No se especificó regla de exportación del Debe (Deudores del Exterior) para un CFE de Forma Pago Crédito.");

                                        strAux = exportacionMemory.Debe.DeudoresExterior.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro);
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(exportacionMemory.Debe.Deudores))
                                            throw new ApplicationException($"No se especificó regla de exportación del Debe (Deudores) para un CFE de Forma Pago Credito.");

                                        strAux = exportacionMemory.Debe.Deudores.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro);
                                    }

                                    if (strAux.Contains(Constants.ReglaSocio))
                                    {
                                        if (cfeV2.Receptor != null && cfeV2.Receptor.TipoDocRecep.HasValue && !string.IsNullOrEmpty(cfeV2.Receptor.DocRecep))
                                        {
                                            if (!diccDocumentos.ContainsKey(cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep))
                                            {
                                                var cliente = Cliente.GetClienteFromCfeEmitido(cfeV2.Id);
                                                strAux = strAux.Replace(Constants.ReglaSocio, cliente?.CodigoContable);
                                                diccDocumentos.Add(cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep, cliente?.CodigoContable);
                                            }
                                            else
                                            {
                                                strAux = strAux.Replace(Constants.ReglaSocio, diccDocumentos[cfeV2.Receptor.TipoDocRecep.ToString() + cfeV2.Receptor.DocRecep]);
                                            }
                                        }
                                        else
                                            strAux = strAux.Replace(Constants.ReglaSocio, "");
                                    }
                                    fila[2] = strAux;
                                }
                                else
                                {
                                    // Categories are tried in a fixed order: basic rate, minimum
                                    // rate, non-taxed, non-billable, export, perceived tax, then
                                    // IVA in suspense. This chain only picks the account. The
                                    // matching chain further down sets the flag and the amount, so
                                    // both chains must keep the same order and the same
                                    // conditions, or a row's account and amount would come from
                                    // different categories.
                                    if (cfeV2.MontoNetoIvaTasaBasica > decimal.Zero && !tieneIvaTasaBasica)
                                    {
                                        if (haberIVATasaBasica == null)
                                        {
                                            // Looked up once and then reused from the method-level
                                            // variable for every later CFE. A missing rule throws
                                            // only when some CFE actually has an amount in this
                                            // category.
                                            haberIVATasaBasica = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_BASICA);
                                            if (haberIVATasaBasica == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva Tasa Basica");
                                        }

                                        fila[2] = haberIVATasaBasica.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoNetoIvaTasaMinima > decimal.Zero && !tieneIvaTasaMinima)
                                    {
                                        if (haberIVATasaMinima == null)
                                        {
                                            haberIVATasaMinima = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_MINIMA);
                                            if (haberIVATasaMinima == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva Tasa Minima");
                                        }

                                        fila[2] = haberIVATasaMinima.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoNoGravado > decimal.Zero && !tieneIvaNoGravada)
                                    {
                                        if (haberIVANoGravada == null)
                                        {
                                            haberIVANoGravada = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_NO_GRAVADO);
                                            if (haberIVANoGravada == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva No Gravado");
                                        }

                                        fila[2] = haberIVANoGravada.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoNoFacturable != null && cfeV2.MontoNoFacturable != decimal.Zero && !tieneIvaNoFacturable)
                                    {
                                        if (haberIVANoFacturable == null)
                                        {
                                            haberIVANoFacturable = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_NO_FACTURABLE);
                                            if (haberIVANoFacturable == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva No Facturable");
                                        }

                                        fila[2] = haberIVANoFacturable.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoExportacionYAsimilados > decimal.Zero && !tieneIvaExportacion)
                                    {
                                        if (haberIVAExportcion == null)
                                        {
                                            haberIVAExportcion = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_EXPORTACION);
                                            if (haberIVAExportcion == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva Exportación");
                                        }

                                        fila[2] = haberIVAExportcion.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoImpuestoPercibido > decimal.Zero && !tieneIvaSuspendido)
                                    {
                                        if (haberIVASuspendido == null)
                                        {
                                            haberIVASuspendido = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_SUSPENSO);
                                            if (haberIVASuspendido == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el Iva Suspendido");
                                        }

                                        fila[2] = haberIVASuspendido.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);
                                    }
                                    else if (cfeV2.MontoIvaEnSuspenso > decimal.Zero && !tieneIvaEnSuspenso)
                                    {
                                        if (haberIVAEnSuspenso == null)
                                        {
                                            haberIVAEnSuspenso = exportacionMemory.Haber.Find(h => h.IndFact == DataDefs.IVA_SUSPENSO);
                                            if (haberIVAEnSuspenso == null)
                                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el IVA en Suspenso");
                                        }

                                        fila[2] = haberIVAEnSuspenso.RubroVenta.Replace(Constants.TokenReglaMoneda, monedaFila.CodigoRubro).Replace("<CAJAOCTA>", sucursalFila?.CodigoRubro);

                                    }
                                }
                            }

                            // Called after the account string is in place and before the amounts
                            // are set.
                            FillAccountingRow(fila, cfeV2, null, monedaFila);

                            // esDebe is cleared on every pass. It becomes true only when a Haber
                            // row is written on an indice 1 pass, which the receipt check after
                            // the row is added relies on.
                            esDebe = false;

                            if (indice == 0)
                            {
                                // The Debe row carries the full total to pay in index 5 and zero
                                // in index 6. indice then stays at 1 for every later pass of this
                                // CFE.
                                fila[5] = (esNotaCredito ? cfeV2.MontoTotalAPagar.Value * -1 : cfeV2.MontoTotalAPagar.Value);
                                fila[6] = 0;
                                indice += 1;
                            }
                            else if (indice == 1)
                            {
                                decimal importeIVA = 0;
                                // A cobranza credits its whole total on the second row, which
                                // balances the Debe row exactly.
                                if (cfeV2.Cobranza.HasValue && cfeV2.Cobranza.Value)
                                {
                                    esDebe = true;
                                    importeIVA = cfeV2.MontoTotalAPagar.Value;
                                }
                                else
                                {
                                    // Mirrors the account-selection chain above, branch for
                                    // branch. Example: a basic-rate net of 1000 and a non-taxed
                                    // amount of 300 give a first Haber row of 1000 and a second of
                                    // 300, and the flags then end the loop.
                                    if (cfeV2.MontoNetoIvaTasaBasica > decimal.Zero && !tieneIvaTasaBasica)
                                    {
                                        tieneIvaTasaBasica = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoNetoIvaTasaBasica.Value;
                                    }
                                    else if (cfeV2.MontoNetoIvaTasaMinima > decimal.Zero && !tieneIvaTasaMinima)
                                    {
                                        tieneIvaTasaMinima = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoNetoIvaTasaMinima.Value;
                                    }
                                    else if (cfeV2.MontoNoGravado > decimal.Zero && !tieneIvaNoGravada)
                                    {
                                        tieneIvaNoGravada = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoNoGravado.Value;
                                    }
                                    else if (cfeV2.MontoNoFacturable != null && cfeV2.MontoNoFacturable != decimal.Zero && !tieneIvaNoFacturable)
                                    {
                                        tieneIvaNoFacturable = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoNoFacturable.Value;
                                    }
                                    else if (cfeV2.MontoExportacionYAsimilados > decimal.Zero && !tieneIvaExportacion)
                                    {
                                        tieneIvaExportacion = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoExportacionYAsimilados.Value;
                                    }
                                    else if (cfeV2.MontoImpuestoPercibido > decimal.Zero && !tieneIvaSuspendido)
                                    {
                                        tieneIvaSuspendido = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoImpuestoPercibido.Value;
                                    }
                                    else if (cfeV2.MontoIvaEnSuspenso > decimal.Zero && !tieneIvaEnSuspenso)
                                    {
                                        tieneIvaEnSuspenso = true;
                                        esDebe = true;
                                        importeIVA = cfeV2.MontoIvaEnSuspenso.Value;
                                    }
                                }
                                // A Haber row with no matching category gets an amount of zero.
                                // For credit notes the category amount is negated here, just as
                                // the total was on the Debe row.
                                decimal importeLinea = esNotaCredito ? importeIVA * -1 : importeIVA;
                                fila[5] = 0;
                                fila[6] = importeLinea;
                            }
                            // Ordinary Haber rows pass 0 as the last argument. Only the IVA rows
                            // below pass 502 or 503.
                            FillRowDetails(fila, cfeV2, null, libroFila.Libro, 0);

                            dataTable.Rows.Add(fila);

                            // A fresh row is created after every Add, so the next line starts
                            // empty. The row left over after a CFE's last line is never added to
                            // the table.
                            fila = dataTable.NewRow();
                            // A cobranza stops after its two rows: Caja debit, then receivables
                            // credit.
                            if (cfeV2.Cobranza.HasValue && cfeV2.Cobranza.Value && esDebe)
                            {
                                // es un recibo
                                aux = false;
                            }
                            else
                            {
                                // The loop stops when every category is null, zero, or already
                                // flagged as written. A CFE with a total but no category amounts
                                // therefore gets only its Debe row.
                                if ((cfeV2.MontoNetoIvaTasaBasica == null || cfeV2.MontoNetoIvaTasaBasica == decimal.Zero || tieneIvaTasaBasica) &&
                                    (cfeV2.MontoNetoIvaTasaMinima == null || cfeV2.MontoNetoIvaTasaMinima == decimal.Zero || tieneIvaTasaMinima) &&
                                    (cfeV2.MontoExportacionYAsimilados == null || cfeV2.MontoExportacionYAsimilados == decimal.Zero || tieneIvaExportacion) &&
                                    (cfeV2.MontoImpuestoPercibido == null || cfeV2.MontoImpuestoPercibido == decimal.Zero || tieneIvaSuspendido) &&
                                    (cfeV2.MontoNoFacturable == null || cfeV2.MontoNoFacturable == decimal.Zero || tieneIvaNoFacturable) &&
                                    (cfeV2.MontoNoGravado == null || cfeV2.MontoNoGravado == decimal.Zero || tieneIvaNoGravada) &&
                                    (cfeV2.MontoIvaEnSuspenso == null || cfeV2.MontoIvaEnSuspenso == decimal.Zero || tieneIvaEnSuspenso))

                                    aux = false;
                            }
                        }

                        // A separate pass writes the IVA amounts themselves, once for the basic
                        // rate and once for the minimum rate, after the net-amount Haber rows
                        // above.
                        if (!(cfeV2.MontoNetoIvaTasaBasica == null || cfeV2.MontoNetoIvaTasaBasica == decimal.Zero) || !(cfeV2.MontoNetoIvaTasaMinima == null || cfeV2.MontoNetoIvaTasaMinima == decimal.Zero))
                        {
                            aux = true;
                            // The basic and minimum flags are reused as "IVA row written" markers
                            // for this second pass, so they are cleared first.
                            tieneIvaTasaBasica = false;
                            tieneIvaTasaMinima = false;
                            while (aux)
                            {
                                fila[0] = numeroComprobante; //CodOper
                                fila[1] = cfeV2.FechaComprobante.ToString("yyyyMMdd"); //Fecha

                                // Uses the Haber rule cached when the net-amount row for the same
                                // rate was written above, or by an earlier CFE in this call, and
                                // takes its RubroIva account instead of RubroVenta.
                                if (cfeV2.MontoNetoIvaTasaBasica > decimal.Zero && !tieneIvaTasaBasica)
                                    fila[2] = haberIVATasaBasica.RubroIva;
                                else if (cfeV2.MontoNetoIvaTasaMinima > decimal.Zero && !tieneIvaTasaMinima)
                                    fila[2] = haberIVATasaMinima.RubroIva;

                                FillAccountingRow(fila, cfeV2, null, monedaFila);

                                //Importes
                                int codLibro = 0;
                                decimal importeIVA = 0;
                                if (cfeV2.MontoNetoIvaTasaBasica > decimal.Zero && !tieneIvaTasaBasica)
                                {
                                    tieneIvaTasaBasica = true;
                                    // The amount is the IVA total for that rate, not the net
                                    // amount. Example: a net of 1000 with IVA of 220 and a total
                                    // of 1220 writes Debe 1220, Haber 1000 and IVA 220, each
                                    // negated for a credit note.
                                    importeIVA = cfeV2.TotalIvaTasaBasica.GetValueOrDefault();
                                    // 502 (basic rate) and 503 (minimum rate) are the only
                                    // non-zero values this method passes to FillRowDetails.
                                    codLibro = 502;
                                }
                                else if (cfeV2.MontoNetoIvaTasaMinima > decimal.Zero && !tieneIvaTasaMinima)
                                {
                                    tieneIvaTasaMinima = true;
                                    importeIVA = cfeV2.TotalIvaTasaMinima.GetValueOrDefault();
                                    codLibro = 503;
                                }

                                decimal importeTotal = esNotaCredito ? importeIVA * -1 : importeIVA;
                                fila[5] = 0;
                                fila[6] = importeTotal;

                                FillRowDetails(fila, cfeV2, null, libroFila.Libro, codLibro);

                                dataTable.Rows.Add(fila);

                                fila = dataTable.NewRow();
                                // At most two passes: one per rate that has a positive net amount.
                                if ((cfeV2.MontoNetoIvaTasaBasica == null || cfeV2.MontoNetoIvaTasaBasica == decimal.Zero || tieneIvaTasaBasica) &&
                                    (cfeV2.MontoNetoIvaTasaMinima == null || cfeV2.MontoNetoIvaTasaMinima == decimal.Zero || tieneIvaTasaMinima))
                                    aux = false;

                            }
                        }

                        //Retenciones DEBE/HABER

                        if (totalesRetencPercep != null)
                        {
                            // Retention rows for a non-resguardo CFE require a RetencionHaber rule
                            // list, but only when SumRetencionesPercepciones returned a retention
                            // array.
                            if (exportacionMemory.RetencionHaber == null)
                                throw new ApplicationException($"No se especificó regla de exportación del Haber RetencionHaber.");

                            foreach (var retDetalle in totalesRetencPercep)
                            {
                                int codigoRetencion;
                                // Removes the "#D10" and "#D15" markers before parsing. If the
                                // remaining text is not an integer, TryParse leaves the code at 0
                                // and the lookup below searches for Codigo 0.
                                bool parse = int.TryParse(retDetalle.CodRet.Replace("#D10", "").Replace("#D15", "").Trim(), out codigoRetencion);
                                // Retentions whose code equals this constant produce no row.
                                if (codigoRetencion == 2181416)
                                    continue;

                                fila[0] = numeroComprobante; //CodOper
                                fila[1] = cfeV2.FechaComprobante.ToString("yyyyMMdd"); //Fecha

                                var retencionHaberFila = exportacionMemory.RetencionHaber.Find(p => p.Codigo == codigoRetencion);

                                if (retencionHaberFila == null)
                                    throw new ApplicationException($"No se pudo encontrar la regla de exportación para el código de retención: {codigoRetencion}");

                                fila[2] = retencionHaberFila.Rubro;
                                FillAccountingRow(fila, cfeV2, null, monedaFila);

                                //Importes
                                decimal importeTotal = esNotaCredito ? retDetalle.ValRetPerc * -1 : retDetalle.ValRetPerc;
                                // Each retention is written as a Haber amount in index 6, with its
                                // sign flipped for credit notes.
                                fila[5] = 0;
                                fila[6] = importeTotal;

                                FillRowDetails(fila, cfeV2, null, libroFila.Libro, 0);

                                dataTable.Rows.Add(fila);

                                fila = dataTable.NewRow();
                            }
                        }

                    }
                    else
                    {
                        // Resguardo contingency CFEs also use the book rule configured for
                        // EResguardo.
                        ExportacionMemoryLibro libroFila = exportacionMemory.Libros?.Find(l => l.TipoCfe == CfeTypes.EResguardo);
                        if (libroFila == null)
                        {
                            throw new ApplicationException($"No se especificó regla de exportación en las siguientes condiciones TipoCfe {cfeV2.TipoCfe}.");
                        }

                        // Both retention rule sets must exist before any resguardo row is written,
                        // because this branch writes debit rows from RetencionDebe and credit rows
                        // from RetencionHaber.
                        if (exportacionMemory.RetencionDebe == null || exportacionMemory.RetencionHaber == null)
                            throw new ApplicationException($"No se especificó regla de exportación del Debe RetencionDebe o Haber RetencionHaber.");

                        // Writes at most two debit rows by setting i to 2 to end early. A
                        // fiscal-credit row is written when TotalCreditosFiscales minus ivaST is
                        // non-zero, then a retained-amount row when TotalMontoRetenido is
                        // non-zero.
                        for (int i = 0; i < 2; i++)
                        {
                            fila[0] = numeroComprobante; //CodOper
                            fila[1] = cfeV2.FechaComprobante.ToString("yyyyMMdd"); //Fecha

                            bool debeHaberMontoResguardoCero = false;
                            // Example: fiscal credits of 500, an ivaST of 100 and 300 retained
                            // write a first row of 400 on RubroCreditosFiscales. The next pass
                            // writes 300 on RubroRetencion.
                            if (i == 0 && cfeV2.TotalCreditosFiscales != null && cfeV2.TotalCreditosFiscales - ivaST != decimal.Zero)
                            {
                                if (string.IsNullOrEmpty(exportacionMemory.RetencionDebe.RubroCreditosFiscales))
                                    throw new ApplicationException($"No se especificó regla de exportación <RubroCreditosFiscales>.");

                                fila[2] = exportacionMemory.RetencionDebe.RubroCreditosFiscales;

                                // With nothing retained, the loop ends after this row. The flag
                                // makes the amount below come from the fiscal credits even though
                                // i is now 2.
                                if (cfeV2.TotalMontoRetenido == null || cfeV2.TotalMontoRetenido == decimal.Zero)
                                {
                                    i = 2;
                                    debeHaberMontoResguardoCero = true;
                                }
                            }
                            else if (cfeV2.TotalMontoRetenido != null && cfeV2.TotalMontoRetenido != decimal.Zero)
                            {
                                if (string.IsNullOrEmpty(exportacionMemory.RetencionDebe.RubroRetencion))
                                    throw new ApplicationException($"No se especificó regla de exportación <RubroRetencion>.");

                                fila[2] = exportacionMemory.RetencionDebe.RubroRetencion;
                                // Setting i to 2 makes this the last debit row, and it selects
                                // TotalMontoRetenido as the amount below.
                                i = 2;
                            }

                            FillAccountingRow(fila, cfeV2, null, monedaFila);

                            // If i is still 0, or the flag is set, the amount is
                            // TotalCreditosFiscales minus ivaST. Otherwise it is
                            // TotalMontoRetenido. Resguardo amounts are never negated.
                            fila[5] = !(i == 0 || debeHaberMontoResguardoCero) ? cfeV2.TotalMontoRetenido.Value : cfeV2.TotalCreditosFiscales.Value - ivaST;
                            fila[6] = 0;
                            FillRowDetails(fila, cfeV2, null, libroFila.Libro, 0);

                            dataTable.Rows.Add(fila);
                            fila = dataTable.NewRow();
                        }

                        //A continuación se crean las líneas para el haber en caso de que existan retenciones de Iva o IRAE.
                        foreach (var retDetalle in totalesResgRetencPercep)
                        {
                            int codigoRetencion;
                            // Same code cleanup as for CFE retentions: the markers are stripped, a
                            // parse failure gives 0, and the constant code below is skipped.
                            bool parse = int.TryParse(retDetalle.CodRet.Replace("#D10", "").Replace("#D15", "").Trim(), out codigoRetencion);
                            if (codigoRetencion == 2181416)
                                continue;

                            fila[0] = numeroComprobante; //CodOper
                            fila[1] = cfeV2.FechaComprobante.ToString("yyyyMMdd"); //Fecha

                            var retencionHaberFila = exportacionMemory.RetencionHaber.Find(p => p.Codigo == codigoRetencion);

                            if (retencionHaberFila == null)
                                throw new ApplicationException($"No se pudo encontrar la regla de exportación para el código de retención: {codigoRetencion}");

                            fila[2] = retencionHaberFila.Rubro;
                            FillAccountingRow(fila, cfeV2, null, monedaFila);

                            //Importes
                            fila[5] = 0;
                            // Each resguardo retention is credited at its value as given, with no
                            // sign change. The retention credit rows follow the debit rows under
                            // the same operation number.
                            fila[6] = retDetalle.ValRetPerc;

                            FillRowDetails(fila, cfeV2, null, libroFila.Libro, 0);

                            dataTable.Rows.Add(fila);
                            fila = dataTable.NewRow();
                        }
                    }
                }
            }
            // A null or empty list returns the table with columns only.
            return dataTable;
        }
        #endregion
    }
}

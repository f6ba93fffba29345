/*
 * Renders the same CFE totals as a landscape A4 PDF: a cover with a subtitle built from the filter
 * and a table of filter values, then one iText table per currency run. The record loop mirrors the
 * spreadsheet export. It expects records ordered by currency, date and type. Each date run closes
 * with a total row, followed in detailed mode by per-type and per-record rows, and each currency
 * closes with a total over all its dates. After the document is closed, the bytes pass through two
 * footer steps before being returned. Any exception makes the method return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Dal;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        #region Exportacion Total Pdf
        /// <summary>
        /// Returns the PDF bytes, or null on any exception, including failures in the client,
        /// branch or point-of-sale lookups. An empty list still yields a document with the cover
        /// and no totals table.
        /// </summary>
        public static byte[] GenerarExportacionTotalesPdf(List<ComprobanteTotalesFechaComprobante> reporteTotalesCfe, ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                //Documento del Exportacion Total
                Document document = new Document(PageSize.A4, 25, 25, 25, filtro.Emitidos ? 25 : 40);
                // Rotating A4 gives landscape pages for the wide totals rows.
                document.SetPageSize(PageSize.A4.Rotate());
                var writer = PdfWriter.GetInstance(document, ms);
                // Keeps ms open after document.Close(), so the footer steps can still read from
                // it.
                writer.CloseStream = false;
                document.Open();

                string subtitulo;
                // There are three subtitle variants: emitted documents with a branch filter, a
                // document-number filter, or dates only. The currency suffix appears only for
                // Dólares or Pesos.
                if (filtro.Emitidos && filtro.IdSucursal != null)
                {
                    subtitulo = "Exportación Total de CFE" +
                          (filtro.Detallado ? " - Detallado" : " - Resumido") +
                          " - Emitidos" +
                          (tipoMonedaReporte == TipoMonedaReporte.Dolares ? " - Dólares" :
                           (tipoMonedaReporte == TipoMonedaReporte.Pesos ? " - Pesos" : "")) +
                          " - con Agrupación por PDV, TipoCFE y CFE-NE, según filtro: CFE Totales x Fecha del CFE";
                }
                else
                {
                    if (!string.IsNullOrEmpty(filtro.Doc))
                    {
                        subtitulo = "Exportación Total de CFE" +
                          (filtro.Detallado ? " - Detallado" : " - Resumido") +
                          (filtro.Emitidos ? " - Emitidos" : " - Recibidos") +
                          (tipoMonedaReporte == TipoMonedaReporte.Dolares ? " - Dólares" :
                          (tipoMonedaReporte == TipoMonedaReporte.Pesos ? " - Pesos" : "")) +
                          " - con Agrupación por TipoCFE y CFE-NE" +
                          (filtro.Emitidos ? ", según filtro: Receptor y CFE Totales x Fecha del CFE" : ", según filtro: Emisor y CFE Totales x Fecha del CFE");
                    }
                    else
                    {
                        subtitulo = "Exportación Total de CFE" +
                              (filtro.Detallado ? " - Detallado" : " - Resumido") +
                              (filtro.Emitidos ? " - Emitidos" : " - Recibidos") +
                              (tipoMonedaReporte == TipoMonedaReporte.Dolares ? " - Dólares" :
                              (tipoMonedaReporte == TipoMonedaReporte.Pesos ? " - Pesos" : "")) +
                              " - con Agrupación por TipoCFE y CFE-NE, según filtro: CFE Totales x Fecha del CFE";
                    }
                }

                string nombreClienteProv = null;
                if (!string.IsNullOrEmpty(filtro.Doc))
                {
                    // The lookup is filtered by company, document number and type, as receptor for
                    // emitted documents and emisor for received ones. The null-conditionals turn a
                    // missing client into null, and the title then shows the document alone.
                    nombreClienteProv = Cliente.BuscarClientes(new ClientesFilter() { IdEmpresa = filtro.IdEmpresa, NroDocumento = filtro.Doc, TipoDocumento = filtro.TipoDoc, Tipo = filtro.Emitidos ? TipoCliente.Receptor : TipoCliente.Emisor })?.FirstOrDefault()?.RazonSocial;
                }


                var TituloPdf = TituloReporteTotalesPdf(filtro, nombreClienteProv);

                GenerateCaratulaPdf(document, subtitulo, 800, 18, TituloPdf);

                PdfPTable table;
                // Computed once for the whole list and shared by every currency table and every
                // row.
                var columnasTotales = GetOmittedTotalsFields(reporteTotalesCfe);


                if (reporteTotalesCfe.Count > 0)
                {
                    var moneda = reporteTotalesCfe[0].TipoMoneda;
                    var dia = reporteTotalesCfe[0].Dia;
                    var mes = reporteTotalesCfe[0].Mes;
                    var year = reporteTotalesCfe[0].Year;

                    // Reset at every date change, so it holds the current date's sums.
                    ComprobanteTotalesFechaComprobante totalPorMoneda = new ComprobanteTotalesFechaComprobante();
                    // Reset only at a currency change, so it sums every date of the current
                    // currency.
                    ComprobanteTotalesFechaComprobante totalGeneral = new ComprobanteTotalesFechaComprobante();

                    table = BuildHeaderTable(moneda, document, columnasTotales);

                    //Inicializacion de las variables que se encargan de llevar el subtotal (agrupacion detallada)
                    List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>> itemsDatosDetalle = null;
                    // One accumulator per run of equal (TipoCfe, EsCfne); iEsTipoCfe indexes the
                    // last entry and filtroEsTipoCfe holds that run's pair.
                    List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>> itemsEsTipoCfe = null;
                    var iEsTipoCfe = 0;
                    Tuple<CfeTypes?, bool> filtroEsTipoCfe = null;

                    if (filtro.Detallado)
                    {
                        // Per-record detail is kept only for emitted documents without a branch
                        // filter; otherwise the list stays null.
                        if (filtro.Emitidos && filtro.IdSucursal == null)
                            itemsDatosDetalle = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                        itemsEsTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>()
                        {
                            new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>((CfeTypes?)reporteTotalesCfe[0].TipoCfe, new ComprobanteTotalesFechaComprobante())
                        };
                        // Seeded with the first record's pair so that record lands in index 0
                        // without opening a new entry.
                        filtroEsTipoCfe = new Tuple<CfeTypes?, bool>((CfeTypes?)reporteTotalesCfe[0].TipoCfe, reporteTotalesCfe[0].EsCfne);
                    }

                    foreach (var comprobanteTotalesFecha in reporteTotalesCfe)
                    {
                        // Currency change: the date row, the detail rows and the currency row are
                        // added, and then the finished table is written to the document before a
                        // new one is built.
                        if (comprobanteTotalesFecha.TipoMoneda != moneda)
                        {
                            //Calculo los totales de la moneda
                            AddInvoiceTotalCells(table, totalPorMoneda, dia, mes, year, null, null, columnasTotales);

                            if (filtro.Detallado)
                            {
                                //Asigno los valores acumulados hasta el Tipo de Cfe anterior al listado final
                                AddTotalsRows(itemsEsTipoCfe, itemsDatosDetalle, table, columnasTotales);

                                //Reseteo los valores de la lista que guarda acumulados por tipo de CFE
                                itemsEsTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                                iEsTipoCfe = 0;
                                // Reseeded with the current record so the accumulation below
                                // matches index 0.
                                filtroEsTipoCfe = new Tuple<CfeTypes?, bool>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, comprobanteTotalesFecha.EsCfne);
                                itemsEsTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                                if (filtro.Emitidos && filtro.IdSucursal == null)
                                    itemsDatosDetalle = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                            }

                            //Calculo los totales de los totales generales
                            AddInvoiceTotalCells(table, totalGeneral, null, null, null, null, null, columnasTotales);
                            document.Add(table);

                            //Le asigno el moneda nueva con días, meses y year
                            moneda = comprobanteTotalesFecha.TipoMoneda;
                            dia = comprobanteTotalesFecha.Dia;
                            mes = comprobanteTotalesFecha.Mes;
                            year = comprobanteTotalesFecha.Year;
                            totalPorMoneda = new ComprobanteTotalesFechaComprobante();
                            totalGeneral = new ComprobanteTotalesFechaComprobante();
                            table = BuildHeaderTable(moneda, document, columnasTotales);
                        }
                        else
                        {
                            // Same currency, new date: only the date group is closed, and
                            // totalGeneral keeps accumulating.
                            if (comprobanteTotalesFecha.Dia != dia || comprobanteTotalesFecha.Mes != mes || comprobanteTotalesFecha.Year != year)
                            {
                                //Calculo los totales del día
                                AddInvoiceTotalCells(table, totalPorMoneda, dia, mes, year, null, null, columnasTotales);

                                if (filtro.Detallado)
                                {
                                    //Asigno los valores acumulados por día al listado final
                                    AddTotalsRows(itemsEsTipoCfe, itemsDatosDetalle, table, columnasTotales);

                                    //Reseteo los valores de la lista que guarda acumulados por tipo de CFE
                                    itemsEsTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                                    iEsTipoCfe = 0;
                                    filtroEsTipoCfe = new Tuple<CfeTypes?, bool>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, comprobanteTotalesFecha.EsCfne);
                                    itemsEsTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                                    if (filtro.Emitidos && filtro.IdSucursal == null)
                                        itemsDatosDetalle = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                                }

                                dia = comprobanteTotalesFecha.Dia;
                                mes = comprobanteTotalesFecha.Mes;
                                year = comprobanteTotalesFecha.Year;

                                totalPorMoneda = new ComprobanteTotalesFechaComprobante();
                            }
                        }

                        // Added after any boundary handling, so the record counts toward the newly
                        // opened group.
                        AccumulateTotals(totalPorMoneda, comprobanteTotalesFecha);
                        AccumulateTotals(totalGeneral, comprobanteTotalesFecha);

                        if (filtro.Detallado)
                        {
                            // A new entry starts whenever the pair differs from the previous
                            // record's, so types A, B, A within one date give three entries.
                            if (filtroEsTipoCfe.Item1 != comprobanteTotalesFecha.TipoCfe || filtroEsTipoCfe.Item2 != comprobanteTotalesFecha.EsCfne)
                            {
                                itemsEsTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                                filtroEsTipoCfe = new Tuple<CfeTypes?, bool>((CfeTypes?)comprobanteTotalesFecha.TipoCfe, comprobanteTotalesFecha.EsCfne);
                                iEsTipoCfe++;
                            }
                            AccumulateTotals(itemsEsTipoCfe[iEsTipoCfe].Item2, comprobanteTotalesFecha);
                            // A fresh accumulator per record, so each detail row holds one
                            // record's values, with credit-note amounts negated.
                            var itemDatosDetalle = new ComprobanteTotalesFechaComprobante();
                            AccumulateTotals(itemDatosDetalle, comprobanteTotalesFecha);
                            if (filtro.Emitidos && filtro.IdSucursal == null)
                                itemsDatosDetalle.Add(new Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>(comprobanteTotalesFecha.CodigoCasaDgi, (CfeTypes?)comprobanteTotalesFecha.TipoCfe, itemDatosDetalle));

                        }
                    }

                    //Calculo los totales al final del reporte
                    AddInvoiceTotalCells(table, totalPorMoneda, dia, mes, year, null, null, columnasTotales);
                    // After the loop the last date and currency are closed in the same order as at
                    // a currency change.
                    if (filtro.Detallado)
                    {
                        AddTotalsRows(itemsEsTipoCfe, itemsDatosDetalle, table, columnasTotales);
                    }
                    AddInvoiceTotalCells(table, totalGeneral, null, null, null, null, null, columnasTotales);

                    // The last currency's table is written here because the loop writes a table
                    // only when the currency changes.
                    document.Add(table);
                }

                // Finishes the PDF into ms, which stays open because CloseStream is false.
                document.Close();

                var msFooterBoletaPdf = CreateFooterBoletaYOtros(ms, filtro.Emitidos, false, false, false, false);

                var msFooter = Exportacion.CreateFooterPdf(msFooterBoletaPdf);

                // Copies from the start up to msFooter's current position, so the result depends
                // on that stream being left at the end of its content.
                byte[] bytes = new byte[msFooter.Position];
                msFooter.Position = 0;
                msFooter.Read(bytes, 0, bytes.Length);

                ms.Close();
                ms.Dispose();
                msFooter.Close();
                msFooter.Dispose();

                return bytes;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds label/value pairs for the cover. Emitted documents with a branch filter get four
        /// rows, including branch and point of sale. A document filter gives three rows, including
        /// the document and the optional name. Otherwise there are only the two date rows. Dates
        /// are written as two-digit day, two-digit month and four-digit year.
        /// </summary>
        public static string[,] TituloReporteTotalesPdf(ComprobanteFiltroTotalesFechaComprobante filtro, string nombreClienteProv)
        {
            string[,] tituloPDF = null;
            // The point of sale is empty when IdCaja is null. The branch and point-of-sale values
            // are null when their lookups find nothing.
            if (filtro.Emitidos && filtro.IdSucursal != null)
            {
                //Se lista con filtro de sucursal y terminal
                tituloPDF = new string[4, 2]{
                    { "Fecha Desde:", filtro.FechaComprobanteDesde.ToString("dd/MM/yyyy") },
                    { "Fecha Hasta:", filtro.FechaComprobanteHasta.ToString("dd/MM/yyyy") },
                    {"Sucursal:", Sucursal.Get(filtro.IdSucursal.Value)?.Name },
                    {"Punto de Venta:", filtro.IdCaja != null ? Caja.Get(filtro.IdCaja.Value)?.CodigoTerminal : "" }
                    };
            }
            else
            {
                if (!string.IsNullOrEmpty(filtro.Doc))
                {
                    //Se lista con filtro del receptor o emisor
                    tituloPDF = new string[3, 2]{
                    { "Fecha Desde:", filtro.FechaComprobanteDesde.ToString("dd/MM/yyyy") },
                    { "Fecha Hasta:", filtro.FechaComprobanteHasta.ToString("dd/MM/yyyy") },
                    {filtro.Emitidos ? "Documento Receptor (Cliente):" : "Documento Emisor (Proveedor):", filtro.Doc + (!string.IsNullOrEmpty(nombreClienteProv)?" - " + nombreClienteProv:"")}
                    };
                }
                else
                {
                    //Se lista solo con los filtros de fechas seleccionados
                    tituloPDF = new string[2, 2]{
                    { "Fecha Desde:", filtro.FechaComprobanteDesde.ToString("dd/MM/yyyy") },
                    { "Fecha Hasta:", filtro.FechaComprobanteHasta.ToString("dd/MM/yyyy") }
                    };
                }
            }
            // Every branch assigns an array, so the result is never null.
            return tituloPDF;
        }
        #endregion
    }
}

/*
 * Builds a landscape A4 PDF that totals issued CFE amounts by currency and by voucher date, and
 * returns its bytes, or null if anything in the process throws. The public method walks a
 * pre-sorted list once with control-break logic. A change of currency closes the current table
 * with a TOTAL row. A change of date emits that date's row, and in detailed mode each date row is
 * followed by per-type and per-branch rows. AddMontoNuevo folds each input row into Montos
 * accumulators, and AgregarMontosATabla turns one accumulator into a 14-cell row under the header
 * built by InicializarTablaMontos; the closed PDF is then stamped by CreateFooterBoleta and handed
 * to Utils.createFooter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Globalization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using System.Linq.Expressions;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa 
{
    /// <summary>
    /// Keeps no state between calls other than the font fields, so one instance can produce several
    /// reports one after another.
    /// </summary>
    internal class CfeReportGenerator
    {
        /// <summary>
        /// The input must arrive grouped by currency, then by date, and in detailed mode by CFE
        /// type within each date, because group changes are detected only by comparing each row
        /// with the previous one. Unsorted input yields repeated groups rather than an error.
        /// fechaFrom and fechaTo are only printed on the cover and do not filter rows.
        /// </summary>
        public byte[] GenerarReporteTotalesCfePorFechaComprobante(List<CfeEmitidoTotalesFechaComprobante> reporteTotalesCfe, bool detallado, DateTime fechaFrom, DateTime fechaTo)
        {
            // Any exception, including a null list or a null currency string reaching ToUpper,
            // ends here and the caller receives null instead of a PDF.
            try
            {
                Byte[] content = null;
                // pdfTemp receives the first-pass PDF, which is later reopened and stamped with
                // the footer note.
                MemoryStream pdfTemp = new MemoryStream();
                Document doc = new Document(PageSize.A4, 25, 25, 25, 25);
                // Setting the rotated size before Open makes the very first page landscape as
                // well.
                doc.SetPageSize(PageSize.A4.Rotate());
                PdfWriter pdfWriter = PdfWriter.GetInstance(doc, pdfTemp);
                // Without this, doc.Close would also close pdfTemp, and its bytes are still needed
                // by CreateFooterBoleta.
                pdfWriter.CloseStream = false;
                doc.Open();

                string titulo = detallado ? "REPORTE DETALLADO DE TOTALES POR FECHA DE COMPROBANTE DE CFE EMITIDOS" : "REPORTE RESUMIDO DE TOTALES POR FECHA DE COMPROBANTE DE CFE EMITIDOS";
                // The cover is written even when the list is empty, so an empty input still
                // produces a one-section PDF.
                GenerateCaratula(doc, titulo, 800, 10, fechaFrom, fechaTo);

                // With no rows, no currency heading or table is added at all.
                if(reporteTotalesCfe.Count > 0)
                {
                    // The "previous row" keys start from the first element, so the first iteration
                    // never triggers a currency or date break.
                    string monedaAuxiliar = reporteTotalesCfe[0].TipoMoneda;
                    int diaAuxiliar = reporteTotalesCfe[0].Dia;
                    int mesAuxiliar = reporteTotalesCfe[0].Mes;
                    int yearAuxiliar = reporteTotalesCfe[0].Year;

                    // montosAuxiliarPorFecha is reset at each date break; montosAuxiliarPorMoneda
                    // only at a currency break, so it accumulates every date of that currency for
                    // the TOTAL row.
                    Montos montosAuxiliarPorFecha = new Montos();
                    Montos montosAuxiliarPorMoneda = new Montos();

                    // InicializarTablaMontos also writes the currency heading into the document as
                    // a side effect.
                    PdfPTable table = InicializarTablaMontos(monedaAuxiliar, doc);
                    // Both lists stay null in summary mode; every use of them is guarded by the
                    // detallado flag.
                    List<Tuple<int?, CfeTypes?, Montos>> montosAuxiliarPorCodigoCasa = null;
                    List<Tuple<CfeTypes?, Montos>> montosAuxiliarPorTipo = null;
                    // auxCantidadTiposCfe is the index of the last entry in montosAuxiliarPorTipo,
                    // the one that receives the current row's amounts.
                    int auxCantidadTiposCfe = 0;
                    CfeTypes? auxTipoCfe = null;

                    if (detallado)
                    {
                        montosAuxiliarPorCodigoCasa = new List<Tuple<int?, CfeTypes?, Montos>>();
                        // Seeded with the first row's type so that index 0 exists before the loop
                        // adds amounts to it.
                        montosAuxiliarPorTipo = new List<Tuple<CfeTypes?, Montos>>() { new Tuple<CfeTypes?, Montos>(reporteTotalesCfe[0].TipoCfe, new Montos()) };
                        auxTipoCfe = reporteTotalesCfe[0].TipoCfe;
                    }
                    

                    foreach (var cfeTotales in reporteTotalesCfe)
                    {
                        // Rows with a null type are not skipped; they fall through and are added
                        // as ordinary positive amounts.
                        if (cfeTotales.TipoCfe.HasValue && esEBoleta(cfeTotales.TipoCfe.Value))
                        {
                            // e-Boletas no se toman en cuenta
                            continue;
                        }

                        // A currency change is checked before a date change, so a row that differs
                        // in both triggers only this branch, which also resets the date keys.
                        if (cfeTotales.TipoMoneda != monedaAuxiliar)
                        {
                            // Order matters: the date row is emitted before its type and branch
                            // rows, so in the PDF each date summary sits above its breakdown.
                            AgregarMontosATabla(table, montosAuxiliarPorFecha, diaAuxiliar, mesAuxiliar, yearAuxiliar, null, null);
                            if (detallado)
                            {
                                AgregarTiposCfeYCodigosATabla(montosAuxiliarPorTipo, montosAuxiliarPorCodigoCasa, table);
                                // The type list restarts with the new row's type at index 0,
                                // matching auxCantidadTiposCfe being reset to 0.
                                montosAuxiliarPorTipo = new List<Tuple<CfeTypes?, Montos>>();
                                auxCantidadTiposCfe = 0;
                                auxTipoCfe = cfeTotales.TipoCfe;

                                montosAuxiliarPorTipo.Add(new Tuple<CfeTypes?, Montos>(cfeTotales.TipoCfe, new Montos()));
                                montosAuxiliarPorCodigoCasa = new List<Tuple<int?, CfeTypes?, Montos>>();
                            }
                            // Passing all grouping keys as null makes AgregarMontosATabla print
                            // the darker TOTAL row for the currency.
                            AgregarMontosATabla(table, montosAuxiliarPorMoneda, null, null, null, null, null);
                            // The finished table for the old currency is added only now, after its
                            // TOTAL row, and a fresh table is started below.
                            doc.Add(table);

                            monedaAuxiliar = cfeTotales.TipoMoneda;
                            diaAuxiliar = cfeTotales.Dia;
                            mesAuxiliar = cfeTotales.Mes;
                            yearAuxiliar = cfeTotales.Year;
                            montosAuxiliarPorFecha = new Montos();
                            montosAuxiliarPorMoneda = new Montos();
                            table = InicializarTablaMontos(monedaAuxiliar, doc);
                        }
                        else if (cfeTotales.Dia != diaAuxiliar || cfeTotales.Mes != mesAuxiliar || cfeTotales.Year != yearAuxiliar)
                        {
                            AgregarMontosATabla(table, montosAuxiliarPorFecha, diaAuxiliar, mesAuxiliar, yearAuxiliar, null, null);
                            if (detallado)
                            {
                                AgregarTiposCfeYCodigosATabla(montosAuxiliarPorTipo, montosAuxiliarPorCodigoCasa, table);
                                montosAuxiliarPorTipo = new List<Tuple<CfeTypes?, Montos>>();
                                auxCantidadTiposCfe = 0;
                                auxTipoCfe = cfeTotales.TipoCfe;

                                montosAuxiliarPorTipo.Add(new Tuple<CfeTypes?, Montos>(cfeTotales.TipoCfe, new Montos()));
                                montosAuxiliarPorCodigoCasa = new List<Tuple<int?, CfeTypes?, Montos>>();
                            }
                            // The currency key is left unchanged here, since only the date
                            // changed.
                            diaAuxiliar = cfeTotales.Dia;
                            mesAuxiliar = cfeTotales.Mes;
                            yearAuxiliar = cfeTotales.Year;
                            montosAuxiliarPorFecha = new Montos();
                        }

                        // Every non-skipped row feeds both the date and the currency accumulators.
                        AddMontoNuevo(montosAuxiliarPorFecha, cfeTotales);
                        AddMontoNuevo(montosAuxiliarPorMoneda, cfeTotales);

                        if (detallado)
                        {
                            // A type change within a date appends a new accumulator. For example,
                            // rows of types 101, 101, 111 on one date give two entries, with the
                            // third row landing at index 1.
                            if (auxTipoCfe != cfeTotales.TipoCfe)
                            {
                                montosAuxiliarPorTipo.Add(new Tuple<CfeTypes?, Montos>(cfeTotales.TipoCfe, new Montos()));
                                auxTipoCfe = cfeTotales.TipoCfe;
                                auxCantidadTiposCfe++;
                            }
                            AddMontoNuevo(montosAuxiliarPorTipo[auxCantidadTiposCfe].Item2, cfeTotales);

                            // Each input row gets its own branch entry; rows with the same branch
                            // and type are not merged, so each appears as a separate branch line.
                            Montos auxiliarCasaDgi = new Montos();
                            AddMontoNuevo(auxiliarCasaDgi, cfeTotales);
                            // Branch entries are stored in input order, which
                            // AgregarTiposCfeYCodigosATabla relies on to pair them with their
                            // type.
                            montosAuxiliarPorCodigoCasa.Add(new Tuple<int?, CfeTypes?, Montos>(cfeTotales.CodigoCasaDgi, cfeTotales.TipoCfe, auxiliarCasaDgi));
                        }
                    }

                    // Flushes the last open date group and the last currency, since no further row
                    // will trigger a break.
                    AgregarMontosATabla(table, montosAuxiliarPorFecha, diaAuxiliar, mesAuxiliar, yearAuxiliar, null, null);
                    if (detallado)
                    {
                        AgregarTiposCfeYCodigosATabla(montosAuxiliarPorTipo, montosAuxiliarPorCodigoCasa, table);
                    }
                    AgregarMontosATabla(table, montosAuxiliarPorMoneda, null, null, null, null, null);
                    doc.Add(table);
                }

                // Closing the document finalizes the PDF in pdfTemp; thanks to CloseStream = false
                // the stream itself stays usable.
                doc.Close();

                MemoryStream footerTemp = CreateFooterBoleta(pdfTemp);
                // Utils.createFooter receives the stamped PDF and 760 and returns the stream whose
                // bytes are returned.
                MemoryStream totalPdfStream = Utils.createFooter(footerTemp, 760);

                // The array length is taken from the stream's current Position, so it holds the
                // bytes that lie before that position once Position is reset to 0.
                content = new Byte[totalPdfStream.Position];
                totalPdfStream.Position = 0;
                totalPdfStream.Read(content, 0, content.Length);

                return content;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reopens the finished PDF and writes the e-Boleta disclaimer at the bottom-left of every
        /// page, returning a new stream left open for further processing.
        /// </summary>
        private static MemoryStream CreateFooterBoleta(MemoryStream pdfTemp)    {
            // MemoryStream.ToArray still returns the written bytes after Dispose, so the source
            // stream can be released before it is read.
            pdfTemp.Dispose();

            PdfReader reader = new PdfReader(pdfTemp.ToArray());
            MemoryStream outStream = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, outStream);
            // Keeps outStream open after stamper.Close, so the caller can still read it.
            stamper.Writer.CloseStream = false;

            //1. XXXXXXXXX Inicio PIE DE PAGINA XXXXXXXXXXX
            int totalPage = reader.NumberOfPages;
            // PdfReader pages are numbered from 1, hence the inclusive loop up to NumberOfPages.
            for (int i1 = 1; i1 <= totalPage; ++i1)
            {
                // Drawn on the under-content layer at x=25, y=15 points, below the 25-point bottom
                // margin, so it lies beneath any page content at that spot.
                ColumnText.ShowTextAligned(stamper.GetUnderContent(i1), 0, new Phrase("*Las e-Boletas de entrada no se toman en cuenta para la generación de este reporte", new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 9f)), 25, 15, 0);
                
            }
            stamper.Close();
            reader.Close();

            return outStream;
        }

        /// <summary>
        /// Identifies the e-Boleta types, including their credit and debit notes and contingency
        /// variants, that the report leaves out entirely.
        /// </summary>
        private bool esEBoleta(CfeTypes tipo)
        {
            switch (tipo)
            {
                case CfeTypes.EBoletaEntrada:
                case CfeTypes.EBoletaEntradaContingencia:
                case CfeTypes.NotaCreditoEBoletaEntrada:
                case CfeTypes.NotaCreditoEBoletaEntradaContingencia:
                case CfeTypes.NotaDebitoEBoletaEntrada:
                case CfeTypes.NotaDebitoEBoletaEntradaContingencia:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one row per CFE type and, right after each, the branch rows belonging to that
        /// type. It walks both lists in step with one shared cursor, so the branch list must follow
        /// the same type order.
        /// </summary>
        private void AgregarTiposCfeYCodigosATabla(List<Tuple<CfeTypes?, Montos>> montosAuxiliarPorTipo, List<Tuple<int?, CfeTypes?, Montos>> montosAuxiliarPorCodigoCasa, PdfPTable table)
        {
            // cantidad is not reset per type. It continues where the previous type's branches
            // ended, e.g. types [101, 111] with branches [(1,101),(2,101),(1,111)] print 101, 1,
            // 2, 111, 1.
            int cantidad = 0;
            foreach (var cfeTipo in montosAuxiliarPorTipo)
            {
                AgregarMontosATabla(table, cfeTipo.Item2, null, null, null, cfeTipo.Item1, null);

                // The loop stops at the first branch entry whose type differs from the current
                // type, and hands that entry to the next type.
                while (montosAuxiliarPorCodigoCasa.Count > cantidad && montosAuxiliarPorCodigoCasa[cantidad].Item2 == cfeTipo.Item1)
                {
                    AgregarMontosATabla(table, montosAuxiliarPorCodigoCasa[cantidad].Item3, null, null, null, null, montosAuxiliarPorCodigoCasa[cantidad].Item1);
                    cantidad++;
                }
            }
        }

        /// <summary>
        /// Adds one input row into an accumulator. Credit notes subtract every amount, while all
        /// other types, including a null type, add them.
        /// </summary>
        private void AddMontoNuevo(Montos monto, CfeEmitidoTotalesFechaComprobante cfeEmitidoTotales)
        {
            // Cantidad always increases, even for credit notes. An invoice of 100 plus a credit
            // note of 30 gives MontoTotal 70 with Cantidad 2.
            monto.Cantidad += cfeEmitidoTotales.Cantidad;
            switch (cfeEmitidoTotales.TipoCfe)
            {
                case CfeTypes.NotaCreditoETicket:
                case CfeTypes.NotaCreditoEFactura:
                case CfeTypes.NotaCreditoEFacturaExp:
                case CfeTypes.NotaCreditoETicketCtaAjena:
                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                case CfeTypes.NotaCreditoETicketContingencia:
                case CfeTypes.NotaCreditoEFacturaContingencia:
                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                    // Credit-note types of e-Boletas are absent here because the caller skips them
                    // before this is called.
                    monto.MontoExportacionYAsimilados -= cfeEmitidoTotales.MontoExportacionYAsimilados;
                    monto.MontoImpuestoPercibido -= cfeEmitidoTotales.MontoImpuestoPercibido;
                    monto.MontoIvaEnSuspenso -= cfeEmitidoTotales.MontoIvaEnSuspenso;
                    monto.MontoNetoIvaOtraTasa -= cfeEmitidoTotales.MontoNetoIvaOtraTasa;
                    monto.MontoNetoIvaTasaBasica -= cfeEmitidoTotales.MontoNetoIvaTasaBasica;
                    monto.MontoNetoIvaTasaMinima -= cfeEmitidoTotales.MontoNetoIvaTasaMinima;
                    monto.MontoNoFacturable -= cfeEmitidoTotales.MontoNoFacturable;
                    monto.MontoNoGravado -= cfeEmitidoTotales.MontoNoGravado;
                    monto.MontoTotal -= cfeEmitidoTotales.MontoTotal;
                    monto.MontoTotalAPagar -= cfeEmitidoTotales.MontoTotalAPagar;
                    monto.TotalIvaOtraTasa -= cfeEmitidoTotales.TotalIvaOtraTasa;
                    monto.TotalIvaTasaBasica -= cfeEmitidoTotales.TotalIvaTasaBasica;
                    monto.TotalIvaTasaMinima -= cfeEmitidoTotales.TotalIvaTasaMinima;
                    monto.TotalMontoRetenido -= cfeEmitidoTotales.TotalMontoRetenido;
                    monto.TotalCreditosFiscales -= cfeEmitidoTotales.TotalCreditosFiscales;
                    break;
                default:
                    monto.MontoExportacionYAsimilados += cfeEmitidoTotales.MontoExportacionYAsimilados;
                    monto.MontoImpuestoPercibido += cfeEmitidoTotales.MontoImpuestoPercibido;
                    monto.MontoIvaEnSuspenso += cfeEmitidoTotales.MontoIvaEnSuspenso;
                    monto.MontoNetoIvaOtraTasa += cfeEmitidoTotales.MontoNetoIvaOtraTasa;
                    monto.MontoNetoIvaTasaBasica += cfeEmitidoTotales.MontoNetoIvaTasaBasica;
                    monto.MontoNetoIvaTasaMinima += cfeEmitidoTotales.MontoNetoIvaTasaMinima;
                    monto.MontoNoFacturable += cfeEmitidoTotales.MontoNoFacturable;
                    monto.MontoNoGravado += cfeEmitidoTotales.MontoNoGravado;
                    monto.MontoTotal += cfeEmitidoTotales.MontoTotal;
                    monto.MontoTotalAPagar += cfeEmitidoTotales.MontoTotalAPagar;
                    monto.TotalIvaOtraTasa += cfeEmitidoTotales.TotalIvaOtraTasa;
                    monto.TotalIvaTasaBasica += cfeEmitidoTotales.TotalIvaTasaBasica;
                    monto.TotalIvaTasaMinima += cfeEmitidoTotales.TotalIvaTasaMinima;
                    monto.TotalMontoRetenido += cfeEmitidoTotales.TotalMontoRetenido;
                    monto.TotalCreditosFiscales += cfeEmitidoTotales.TotalCreditosFiscales;
                    break;
            }            
        }

        /// <summary>
        /// Emits exactly 14 cells, a label plus 13 amounts, which fills one row of the table built
        /// by InicializarTablaMontos. The label is chosen by the first non-null key in the order
        /// dia, tipoCfe, codigoCasa, and TOTAL when all are null.
        /// </summary>
        private void AgregarMontosATabla(PdfPTable table, Montos montosAuxiliar, int? dia, int? mes, int? year, CfeTypes? tipoCfe, int? codigoCasa)
        {
            PdfPCell cell;
            BaseColor background = BaseColor.White;

            // A date row needs mes and year too; with dia set and either missing, .Value throws
            // and the whole report returns null.
            if(dia != null)
            {
                // The shade is set here, and every amount cell after this uses the same
                // background, so the whole row is shaded.
                background = new GrayColor(230);
                cell = new PdfPCell(new Phrase(new DateTime(year.Value, mes.Value, dia.Value).ToString("dd/MM/yyyy") + "\nCantidad: " + montosAuxiliar.Cantidad, helvetica9))
                {
                    FixedHeight = 25,
                    BackgroundColor = background
                };
            }
            else if(tipoCfe != null)
            {
                // The type is shown as its numeric enum value, not its name.
                cell = new PdfPCell(new Phrase("  Tipo CFE: " + (int)tipoCfe + "\n  Cantidad: " + montosAuxiliar.Cantidad, helvetica9))
                {
                    FixedHeight = 25,
                    BackgroundColor = background
                };
            }
            else if(codigoCasa != null)
            {
                // Leading spaces indent branch labels one level deeper than type labels, mimicking
                // a tree under the date row.
                cell = new PdfPCell(new Phrase("    Sucursal: " + codigoCasa + "\n    Cantidad: " + montosAuxiliar.Cantidad, helvetica9))
                {
                    FixedHeight = 25,
                    BackgroundColor = background
                };
            }
            else
            {
                // The TOTAL row gets the darkest shade (200 versus 230 for date rows), and type
                // and branch rows stay white.
                background = new GrayColor(200);
                cell = new PdfPCell(new Phrase("TOTAL", helvetica9bold))
                {
                    FixedHeight = 25,
                    BackgroundColor = background
                };
            }

	        // The label cell is added first, so it sits in the first, unlabeled header column.
	        table.AddCell(cell);
            // Amounts use the es-UY number format, e.g. 1234.5 prints as 1.234,50. Cell order must
            // match the header order in InicializarTablaMontos column by column.
            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoNetoIvaTasaMinima.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.TotalIvaTasaMinima.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoNetoIvaTasaBasica.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.TotalIvaTasaBasica.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoExportacionYAsimilados.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.TotalMontoRetenido.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.TotalCreditosFiscales.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoNoGravado.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoImpuestoPercibido.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoIvaEnSuspenso.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoTotal.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoNoFacturable.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase(montosAuxiliar.MontoTotalAPagar.ToString("N", new CultureInfo("es-UY")), helvetica9))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                BackgroundColor = background
            };
            table.AddCell(cell);
        }

        /// <summary>
        /// Writes the currency heading straight into the document, then returns a new, still
        /// empty-bodied amounts table. The caller must add that table to the document itself once
        /// its rows are complete.
        /// </summary>
        private PdfPTable InicializarTablaMontos(String moneda, Document doc)
        {
            PdfPTable table = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                SpacingBefore = 20
            };

            // Widths are given in points against unportrait A4, and iText derives the width
            // percentage from them; 400 of A4's 595 points is about two thirds.
            table.SetWidthPercentage(new float[] { 400F }, PageSize.A4);

            PdfPCell cell = new PdfPCell(new Phrase("MONEDA: " + moneda.ToUpper(), helvetica10bold))
            {
                FixedHeight = 20,
                Border = Rectangle.NO_BORDER,
            };
            table.AddCell(cell);

            // The heading goes into the document before the amounts table, so the heading always
            // precedes its table.
            doc.Add(table);

            // HeaderRows = 1 marks the first row as a header that iText repeats when the table
            // spills onto a new page.
            table = new PdfPTable(14)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                HeaderRows = 1
            };

            // Fourteen widths for fourteen columns. They add up to 600 points against A4's width,
            // which sets both the proportions and the overall percentage.
            table.SetWidthPercentage(new float[] { 55F, 45F, 40F, 50F, 45F, 45F, 45F, 35F, 40F, 35F, 35F, 50F, 30F, 50F }, PageSize.A4);


            GrayColor color = new GrayColor(200);
            // The empty header cell sits above the label column that holds dates, types, branches
            // and TOTAL.
            cell = new PdfPCell(new Phrase("", helvetica9))
            {
                FixedHeight = 30,
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Tot. grv. IVA min.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("IVA min.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Tot. grv. IVA básica", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("IVA básica", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Exp. y asim.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Tot. retenido", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Créditos fiscales", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Tot. no grv.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Imp. perc.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Tot. grv. IVA susp.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Total", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("No fact.", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Total a pagar", helvetica9))
            {
                BackgroundColor = color,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            table.AddCell(cell);

            return table;
        }

        /// <summary>
        /// Writes the black title bar and a boxed pair of date rows. The table is locked to
        /// caratulaWidth points, split in a firstColumnCaratula : (100 − firstColumnCaratula)
        /// ratio.
        /// </summary>
        private void GenerateCaratula(Document doc, string titulo, int caratulaWidth, int firstColumnCaratula, DateTime fechaFrom, DateTime fechaTo)
        {
            //==========   Carátula ==========
            PdfPTable table = new PdfPTable(2)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = caratulaWidth,
                LockedWidth = true
            };
            // With LockedWidth set, these numbers act only as relative weights; 10 and 90 give the
            // label column a tenth of the width.
            table.SetWidthPercentage(new float[] { firstColumnCaratula, 100 - firstColumnCaratula }, PageSize.A4);

            // Colspan 2 lets the title span the whole cover width.
            PdfPCell cell = new PdfPCell(new Phrase(titulo, helveticaBlanca))
            {
                FixedHeight = 20,
                Colspan = 2,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BackgroundColor = BaseColor.Black
            };
            table.AddCell(cell);

            // Adds 10 points before the first currency heading.
            table.SpacingAfter = 10;

            // The border flags on these four cells together draw an open-topped box under the
            // black title bar.
            cell = new PdfPCell(new Phrase("Fecha desde:", helvetica10bold))
            {
                FixedHeight = 20,
                Border = PdfPCell.LEFT_BORDER
            };
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase(fechaFrom.ToString("dd/MM/yyyy"), helvetica10))
            {
                Border = PdfPCell.RIGHT_BORDER
            };
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("Fecha hasta:", helvetica10bold))
            {
                FixedHeight = 20,
                Border = PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER
            };
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase(fechaTo.ToString("dd/MM/yyyy"), helvetica10))
            {
                Border = PdfPCell.BOTTOM_BORDER | PdfPCell.RIGHT_BORDER
            };
            table.AddCell(cell);

            doc.Add(table);
        }

        /// <summary>
        /// Each font is a non-embedded Helvetica with CP1252 encoding, which covers the accented
        /// Spanish labels in the headers.
        /// </summary>
        private readonly Font helveticaBlanca = new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 12, Font.BOLD, BaseColor.White);
        private readonly Font helvetica10bold = new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 10, Font.BOLD);
        private Font helvetica10 = new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 10);
        private readonly Font helvetica9 = new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 9);
        private readonly Font helvetica9bold = new Font(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 9, Font.BOLD);

        /// <summary>
        /// Accumulator for one group, whether a date, a CFE type, a branch row or a whole currency;
        /// a fresh instance represents an empty group.
        /// </summary>
        private class Montos
        {
            public decimal MontoExportacionYAsimilados { get; set; }
            public decimal MontoImpuestoPercibido { get; set; }
            public decimal MontoIvaEnSuspenso { get; set; }
            public decimal MontoNetoIvaOtraTasa { get; set; }
            public decimal MontoNetoIvaTasaBasica { get; set; }
            public decimal MontoNetoIvaTasaMinima { get; set; }
            public decimal MontoNoFacturable { get; set; }
            public decimal MontoNoGravado { get; set; }
            public decimal MontoTotal { get; set; }
            public decimal MontoTotalAPagar { get; set; }
            public decimal TotalIvaOtraTasa { get; set; }
            public decimal TotalIvaTasaBasica { get; set; }
            public decimal TotalIvaTasaMinima { get; set; }
            public decimal TotalMontoRetenido { get; set; }
            public decimal TotalCreditosFiscales { get; set; }

            public int Cantidad { get; set; }

            /// <summary>
            /// Starting at zero lets AddMontoNuevo add and subtract in place without special
            /// handling for the first row.
            /// </summary>
            public Montos ()
            {
                MontoExportacionYAsimilados = Decimal.Zero;
                MontoImpuestoPercibido = Decimal.Zero;
                MontoIvaEnSuspenso = Decimal.Zero;
                MontoNetoIvaOtraTasa = Decimal.Zero;
                MontoNetoIvaTasaBasica = Decimal.Zero;
                MontoNetoIvaTasaMinima = Decimal.Zero;
                MontoNoFacturable = Decimal.Zero;
                MontoNoGravado = Decimal.Zero;
                MontoTotal = Decimal.Zero;
                MontoTotalAPagar = Decimal.Zero;
                TotalIvaOtraTasa = Decimal.Zero;
                TotalIvaTasaBasica = Decimal.Zero;
                TotalIvaTasaMinima = Decimal.Zero;
                TotalMontoRetenido = Decimal.Zero;
                TotalCreditosFiscales = Decimal.Zero;
                Cantidad = 0;
            }
        }
    }
}

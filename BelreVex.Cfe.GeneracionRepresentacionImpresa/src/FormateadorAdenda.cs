/*
 * Turns the adenda text of a comprobante into printable text, or into rows of the Info data
 * tables. Each public formatter parses or searches the adenda, writes any extracted rows into
 * tables on info as a side effect, and returns either formatted text or the adenda unchanged.
 * Every public formatter catches its own exceptions and falls back to the original adenda, so a
 * malformed adenda does not stop the printout, but rows added before the failure stay in the
 * tables. The private helpers read the first XML element with a given name and map known
 * descriptions to accented labels.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public static class FormateadorAdenda
    {
        /// <summary>
        /// Joins the text of every LineaTexto element, at any depth, with CRLF between them. Input
        /// that is not well-formed XML, or has no LineaTexto, comes back unchanged.
        /// </summary>
        public static string Dalmetix(string adenda)
        {
            try
            {
                var doc = XDocument.Parse(adenda);

                var elements = doc.Descendants("LineaTexto").ToArray();
                if (elements.Any())
                {
                    var txt = "";
                    foreach (var element in elements)
                    {
                        txt += element.Value + "\r\n";
                    }
                    // Each value was followed by CRLF, so dropping the last two characters leaves
                    // separators only between lines; e.g. values A and B give "A\r\nB\r\n" and
                    // then "A\r\nB".
                    return txt.Substring(0, txt.Length - 2);
                }

                return adenda;
            }
            catch
            {
                return adenda;
            }
        }

        /// <summary>
        /// Pairs the i-th description element with the i-th value element and renders each pair as
        /// a bold label, a colon and the value, separated by &lt;br&gt;.
        /// </summary>
        public static string Misanex211003420017(ParametrosBaseGenRepImpresa pms, Info info)
        {
            try
            {
                // One root element is wrapped around the adenda so that several top-level elements
                // still parse. The efac: prefix is removed so the elements are found by their bare
                // names; an undeclared prefix would make parsing fail.
                var doc = XDocument.Parse("<AdendaMisanex>" + pms.Adenda.Replace("efac:", "") + "</AdendaMisanex>");

                var descriptions = doc.Descendants("description").ToArray();
                var values = doc.Descendants("value").ToArray();
                // Pairing is by position, so the counts must match. With different counts or no
                // descriptions, the raw adenda is returned.
                if (descriptions.Any() && descriptions.Count() == values.Count())
                {
                    var txt = "";
                    for (int i = 0; i < descriptions.Count(); i++)
                    {
                        txt = txt + "<b>" + FormatDescripcion(descriptions[i].Value.Trim()) + "</b>: " + values[i].Value.Trim() + "<br>";
                    }
                    // Removes the trailing "<br>", four characters, after the last pair; e.g. one
                    // pair "numero de cuenta" and "123" yields "<b>Número de cuenta</b>: 123".
                    return txt.Substring(0, txt.Length - 4);
                }

                return pms.Adenda;
            }
            catch
            {
                return pms.Adenda;
            }
        }

        /// <summary>
        /// Fills one new row of info.ConectaAdenda from elements whose names match the table's
        /// column names. It also builds the Mensajes text and adds chart rows to
        /// info.ConectaGrafico, then returns the adenda unchanged.
        /// </summary>
        public static string Conecta214158840014(ParametrosBaseGenRepImpresa pms, Info info)
        {
            try
            {
                var doc = XDocument.Parse(pms.Adenda);

                var row = info.ConectaAdenda.NewRow();
                foreach (DataColumn column in info.ConectaAdenda.Columns)
                {
                    decimal valor;
                    // Decimal columns get the parsed number, using the current culture. When the
                    // element is missing or its text does not parse, they get the column default.
                    // Other columns receive the element text, or the default, as it is.
                    if (column.DataType == Type.GetType("System.Decimal"))
                    {
                        if (decimal.TryParse(ObtenerValorSimple(doc, column).ToString(), out valor))
                        {
                            row[column.ColumnName] = valor;
                        }
                        else
                        {
                            row[column.ColumnName] = column.DefaultValue;
                        }
                    }
                    else
                        row[column.ColumnName] = ObtenerValorSimple(doc, column);
                }
                // The row is added before ObtenerMensajes fills it; it is the same row object, so
                // the later write still reaches the table.
                info.ConectaAdenda.Rows.Add(row);

                ObtenerMensajes(doc, row);

                // A missing GraficaConsumo gives null and skips the chart; the DataColumn overload
                // would have returned a column default instead.
                var graficaConsumo = ObtenerValorSimple(doc, "GraficaConsumo");
                if (graficaConsumo != null)
                {
                    // The first five characters and the last one are cut off, and the rest is
                    // split on '/' into alternating entries. Even positions are yyyyMMdd dates,
                    // and odd positions are the consumption for the date just before them.
                    var valoresConsumo = graficaConsumo.ToString().Substring(5, graficaConsumo.ToString().Length - 6).Split('/');
                    int contador = 0;
                    DataRow consumoRow = null;
                    foreach (var valorConsumo in valoresConsumo)
                    {
                        // Each odd entry writes Consumo into the row created by the preceding even
                        // entry, which is already in ConectaGrafico; a non-numeric value becomes
                        // 0.
                        if (contador % 2 != 0)
                        {
                            decimal valor;

                            if (decimal.TryParse(valorConsumo, out valor))
                            {
                                consumoRow["Consumo"] = valor;
                            }
                            else
                                consumoRow["Consumo"] = 0;
                        }
                        else
                        {
                            consumoRow = info.ConectaGrafico.NewRow();
                            // A date not in yyyyMMdd form throws, which ends the loop through the
                            // outer catch; rows already added stay in the table.
                            consumoRow["Fecha"] = DateTime.ParseExact(valorConsumo, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            // Mes is the two-digit month taken from the stored Fecha.
                            consumoRow["Mes"] = ((DateTime)consumoRow["Fecha"]).ToString("MM");
                            info.ConectaGrafico.Rows.Add(consumoRow);
                        }
                        contador++;
                    }
                }
                return pms.Adenda;
            }
            catch
            {
                return pms.Adenda;
            }
        }

        /// <summary>
        /// Extracts sections 1 to 8 into Norlania1 and 11 to 15 into Norlania2 by plain string
        /// search, then returns the remaining text with a '|' where the sections were.
        /// </summary>
        public static string Norlania210156590018(ParametrosBaseGenRepImpresa pms, Info info)
        {
            try
            {
                var i = 1;
                // Sections 1 to 8 go to Norlania1, and each section is read together with its Ctas
                // and ImpCtas tags of the same number. The closing '>' in the search keeps
                // "<Seccion1>" from matching "<Seccion11>".
                for (; i < 9; i++)
                {
                    if (pms.Adenda.Contains("<Seccion" + i + ">"))
                    {
                        var row = info.Norlania1.NewRow();
                        string dato;

                        // The offset skips the opening tag itself, and the value ends at the next
                        // '<'. For one-digit numbers, "<Seccion3>" is 10 characters, "<Ctas3>" is
                        // 7 and "<ImpCtas3>" is 10.
                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Seccion" + i + ">") + 10);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Seccion"] = dato.Trim();

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Ctas" + i + ">") + 7);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Ctas"] = dato.Trim();

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<ImpCtas" + i + ">") + 10);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        // Parsed with the invariant culture, so a '.' decimal separator is needed.
                        // Text that does not parse throws, and the whole method then returns the
                        // raw adenda while keeping rows already added.
                        row["ImpCtas"] = decimal.Parse(dato.Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        info.Norlania1.Rows.Add(row);
                    }
                }

                i = 11;
                // Sections 11 to 15 go to Norlania2, and their two-digit numbers make each tag one
                // character longer. For example, "<Seccion12>" is 11 characters, "<Contado12>" 11,
                // "<Financiacion12>" 16, "<Capital12>" 11 and "<Total12>" 9.
                for (; i < 16; i++)
                {
                    if (pms.Adenda.Contains("<Seccion" + i + ">"))
                    {
                        var row = info.Norlania2.NewRow();
                        string dato;

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Seccion" + i + ">") + 11);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Seccion"] = dato.Trim();

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Contado" + i + ">") + 11);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Contado"] = decimal.Parse(dato.Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Financiacion" + i + ">") + 16);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Financiacion"] = decimal.Parse(dato.Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Capital" + i + ">") + 11);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Capital"] = decimal.Parse(dato.Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        dato = pms.Adenda.Substring(pms.Adenda.IndexOf("<Total" + i + ">") + 9);
                        dato = dato.Substring(0, dato.IndexOf("<"));
                        row["Total"] = decimal.Parse(dato.Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        info.Norlania2.Rows.Add(row);
                    }
                }

                // With no section tags, every line is right-trimmed and ended with CRLF, which
                // turns LF or CRLF endings into CRLF, and a '|' is added after the last line.
                if (!pms.Adenda.Contains("<Seccion"))
                {
                    var processedAdendaWithoutSections = pms.Adenda.Split('\n').Aggregate("",
                        (current, line) => current + (line.TrimEnd() + "\r\n")) + "|";
                    return processedAdendaWithoutSections;
                }

                // Procesamiento técnico de < y > ya quitando los datos

                var beforeSection = pms.Adenda.Substring(0, pms.Adenda.IndexOf("<Seccion"));
                // Otherwise the span from the first "<Seccion" up to the '>' that closes the last
                // "</ImpCtas" tag is replaced by '|'. The result then gets the same line handling,
                // but without a trailing '|'.
                var afterSection = pms.Adenda.Substring(pms.Adenda.LastIndexOf("</ImpCtas"));
                beforeSection = beforeSection + "|" + afterSection.Substring(afterSection.IndexOf(">") + 1);
                var processedAdenda = beforeSection.Split('\n').Aggregate("",
                    (current, line) => current + (line.TrimEnd() + "\r\n"));

                return processedAdenda;
            }
            catch
            {
                return pms.Adenda;
            }
        }

        // Función usada tanto por Lanrania 21 1475730011 de Referencia como por Mellalio 21 4421830010 de referencia y Calnorex 21 0001480014 de referencia
        public static string Lanrania210475730011Mellalio214421830010Calnorex210001480014(ParametrosBaseGenRepImpresa pms, Info info)
        {
            try
            {
                // Detail row i receives reference row i as
                // TpoDocRef|Serie|NroCFERef|date|RazonRef. The date is yyyy-MM-dd, or empty when
                // it is DBNull. Detail rows beyond the number of references are left as they are,
                // and a date that DateTime.Parse rejects ends the loop through the catch.
                var i = 0;
                foreach (DataRow row in info.Detalle.Rows)
                {
                    if (info.Referencia.Count > i)
                        row["DatosAdicionales"] = info.Referencia[i]["TpoDocRef"].ToString()
                                                  + "|" + info.Referencia[i]["Serie"]
                                                  + "|" + info.Referencia[i]["NroCFERef"]
                                                  + "|" + (info.Referencia[i]["FechaCFERef"] == DBNull.Value ? "" : DateTime.Parse(info.Referencia[i]["FechaCFERef"].ToString()).ToString("yyyy-MM-dd"))
                                                  + "|" + info.Referencia[i]["RazonRef"];

                    i++;
                }

                // The adenda text is returned unchanged; this formatter works only through
                // info.Detalle.
                return pms.Adenda;
            }
            catch (Exception ex)
            {
                return pms.Adenda;
            }
        }

        /// <summary>
        /// Maps known descriptions, matched regardless of case, to labels with accents and
        /// capitals; any other text is returned as given.
        /// </summary>
        private static string FormatDescripcion(string descripcion)
        {
            switch (descripcion.ToLower())
            {
                case "numero de cuenta":
                    return "Número de cuenta";
                case "codigo de distribucion":
                    return "Código de distribución";
                case "vto proxima factura":
                    return "Vto. próxima factura";
                case "servicios incluidos":
                    return "Servicios incluidos";
                case "info debito bancario":
                    return "Info débito bancario";
                default:
                    return descripcion;
            }
        }

        /// <summary>
        /// Builds Mensajes as "description $amount" pairs joined by ", " from each CargoVario under
        /// the first CargosVarios. Without CargosVarios, or with no CargoVario in it, an exception
        /// is caught and Mensajes stays empty because it was cleared first.
        /// </summary>
        private static void ObtenerMensajes(XDocument xmlDoc, DataRow row)
        {
            try
            {
                row["Mensajes"] = "";
                var element = xmlDoc.Descendants("CargosVarios").First().Descendants("CargoVario");
                foreach (var mensaje in element)
                {
                    row["Mensajes"] += mensaje.Descendants("CargoVarioDesc").First().Value + " ";
                    row["Mensajes"] += "$" + mensaje.Descendants("ImpCargoVario").First().Value + ", ";
                }
                // Cuts the final ", " left after the last pair.
                row["Mensajes"] = row["Mensajes"].ToString().Substring(0, row["Mensajes"].ToString().Length - 2);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the text of the first element with this name at any depth, or null when there is
        /// none.
        /// </summary>
        private static object ObtenerValorSimple(XDocument iDoc, string value)
        {
            try
            {
                var element = iDoc.Descendants(value);
                return element.First().Value;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Same lookup by the column name, but falls back to the column's DefaultValue, so table
        /// defaults apply to missing elements.
        /// </summary>
        private static object ObtenerValorSimple(XDocument iDoc, DataColumn column)
        {
            try
            {
                var element = iDoc.Descendants(column.ColumnName);
                return element.First().Value;
            }
            catch (Exception)
            {
                return column.DefaultValue;
            }

        }
    }
}

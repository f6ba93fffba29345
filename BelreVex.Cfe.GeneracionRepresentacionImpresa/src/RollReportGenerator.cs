/*
 * Fills a CFE text template (a "roll") with data from the document's XML and renders the result as
 * a one-page PDF. GenerateRoll deserializes the XML into _info tables and picks and loads the .tml
 * template and its settings through ObtenerTemplate. It then replaces single-value tags with
 * ReplaceEntityInformation and repeated blocks with ReplaceSetEntityInformation, both through
 * ReplaceTag, and clears any tag left over. ConvertRollToPdf reads _info, _configurationReport,
 * _cantItems and the logo paths set by GenerateRoll, so it must run afterwards on the same
 * instance. It draws each roll line through AddLineToPdf.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Image = iTextSharp.text.Image;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    internal class RollReportGenerator
    {
        /// <summary>
        /// Template text being filled in; every Replace step rewrites this field, and GenerateRoll
        /// returns its final value.
        /// </summary>
        private string _roll;
        /// <summary>
        /// Subfolder of an issuer's folder that is searched second, when the issuer folder has no
        /// matching template.
        /// </summary>
        private static string _carpetaModificadas = "Modificadas";
        private const string UrlPublicacionCfeDgi = "www.dgi.gub.uy";
        private const int spacingAfter = 1;
        /// <summary>
        /// Logo paths built in ObtenerTemplate; the branch logo is tried first when a type 5 line
        /// is drawn.
        /// </summary>
        private string _logo;
        private string _logoSucursal;
        /// <summary>
        /// Settings loaded with the template; they supply the page width, heights and margin for
        /// ConvertRollToPdf.
        /// </summary>
        private ConfigurationReport _configurationReport;
        /// <summary>
        /// Number of Detalle rows; each row adds RollItemHeight to the page height.
        /// </summary>
        private int _cantItems;
        private readonly ILogger _logger;
        /// <summary>
        /// Data tables loaded from the CFE; entity tables are read through row 0 only.
        /// </summary>
        private Info _info;
        /// <summary>
        /// Decimal places for the "decimales_empresa" format; null gives two.
        /// </summary>
        private int? _formateoDecimales;

        /// <summary>
        /// Fixed fonts: 10 pt bold for the header title, 8 pt for header captions and spacer lines,
        /// and 6 pt for the empty box.
        /// </summary>
        private Font helvetica29bold = new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 10f, Font.BOLD);
        private Font helvetica48 = new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 8f);
        private Font helvetica64 = new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 6f);

        public RollReportGenerator(ILogger logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// Runs GenerateRoll and hands back the settings it loaded; the out value is taken after
        /// GenerateRoll returns, because ObtenerTemplate is what fills it.
        /// </summary>
        public string GenerateRollOutConfiguration(ParametrosBaseGenRepImpresa pms, out ConfigurationReport configurationReport)
        {
            string roll = GenerateRoll(pms);
            configurationReport = _configurationReport;
            return roll;
        }

        /// <summary>
        /// Produces the filled roll text. Order matters: the tables must be loaded before the
        /// template is chosen, because type, issuer RUT, branch and collection flag come from them.
        /// The template and _configurationReport must exist before settings are read, and set
        /// blocks must be expanded before ReplaceEmptyInformation clears leftover tags.
        /// </summary>
        public string GenerateRoll(ParametrosBaseGenRepImpresa pms)
        {
            _info = new Info();

            XmlSerializer serializer = new XmlSerializer(typeof(Common.Xml.Types.CFE));
            Common.Xml.Types.CFE cfe;

            try
            {
                cfe = (Common.Xml.Types.CFE)serializer.Deserialize(new StringReader(pms.Xml));
            }
            catch (InvalidOperationException)
            {
                // On a first deserialization failure, the text is loaded into an XmlDocument that
                // keeps whitespace, adjusted by XmlUtils, and deserialized again from the root
                // node. A second failure is reported as an ApplicationException without the inner
                // exception.
                try
                {
                    XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = true };
                    xmlDocument.LoadXml(pms.Xml);
                    XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe(xmlDocument.DocumentElement);

                    cfe = (Common.Xml.Types.CFE)serializer.Deserialize(new XmlNodeReader(xmlDocument.DocumentElement));
                }
                catch (InvalidOperationException)
                {
                    throw new ApplicationException("El CFE no se pudo deserializar.");
                }
            }
            // Later lines read row 0 of IdDoc, Emisor and Totales, so these tables are expected to
            // hold at least one row.
            Utils.LoadReportTables(cfe, _info);

            string tipoCfe = _info.IdDoc[0].TipoCFE;

            Utils.LoadComplementoFiscal(_info, cfe, tipoCfe);

            if (_logger != null) _logger.Info(string.Format("Preparando reporte rollo. Empresa: {0}-{1}, TipoCfe: {2}, Número: {3}{4}", _info.Emisor[0].RUCEmisor, _info.Emisor[0].RznSoc, _info.IdDoc[0].TipoCFE, _info.IdDoc[0].Serie, _info.IdDoc[0].Nro));
            // The collection flag is true only when IndCobPropia is present and equals 1; it
            // selects the ReporteTCob and ReporteFCob templates.
            var esCobranza = !_info.IdDoc[0].IsIndCobPropiaNull() && _info.IdDoc[0].IndCobPropia == 1;

            // Sets _roll, the logo paths and _configurationReport; everything below depends on
            // them.
            ObtenerTemplate(tipoCfe, _info.Emisor[0].RUCEmisor, pms, esCobranza, _info.Emisor[0].CdgDGISucur);

            _configurationReport.RutEmisor = _info.Emisor[0].RUCEmisor;
            Utils.LoadExtraInformation(_info, pms, UrlPublicacionCfeDgi, tipoCfe, _configurationReport);
            
            // Se reformatea TpoMoneda de acuerdo con lo configurado
            if (_info.Totales[0]["TpoMoneda"] != DBNull.Value && _configurationReport.TipoMonedaEstandar)
            {
                _info.Totales[0]["TpoMoneda"] = Utils.ReformatTipoMoneda((string) _info.Totales[0]["TpoMoneda"]);
            }

            // Stored before tag replacement because ReplaceTag reads it for "decimales_empresa".
            _formateoDecimales = pms.FormateoDecimales;

            // Single-record tables: every column of row 0 replaces its tags anywhere in the roll,
            // including tags inside set blocks that are not yet expanded.
            ReplaceEntityInformation(_info.IdDoc); 
                ReplaceEntityInformation(_info.Emisor);
                ReplaceEntityInformation(_info.Receptor);
                ReplaceEntityInformation(_info.Totales);
                ReplaceEntityInformation(_info.CAEData);
                ReplaceEntityInformation(_info.Otros);
                ReplaceEntityInformation(_info.Compl_Fiscal);
                
                // Repeating tables: each "<%%=Table ... %%>" block is emitted once per row.
                ReplaceSetEntityInformation(_info.Telefono); 

                ReplaceSetEntityInformation(_info.Detalle);
                // Counts table rows whether or not the template has a Detalle block; the count is
                // used for the page height.
                _cantItems = _info.Detalle.Count;

                ReplaceSetEntityInformation(_info.Referencia); 
                ReplaceSetEntityInformation(_info.DscRcgGlobal); 
                ReplaceSetEntityInformation(_info.RetencPercep); 
                ReplaceSetEntityInformation(_info.MediosPago); 
            // Without a security code the QR tag is removed, because Replace with a null value
            // deletes the matches.
            if (pms.CodigoSeguridad == "" || pms.CodigoSeguridad== null)
            {
                _roll = _roll.Replace("<%=DatosQR%>", null); 

            }else
            {
                // Otherwise the tag becomes the QR payload that Utils builds from the XML and the
                // publication URL.
                _roll = _roll.Replace("<%=DatosQR%>", Utils.GetQRCode(_info,pms.Xml, pms.UrlPublicacionCfeDgi)); 
            }
           
            // Runs last, so tags for columns missing from every table disappear from the output.
            ReplaceEmptyInformation();

            return _roll;
        }

        /// <summary>
        /// Removes each remaining "&lt;%=...%&gt;" tag. The lazy match stops at the first "%&gt;",
        /// so "&lt;%=A%&gt;x&lt;%=B%&gt;" yields two separate tags and keeps "x".
        /// </summary>
        private void ReplaceEmptyInformation()
        {
            Regex r = new Regex($"<%=(.*?)%>");
            foreach (Match m in r.Matches(_roll))
            {
                _roll = _roll.Replace(m.Value, "");
            }
        }

        /// <summary>
        /// Expands every "&lt;%%=TableName ... %%&gt;" block in the roll. Each row gets a copy of
        /// the block with its column tags replaced; the "&lt;%%=TableName" prefix and the "%%&gt;"
        /// suffix are cut off, and the copies are joined. A block containing "#first#" is emitted
        /// only for the first row, with the marker removed. An empty table deletes the block. The
        /// loop repeats until no block for this table remains, so one table may have several
        /// blocks.
        /// </summary>
        private void ReplaceSetEntityInformation(DataTable table)
        {
            string textInsideSet = GetTextInsideSet(table.TableName);

            while (textInsideSet != null)
            {
                string newText = "";
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        string textRow = textInsideSet;
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            // Referencia's Serie column is matched as SerieRef because IdDoc has
                            // already replaced every plain Serie tag in the roll.
                            string columnName = table.TableName == "Referencia" && column.ColumnName == "Serie" ? "SerieRef" : column.ColumnName;
                            textRow = ReplaceTag(columnName, textRow, row[column.ColumnName], row);
                        }
                        // Cuts "<%%=" plus the table name: for "Detalle" that is 4 + 7 = 11
                        // characters. The next line then drops the 3-character "%%>".
                        textRow = textRow.Substring(table.TableName.Length + 4);
                        newText += textRow.Substring(0, textRow.Length - 3);
                        if (textInsideSet.Contains("#first#"))
                        {
                            newText = newText.Replace("#first#", "");
                            break;
                        }
                    }

                    // Replace swaps every identical copy of the block at once.
                    _roll = _roll.Replace(textInsideSet, newText);
                }
                else
                {
                    _roll = _roll.Replace(textInsideSet, "");
                }

                textInsideSet = GetTextInsideSet(table.TableName);
            }
        }

        /// <summary>
        /// Returns the first block for the table, from "&lt;%%=TableName" up to and including the
        /// next "%%&gt;", or null when none is left. The template must close each block, since a
        /// missing "%%&gt;" makes the end index invalid.
        /// </summary>
        private string GetTextInsideSet(string tableName)
        {
            int setBegin = _roll.IndexOf(string.Format("<%%={0}", tableName), StringComparison.Ordinal);

            if (setBegin == -1)
                return null;

            int setEnd = _roll.IndexOf("%%>", setBegin, StringComparison.Ordinal) + 3;
            return _roll.Substring(setBegin, setEnd - setBegin);
        }

        /// <summary>
        /// Uses only row 0; an empty table leaves its tags for ReplaceEmptyInformation.
        /// </summary>
        private void ReplaceEntityInformation(DataTable table)
        {
            if (table.Rows.Count > 0)
            {
                foreach(DataColumn column in table.Rows[0].Table.Columns)
				{ 
					_roll = ReplaceTag(column.ColumnName,_roll, table.Rows[0][column.ColumnName],table.Rows[0]);
                } 
            }
        }

        /// <summary>
        /// Replaces each tag of one column in the text, one occurrence per loop pass, and returns
        /// the new text. A tag is "&lt;%=Column%&gt;" or "&lt;%=Column{format}%&gt;". The format
        /// may carry a "&lt;prefix&gt;", the keyword NULL, a "\mode...\" extraction part, NoComa or
        /// decimales_empresa, and what remains is a .NET format string applied with the es-UY
        /// culture. The row supplies IndFact for the price sign rule.
        /// </summary>
        private string ReplaceTag(string columnName, string textToReplace, object replaceValue, DataRow row)
        {
            Regex r = new Regex($"<%=" + columnName + @"(({+.*?)?)%>");
            while (r.IsMatch(textToReplace))
            {
                object newValue = replaceValue;
                string format = "";
                string inicioRed = "";
                var row_full = r.Match(textToReplace).Value;
                string row_to_delete = null;
                // When the tag has NULL before a prefix ("NULL<") and stands alone on a line
                // ending in "\r\n" or "|\r\n", that whole line is marked for deletion in case the
                // value comes out empty.
                if (row_full.Contains("NULL<"))
                {
                    if (textToReplace.Contains("\r\n" + row_full + "\r\n"))
                        row_to_delete = row_full + "\r\n";
                    else if (textToReplace.Contains("\r\n" + row_full + "|\r\n"))
                        row_to_delete = row_full + "|\r\n";
                }
                // A bare tag is the name length + 5 characters ("<%=" and "%>"), so anything
                // longer has a format. Example: "<%=FchEmis{dd/MM/yyyy}%>" gives "dd/MM/yyyy}%>"
                // after skipping "<%=FchEmis{", then ":dd/MM/yyyy" after dropping "}%>".
                if (row_full.Length > columnName.Length + 5)
                {
                    format = row_full.Substring(columnName.Length + 4);

                    // Text between the first "<" and ">" is a prefix printed before the value:
                    // "{<Total: >#,##0.00}" gives the prefix "Total: " and the format ":#,##0.00".
                    if (format.Contains("<") && format.Contains(">")) 
                    {
                        inicioRed = format.Substring(format.IndexOf("<"), format.IndexOf(">") - format.IndexOf("<") + 1); 
                        format = format.Replace(inicioRed, "");
                        inicioRed = inicioRed.Substring(1,inicioRed.Length - 2);
                    }
                    format = ":" + format.Substring(0, format.Length - 3);
                }

                if (format == "")
                {   
                    r = new Regex($"<%=" + columnName + @"%>");
                }

                bool isNull = false;
                // NULL keeps a missing value empty and suppresses the prefix. Without NULL, a
                // missing amount under "#,##0.00" prints as zero.
                if (format.Contains("NULL"))
                {
                    isNull = true;
                    format = format.Replace("NULL", "");

                }else if (format.Contains("#,##0.00") && newValue == DBNull.Value)
                {
                    newValue = 0;
                }

                // CodItem holds ";"-separated pairs split by "|". A numeric format picks one pair
                // by 1-based position and keeps the part after "|". Example: "X|123;Y|456" with
                // "{2}" gives "456", "{3}" gives empty, and no format takes the first pair, "123".
                // The leftover format has no effect on a string in string.Format.
                if (columnName == "CodItem" && newValue != DBNull.Value)
                {
                    string[] itemDescriptor = newValue.ToString().Split(';');
                    if (format != "")
                    {
                        int index = int.Parse(format.Substring(1));
                        if (index > 0 && itemDescriptor.Length >= index)
                        {
                            newValue=  itemDescriptor[index - 1];
                            newValue =  newValue.ToString().Split('|')[1];
                        }
                        else
                            newValue = "";
                    }
                    else
                    {
                        newValue = itemDescriptor[0];
                        newValue = newValue.ToString().Split('|')[1];
                    }
                }

                // Movement "D" prints as "-", and anything else, including a missing value, prints
                // as empty.
                if (columnName == "TpoMovDR")
                {
                    newValue = newValue.ToString() == "D" ? "-" : "";
                }

                // For these free-text columns, "{ " is removed and " }" becomes a space when both
                // appear.
                if (columnName == "Adenda" || columnName == "InfoAdicionalDoc" || columnName == "InfoAdicional" || columnName == "InfoAdicionalEmisor" || columnName=="DscItem")
                {
                    if ((newValue.ToString().Contains("{ ") && newValue.ToString().Contains(" }")))
                        newValue = newValue.ToString().Replace("{ ", "").Replace(" }", " ");
                }

                bool changeFormatToFechaEmisor = false;
                // A ResNro that parses as dd/MM/yyyy is blanked in this first tag. The loop then
                // switches to FechaEmisor tags and fills them with this date text; any other
                // ResNro tags are left to ReplaceEmptyInformation.
                if (columnName == "ResNro")
                {
                    DateTime fechaResNro;
                    if (DateTime.TryParseExact(newValue.ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fechaResNro))
                    {
                        newValue = null;
                        changeFormatToFechaEmisor = true;
                    }
                }

                // Unit prices and line amounts are negated when the row's IndFact is 7 or 8; the
                // cell must hold a decimal for the cast.
                if ((columnName == "PrecioUnitario" || columnName == "MontoItem") && newValue!=DBNull.Value)
                {
                    int indFact;
                    if (int.TryParse(row["IndFact"].ToString(), out indFact))
                    {
                        if (indFact == 7 || indFact == 8)
                        {
                            newValue = (decimal)newValue * -1;
                        }
                    }
                }

                // Parsed to int so numeric formats apply; leading zeros drop, so "0000123" prints
                // as 123.
                if (columnName == "Nro")
                {
                    newValue = int.Parse(newValue.ToString());
                }

                // A "\...\" section extracts part of the value and is then removed from the
                // format. Its first character picks the mode. The text up to "-" is the position
                // or separator, and the text after "-" is the length or index.
                if (format.Contains("\\") && newValue!=DBNull.Value)
                {
                    var startSpecialCase = format.Split('\\')[1];
                    format = format.Replace("\\" + startSpecialCase + "\\", "");

                    string startSpecialCase_position = startSpecialCase.Substring(1, startSpecialCase.IndexOf('-') - 1);
                    string startSpecialCase_length = startSpecialCase.Substring(startSpecialCase.IndexOf('-') + 1, startSpecialCase.Length - startSpecialCase.IndexOf('-') - 1);

                    // Mode 1: "\12-3\" on "ABCDEFG" takes 3 characters from index 2, giving "CDE".
                    // A shorter value is cut from the position to its end.
                    if (startSpecialCase.StartsWith("1"))
                    {// Formateo por posicion
                        int initPosition = int.Parse(startSpecialCase_position);
                        int length = int.Parse(startSpecialCase_length);

                        if(newValue.ToString().Length >= (initPosition + length))
                            newValue = newValue.ToString().Substring(initPosition, length);
                        else
                            newValue = newValue.ToString().Substring(initPosition);
                    }
                    else if (startSpecialCase.StartsWith("2"))
                    {
                        // Formateo por separadores
                        var separator = startSpecialCase_position;
                        // Mode 2: "\2;-1\" splits "a;b;c" on ";" and takes index 1, giving "b". An
                        // index past the end gives null, which prints as empty.
                        string[] splitStr = newValue.ToString().Split(separator[0]);

                        var initPosition = int.Parse(startSpecialCase_length);
                        if (splitStr.Length > initPosition)
                            newValue = splitStr[initPosition];
                        else
                            newValue = null;
                    }

                    // Extracted text meant for an amount is parsed as an invariant-culture decimal
                    // so the numeric format can apply.
                    if (format.Contains("#,##0.00") || format== "decimales_empresa")
                    {
                        newValue = decimal.Parse(newValue.ToString(), CultureInfo.InvariantCulture);
                    }
                }

                // NoComa prints the amount times 100, truncated, as seven digits: 12.345 becomes
                // 1234, printed as "0001234".
                if (format.Contains("NoComa") && newValue!=DBNull.Value)
                {
                    newValue = ((int)(((decimal)newValue) * 100)).ToString("0000000", CultureInfo.InvariantCulture);
                    format = format.Replace("NoComa","");
                }else
                 if (format.Contains("decimales_empresa") && newValue != DBNull.Value)
                {
                    // "decimales_empresa" becomes "#,0." plus one zero per configured decimal: 3
                    // gives "#,0.000", and none configured gives "#,0.00".
                    format = format.Replace("decimales_empresa", "#,0." + (_formateoDecimales.HasValue ? "".PadRight(_formateoDecimales.Value, '0') : "00"));
                }

                // Formateo general
                string sFormat = "{0" + format + "}";
                // The placeholder reads "{0" + ":format" + "}". "&" is stored as "#amp;" because
                // AddLineToPdf splits columns on "&"; it turns "#amp;" back into "&" when drawing.
                string res = string.Format(CultureInfo.GetCultureInfo("es-UY"), sFormat, newValue);
                res = res.Replace("&","#amp;");

                // The prefix is added unless NULL was given and the value is empty.
                if (!isNull || res!="")
                    res =  inicioRed+ res;

                // An empty NULL value on its own line removes the whole line. Otherwise only the
                // first match is replaced, with "$" doubled so that Regex.Replace prints it
                // literally instead of reading it as a substitution.
                if (String.IsNullOrEmpty(res) && row_to_delete != null)
                    textToReplace = textToReplace.Replace(row_to_delete, string.Empty);
                else
                    textToReplace = r.Replace(textToReplace, res.Replace("$", "$$"), 1);
              
                if (changeFormatToFechaEmisor)
                    columnName = "FechaEmisor";

                // Rebuilt on each pass to find the next tag. This restores the loose pattern after
                // a bare tag narrowed it, and switches to FechaEmisor after a ResNro date.
                r = new Regex($"<%=" + columnName + @"(({+.*?)?)%>");
            }
            return textToReplace;
        }

        /// <summary>
        /// Picks the template file and loads it with its settings. The search starts at
        /// RepImpresasDirectory. When a folder named after the issuer RUT exists, that folder is
        /// used if it holds the template, then its Modificadas subfolder, and otherwise the base
        /// folder. The file name comes from the CFE type, an optional "reporte" suffix and an
        /// optional Nota variant. Example: a non-collection type containing "Nota" and "e-Ticket"
        /// with suffix "A,1" loads ReporteTckA1Nota.tml if it exists, otherwise ReporteTckA1.tml.
        /// </summary>
        public void ObtenerTemplate(string tipoCfe, string rutEmisor, ParametrosBaseGenRepImpresa pms, bool indCobranza, short cdgDgiSucursal)
        {
            if (string.IsNullOrEmpty(pms.RepImpresasDirectory))
            {
                throw new BugException("Directorio de representaciones impresas es nulo");
            }

            string folder = pms.RepImpresasDirectory;
            if (Directory.Exists(folder + "/" + rutEmisor))
            {
                folder = folder + "/" + rutEmisor;

                // Checks only the name without the Nota variant, so a folder holding only a Nota
                // template is not chosen.
                if (!ExisteTemplateEmisor(tipoCfe, folder,pms.Parametros, indCobranza))
                {
                    folder += "/" + _carpetaModificadas;

                    if (!ExisteTemplateEmisor(tipoCfe, folder, pms.Parametros, indCobranza))
                    {
                        // En la carpeta específica del emisor no existe el archivo, busco en la carpeta por defecto
                        folder = pms.RepImpresasDirectory;
                    }
                }
            }

            string reporte;

            // Order matters because the tests are substring checks. The "Venta por Cuenta Ajena"
            // and "Exportación" types are tested before the general e-Ticket, e-Factura and
            // e-Remito ones, and a type matching none of them throws.
            if (tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena"))
                reporte = folder + @"/ReporteTckCA";
            else if (tipoCfe.Contains("e-Factura Venta por Cuenta Ajena"))
                reporte = folder + @"/ReporteFactCA";
            else if (tipoCfe.Contains("e-Ticket") & indCobranza)
                reporte = folder + @"/ReporteTCob";
            else if (tipoCfe.Contains("e-Ticket") && !indCobranza)
                reporte = folder + @"/ReporteTck";
            else if (tipoCfe.Contains("e-Factura Exportación"))
                reporte = folder + @"/ReporteFExp";
            else if (tipoCfe.Contains("e-Factura") & indCobranza)
                reporte = folder + @"/ReporteFCob";
            else if (tipoCfe.Contains("e-Factura") && !indCobranza)
                reporte = folder + @"/ReporteFact";
            else if (tipoCfe.Contains("e-Remito de Exportación"))
                reporte = folder + @"/ReporteRExp";
            else if (tipoCfe.Contains("e-Remito"))
                reporte = folder + @"/ReporteRem";
            else if (tipoCfe.Contains("e-Resguardo"))
                reporte = folder + @"/ReporteResg";
            else if (tipoCfe.Contains("e-Boleta"))
                reporte = folder + @"/ReporteBoleta";
            else
                throw new Exception("tipo de comprobante desconocido");

            // Commas are stripped from the suffix, so "A,1" appends "A1".
            if (pms.Parametros != null && pms.Parametros["reporte"] != null)
            {
                reporte += pms.Parametros["reporte"].Replace(",", "");
            }

            if (tipoCfe.Contains("Nota") && File.Exists(reporte + "Nota.tml"))
                reporte += "Nota";

            reporte += ".tml";

            _roll = File.ReadAllText(reporte);
            // The branch logo is RUT_CodigoComercio.jpg and the general one is RUT.jpg. Both are
            // in the Logos subfolder of the base directory, never in the issuer folder.
            _logoSucursal = pms.RepImpresasDirectory + "/Logos/" + rutEmisor + "_" + pms.CodigoComercio?.Trim() + ".jpg";
            _logo = pms.RepImpresasDirectory + "/Logos/" + rutEmisor + ".jpg";

            // Settings are read from the same folder the template came from.
            _configurationReport = Utils.LoadPropertiesRollFile(pms.Parametros, folder, tipoCfe);
        }

        /// <summary>
        /// Builds the template name with the same rules as ObtenerTemplate, but without the Nota
        /// variant, and reports whether that .tml file exists.
        /// </summary>
        private bool ExisteTemplateEmisor(string tipoCfe, string carpetaReportes, NameValueCollection parametros, bool indCobranza)
        {
            string reporte;

            if (tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena"))
                reporte = carpetaReportes + @"/ReporteTckCA";
            else if (tipoCfe.Contains("e-Factura Venta por Cuenta Ajena"))
                reporte = carpetaReportes + @"/ReporteFactCA";
            else if (tipoCfe.Contains("e-Ticket") & indCobranza)
                reporte = carpetaReportes + @"/ReporteTCob";
            else if (tipoCfe.Contains("e-Ticket") && !indCobranza)
                reporte = carpetaReportes + @"/ReporteTck";
            else if (tipoCfe.Contains("e-Factura Exportación"))
                reporte = carpetaReportes + @"/ReporteFExp";
            else if (tipoCfe.Contains("e-Factura") & indCobranza)
                reporte = carpetaReportes + @"/ReporteFCob";
            else if (tipoCfe.Contains("e-Factura") && !indCobranza)
                reporte = carpetaReportes + @"/ReporteFact";
            else if (tipoCfe.Contains("e-Remito de Exportación"))
                reporte = carpetaReportes + @"/ReporteRExp";
            else if (tipoCfe.Contains("e-Remito"))
                reporte = carpetaReportes + @"/ReporteRem";
            else if (tipoCfe.Contains("e-Resguardo"))
                reporte = carpetaReportes + @"/ReporteResg";
            else if (tipoCfe.Contains("e-Boleta"))
                reporte = carpetaReportes + @"/ReporteBoleta";
            else
                throw new Exception("tipo de comprobante desconocido");

            if (parametros != null && parametros["reporte"] != null)
            {
                reporte += parametros["reporte"].Replace(",", "");
            }

            if (File.Exists(reporte + ".tml"))
                return true;
            
            return false;

        }
        
        /// <summary>
        /// Renders the roll as a one-page PDF and returns its bytes. Lines are separated by
        /// "|\r\n"; each starts with three code characters (type, size, alignment) and carries its
        /// text after "^". If the page overflows, it retries with the fixed part of the height
        /// raised by 20% of its base each time, until iText produces a single page.
        /// </summary>
        public byte[] ConvertRollToPdf(string roll)
        {
            if (_logger != null) _logger.Info(string.Format("Generando rollo pdf. Empresa: {0}-{1}, TipoCfe: {2}, Número: {3}{4}", _info.Emisor[0].RUCEmisor, _info.Emisor[0].RznSoc, _info.IdDoc[0].TipoCFE, _info.IdDoc[0].Serie, _info.IdDoc[0].Nro));
            bool hasExtraPage = true;
            float multiplicadorAltura = 1;

            byte[] pdfByte = null;
            while (hasExtraPage)
            {
                string[] lines = roll.Split(new[] {"|\r\n"}, StringSplitOptions.None);

                MemoryStream ms = new MemoryStream();

                // Example: RollIExtraHeight 300 and 5 items of 20 give 400; the second try gives
                // 300 × 1.2 + 100 = 460. Only the extra height grows. When both settings are zero,
                // 650 scaled by the multiplier is used.
                float pageHeight = _configurationReport.RollIExtraHeight * multiplicadorAltura + _cantItems * _configurationReport.RollItemHeight;
                if (pageHeight == 0) pageHeight = 650 * multiplicadorAltura;

                float negativeMargin = 0;
                if (_configurationReport.NegativeMargin != null)
                {
                    // NegativeMargin is read as an integer and applied negated to the left and
                    // right margins; top and bottom stay zero.
                    negativeMargin = int.Parse(_configurationReport.NegativeMargin) * -1;
                }

                var doc = new Document(new Rectangle(_configurationReport.RollIWidth, pageHeight), negativeMargin, negativeMargin, 0, 0);
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                // Keeps ms open after doc.Close so the PDF can be read back.
                writer.CloseStream = false;
                doc.Open();

                foreach (string l in lines)
                {
                    string line = l;
                    // Removes a leading line break left by the split; Replace drops every "\r\n"
                    // in the piece, not just the leading one.
                    if (l.StartsWith("\r\n"))
                        line = l.Replace("\r\n", "");

                    // Pieces shorter than the three code characters, such as the tail after the
                    // last separator, are skipped.
                    if (line.Length < 3) continue;

                    string configuracion = null;
                    // The content is the text after the first "^", up to any further "^"; without
                    // "^" the content is null.
                    if (line.Split('^').Count() > 1)
                    {
                        configuracion = line.Split('^')[1];
                    }
                    AddLineToPdf(doc, configuracion, line.Split('^')[0].Substring(0, 1), line.Split('^')[0].Substring(1, 1), line.Split('^')[0].Substring(2, 1));
                }

                doc.Close();

                // After closing, the position equals the number of bytes written.
                pdfByte = new byte[ms.Position];
                ms.Position = 0;
                ms.Read(pdfByte, 0, pdfByte.Length);

                // The PDF is reopened only to count its pages.
                PdfReader reader = new PdfReader(pdfByte);

                if (reader.NumberOfPages > 1)
                {
                    multiplicadorAltura += 0.2f;
                    pdfByte = null;
                }
                else
                {
                    hasExtraPage = false;
                }
            }

            if (_logger != null) _logger.Info(string.Format("Fin de generación de rollo pdf. Empresa: {0}-{1}, TipoCfe: {2}, Número: {3}{4}", _info.Emisor[0].RUCEmisor, _info.Emisor[0].RznSoc, _info.IdDoc[0].TipoCFE, _info.IdDoc[0].Serie, _info.IdDoc[0].Nro));

            return pdfByte;
        }

        /// <summary>
        /// Draws one roll line. T picks the kind: 0 is the fixed DGI/CAE header, 1 plain text, 2
        /// white on black, 3 boxed text, 4 a blank spacer, 5 the logo, 6 a QR code and 9 a
        /// horizontal rule; other values draw nothing. C picks the size through GetLetter, and A
        /// the alignment or column layout.
        /// </summary>
        private void AddLineToPdf(Document doc, string line, string T /*tipo*/, string C /*Size de la letra y altura de la linea*/, string A /*alineación*/)
        {
            // Tabs in the content become line breaks within the cell.
            if (line != null)
                line = line.Replace("\t", "\r\n");

            switch (T)
            {
                // The header ignores the line's text; its second row draws a box around CAE,
                // Inicio and Fin.
                case "0": //headers 
                    PdfPCell cell;
                    PdfPTable header = new PdfPTable(3);
                    header.HorizontalAlignment = Element.ALIGN_CENTER;
                    header.SpacingAfter = spacingAfter;
                    cell = new PdfPCell(new Phrase("DGI", helvetica29bold));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.Colspan = 3;
                    cell.Border = Rectangle.NO_BORDER;
                    header.AddCell(cell);

                    var fontCAE = helvetica48;
                    cell = new PdfPCell(new Phrase("CAE", fontCAE));     
                    cell.HorizontalAlignment = Element.ALIGN_LEFT;
                    cell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.LEFT_BORDER;
                    header.AddCell(cell);
                    cell = new PdfPCell(new Phrase("Inicio", fontCAE));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER;

                    header.AddCell(cell);
                    cell = new PdfPCell(new Phrase("Fin", fontCAE));   
                    cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    cell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;

                    header.AddCell(cell);

                    doc.Add(header);
                    break;

                case "1": // Texto
                case "2": // Invertido
                case "3": // Con bordes
                    int border = 0;
                    if (T == "3")
                        border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER; // Con bordes

                    BaseColor fontColor = T == "2" ? BaseColor.White : BaseColor.Black;
                    BaseColor backgroundColor = T == "2" ? BaseColor.Black : BaseColor.White;

                    iTextSharp.text.Font letter = GetLetter(C, fontColor, Font.NORMAL);

                    // An A of 1 to 3 gives one full-width cell aligned left, center or right,
                    // since A − 1 matches iText's ALIGN_LEFT 0, ALIGN_CENTER 1 and ALIGN_RIGHT 2.
                    if (A == "1" || A == "2" || A=="3")
                    {
                        PdfPTable table = new PdfPTable(1);
                        table.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.SpacingAfter = spacingAfter;

                        //Columna central, los chunks son fijo asi que los reviso acá.
                        string[] splitLine = ProcesarFonts(line);
                        Phrase phrase = new Phrase();
                        foreach (string fragmento in splitLine)
                        {
                            // "&nbsp;" markers are dropped from the text and become filler added
                            // after it, and "#amp;" turns back into "&".
                            string textoFragmento = fragmento.Replace("&nbsp;", "").Replace("#amp;", "&");
                            var endSpaces = GetEndSpaces(C, backgroundColor, fragmento, letter);
                            phrase.Add(CreateChunk(C, fontColor, textoFragmento, letter));
                            if (endSpaces != null)
                                phrase.Add(endSpaces);
                        }

                        cell = new PdfPCell(phrase);
                        cell.HorizontalAlignment = int.Parse(A) - 1;
                        cell.Border = border;
                        cell.BackgroundColor = backgroundColor;
                        
                        table.AddCell(cell);

                        doc.Add(table);
                       
                    }
                    else
                    {
                        //Un columna por campo
                      int cantidad = int.Parse(A) - 2;
                        // An A of 4 or more gives A − 2 columns from "&"-separated text. The first
                        // column is left-aligned, the second is centered only when A is 5, and the
                        // rest are right-aligned. A = 4 gives two columns and A = 5 three, and the
                        // text needs at least that many parts.
                        PdfPTable table = new PdfPTable(cantidad);
                        table.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.SpacingAfter = spacingAfter;
                        for (int i = 0; i < cantidad; i++)
                        {
                            int alignment;
                            if (i == 0)
                                alignment = Element.ALIGN_LEFT;
                            else if (i == 1 && A == "5") 
                                alignment = Element.ALIGN_CENTER;
                            else alignment = Element.ALIGN_RIGHT;

                            string[] splitLine = ProcesarFonts(line.Split('&')[i]);
                            Phrase phrase = new Phrase();
                            foreach (string fragmento in splitLine)
                            {
                                // "#amp;" is restored only after the split on "&", so escaped
                                // ampersands stay inside their column.
                                string textoFragmento = fragmento.Replace("&nbsp;", "").Replace("#amp;", "&");
                                var endSpaces = GetEndSpaces(C, backgroundColor, fragmento, letter);
                                phrase.Add(CreateChunk(C, fontColor, textoFragmento, letter));
                                if (endSpaces != null)
                                    phrase.Add(endSpaces);
                            }

                            cell = new PdfPCell(phrase);
                            cell.HorizontalAlignment = alignment;
                            cell.Border = border;
                            cell.BackgroundColor = backgroundColor;
                            table.AddCell(cell);
                        }
                        
                        doc.Add(table);
                    }
                    break;
                case "4":
                    // Es un espacio para el promedio que hay entre el 2 y el 3 que no respeta
                    doc.Add(new Paragraph(" ", helvetica48));
                    break;
                case "5":
                    //Logo y nombre
                    string logo = null;
                    // The branch logo wins over the issuer logo; if neither file exists, nothing
                    // is drawn.
                    if (File.Exists(_logoSucursal))
                        logo = _logoSucursal;
                    else if (File.Exists(_logo))
                        logo = _logo;

                    if (logo != null)
                    {
                        Image splashImage = Image.GetInstance(File.ReadAllBytes(logo));
                        splashImage.Alignment = Element.ALIGN_CENTER;
                        // Scaled to fit within 150 by 150 points, keeping its proportions.
                        splashImage.ScaleToFit(150f, 150f);
                        doc.Add(splashImage);
                    }

                    break;
                case "6": //QR
                    // An empty payload draws no QR code.
                    if (line == null || line == "")
                        return;

                    var correctionLevel = ErrorCorrectionLevel.L;
                    // A selects the error correction level, with L as the default for other
                    // values.
                    switch (A)
                    {
                        case "1":
                            correctionLevel = ErrorCorrectionLevel.L; //Recovery capacity ~7%
                            break;
                        case "2":
                            correctionLevel = ErrorCorrectionLevel.M; //Recovery capacity ~15%
                            break;
                        case "3":
                            correctionLevel = ErrorCorrectionLevel.Q; //Recovery capacity ~25%
                            break;
                        case "4":
                            correctionLevel = ErrorCorrectionLevel.H; //Recovery capacity ~30%
                            break;
                    }

                    QrEncoder qrEncoder = new QrEncoder(correctionLevel);
                    QrCode qrCode = new QrCode();
                    qrEncoder.TryEncode(line, out qrCode);

                    // Rendered as a 210-pixel PNG with a two-module quiet zone, then scaled to
                    // 50%, or 67% when C is 2, or 85% when C is 1.
                    GraphicsRenderer renderer = new GraphicsRenderer(new FixedCodeSize(210, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
                    MemoryStream stream = new MemoryStream();
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                    
                    byte[] imageAsByteArray = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(imageAsByteArray, 0, (int)stream.Length);

                    var image = Image.GetInstance(imageAsByteArray);
                    image.Alignment = Element.ALIGN_CENTER;

                    int size = 50;
                    if (C == "2") size = 67;
                    else if (C == "1") size = 85;

                    image.ScalePercent(size);
                    doc.Add(image);

                    break;
                case "9":
                    // Solo un cuadro vacio
                    PdfPTable table2 = new PdfPTable(1);
                    table2.HorizontalAlignment = Element.ALIGN_CENTER;
                    table2.SpacingAfter = spacingAfter;

                    cell = new PdfPCell(new Phrase("", helvetica64));
                    // Only the top border is drawn, so the empty cell shows as a line across the
                    // page.
                    cell.Border = Rectangle.TOP_BORDER;
                    table2.AddCell(cell);

                    doc.Add(table2);

                    break;
            }
        }

        /// <summary>
        /// When the fragment contains "&amp;nbsp;", returns one "%" per occurrence as a chunk
        /// colored like the background, so it takes up space without showing. The chunk goes
        /// through CreateChunk, whose leading "%" rule applies to it as well.
        /// </summary>
        private Chunk GetEndSpaces(string C, BaseColor backgroundColor, string line, iTextSharp.text.Font letter)
        {
            if (line.Contains("&nbsp;"))
            {
                var cantidad = Regex.Matches(line, @"nbsp;").Count;

                var espacios = "";
                for (var i = 0; i < cantidad; i++)
                {
                    espacios += "%";
                }

                return CreateChunk(C, backgroundColor ,espacios, letter);
            }

            return null;
        }

        /// <summary>
        /// A fragment starting with "%" is styled, in the form "%&lt;b&gt;&lt;i&gt;%text" made by
        /// ProcesarTipoLetra, and the text after the second "%" is drawn. The style always includes
        /// bold, adds italic for &lt;i&gt; and underline for &lt;ins&gt;, and h1 raises the size
        /// 1.5 times, truncated: with C = 2, 8 × 1.5 = 12 pt. Other fragments use the line's
        /// default font.
        /// </summary>
        private Chunk CreateChunk(string C, BaseColor fontColor ,string l,iTextSharp.text.Font defaultLetter) 
        {
            if (l.StartsWith("%"))
            {
                int style = Font.BOLD;
                double fontMultiplier = 1;
                if (l.Contains("<b>"))
                    style |= Font.BOLD;
                if (l.Contains("<i>"))
                    style |= Font.ITALIC;
                if (l.Contains("<ins>"))
                    style |= Font.UNDERLINE;
                if (l.Contains("h1"))
                    fontMultiplier = 1.5;
                
                var letra = GetLetter(C, fontColor, style, fontMultiplier);
                
                return new Chunk(
                    l.Substring(l.IndexOf("%",1) + 1, l.Length - l.IndexOf("%",1) -1) 
                    , letra);
            }
            else
            {
                return new Chunk(l, defaultLetter);
            }
        }

        /// <summary>
        /// Turns inline tags into styled fragments and splits on "|". Example: "Total:
        /// &lt;b&gt;100&lt;/b&gt;" becomes "Total: |%&lt;b&gt;%100|", giving "Total: ",
        /// "%&lt;b&gt;%100" and "". Any "|" already in the text also splits.
        /// </summary>
        private string[] ProcesarFonts(string line)
        {
            Regex r;
          
            // Matches one to four opening tags among b, i, h1 and ins, then lazy text, then
            // closing tags whose name matches the last opening tag captured; a match may not be
            // followed by "<".
            r = new Regex(@"(<(b|i|h1|ins)>){1,4}(.*?)(<\/(\2)>){1,4}(?!<)");
            line = ProcesarTipoLetra(line, r);

            return line.Split('|');
        }
            
        /// <summary>
        /// Replaces each match with "|%tags%text|", where the text is what lies after the last
        /// "&gt;" before the first "&lt;/".
        /// </summary>
        private string ProcesarTipoLetra(string line, Regex regex)
        {
            MatchCollection matches = regex.Matches(line);
            foreach (var match in matches)
            {
                string chunk = "%";
                if (match.ToString().Contains("<b>")) chunk += "<b>";
                if (match.ToString().Contains("<i>")) chunk += "<i>";
                if (match.ToString().Contains("<ins>")) chunk += "<ins>";
                if (match.ToString().Contains("<h1>")) chunk += "<h1>";
                chunk += "%";
                var resul = match.ToString().Split(new[] { "</" }, StringSplitOptions.None)[0];
                resul = resul.Substring(resul.LastIndexOf('>') + 1, resul.Length - resul.LastIndexOf('>') - 1);
                line = line.Replace(match.ToString(), "|" + chunk + resul+"|");
            }

            return line;
        }

        /// <summary>
        /// Gives sizes 6, 8, 10 and 12 pt for C from 1 to 4, multiplied and truncated to whole
        /// points; any other C throws.
        /// </summary>
        private Font GetLetter(string C, BaseColor color, int style, double fontMultiplier = 1)
        {
            switch (C)
            {
                case "1":
                    return new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), (int)(6 * fontMultiplier), style, color);
                case "2":
                    return new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), (int)(8 * fontMultiplier), style, color);
                case "3":
                    return new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), (int)(10 * fontMultiplier), style, color);
                case "4":
                    return new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), (int)(12 * fontMultiplier), style, color);
                default:
                    throw new Exception("Tamaño de letra desconocido");
            }
        }
    }
}

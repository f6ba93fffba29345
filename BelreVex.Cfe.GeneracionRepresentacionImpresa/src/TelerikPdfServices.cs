/*
 * Renders a CFE to PDF bytes with Telerik Reporting. GenerateReport loads a .trdx template picked
 * by GetCFETemplate and GetTemplatePath, which look first in the issuer's folder and then in the
 * shared folder. It then recolors header and text styles from per-issuer color files through
 * ProcessSelector and sets the logo. The CFE is flattened by the Utils helpers into one CfeBase
 * plus row lists, and these are bound through ObjectDataSource objects on CfeCollection to the
 * report and its named tables. The caller's timeout flag is checked between stages, and a set flag
 * yields null instead of a document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Processing;
using Telerik.Reporting.XmlSerialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Utils = Trx.Utils;
using Trx.Logging;
using TrxCfeCommon;
using Entity.Cfe;
using Type = System.Type;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public class TelerikPdfServices
    {
        /// <summary>
        /// Receives template-loading and rendering errors before they are rethrown as generic
        /// exceptions.
        /// </summary>
        private ILogger _logger = null;
        public TelerikPdfServices(ILogger logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Returns the PDF bytes, or null when timeout.Timeout is true at one of its three
        /// checkpoints. Throws when the template cannot be deserialized or rendering fails.
        /// </summary>
        public byte[] GenerateReport(
            ParametrosBaseGenRepImpresa preferences,
            TimeoutRepresentacionImpresa timeout,
            global::BelreVex.Cfe.Common.Xml.Types.CFE cfe
            )
        {
            var rp = new ReportProcessor();
            var isr = new InstanceReportSource();
            var RUCEmisor = XmlUtils.ObtenerRucEmisor(cfe);
            var cfeType = XmlUtils.ObtenerTipoCfe(cfe);
            bool esCobranza = XmlUtils.EsCFEDeCobranza(cfe);

            // The template is loaded before the first timeout check, so a bad template throws even
            // if time has already run out.
            var report = GetCFETemplate(preferences, cfe, RUCEmisor, cfeType, esCobranza);
            if (timeout.Timeout) return null;
            Color backgroundColor;
            // The file <RepImpresasDirectory>/Colores/<RUC> holds text that
            // ColorTranslator.FromHtml parses, such as "#1F3A5C" or a color name. Without the
            // file, DarkBlue is used.
            if (
                File.Exists(
                    Path.Combine(preferences.RepImpresasDirectory, "Colores", RUCEmisor)))
            {
                backgroundColor = ColorTranslator.FromHtml(
                    File.ReadAllText(Path.Combine(preferences.RepImpresasDirectory, "Colores", RUCEmisor)));
            }
            else
            {
                backgroundColor = ColorTranslator.FromHtml("DarkBlue");
            }


            // Same scheme for the header text color, read from the ColoresLetra folder, with White
            // as the default.
            Color fontColor;
            if (
                File.Exists(Path.Combine(preferences.RepImpresasDirectory,
                    "ColoresLetra", RUCEmisor)))
            {
                fontColor = ColorTranslator.FromHtml(File.ReadAllText(Path.Combine(preferences.RepImpresasDirectory, "ColoresLetra", RUCEmisor)));
            }
            else
            {
                fontColor = ColorTranslator.FromHtml("White");
            }

            //Defino estilo para el report según colores deseados
            foreach (var styleRule in report.StyleSheet.ToList())
            {
                foreach (var selector in styleRule.Selectors.ToList())
                {
                    ProcessSelector(styleRule, selector, backgroundColor, fontColor);
                }
            }

            #region imagen

            // The search covers nested items. The direct cast throws if an item named "Logo"
            // exists but is not a PictureBox.
            var picture = (PictureBox)report.Items.Find("Logo", true).FirstOrDefault();
            if (picture != null)
            {
                string im = Path.Combine(preferences.RepImpresasDirectory, "Logos", RUCEmisor + ".jpg");
                // The logo for the commerce code wins over the issuer-wide one. For RUC "R" and
                // code " 12 ", "R_12.jpg" is tried before "R.jpg". A null code gives "R_.jpg".
                // With neither file, the template's picture is kept.
                string im2 = Path.Combine(preferences.RepImpresasDirectory, "Logos", RUCEmisor + "_" + preferences.CodigoComercio?.Trim() + ".jpg");

                byte[] bytes = null;
                if (File.Exists(im2))
                {
                    bytes = File.ReadAllBytes(im2);
                }
                else if (File.Exists(im))
                {
                    bytes = File.ReadAllBytes(im);
                }
                if (bytes != null)
                {
                    using (var ms = new MemoryStream(bytes))
                    {
                        using (Image returnImage = Image.FromStream(ms))
                        {
                            // Image.FromStream needs its stream open for the image's lifetime, so
                            // the picture is copied into a new Bitmap that stays valid after both
                            // using blocks dispose.
                            Bitmap image1 = new Bitmap(returnImage);

                            picture.Value = image1;
                        }
                    }
                }


            }
            #endregion
            if (timeout.Timeout) return null;
            var mapper = new Dictionary<string, object>();

            // Collects values from cfe.Item into mapper with an empty prefix, which
            // LoadCfeBaseTelerik then reads.
            Utils.GetAttribs(ref mapper, cfe.Item, "");
            var cfeBase = new CfeBase();

            var cfeDetails = new List<CfeDetalle>();
            var cfeDscRcgGlobal = new List<CfeDscRcgGlobal>();
            var cfeMediosPago = new List<CfeMediosPago>();
            var cfeReferencias = new List<CfeReferencias>();
            var cfeRetencPercep = new List<CfeRetencPercep>();
            var cfeSubTotInfo = new List<CfeSubTotInfo>();
            // The helpers fill cfeBase and the six lists in place. The later calls get the same
            // instances, and LoadExtraInformationTelerik gets only the detail, retention and
            // reference lists.
            Utils.LoadCfeBaseTelerik(cfe, mapper, cfeBase, cfeDetails, cfeDscRcgGlobal, cfeMediosPago,
                cfeReferencias, cfeRetencPercep, cfeSubTotInfo);
            Utils.LoadExtraInformationTelerik(cfe, cfeBase, preferences, cfeDetails, cfeRetencPercep, cfeReferencias);

            Utils.LoadComplementoFiscalTelerik(cfe, cfeBase);

            // The report body binds to CfeCollection.GetCfeBaseList, with cfeBase passed as the
            // parameter "cfe". ObjectDataSource matches parameters to the method by name, so
            // renaming either side breaks the binding.
            var dataSource = new ObjectDataSource
            {
                DataSource = typeof(CfeCollection),
                DataMember = "GetCfeBaseList"
            };
            dataSource.Parameters.Add(new ObjectDataSourceParameter("cfe", typeof(CfeBase), cfeBase));
            report.DataSource = dataSource;


            // Each table is optional in the template. A table that is missing is skipped, and its
            // list is simply not shown. A same-named item that is not a Table makes the cast
            // throw.
            var cfeDetailsTable = ((Telerik.Reporting.Table)report.Items.Find("tablaDetalles", true).FirstOrDefault());
            if (cfeDetailsTable != null)
            {
                var cfeDetailsDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetCfeDetalleList"
                };
                cfeDetailsDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeDetails",
                    typeof(List<CfeDetalle>), cfeDetails));
                cfeDetailsTable.DataSource = cfeDetailsDataSource;
            }

            // Global discounts and surcharges, bound the same way as the details table.
            var cfeDscRcgGlobalTable = ((Telerik.Reporting.Table)report.Items.Find("tablaDescuentos", true).FirstOrDefault());
            if (cfeDscRcgGlobalTable != null)
            {
                var cfeDscRcgGlobalDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetCfeDscRcgGlobalList"
                };
                cfeDscRcgGlobalDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeDscRcgGlobal",
                    typeof(List<CfeDscRcgGlobal>), cfeDscRcgGlobal));
                cfeDscRcgGlobalTable.DataSource = cfeDscRcgGlobalDataSource;
            }

            var cfeMediosPagoTable = ((Telerik.Reporting.Table)report.Items.Find("tablaMediosPago", true).FirstOrDefault());
            if (cfeMediosPagoTable != null)
            {
                var cfeMediosPagoDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetCfeMediosPagoList"
                };
                cfeMediosPagoDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeMediosPago",
                    typeof(List<CfeMediosPago>), cfeMediosPago));
                cfeMediosPagoTable.DataSource = cfeMediosPagoDataSource;
            }

            var cfeReferenciasTable = ((Telerik.Reporting.Table)report.Items.Find("tablaReferencias", true).FirstOrDefault());
            if (cfeReferenciasTable != null)
            {
                var cfeReferenciasDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetCfeReferenciasList"
                };
                cfeReferenciasDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeReferencias",
                    typeof(List<CfeReferencias>), cfeReferencias));
                cfeReferenciasTable.DataSource = cfeReferenciasDataSource;
            }

            var cfeRetencPercepTable = ((Telerik.Reporting.Table)report.Items.Find("tablaRetenciones", true).FirstOrDefault());
            if (cfeRetencPercepTable != null)
            {
                var cfeRetencPercepDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetCfeRetencPercepList"
                };
                cfeRetencPercepDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeRetencPercep",
                    typeof(List<CfeRetencPercep>), cfeRetencPercep));
                cfeRetencPercepTable.DataSource = cfeRetencPercepDataSource;
            }

            // The DataMember name here has to match the CfeCollection method exactly, even though
            // it breaks the Get<Type>List pattern of the other tables.
            var cfeSubTotInfoTable = ((Telerik.Reporting.Table)report.Items.Find("tablaSubtotales", true).FirstOrDefault());
            if (cfeSubTotInfoTable != null)
            {
                var cfeSubTotInfoDataSource = new ObjectDataSource
                {
                    DataSource = typeof(CfeCollection),
                    DataMember = "GetSubTotInfoList"
                };
                cfeSubTotInfoDataSource.Parameters.Add(new ObjectDataSourceParameter("cfeSubTotInfo",
                    typeof(List<CfeSubTotInfo>), cfeSubTotInfo));
                cfeSubTotInfoTable.DataSource = cfeSubTotInfoDataSource;
            }
            if (timeout.Timeout) return null;

            isr.ReportDocument = report;

            RenderingResult result;
            try
            {
                // "PDF" selects Telerik's PDF rendering extension. The empty Hashtable gives no
                // device-info overrides.
                result = rp.RenderReport("PDF", isr, new Hashtable());
            }
            catch (Exception ex)
            {
                _logger.Error("Ocurrió un problema al generar el archivo PDF.", ex);
                // The caller gets only a generic message. The cause is recorded solely in the log.
                throw new Exception("Ocurrió un problema al generar el archivo PDF.");
            }
            // Rendering can succeed with errors recorded. Their messages are joined as "msg1.
            // msg2. " for the log, and the call still fails.
            if (result.HasErrors)
            {
                string errores = "";
                foreach (var er in result.Errors)
                {
                    errores = errores + er.Message + ". ";
                }

                _logger.Error("Ocurrió un problema al generar el archivo PDF." + errores);
                throw new Exception("Ocurrió un problema al generar el archivo PDF.");
            }
            var documentBytes = result.DocumentBytes;

            return documentBytes;
        }

        private List<CfeDetalle> LoadCfeItemDetails(global::Entity.Cfe.CfeDetalle detalle,
            global::BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            var l = new List<CfeDetalle>();
            return l;
        }

        /// <summary>
        /// Applies the colors to a whole rule when any of its selectors matches. A TypeSelector
        /// must be exactly TextItemBase, not a subclass, and gets only the font color.
        /// StyleSelectors named Default.TableHeader or Default.RowHeader get both colors. A
        /// DescendantSelector is searched recursively through its parts, so a rule such as
        /// "TableHeader descendant TextBox" is recolored as a whole.
        /// </summary>
        private void ProcessSelector(StyleRule styleRule, ISelector selector, Color backgroundColor, Color fontColor)
        {
            if (selector is TypeSelector)
            {
                if (((TypeSelector)selector).Type == typeof(TextItemBase))
                {
                    styleRule.Style.Color = fontColor;
                }
            }
            if (selector is StyleSelector)
            {
                if (((StyleSelector)selector).StyleName == "Default.TableHeader")
                {
                    styleRule.Style.BackgroundColor = backgroundColor;
                    styleRule.Style.Color = fontColor;
                }
            }
            if (selector is StyleSelector)
            {
                if (((StyleSelector)selector).StyleName == "Default.RowHeader")
                {
                    styleRule.Style.BackgroundColor = backgroundColor;
                    styleRule.Style.Color = fontColor;
                }
            }
            if (selector is DescendantSelector)
            {
                foreach (var subSelector in ((DescendantSelector)selector).Selectors)
                {
                    ProcessSelector(styleRule, subSelector, backgroundColor, fontColor);
                }
            }
        }

        /// <summary>
        /// Resolves and deserializes the template for the CFE type. It tries
        /// &lt;dir&gt;/&lt;RUC&gt;/&lt;modified folder&gt; first and falls back to
        /// &lt;dir&gt;/&lt;modified folder&gt;, and GetTemplatePath can step back further to each
        /// folder's parent.
        /// </summary>
        private Report GetCFETemplate(ParametrosBaseGenRepImpresa pms, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe, string rucEmisor, int cfeType, bool esCobranza)
        {
            var xmlSerializer = new ReportXmlSerializer();
            string templatePath = null;

            //Si es Nota de corrección obtiene la factura que le corresponde
            if (XmlUtils.EsNotaCorreccion((CfeTypes)cfeType)) cfeType -= cfeType.ToString().EndsWith("2") ? 1 : 2;

            // Only issuers with their own folder get a per-issuer search. Otherwise the shared
            // path is used directly.
            if (Directory.Exists(Path.Combine(pms.RepImpresasDirectory, rucEmisor)))
            {
                templatePath = GetTemplatePath(cfeType.ToString(), Path.Combine(pms.RepImpresasDirectory, rucEmisor, ReportGenerator._carpetaModificadas),
                    pms.Parametros,
                    esCobranza);
            }

            if (templatePath == null)
            {
                templatePath = GetTemplatePath(cfeType.ToString(), Path.Combine(pms.RepImpresasDirectory, ReportGenerator._carpetaModificadas), pms.Parametros,
                    esCobranza);
            }

            Telerik.Reporting.Report report;
            try
            {
                report = xmlSerializer.Deserialize(templatePath) as Telerik.Reporting.Report;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                // The message names type, RUC and path. The original error text goes only to the
                // log.
                throw new Exception($"No se pudo cargar el template para el tipo de CFE {cfeType} del RUC {rucEmisor} dentro de la ubicación {templatePath}.");
            }
            return report;
        }

        /// <summary>
        /// Returns the full path of the first .trdx-style file in searchPath whose name matches
        /// cfeType and the suffix built from parametros and esCobranza. It returns null when
        /// nothing matches.
        /// </summary>
        private string GetTemplatePath(string cfeType, string searchPath, NameValueCollection parametros,
             bool esCobranza)
        {
            string ret = null;
            string modificadas = ReportGenerator._carpetaModificadas;
            // A missing modified folder is replaced by its parent. Directory.GetFiles still throws
            // if that parent does not exist either.
            if (!Directory.Exists(searchPath))
                searchPath = searchPath.Replace("/" + modificadas, "").Replace("\\" + modificadas, "");
            var archivos = Directory.GetFiles(searchPath);
            string extraPath = "";
            // The "reporte" parameter picks a variant. "codigoA4" gives "_A4", while a missing
            // value or plain "codigo" gives no suffix.
            if (parametros["reporte"] != null && parametros["reporte"] != "codigo")
            {
                extraPath = "_" + parametros["reporte"].Replace("codigo", "");
            }
            // Collection documents add "cob": "_A4" becomes "_A4cob", and an empty suffix becomes
            // "_cob".
            if (esCobranza) extraPath += extraPath == "" ? "_cob" : "cob";
            foreach (var archivo in archivos)
            {
                // ".trdx" is removed and the name is split on dashes, so "101-111_cob.trdx" yields
                // ["101", "111_cob"].
                var nombreArchivo = Path.GetFileName(archivo).Replace(".trdx", "").Split('-');
                // Matching is by substring on the dash-separated name parts, so type "11" also
                // matches a part "111". The suffix is tested against the whole path, and with an
                // empty suffix only file names without "_" match. The first hit in GetFiles order wins.
                var cfeTipo = nombreArchivo.FirstOrDefault(l => l.Contains(cfeType));
                if (cfeTipo != null && (extraPath == "" ? !Path.GetFileName(archivo).Contains("_") : archivo.Contains(extraPath)))
                {
                    ret = archivo;
                    break;
                }
            }
            // With no match in the modified folder, the same search is repeated in its parent
            // folder, so customized templates take priority over originals.
            if (ret == null && searchPath.Contains(modificadas))
            {
                ret = GetTemplatePath(cfeType, searchPath.Replace("/" + modificadas, "").Replace("\\" + modificadas, ""),
                    parametros, esCobranza);
            }
            return ret;
        }
    }
}

/*
 * Checks the text of an RDLC report definition before it is used. The text is parsed as XML with
 * no resolver, and the root must be a Report element in one of three report namespaces. The single
 * Code section of user code is checked next, then every element is walked depth-first. Each
 * element must appear in the allow-list for its namespace, some elements must hold fixed values,
 * and any text value starting with "=" is tokenized so that its called functions and dotted
 * accesses can be checked against allow and deny lists. The first failure appends one message to
 * the caller's StringBuilder and returns false; ContenidoRdlcEsValido is the entry point.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Xml;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Holds only lookup lists, which the constructor fills and no method changes afterwards. One
    /// instance can therefore check any number of documents, each reporting through the
    /// StringBuilder passed in.
    /// </summary>
    public class RdlcValidator
    {
        /// <summary>
        /// Elements in any of these three report namespaces share one allow-list and one set of
        /// value rules. The document root must also use one of them.
        /// </summary>
        private static string ReportNs2008 = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
        private static string ReportNs2010 = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
        private static string ReportNs2016 = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
        /// <summary>
        /// Elements in the designer namespace get a smaller allow-list and their own value rules.
        /// Elements in any other namespace, including no namespace, are rejected.
        /// </summary>
        private static string ReportDesignerNs = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner";

        /// <summary>
        /// Local names allowed in the report namespaces. StringCollection.Contains compares exactly
        /// and with case, so "textbox" would not match "Textbox". Only membership is tested, so the
        /// order and any repetition of entries have no effect.
        /// </summary>
        private StringCollection ElementosValidosReportNs;
        /// <summary>
        /// Local names allowed in the designer namespace, matched with case in the same way as the
        /// report list.
        /// </summary>
        private StringCollection ElementosValidosReportDesignerNs;
        /// <summary>
        /// Function names that are refused even when admitted. They are compared in lower case and
        /// only after FuncionesAdmitidas, so a name that is not admitted fails first with the "not
        /// admitted" message.
        /// </summary>
        private StringCollection FuncionesProhibidas = null;
        /// <summary>
        /// Lower-case names that may stand directly before "(". Besides functions, the list holds
        /// "+", "*", "-", "=", "," and ")", because the call check treats whatever token precedes
        /// "(" as a function name. In "a + (b)", for example, that token is "+". It is also
        /// consulted for the member after "xml." or "interaction.".
        /// </summary>
        private StringCollection FuncionesAdmitidas = null;
        /// <summary>
        /// Lower-case identifiers that are refused when followed by ".". The only exceptions are
        /// the member chains whitelisted in VerificarEspaciosDeNombresOVariablesProhibidas, for
        /// example System.Convert.FromBase64String.
        /// </summary>
        private StringCollection EspaciosDeNombresOVariablesProhibidas = null;

        /// <summary>
        /// Fills the five lookup lists. Everything else reads these lists, so they must be complete
        /// before any validation call.
        /// </summary>
        public RdlcValidator()
        {
            ElementosValidosReportNs = new StringCollection();
            
            ElementosValidosReportNs.Add("Body");
            ElementosValidosReportNs.Add("ReportItems");
            ElementosValidosReportNs.Add("Tablix");
            ElementosValidosReportNs.Add("TablixBody");
            ElementosValidosReportNs.Add("TablixColumns");
            ElementosValidosReportNs.Add("TablixColumn");
            ElementosValidosReportNs.Add("TablixRows");
            ElementosValidosReportNs.Add("TablixRow");
            ElementosValidosReportNs.Add("Height");
            ElementosValidosReportNs.Add("TablixCells");
            ElementosValidosReportNs.Add("TablixCell");
            ElementosValidosReportNs.Add("CellContents");
            ElementosValidosReportNs.Add("Textbox");
            ElementosValidosReportNs.Add("CanGrow");
            ElementosValidosReportNs.Add("KeepTogether");
            ElementosValidosReportNs.Add("Paragraphs");
            ElementosValidosReportNs.Add("Paragraph");
            ElementosValidosReportNs.Add("TextRuns");
            ElementosValidosReportNs.Add("TextRun");
            ElementosValidosReportNs.Add("Value");
            ElementosValidosReportNs.Add("Style");
            ElementosValidosReportNs.Add("Color");
            ElementosValidosReportNs.Add("TextAlign");
            ElementosValidosReportNs.Add("Border");
            ElementosValidosReportNs.Add("BackgroundColor");
            ElementosValidosReportNs.Add("PaddingLeft");
            ElementosValidosReportNs.Add("BackgroundColor");
            ElementosValidosReportNs.Add("PaddingRight");
            ElementosValidosReportNs.Add("PaddingTop");
            ElementosValidosReportNs.Add("PaddingBottom");
            ElementosValidosReportNs.Add("AutoRefresh");
            ElementosValidosReportNs.Add("DataSources");
            ElementosValidosReportNs.Add("DataSource");
            ElementosValidosReportNs.Add("ConnectionProperties");
            ElementosValidosReportNs.Add("DataProvider");
            ElementosValidosReportNs.Add("ConnectString");
            ElementosValidosReportNs.Add("DataSets");
            ElementosValidosReportNs.Add("DataSet");
            ElementosValidosReportNs.Add("Query");
            ElementosValidosReportNs.Add("DataSourceName");
            ElementosValidosReportNs.Add("CommandText");
            ElementosValidosReportNs.Add("Fields");
            ElementosValidosReportNs.Add("Field");
            ElementosValidosReportNs.Add("DataField");
            ElementosValidosReportNs.Add("CommandText");
            ElementosValidosReportNs.Add("ReportParameter");
            ElementosValidosReportNs.Add("DataType");
            ElementosValidosReportNs.Add("Prompt");
            ElementosValidosReportNs.Add("Code");
            ElementosValidosReportNs.Add("EmbeddedImages");
            ElementosValidosReportNs.Add("EmbeddedImage");
            ElementosValidosReportNs.Add("MIMEType");
            ElementosValidosReportNs.Add("ImageData");
            ElementosValidosReportNs.Add("Code");
            ElementosValidosReportNs.Add("Width");
            ElementosValidosReportNs.Add("Code");
            ElementosValidosReportNs.Add("Rectangle");
            ElementosValidosReportNs.Add("Line");
            ElementosValidosReportNs.Add("Top");
            ElementosValidosReportNs.Add("Image");
            ElementosValidosReportNs.Add("Source");
            ElementosValidosReportNs.Add("FontSize");
            ElementosValidosReportNs.Add("DataElementOutput");
            ElementosValidosReportNs.Add("TablixColumnHierarchy");
            ElementosValidosReportNs.Add("TablixMembers");
            ElementosValidosReportNs.Add("TablixMember");
            ElementosValidosReportNs.Add("TablixRowHierarchy");
            ElementosValidosReportNs.Add("KeepWithGroup");
            ElementosValidosReportNs.Add("Group");
            ElementosValidosReportNs.Add("GroupExpressions");
            ElementosValidosReportNs.Add("GroupExpression");
            ElementosValidosReportNs.Add("DataSetName");
            ElementosValidosReportNs.Add("Left");
            ElementosValidosReportNs.Add("ZIndex");
            ElementosValidosReportNs.Add("FontWeight");
            ElementosValidosReportNs.Add("CanShrink");
            ElementosValidosReportNs.Add("Sizing");
            ElementosValidosReportNs.Add("VerticalAlign");
            ElementosValidosReportNs.Add("Visibility");
            ElementosValidosReportNs.Add("Format");
            ElementosValidosReportNs.Add("Language");
            ElementosValidosReportNs.Add("Visibility");
            ElementosValidosReportNs.Add("Hidden");
            ElementosValidosReportNs.Add("BottomBorder");
            ElementosValidosReportNs.Add("Page");
            ElementosValidosReportNs.Add("ColSpan");
            ElementosValidosReportNs.Add("PageFooter");
            ElementosValidosReportNs.Add("PageHeader");
            ElementosValidosReportNs.Add("PrintOnFirstPage");
            ElementosValidosReportNs.Add("PrintOnLastPage");
            ElementosValidosReportNs.Add("TopBorder");
            ElementosValidosReportNs.Add("FontFamily");
            ElementosValidosReportNs.Add("PageHeight");
            ElementosValidosReportNs.Add("PageWidth");
            ElementosValidosReportNs.Add("InteractiveHeight");
            ElementosValidosReportNs.Add("InteractiveWidth");
            ElementosValidosReportNs.Add("ReportParameters");
            ElementosValidosReportNs.Add("ReportParameter");
            ElementosValidosReportNs.Add("LeftBorder");
            ElementosValidosReportNs.Add("RightBorder");
            ElementosValidosReportNs.Add("LineHeight");
            ElementosValidosReportNs.Add("TextDecoration");
            ElementosValidosReportNs.Add("FontStyle");
            ElementosValidosReportNs.Add("ReportSections");
            ElementosValidosReportNs.Add("BackgroundImage");
            ElementosValidosReportNs.Add("Chart");
            ElementosValidosReportNs.Add("MarkupType");
            ElementosValidosReportNs.Add("SortExpressions");
            ElementosValidosReportNs.Add("ReportSection");
            ElementosValidosReportNs.Add("BackgroundRepeat");
            ElementosValidosReportNs.Add("ReportParametersLayout");
            ElementosValidosReportNs.Add("FixedData");
            ElementosValidosReportNs.Add("ChartCategoryHierarchy");
            ElementosValidosReportNs.Add("LeftIndent");
            ElementosValidosReportNs.Add("SortExpression");
            ElementosValidosReportNs.Add("GridLayoutDefinition");
            ElementosValidosReportNs.Add("ChartMembers");
            ElementosValidosReportNs.Add("RepeatOnNewPage");
            ElementosValidosReportNs.Add("RightIndent");
            ElementosValidosReportNs.Add("NumberOfColumns");
            ElementosValidosReportNs.Add("RepeatColumnHeaders");
            ElementosValidosReportNs.Add("ChartMember");
            ElementosValidosReportNs.Add("NumberOfRows");
            ElementosValidosReportNs.Add("RepeatRowHeaders");
            ElementosValidosReportNs.Add("Label");
            ElementosValidosReportNs.Add("CellDefinitions");
            ElementosValidosReportNs.Add("ChartSeriesHierarchy");
            ElementosValidosReportNs.Add("CellDefinitions");
            ElementosValidosReportNs.Add("CellDefinition");
            ElementosValidosReportNs.Add("ChartData");
            ElementosValidosReportNs.Add("ColumnIndex");
            ElementosValidosReportNs.Add("ChartSeriesCollection");
            ElementosValidosReportNs.Add("RowIndex");
            ElementosValidosReportNs.Add("ChartSeries");
            ElementosValidosReportNs.Add("ParameterName");
            ElementosValidosReportNs.Add("ChartDataPoints");
            ElementosValidosReportNs.Add("ChartSeriesHierarchy");
            ElementosValidosReportNs.Add("ChartDataPoint");
            ElementosValidosReportNs.Add("ChartDataPointValues");
            ElementosValidosReportNs.Add("Y");
            ElementosValidosReportNs.Add("ChartDataLabel");
            ElementosValidosReportNs.Add("ChartMarker");
            ElementosValidosReportNs.Add("ChartEmptyPoints");
            ElementosValidosReportNs.Add("ValueAxisName");
            ElementosValidosReportNs.Add("CategoryAxisName");
            ElementosValidosReportNs.Add("CategoryAxisName");
            ElementosValidosReportNs.Add("ChartSmartLabel");
            ElementosValidosReportNs.Add("CalloutLineColor");
            ElementosValidosReportNs.Add("MinMovingDistance");
            ElementosValidosReportNs.Add("ChartAreas");
            ElementosValidosReportNs.Add("ChartArea");
            ElementosValidosReportNs.Add("ChartCategoryAxes");
            ElementosValidosReportNs.Add("ChartAxis");
            ElementosValidosReportNs.Add("ChartAxisTitle");
            ElementosValidosReportNs.Add("Caption");
            ElementosValidosReportNs.Add("Interval");
            ElementosValidosReportNs.Add("ChartMajorGridLines");
            ElementosValidosReportNs.Add("Enabled");
            ElementosValidosReportNs.Add("ChartMinorGridLines");
            ElementosValidosReportNs.Add("ChartMinorTickMarks");
            ElementosValidosReportNs.Add("Length");
            ElementosValidosReportNs.Add("CrossAt");
            ElementosValidosReportNs.Add("Minimum");
            ElementosValidosReportNs.Add("Maximum");
            ElementosValidosReportNs.Add("PreventLabelOffset");
            ElementosValidosReportNs.Add("AllowLabelRotation");
            ElementosValidosReportNs.Add("MinFontSize");
            ElementosValidosReportNs.Add("ChartAxisScaleBreak");
            ElementosValidosReportNs.Add("Location");
            ElementosValidosReportNs.Add("ChartValueAxes");
            ElementosValidosReportNs.Add("MaxFontSize");
            ElementosValidosReportNs.Add("BackgroundGradientType");
            ElementosValidosReportNs.Add("Palette");
            ElementosValidosReportNs.Add("ChartBorderSkin");
            ElementosValidosReportNs.Add("ChartNoDataMessage");
            ElementosValidosReportNs.Add("Calendar");
            ElementosValidosReportNs.Add("LeftMargin");
            ElementosValidosReportNs.Add("RightMargin");
            ElementosValidosReportNs.Add("TopMargin");
            ElementosValidosReportNs.Add("BottomMargin");
            ElementosValidosReportNs.Add("HideDuplicates");
            ElementosValidosReportNs.Add("ActionInfo");
            ElementosValidosReportNs.Add("FixedRowHeaders");
            ElementosValidosReportNs.Add("ConsumeContainerWhitespace");
            ElementosValidosReportNs.Add("LayoutDirection");
            ElementosValidosReportNs.Add("ActionInfo");
            ElementosValidosReportNs.Add("Actions");
            ElementosValidosReportNs.Add("Action");
            ElementosValidosReportNs.Add("Hyperlink");
            ElementosValidosReportNs.Add("ColumnSpacing");

            ElementosValidosReportDesignerNs = new StringCollection();
            ElementosValidosReportDesignerNs.Add("DefaultName");
            ElementosValidosReportDesignerNs.Add("TypeName");
            ElementosValidosReportDesignerNs.Add("DataSetInfo");
            ElementosValidosReportDesignerNs.Add("DataSetName");
            ElementosValidosReportDesignerNs.Add("SchemaPath");
            ElementosValidosReportDesignerNs.Add("TableName");
            ElementosValidosReportDesignerNs.Add("TableAdapterFillMethod");
            ElementosValidosReportDesignerNs.Add("TableAdapterGetDataMethod");
            ElementosValidosReportDesignerNs.Add("TableAdapterName");
            ElementosValidosReportDesignerNs.Add("ReportUnitType");
            ElementosValidosReportDesignerNs.Add("ReportID");
            ElementosValidosReportDesignerNs.Add("DataSourceID");
            ElementosValidosReportDesignerNs.Add("Selected");

            // All entries are lower case because every lookup lower-cases the token first.
            EspaciosDeNombresOVariablesProhibidas = new StringCollection();
            EspaciosDeNombresOVariablesProhibidas.AddRange(new string[] { "my", "interaction", "constants", "filesystem", "compilerservices", "applicationservices", "devices", "fileio", "logging", "myservices", "codedom", "collections", "componentmodel", "configuration", "data", "deployment", "diagnostics", "dynamic", "globalization", "io", "linq", "management", "media", "net", "reflection", "resources", "runtime", "security", "text", "threading", "timers", "web", "windows", "xml", "activator", "appdomain", "appdomainmanager", "appdomainseup", "console", "environment", "gc", "operatingsystem", "system", "hostservices" });

            FuncionesAdmitidas = new StringCollection();
            FuncionesAdmitidas.AddRange(new string[] { "iif", "first", "isnothing", "tostring", "cdate", "frombase64string", "isdate", "cdec", "createspecificculture", "sum", "split", "replace", "left", "right", "ucase", "cstr", "cint", "last", "trim", "contains", "day", "isnullorempty", "toupper", "chr", "round", "switch", "rownumber", "count", "len", "month", "padleft", "formatdatetime", "year", "chars", "substring", "indexof", "remove", "lastindexof", "if", "endswith", "startswith", "getlength", "add", "toarray", "ltrim", "trimstart", "return", "nullable", "getcultureinfo", "parseexact", "string", "+", "*", "-", "=", ",", ")", "equals", "or", "format", "formatnumber", "mid", "getvalue", "length", "instr", "value", "parse", "str", "compare", "and", "char", "cdbl", "formatcodigo", "parseinfoadicional", "adendaesxml", "direccion", "obtenertasaretencion", "adendaesxml", "obteneritemtablaadenda", "parseo", "parseadenda", "formatadenda", "obtenervalorretencion", "formattipodoc", "parseo1", "obtenercodretencion", "formattransporte", "formatcodigobarra", "obtenerref", "obtenerindfact", "formatpaciente", "formatinfoadicional", "formatdomicilio", "formatdescripcion", "formatdesc", "formatinfoadicionaldoc", "obteneritemadenda", "infoadicional2", "formatsaldo", "formatpacking", "formatcantidad", "formattipocodigo", "obtenerretencion", "formatinfoadicionaldoc1", "saltodelinea", "formatmes", "preformatpacking", "formattipo", "formatcolor", "eliminartags", "obtenerdescretencion", "formatreferencia", "formatfechaentrega", "formatadendaline", "formatfecha", "formatadendaref", "obtenerinfoadicionalret", "formatprimeradenda", "formatcodigoean", "formatbanco", "formatadendaref", "formatsegundaadenda", "formarcodigint1", "obtenervalorretencion1", "preformatbanco", "formatfecha1", "retenciones", "list", "splited", "codigos", "splitlist", "palabras", "obtenerinforetencion", "formatcodigobarras", "obtenerlote", "formatcodigo1", "obtenerunidades", "formatcodigoint1", "obtenerpreciounitariomodificado", "ucfefuncionpersonalizadareporte1", "ucfefuncionpersonalizadareporte2", "ucfefuncionpersonalizadareporte3", "ucfefuncionpersonalizadareporte4", "ucfefuncionpersonalizadareporte5", "ucfefuncionpersonalizadareporte6", "ucfefuncionpersonalizadareporte7", "ucfefuncionpersonalizadareporte8", "ucfefuncionpersonalizadareporte9", "ucfefuncionpersonalizadareporte10", "leyendaobligatoria", "quitarleyendaobligatoria", "leyendaobligatoria1" });

            // Compared against lower-cased call names in the same way as FuncionesAdmitidas.
            FuncionesProhibidas = new StringCollection();
            FuncionesProhibidas.AddRange(new string[] { "start", "shell", "fileopen", "fileput", "filecopy", "curdir", "chdrive", "chdir", "dir", "filecopy", "fileget", "filegetobject", "filelen", "fileputobject", "input", "kill", "rename", "write", "writeline", "downloadfile", "uploadfile" });
        }

        /// <summary>
        /// Walks the list depth-first and stops at the first invalid element. Nodes that are not
        /// elements, such as whitespace, text and comments, are skipped at this level, and a null
        /// list counts as valid. For each element it checks the name against its namespace's
        /// allow-list, then the fixed-value rules, then any expression text, and then recurses into
        /// the children.
        /// </summary>
        private bool TieneNodosValidos(XmlNodeList nodes, StringBuilder errores)
        {
            if (nodes == null)
                return true;

            foreach (var node in nodes)
            {
                if (node is XmlElement)
                {
                    var elementNode = node as XmlElement;

                    // The namespace decides which allow-list and value rules apply. Comparing
                    // NamespaceURI, not prefixes, means any prefix bound to an accepted namespace
                    // is treated the same.
                    if (elementNode.NamespaceURI == ReportNs2008 || elementNode.NamespaceURI == ReportNs2010 || elementNode.NamespaceURI == ReportNs2016)
                    {
                        if (!ElementosValidosReportNs.Contains(elementNode.LocalName))
                        {
                            errores.Append(string.Format("No se esperaba un nodo de nombre '{0}' en el espacio de nombres '{1}', '{2}' o '{3}'", elementNode.LocalName, ReportNs2008, ReportNs2010, ReportNs2016));
                            return false;
                        }

                        // Fixed-value rules run only after the name is known to be allowed, so the
                        // rule methods see only listed names.
                        if (!ValoresConstantesValidosReportNs(elementNode, errores))
                            return false;
                    }
                    else if (elementNode.NamespaceURI == ReportDesignerNs)
                    {
                        if (!ElementosValidosReportDesignerNs.Contains(elementNode.LocalName))
                        {
                            errores.Append(string.Format("No se esperaba un nodo de nombre '{0}' en el espacio de nombres '{1}'", elementNode.LocalName, ReportDesignerNs));
                            return false;
                        }

                        if (!ValoresConstantesValidosReportDesignerNs(elementNode, errores))
                            return false;
                    }
                    else
                    {
                        // Reached for any element whose namespace is neither a report namespace
                        // nor the designer one.
                        errores.Append(string.Format("No se esperaba un nodo de nombre '{0}' en el espacio de nombres '{1}'", elementNode.LocalName, elementNode.NamespaceURI));
                        return false;
                    }

                    // Only an element whose sole child is a text node is treated as holding an
                    // expression. For example, <Value>=Sum(Fields!Total.Value)</Value> qualifies,
                    // while an element with child elements is checked only through the recursion.
                    if (elementNode.ChildNodes != null && elementNode.ChildNodes.Count == 1 && elementNode.ChildNodes[0] is XmlText)
                    {
                        // TrimStart keeps leading whitespace from hiding the "=" marker. A text
                        // that is just "=" is skipped by the length test. The "=" is removed
                        // before tokenizing, so "=Sum(Fields!Total.Value)" becomes Sum ( Fields !
                        // Total . Value ).
                        var expresion = elementNode.InnerText.TrimStart();
                        if (expresion.StartsWith("=") && expresion.Length > 1)
                        {
                            var tokens = TokenizeExpression(expresion.Substring(1));

                            // With those tokens, the only "(" is preceded by "Sum", whose
                            // lower-case form "sum" is admitted. The dotted check then sees
                            // "Total" before ".", which is not prohibited, so the expression
                            // passes.
                            if (!VerificarQueSeUsanSoloFuncionesValidas(tokens, errores, expresion))
                                return false;

                            if (!VerificarEspaciosDeNombresOVariablesProhibidas(tokens, errores, expresion))
                                return false;
                        }
                    }

                    // The recursion runs after the element's own checks, so a parent is always
                    // judged before its children. The Report root itself is checked only by
                    // ContenidoRdlcEsValido, which passes its children here.
                    if (!TieneNodosValidos(elementNode.ChildNodes, errores))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks at every token followed by "." and rejects it when its lower-case form is in
        /// EspaciosDeNombresOVariablesProhibidas. A few exact member chains are let through, and
        /// the index then jumps past the consumed tokens. For the message, currentAccess collects
        /// the parts of the rejected chain that the matching branch reached. Tokens not in the list
        /// are ignored, so "Fields.X" or "paramQR.Value" pass.
        /// </summary>
        private bool VerificarEspaciosDeNombresOVariablesProhibidas(List<string> tokens, StringBuilder errores, string expression)
        {
            for (var i = 0; i < tokens.Count - 1; i++)
            {
                if (tokens[i + 1] == ".")
                {
                    var currentAccess = new StringBuilder(tokens[i]);
                    var test1 = tokens[i].ToLower();
                    if (EspaciosDeNombresOVariablesProhibidas.Contains(test1))
                    {
                        // When the prohibited name is followed by "." but nothing after it, no
                        // exception branch can apply and the name is reported on its own.
                        if (i + 2 < tokens.Count)
                        {
                            // For "xml." and "interaction." the next token must be in
                            // FuncionesAdmitidas. "Interaction.IIf" passes because "iif" is
                            // admitted, and i += 2 plus the loop's i++ moves past "IIf".
                            if (test1 == "xml" || test1 == "interaction")
                            {
                                var test2 = tokens[i + 2].ToLower();
                                if (FuncionesAdmitidas.Contains(test2))
                                {
                                    i += 2;
                                    continue;
                                }

                                currentAccess.Append("." + tokens[i + 2]);
                            }

                            // "System." followed by one of five type names is accepted. For
                            // "System.String", i += 2 skips to the token after "String".
                            if (test1 == "system")
                            {
                                var test2 = tokens[i + 2].ToLower();
                                if (test2 == "string" || test2 == "int16" ||
                                    test2 == "int32" || test2 == "datetime" || test2 == "decimal")
                                {
                                    i += 2;
                                    continue;
                                }

                                // These second parts need a third, and sometimes fourth, part. For
                                // example,
                                // System.Convert.FromBase64String(Parameters!paramQR.Value)
                                // tokenizes as System . Convert . FromBase64String ( ...; test3 is
                                // "frombase64string", so i += 4 lands on FromBase64String and the
                                // scan goes on. System.Data.DataSet and System.Environment.NewLine
                                // pass the same way.
                                if (test2 == "convert" || test2 == "data" || test2 == "globalization" || test2 == "cultureinfo" || test2 == "collections" || test2 == "environment")
                                {
                                    if (i + 4 < tokens.Count && tokens[i + 3] == ".")
                                    {
                                        var test3 = tokens[i + 4].ToLower();
                                        if (test3 == "frombase64string" || test3 == "dataset" || test3 == "newline")
                                        {
                                            i += 4;
                                            continue;
                                        }

                                        // "System.Globalization.CultureInfo" and
                                        // "System.Collections.Generic" need a fourth part.
                                        // System.Globalization.CultureInfo.InvariantCulture and
                                        // System.Collections.Generic.List are accepted with i +=
                                        // 6, and any other fourth part is reported with the whole
                                        // chain.
                                        if (test3 == "cultureinfo" || test3 == "generic")
                                        {
                                            if (i + 6 < tokens.Count && tokens[i + 5] == ".")
                                            {
                                                var test4 = tokens[i + 6].ToLower();
                                                if (test4 == "createspecificculture" || test4 == "invariantculture" || test4 == "getcultureinfo" || test4 == "list")
                                                {
                                                    i += 6;
                                                    continue;
                                                }

                                                currentAccess.Append("." + tokens[i + 2]);
                                                currentAccess.Append("." + tokens[i + 4]);
                                                currentAccess.Append("." + tokens[i + 6]);
                                            }
                                            else
                                            {
                                                currentAccess.Append("." + tokens[i + 2]);
                                                currentAccess.Append("." + tokens[i + 4]);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other second part, such as "System.IO", is reported as
                                    // that two-part chain.
                                    currentAccess.Append("." + tokens[i + 2]);
                                }
                            }

                            // Covers chains written without the "System." prefix, such as
                            // Globalization.CultureInfo.InvariantCulture.
                            if (test1 == "globalization")
                            {
                                var test2 = tokens[i + 2].ToLower();
                                if (test2 == "cultureinfo")
                                {
                                    if (i + 4 < tokens.Count && tokens[i + 3] == ".")
                                    {
                                        var test3 = tokens[i + 4].ToLower();
                                        if (test3 == "createspecificculture" || test3 == "invariantculture" || test3 == "getcultureinfo")
                                        {
                                            // Here i is not advanced. The next passes reach
                                            // "CultureInfo" before ".", which is not in the
                                            // prohibited list, so the scan continues without
                                            // error.
                                            continue;
                                        }

                                        currentAccess.Append("." + tokens[i + 2]);
                                        currentAccess.Append("." + tokens[i + 4]);
                                    }
                                }
                                else
                                {
                                    currentAccess.Append("." + tokens[i + 2]);
                                }
                            }

                            // Only Constants.vbLf, Constants.vbCr and Constants.vbTab are
                            // accepted. The comparison is in lower case, so the casing written in
                            // the expression does not matter.
                            if (test1 == "constants")
                            {
                                var test2 = tokens[i + 2].ToLower();
                                if (test2 == "vblf" || test2 == "vbcr" || test2 == "vbtab")
                                {
                                    continue;
                                }

                                currentAccess.Append("." + tokens[i + 2]);
                            }

                            // Only Environment.NewLine is accepted. Any other member is reported
                            // as Environment.<member>.
                            if (test1 == "environment")
                            {
                                var test2 = tokens[i + 2].ToLower();
                                if (test2 == "newline")
                                {
                                    continue;
                                }

                                currentAccess.Append("." + tokens[i + 2]);
                            }
                        }

                        // Every path that does not end in continue falls through to here. The
                        // message includes the chain collected so far and the whole expression.
                        errores.Append(string.Format("La variable o espacio de nombres '{0}' no se admite, expresión: {1}", currentAccess.ToString(), expression));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Treats the token before each "(" as a called name, unless that token is itself "(". In
        /// "((a))" only the outer "(" is checked, and a "(" at position 0 is never checked because
        /// the loop starts at 1. For "x.ToString()", the name checked is "ToString". In the Code
        /// section, a declaration such as Function FormatFecha(x) also puts the declared name
        /// before "(", so declared names must be in FuncionesAdmitidas too.
        /// </summary>
        private bool VerificarQueSeUsanSoloFuncionesValidas(List<string> tokens, StringBuilder errores, string expression)
        {
            for (var i = 1; i < tokens.Count; i++)
            {
                if (tokens[i] == "(" && tokens[i - 1] != "(")
                {
                    var funcion = tokens[i - 1];
                    // Lower-casing makes the check case-insensitive, as in VB: "IIF(", "Iif(" and
                    // "iif(" all match "iif".
                    if (!FuncionesAdmitidas.Contains(funcion.ToLower()))
                    {
                        errores.Append(string.Format("La función de nombre '{0}' no está admitida, expresión: {1}", funcion, expression));
                        return false;
                    }

                    if (FuncionesProhibidas.Contains(funcion.ToLower()))
                    {
                        errores.Append(string.Format("La función de nombre '{0}' no se puede utilizar, expresión: {1}", funcion, expression));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Splits text into three kinds of token. Runs of letters or digits form identifiers or
        /// numbers. A double-quoted literal, quotes included, becomes one token. Each of nine
        /// punctuation characters becomes its own token. Whitespace and all other characters
        /// produce no token, but they do end the current identifier run. For example, Format(x,
        /// "0.00") gives Format ( x , "0.00" ).
        /// </summary>
        private static List<string> TokenizeExpression(string expression)
        {
            var tokens = new List<string>();
            var isTokenString = false;
            var firstChartOfTokenIndex = 0;
            var isString = false;
            for (var i = 0; i < expression.Length; i++)
            {
                var caracter = expression[i];

                // A quote either opens a literal, remembering where it starts, or closes it and
                // emits the whole quoted text as one token. A literal that is never closed
                // produces no token.
                if (expression[i] == '"')
                {
                    if (! isString)
                    {
                        isString = true;
                        firstChartOfTokenIndex = i;
                        continue;
                    }
                    else if (isString)
                    {
                        tokens.Add(expression.Substring(firstChartOfTokenIndex, i - firstChartOfTokenIndex + 1));
                        isString = false;
                        continue;
                    }
                }

                // Inside a literal every character is skipped, so text such as "Shell(" within
                // quotes never becomes a call token.
                if (isString)
                {
                }
                else if (char.IsLetterOrDigit(caracter))
                {
                    if (!isTokenString)
                    {
                        firstChartOfTokenIndex = i;
                        isTokenString = true;
                    }
                }
                else
                {
                    if (isString)
                    {
                        continue;
                    }

                    if (isTokenString)
                    {
                        tokens.Add(expression.Substring(firstChartOfTokenIndex, i - firstChartOfTokenIndex));
                        isTokenString = false;
                    }

                    // char.IsSeparator covers space characters, so spaces vanish. Tab and line
                    // breaks are control characters, not separators; they reach the switch, match
                    // no case and are also dropped.
                    if (char.IsSeparator(caracter))
                        continue;

                    // Only these nine characters become tokens; they are the ones the call and
                    // dotted-access checks rely on. "!" is kept so that Fields!X stays three
                    // tokens.
                    switch (caracter)
                    {
                        case ',':
                        case '.':
                        case '+':
                        case '-':
                        case '*':
                        case '=':
                        case '(':
                        case ')':
                        case '!':
                        {
                            tokens.Add(expression.Substring(i, 1));
                        }
                        break;
                        // These characters and any others not listed produce no token, although
                        // they still end an identifier run.
                        case '<':
                        case '>':
                        case '[':
                        case ']':
                        case ':':
                        case ';':
                        case '"':
                        case '|':
                        case '?':
                        case '/':
                        case '\'':
                        case '#':
                        case '$':
                        case '%':
                        case '&':
                        case '@':
                        case '\\':
                        {
                            // Ignore them
                        }
                        break;
                    }
                }
            }

            // Emits an identifier that runs to the end of the text, such as "Value" in
            // "Fields!X.Value", which no later character would close.
            if (isTokenString)
                tokens.Add(expression.Substring(firstChartOfTokenIndex));

            return tokens;
        }

        /// <summary>
        /// Fixed-value rules for designer-namespace elements. InnerText is compared exactly, with
        /// case and surrounding whitespace. SchemaPath must be one of the listed paths, the three
        /// TableAdapter elements must be empty, and TypeName is limited to five types. Any other
        /// element name passes.
        /// </summary>
        private static bool ValoresConstantesValidosReportDesignerNs(XmlElement elementNode, StringBuilder errores)
        {
            if (elementNode.LocalName == "SchemaPath")
            {
                if (elementNode.InnerText != @"C:\Dev\Ucfe\Gestion\trunk\Src\RepresentacionesImpresasClientes\RepresentacionesImpresasClientes\Info.xsd"
                    && elementNode.InnerText != @"C:\Dev\Front-end\Src\RepresentacionImpresa\RepresentacionImpresa\Info.xsd"
                    && elementNode.InnerText != @"C:\Dev\Ucfe\Herramientas\trunk\RenlaNor\RepresentacionesImpresasClientes\RepresentacionesImpresasClientes\Info.xsd"
                    && elementNode.InnerText != @"C:\Ucfe\Herramientas\trunk\RenlaNor\RepresentacionesImpresasClientes\RepresentacionesImpresasClientes\Info.xsd"
                    && elementNode.InnerText != @"C:\Dev\CFE\trunk\Front-end\Src\RepresentacionesImpresasClientes\RepresentacionesImpresasClientes\Info.xsd"
                    && elementNode.InnerText != @"C:\dev\Gestion\trunk\Src\RepresentacionesImpresasClientes\RepresentacionesImpresasClientes\Info.xsd" )
                {
                    errores.Append(string.Format("No se esperaba '{0}' para el SchemaPath", elementNode.InnerText));
                    return false;
                }
            }
            if (elementNode.LocalName == "TableAdapterFillMethod")
            {
                if (elementNode.InnerText != String.Empty)
                {
                    errores.Append("No se esperaba un valor para el elemento TableAdapterFillMethod.");
                    return false;
                }
            }

            if (elementNode.LocalName == "TableAdapterGetDataMethod")
            {
                if (elementNode.InnerText != String.Empty)
                {
                    errores.Append("No se esperaba un valor para el elemento TableAdapterGetDataMethod.");
                    return false;
                }
            }

            if (elementNode.LocalName == "TableAdapterName")
            {
                if (elementNode.InnerText != String.Empty)
                {
                    errores.Append("No se esperaba un valor para el elemento TableAdapterName.");
                    return false;
                }
            }

            // Allows the same five types that the dotted-access check accepts after "System.",
            // written here in their full form such as "System.Int32".
            if (elementNode.LocalName == "TypeName")
            {
                if (elementNode.InnerText != "System.String"
                    && elementNode.InnerText != "System.DateTime"
                    && elementNode.InnerText != "System.Int32"
                    && elementNode.InnerText != "System.Decimal"
                    && elementNode.InnerText != "System.Int16")
                {
                    errores.Append(string.Format("Solo se soportan los tipos System.String, System.DateTime, System.Int32, System.Decimal y System.Int16 para el TypeName, se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fixed-value rules for report-namespace elements, each compared exactly against InnerText
        /// or an attribute. They fix the data source and query elements, restrict image sources and
        /// MIME types, and pin Calendar and LayoutDirection to single values. Element names without
        /// a rule pass.
        /// </summary>
        private static bool ValoresConstantesValidosReportNs(XmlElement elementNode, StringBuilder errores)
        {
            if (elementNode.LocalName == "DataSource")
            {
                // Short-circuit order matters: the Name attribute is read only after it is known
                // to exist, so a DataSource without attributes gets the error message, not an
                // exception.
                if ( elementNode.Attributes.Count == 0 || elementNode.Attributes["Name"] == null ||  elementNode.Attributes["Name"].Value != "Info")
                {
                    errores.Append(string.Format("El DataSource debe llamarse 'Info'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "DataProvider")
            {
                if (elementNode.InnerText != "System.Data.DataSet")
                {
                    errores.Append(string.Format("Se esperaba System.Data.DataSet para el DataProvider, se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "ConnectString")
            {
                if (elementNode.InnerText != "/* Local Connection */")
                {
                    errores.Append(string.Format("Se esperaba '/* Local Connection */' para el ConnectString, se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "DataSourceName")
            {
                if (elementNode.InnerText != "Info")
                {
                    errores.Append(string.Format("El DataSourceName debe llamarse 'Info', se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "CommandText")
            {
                if (elementNode.InnerText != "/* Local Query */")
                {
                    errores.Append(string.Format("Se esperaba '/* Local Query */' para el CommandText, se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "Source")
            {
                // Source is accepted only directly under an Image or BackgroundImage element. The
                // parent's Name attribute and Value descendants are then checked according to the
                // Source kind.
                var nodeWithSource = elementNode.ParentNode as XmlElement;
                if (nodeWithSource == null)
                {
                    errores.Append("Solo se espera Source para un elemento de tipo Image de tipo XmlElement");
                    return false;
                }
                else if (nodeWithSource.LocalName != "Image" && nodeWithSource.LocalName != "BackgroundImage")
                {
                    errores.Append(string.Format("Solo se espera Source para un elemento de tipo Image o BackgroundImage, el padre es '{0}'", nodeWithSource.LocalName));
                    return false;
                }
                else // Is image
                {
                    // The Name attribute may be absent. Each case checks for null before reading
                    // its value, and the error shows "(no tiene nombre)" in that case.
                    var imageName = nodeWithSource.Attributes["Name"];
                    switch (elementNode.InnerText)
                    {
                        case "External":
                        {
                            if (imageName == null || (imageName.Value != "Logo" && imageName.Value != "Logo2" && imageName.Value != "Logo3" && imageName.Value != "Logo4" ))
                            {
                                errores.Append(string.Format("Solo permite Source 'External' parar la imagen de nombre 'Logo', 'Logo2', 'Logo3' o 'Logo4', se recibió '{0}'", (imageName == null) ? "(no tiene nombre)" : imageName.Value));
                                return false;
                            }

                            // GetElementsByTagName searches all descendants of the image by
                            // element name, so exactly one element named Value may exist anywhere
                            // under it.
                            var externalNodes = nodeWithSource.GetElementsByTagName("Value");
                            if (externalNodes == null || externalNodes.Count == 0 || externalNodes.Count > 1)
                            {
                                errores.Append(string.Format("Solo se espera un nodo de nombre Value para un elemento de tipo Image o BackgroundImage, imagen de nombre '{0}'", imageName.Value));
                                return false;
                            }

                            // The comparison is exact, so even an added space makes the expression
                            // fail. When the Value element is visited later, this expression also
                            // passes the token checks because it contains no "(" and no prohibited
                            // name before ".".
                            if (externalNodes[0].InnerText != "=Parameters!logosPath.Value")
                            {
                                errores.Append(string.Format("La imagen Logo/Logo2/Logo3/Logo4 solo se puede obtener con la expresión '=Parameters!logosPath.Value', se encontró '{0}'", externalNodes[0].InnerText));
                                return false;
                            }
                        }
                        break;
                        case "Database":
                        {
                            if (imageName == null || (imageName.Value != "QR" && imageName.Value != "QR2" && imageName.Value != "QR3" && imageName.Value != "QR4" && imageName.Value != "QR5" && imageName.Value != "QR6"))
                            {
                                errores.Append(string.Format("Solo permite Source 'Database' para la imagen de nombre 'QR', 'QR2', 'QR3', 'QR4', 'QR5', o 'QR6', se recibió '{0}'", (imageName == null) ? "(no tiene nombre)" : imageName.Value));
                                return false;
                            }

                            var dataBaseNodes = nodeWithSource.GetElementsByTagName("Value");
                            if (dataBaseNodes == null || dataBaseNodes.Count == 0 || dataBaseNodes.Count > 1)
                            {
                                errores.Append(string.Format("Solo se espera un nodo de nombre Value para un elemento de tipo Image o BackgroundImage, imagen de nombre '{0}'", imageName.Value));
                                return false;
                            }

                            // When the Value element is visited later, this expression passes the
                            // token checks. The token before "(" is FromBase64String, which is
                            // admitted, and the chain is accepted by the
                            // System.Convert.FromBase64String exception.
                            if (dataBaseNodes[0].InnerText != "=System.Convert.FromBase64String(Parameters!paramQR.Value)")
                            {
                                errores.Append(string.Format("La imagen QR/QR2/QR3/QR4/QR5/QR6 solo se puede obtener con la expresión '=System.Convert.FromBase64String(Parameters!paramQR.Value)', se encontró '{0}'", dataBaseNodes[0].InnerText));
                                return false;
                            }
                        }
                        break;
                        // Embedded images get no extra checks here. Their MIMEType elements are
                        // checked separately when visited.
                        case "Embedded":
                        break;
                        default:
                        {
                            errores.Append(string.Format("Solo se espera External, Database y Embedded para Source de Image, se recibió '{0}'", elementNode.InnerText));
                            return false;
                        }    
                    }
                }
            }

            if (elementNode.LocalName == "MIMEType")
            {
                if (elementNode.InnerText != "image/png" && elementNode.InnerText != "image/jpeg" && elementNode.InnerText != "image/gif" && elementNode.InnerText != "image/bmp")
                {
                    errores.Append(string.Format("Solo se soportan los tipos 'image/png', 'image/gif', 'image/bmp' y 'image/jpeg' para el MIMEType, se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "Calendar")
            {
                if (elementNode.InnerText != "Gregorian")
                {
                    errores.Append(string.Format("Solo se admite el valor 'Gregorian' para un elemento de tipo 'Calendar', se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            if (elementNode.LocalName == "LayoutDirection")
            {
                if (elementNode.InnerText != "RTL")
                {
                    errores.Append(string.Format("Solo se admite el valor 'RTL' para un elemento de tipo 'LayoutDirection', se recibió '{0}'", elementNode.InnerText));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Matches elements by name across the whole document and allows at most one. With none,
        /// the indexer returns null and the method passes. The whole code text is tokenized once,
        /// rejected if any token equals "imports" in any case, and then put through the same call
        /// and dotted-access checks as expressions.
        /// </summary>
        private bool CodigoUsuarioValido(XmlDocument document, StringBuilder errores)
        {
            var nodes = document.GetElementsByTagName("Code");
            if (nodes != null)
            {
                if (nodes.Count > 1)
                {
                    errores.Append("No se admiten dos o más secciones Code en el reporte");
                    return false;
                }

                // The as-cast covers the empty case, where the indexer yields null and nothing is
                // checked.
                var codeElement = nodes[0] as XmlElement;
                if (codeElement != null)
                {
                    var tokens = TokenizeExpression(codeElement.InnerText);

                    foreach (var token in tokens)
                    {
                        if (token.ToLower() == "imports")
                        {
                            errores.Append("No se admite el uso de la sentencia Imports en el código de usuario");
                            return false;
                        }
                    }

                    if (!VerificarQueSeUsanSoloFuncionesValidas(tokens, errores, codeElement.InnerText))
                        return false;

                    if (!VerificarEspaciosDeNombresOVariablesProhibidas(tokens, errores, codeElement.InnerText))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Entry point. It returns true only if the root, the user code and every element pass, and
        /// the first failure's message is appended to errores. With XmlResolver set to null, no
        /// external resources are loaded. LoadXml throws XmlException on malformed text, and this
        /// method does not catch it.
        /// </summary>
        public bool ContenidoRdlcEsValido(string contenido, StringBuilder errores)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(contenido);

            // Name is the qualified name, so a prefixed root such as "r:Report" fails here even in
            // an accepted namespace.
            if (document.DocumentElement == null || document.DocumentElement.Name != "Report")
            {
                errores.Append(string.Format("Se esperaba un elemento raíz de nombre 'Report'"));
                return false;
            }

            if (document.DocumentElement.NamespaceURI != ReportNs2008 && document.DocumentElement.NamespaceURI != ReportNs2010 && document.DocumentElement.NamespaceURI != ReportNs2016)
            {
                errores.Append(string.Format("Se esperaba un elemento raíz de nombre 'Report' de tipo '{0}', '{1}' o '{2}', se recibió {3}", ReportNs2008, ReportNs2010, ReportNs2016, document.DocumentElement.NamespaceURI));
                return false;
            }

            // The Code section is checked before the tree walk. A rejected Imports statement or
            // call is therefore reported before any element-name error.
            if (!CodigoUsuarioValido(document, errores))
                return false;

            // Starts the walk from the root's children. The root was already checked above, and
            // TieneNodosValidos checks each element it visits.
            return TieneNodosValidos(document.DocumentElement.ChildNodes, errores);
        }
    }
}

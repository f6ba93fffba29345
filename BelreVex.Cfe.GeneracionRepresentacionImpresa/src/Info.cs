/*
 * Builds a data set whose tables and columns all come from the Schema array at construction, so a
 * table or column is added by editing that array. Each Schema entry gives a table name and its
 * columns. IdDoc, Emisor and Totales get typed row classes and are kept in properties, while the
 * other tables hold plain rows and are looked up by name on each access. InfoTable makes its
 * DataTable create rows of its own row type through reflection, so the typed indexers and row
 * accessors can cast rows without checks.
 */
using System;
using System.Data;
using System.Reflection;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Data set of the printed representation: one table per part of the CFE (named as the CFE
    /// property that fills it, see Utils.LoadReportTables) plus the tables that the report adds
    /// (Otros, Compl_Fiscal, the adenda tables). Columns are named as the CFE properties.
    /// </summary>
    public class Info : DataSet
    {
        // Table name, then its columns; a column is "Name" (string) or "Name:Type".
        private static readonly string[][] Schema =
        {
            new[] { "IdDoc", "TipoCFE", "Serie", "Nro", "NroInterno", "FchEmis:DateTime", "PeriodoDesde:DateTime", "PeriodoHasta:DateTime", "MntBruto", "FmaPago", "FchVenc:DateTime", "ModVenta", "ViaTransp", "ClauVenta", "TipoTraslado", "InfoAdicionalDoc", "IVAalDia", "SecProf", "IndPagCta3ros:Int32", "IndCobPropia:Int32", "Item", "DocProp", "DocPropExt", "IndPagCta3rosText", "TmstFirma:DateTime" },
            new[] { "Emisor", "RUCEmisor", "RznSoc", "NomComercial", "GiroEmis", "CorreoEmisor", "EmiSucursal", "CdgDGISucur:Int16", "DomFiscal", "Ciudad", "Departamento", "InfoAdicionalEmisor" },
            new[] { "Receptor", "TipoDocRecep", "CodPaisRecep", "Item", "RznSocRecep", "DirRecep", "CiudadRecep", "DeptoRecep", "PaisRecep", "CP", "InfoAdicional", "LugarDestEnt", "CompraID", "DocRecep", "DocRecepExt" },
            new[] { "Totales", "TpoMoneda", "TpoCambio:Decimal", "MntNoGrv:Decimal", "MntExpoyAsim:Decimal", "MntImpuestoPerc:Decimal", "MntIVaenSusp:Decimal", "MntNetoIvaTasaMin:Decimal", "MntNetoIVATasaBasica:Decimal", "MntNetoIVAOtra:Decimal", "IVATasaMin:Decimal", "IVATasaBasica:Decimal", "MntIVATasaMin:Decimal", "MntIVATasaBasica:Decimal", "MntIVAOtra:Decimal", "MntTotal:Decimal", "MntTotRetenido:Decimal", "MntTotCredFisc:Decimal", "CantLinDet", "MontoNF:Decimal", "MntPagar:Decimal", "SimboloMoneda" },
            new[] { "CAEData", "CAE_ID", "DNro", "HNro", "FecVenc:DateTime", "CAEEspecial", "CausalCAEEsp" },
            new[] { "Otros", "ResNro", "Portal", "CodSeg", "CodigoComercio", "TotalDscRegGlobal:Decimal", "Adenda", "Indicadores" },
            new[] { "Compl_Fiscal", "RUCEmisor", "TipoDocMdte", "Pais", "DocMdte", "NombreMdte" },
            new[] { "Telefono", "Telefono" },
            new[] { "Detalle", "NroLinDet", "CodItem", "IndFact", "IndAgenteResp", "NomItem", "DscItem", "Cantidad:Decimal", "UniMed", "PrecioUnitario:Decimal", "DescuentoPct:Decimal", "DescuentoMonto:Decimal", "SubDescuento", "RecargoPct:Decimal", "RecargoMnt:Decimal", "SubRecargo", "RetencPercep", "MontoItem:Decimal", "NCM", "DatosAdicionales" },
            new[] { "SubTotInfo", "NroSTI", "GlosaSTI", "OrdenSTI", "ValSubtotSTI:Decimal" },
            new[] { "Referencia", "NroLinRef", "IndGlobal", "TpoDocRef", "Serie", "NroCFERef", "RazonRef", "FechaCFEref:DateTime", "MntCFEref:Decimal", "TpoMonedaRef", "TpoCambioRef:Decimal" },
            new[] { "DscRcgGlobal", "NroLinDR", "TpoMovDR", "TpoDR", "CodDR", "GlosaDR", "ValorDR:Decimal", "IndFactDR" },
            new[] { "RetencPercep", "CodRet", "ValRetPerc:Decimal", "DescRet" },
            new[] { "MediosPago", "NroLinMP", "CodMP", "GlosaMP", "OrdenMP", "ValorPago:Decimal" },
            new[] { "ConectaAdenda", "Mensajes" },
            new[] { "ConectaGrafico", "Mes", "Fecha", "Consumo" },
            new[] { "Norlania1", "Seccion", "Ctas", "ImpCtas:Decimal" },
            new[] { "Norlania2", "Seccion", "Contado:Decimal", "Financiacion:Decimal", "Capital:Decimal", "Total:Decimal" },
        };

        /// <summary>
        /// Tables are added in Schema order. Every table name in Schema is unique, which the name
        /// lookups in Table and the report data sources depend on; Tables.Add throws on a second
        /// table with the same name.
        /// </summary>
        public Info()
        {
            DataSetName = "Info";
            foreach (var t in Schema)
            {
                DataTable table;
                // Only these three names get typed rows and a stored property. Any other name
                // falls to the default case and is reached through Table, so a new typed table
                // needs both a case here and a row class.
                switch (t[0])
                {
                    case "IdDoc": table = IdDoc = new InfoTable<IdDocRow>(); break;
                    case "Emisor": table = Emisor = new InfoTable<EmisorRow>(); break;
                    case "Totales": table = Totales = new InfoTable<TotalesRow>(); break;
                    default: table = new InfoTable<DataRow>(); break;
                }
                // The name is set before Tables.Add so the data set indexes the table under it.
                table.TableName = t[0];
                for (var i = 1; i < t.Length; i++)
                {
                    // For "FchEmis:DateTime", c is {"FchEmis", "DateTime"} and the column type is
                    // Type.GetType("System.DateTime"); "Serie" has no colon and becomes a string
                    // column. The suffix must be the short name of a type in the System namespace,
                    // as Int16, Int32, Decimal and DateTime are here.
                    var c = t[i].Split(':');
                    table.Columns.Add(c[0], c.Length > 1 ? Type.GetType("System." + c[1]) : typeof(string));
                }
                Tables.Add(table);
            }
        }

        public InfoTable<IdDocRow> IdDoc { get; private set; }
        public InfoTable<EmisorRow> Emisor { get; private set; }
        public InfoTable<TotalesRow> Totales { get; private set; }
        /// <summary>
        /// Each access looks the table up by name. The cast holds because the constructor's default
        /// case built every such table as InfoTable&lt;DataRow&gt;.
        /// </summary>
        public InfoTable<DataRow> Receptor => Table("Receptor");
        public InfoTable<DataRow> CAEData => Table("CAEData");
        public InfoTable<DataRow> Otros => Table("Otros");
        public InfoTable<DataRow> Compl_Fiscal => Table("Compl_Fiscal");
        public InfoTable<DataRow> Telefono => Table("Telefono");
        public InfoTable<DataRow> Detalle => Table("Detalle");
        public InfoTable<DataRow> SubTotInfo => Table("SubTotInfo");
        public InfoTable<DataRow> Referencia => Table("Referencia");
        public InfoTable<DataRow> DscRcgGlobal => Table("DscRcgGlobal");
        public InfoTable<DataRow> RetencPercep => Table("RetencPercep");
        public InfoTable<DataRow> MediosPago => Table("MediosPago");
        public InfoTable<DataRow> ConectaAdenda => Table("ConectaAdenda");
        public InfoTable<DataRow> ConectaGrafico => Table("ConectaGrafico");
        public InfoTable<DataRow> Norlania1 => Table("Norlania1");
        public InfoTable<DataRow> Norlania2 => Table("Norlania2");

        private InfoTable<DataRow> Table(string name)
        {
            // An unknown name makes Tables[name] null, and the cast then returns null rather than
            // throwing.
            return (InfoTable<DataRow>)Tables[name];
        }

        /// <summary>
        /// A table whose rows are of type TRow, indexed by position.
        /// </summary>
        public class InfoTable<TRow> : DataTable where TRow : DataRow
        {
            /// <summary>
            /// The cast cannot fail for rows this table created, since NewRowFromBuilder builds
            /// every row as TRow. The index must be below Count.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];

            public int Count => Rows.Count;

            /// <summary>
            /// Reports TRow as the row type, in step with NewRowFromBuilder.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // The typed rows and DataRow itself have non-public constructors taking a
                // DataRowBuilder. The lookup therefore includes NonPublic; without it
                // CreateInstance would find no constructor.
                return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
            }
        }

        public class IdDocRow : DataRow
        {
            /// <summary>
            /// The string and int accessors cast the raw value, so a DBNull column throws
            /// InvalidCastException. Callers test the matching Is...Null method first, as
            /// ReportGenerator does for IndCobPropia.
            /// </summary>
            protected internal IdDocRow(DataRowBuilder builder) : base(builder) { }
            public string TipoCFE => (string)this["TipoCFE"];
            public string Serie => (string)this["Serie"];
            public string Nro => (string)this["Nro"];
            public int IndCobPropia => (int)this["IndCobPropia"];
            public bool IsSerieNull() => IsNull("Serie");
            public bool IsNroNull() => IsNull("Nro");
            public bool IsIndCobPropiaNull() => IsNull("IndCobPropia");
        }

        public class EmisorRow : DataRow
        {
            protected internal EmisorRow(DataRowBuilder builder) : base(builder) { }
            public string RUCEmisor => (string)this["RUCEmisor"];
            public string RznSoc => (string)this["RznSoc"];
            /// <summary>
            /// Unlike the other accessors, this one maps a null branch code to 0 instead of
            /// throwing.
            /// </summary>
            public short CdgDGISucur => IsNull("CdgDGISucur") ? (short)0 : (short)this["CdgDGISucur"];
        }

        public class TotalesRow : DataRow
        {
            protected internal TotalesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// These casts rely on the columns being typed Decimal in Schema; a DBNull total throws
            /// on the cast.
            /// </summary>
            public decimal MntTotal => (decimal)this["MntTotal"];
            public decimal MntTotRetenido => (decimal)this["MntTotRetenido"];
            public decimal MntPagar => (decimal)this["MntPagar"];
        }
    }
}

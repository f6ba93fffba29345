/*
 * Builds DataTables for the operations-closing report: one table of numbering ranges, and a set of
 * total columns chosen from the report's total lines. GetFilledTotalColumns checks thirteen amount
 * properties across all total lines and returns a string-table key for each property that is zero
 * on every line. AddMissingTotalColumns takes such a list and adds one column for each key that is
 * not in it, so a total column appears only when at least one line has a nonzero amount for it.
 * The keys checked by both methods are the same thirteen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        private DataTable BuildNumberingTable(List<ReporteCierreDeOperacionesNumeracion> numeraciones)
        {
            // A null or empty list gives null rather than an empty table, so callers must handle a
            // null result.
            if (numeraciones != null && numeraciones.Count > 0)
            {
                DataTable dt = new DataTable();
                // The column types are resolved by name at runtime; the two Decimal columns
                // receive the range bounds written below.
                dt.Columns.Add(new DataColumn("TipoCfe", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("Serie", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("NumeroDesde", System.Type.GetType("System.Decimal")));
                dt.Columns.Add(new DataColumn("NumeroHasta", System.Type.GetType("System.Decimal")));

                DataRow row;

                foreach (ReporteCierreDeOperacionesNumeracion numeracion in numeraciones)
                {
                    // Cells are written by position, so indexes 0 to 3 must keep matching the
                    // order of the Columns.Add calls above.
                    row = dt.NewRow();

                    // The first column holds a text description of the CFE type from XmlUtils, not
                    // the raw TipoCfe value.
                    row[0] = global::BelreVex.Cfe.Common.Xml.XmlUtils.DescripcionTipoCfe(numeracion.TipoCfe, true, null);
                    row[1] = numeracion.Serie;
                    row[2] = numeracion.NumeroDesde;
                    row[3] = numeracion.NumeroHasta;

                    dt.Rows.Add(row);
                }
                return dt;
            }
            return null;
        }

        /// <summary>
        /// Expects the list from GetFilledTotalColumns, or one built with the same keys. Each line
        /// compares one key and adds a column whose name comes from a different string-table entry,
        /// for example key 34173 leads to column name 6307. Every added column has the type named
        /// by entry 28996. Columns are added in this method's order, not in the order the keys were
        /// collected. A null list throws, and if dt already has a column with one of these names,
        /// Add throws too.
        /// </summary>
        private void AddMissingTotalColumns(DataTable dt, List<string> columnasSinDatos)
        {
            // If the list is empty, all thirteen columns are added; if it holds all thirteen keys,
            // none are added.
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34173))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6307), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34449))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(31993), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34128))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(31591), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34412))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32053), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(33950))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6470), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34253))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6557), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34005))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32233), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34050))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32295), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34087))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32383), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34379))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6398), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34282))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6656), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34218))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32457), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
            if(!columnasSinDatos.Contains(StringLookup.StringTable.GetString(34303))) { dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(32474), System.Type.GetType(StringLookup.StringTable.GetString(28996)))); }
        }

        /// <summary>
        /// Despite the name, the returned list holds the keys of columns with no data. For each
        /// amount, it counts the lines where the amount equals zero and compares that count with
        /// the total count. With three lines where MontoTotal is 0, 0 and 5, the count is 2, not 3,
        /// so key 34282 is left out and AddMissingTotalColumns adds that column.
        /// </summary>
        private List<string> GetFilledTotalColumns(List<ReporteCierreDeOperacionesTotales> totalesLineasReportes)
        {
            List<string> columnasSinDatos = new List<string>();
            // An empty list makes every count 0 == 0, so all thirteen keys are returned. A null
            // list throws when Where is called.
            if (totalesLineasReportes.Where(x => x.MontoExportacionYAsimilados == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(33950)); }
            if (totalesLineasReportes.Where(x => x.MontoImpuestoPercibido == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34005)); }
            if (totalesLineasReportes.Where(x => x.MontoIvaEnSuspenso == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34050)); }
            if (totalesLineasReportes.Where(x => x.MontoNetoIvaOtraTasa == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34087)); }
            if (totalesLineasReportes.Where(x => x.MontoNetoIvaTasaBasica == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34128)); }
            if (totalesLineasReportes.Where(x => x.MontoNetoIvaTasaMinima == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34173)); }
            if (totalesLineasReportes.Where(x => x.MontoNoFacturable == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34218)); }
            if (totalesLineasReportes.Where(x => x.MontoNoGravado == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34253)); }
            // Each check goes through the whole list again, so the list is traversed thirteen
            // times in all.
            if (totalesLineasReportes.Where(x => x.MontoTotal == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34282)); }
            if (totalesLineasReportes.Where(x => x.MontoTotalAPagar == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34303)); }
            if (totalesLineasReportes.Where(x => x.TotalIvaOtraTasa == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34379)); }
            if (totalesLineasReportes.Where(x => x.TotalIvaTasaBasica == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34412)); }
            if (totalesLineasReportes.Where(x => x.TotalIvaTasaMinima == 0).ToList().Count == totalesLineasReportes.Count) { columnasSinDatos.Add(StringLookup.StringTable.GetString(34449)); }

            // The keys are in property-check order, and a key appears at most once because each
            // property is tested once.
            return columnasSinDatos;
        }
    }
}

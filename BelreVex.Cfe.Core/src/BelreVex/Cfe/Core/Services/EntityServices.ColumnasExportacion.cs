/*
 * Builds the column layout of a DataTable in one of two shapes, a shorter summary layout and a
 * longer detail layout. Every column name and type name is fetched from StringLookup.StringTable
 * by an integer key, and each type name is resolved with Type.GetType. Two flags, controlTotales
 * and delCfeContingencia, decide which extra columns are added and, in the detail layout, which
 * type some columns get. Columns are appended in call order, so their ordinal positions shift with
 * the flags.
 */
using System;
using System.Data;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Adds three leading columns, three more, and one optional column in each flag block. With
        /// controlTotales true and delCfeContingencia false this gives 3 + 1 + 3 = 7 columns; with
        /// both true, 6; with controlTotales false, 3 + 3 + 1 = 7.
        /// </summary>
        private void AddSummaryColumns(DataTable dinamico, bool controlTotales, bool delCfeContingencia) {
            // AddDetailColumns uses the same three name keys for its first three columns.
            // DataColumnCollection.Add throws DuplicateNameException when the table already holds
            // a column with that name.
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224544), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(4572), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224567), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(29025))));
            // The column with name key 224580 is only added when totals control is on and
            // delCfeContingencia is off. Any position-based reads of the later columns move by one
            // when it is absent.
            if (controlTotales && !delCfeContingencia) {
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224580), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            }
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224601), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224614), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32901), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
            // Name key 224440 with type key 68803 appears only when controlTotales is false.
            // AddDetailColumns adds the same pairing under the same condition.
            if (!controlTotales) dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224440), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(68803))));
        }

        /// <summary>
        /// Adds three leading columns, an optional pair, eight fixed columns, then a block chosen
        /// by controlTotales. With controlTotales true and delCfeContingencia false the count is 3
        /// + 2 + 8 + 3 = 16; with both true, 15; with controlTotales false, 3 + 8 + 5 = 16.
        /// </summary>
        private void AddDetailColumns(DataTable dinamico, bool controlTotales, bool delCfeContingencia) {
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224544), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(4572), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224567), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(29025))));
            if (controlTotales) {
                // Only the 224580 column depends on delCfeContingencia. The 224625 column after it
                // is added whenever controlTotales is true.
                if (!delCfeContingencia) dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224580), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224625), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            }
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224601), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224638), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224651), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224674), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            // The last four fixed columns use type key 28996, not 35394.
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224707), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32823), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32867), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
            dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32886), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));

            // Both branches add columns with name keys 224724, 32785 and 224773, but the types
            // differ. With controlTotales true, 224724 and 224773 use type key 35394. Otherwise
            // they use 29025 and 224812. Code that reads these cells must account for the flag.
            if (controlTotales) {
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224724), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32785), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224773), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            } else {
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224724), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(29025))));
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(32785), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(28996))));
                // The else branch also inserts the 224440 column between 32785 and 224773. This
                // moves 224773 from the third to the fourth position in its block.
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224440), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(68803))));
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224773), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224812))));
                // The 224841 column is only added when controlTotales is false. It is the last
                // column in that layout.
                dinamico.Columns.Add(new DataColumn(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(224841), Type.GetType(StringLookup.StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(35394))));
            }
        }
    }
}

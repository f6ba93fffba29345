/*
 * Declares a three-way designer visibility setting: Anywhere, OnlyInBars or Never, valued 0 to 2.
 */
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
namespace DevExpress.XtraEditors.Registrator {
    public enum ShowInContainerDesigner {
        Anywhere,
        OnlyInBars,
        Never
    }
}

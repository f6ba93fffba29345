/*
 * Declares a six-valued hit-test result enum for editors.
 */
using DevExpress.XtraEditors.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Drawing;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.Accessibility;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;
using DevExpress.Data.Mask;
using DevExpress.Skins;
using System.Resources;
using System.Security.Permissions;
using System.ComponentModel.Design;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Text;
using DevExpress.Utils.Editors;
namespace DevExpress.XtraEditors.ViewInfo {
    /// <summary>
    /// None is 0, so a zero-initialized result reads as None; Button and Button2 are separate
    /// values, 3 and 4, so code that handles one does not cover the other.
    /// </summary>
    public enum EditHitTest { None, Bounds, MaskBox, Button, Button2, Glyph }
}

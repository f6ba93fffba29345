/*
 * Enumerates button glyph kinds, and each member's integer is its declared position, from Right at
 * 0 to Undo at 10.
 */
using DevExpress.Skins.XtraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
namespace DevExpress.XtraEditors.ViewInfo {
    public enum SkinButtonGlyph {
        Right, Left, Down, Up, Elipsis, Delete, Ok, Plus, Minus, Redo, Undo
    }
}

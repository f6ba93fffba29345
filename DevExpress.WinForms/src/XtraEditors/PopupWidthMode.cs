using DevExpress.Utils.Win;
using DevExpress.Data.Mask;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how the drop-down window’s width is evaluated.
    public enum PopupWidthMode
    {
        //
        // Summary:
        //     Specifies that the drop-down window's width is equal or greater than the editor’s
        //     width.
        Default = 0,
        //
        // Summary:
        //     Specifies that the drop-down window's width is equal to the editor’s width.
        UseEditorWidth = 1,
        //
        // Summary:
        //     Specifies that the drop-down window is stretched to the maximum value among
        //     the width of the editor's drop-down window and the content’s width.
        ContentWidth = 2
    }
}

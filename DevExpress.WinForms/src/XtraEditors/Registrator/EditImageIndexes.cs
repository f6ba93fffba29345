/*
 * Lists editor kinds, and each member's integer is its declared position, from TextEdit at 0 to
 * SparklineEdit at 21.
 */
using System.Drawing.Design;
using DevExpress.Utils.Design;
namespace DevExpress.XtraEditors.Registrator {
    /// <summary>
    /// Inserting or reordering members shifts every later value, so anything indexed by these
    /// integers must change along with them.
    /// </summary>
    public enum EditImageIndexes {
        TextEdit,
        ButtonEdit,
        SpinEdit,
        CheckEdit,
        ComboBoxEdit,
        ImageComboBoxEdit,
        DateEdit,
        CalcEdit,
        ColorEdit,
        MemoExEdit,
        ImageEdit,
        MemoEdit,
        PictureEdit,
        ProgressBarControl,
        LookUpEdit,
        PopupContainerEdit,
        RadioGroup,
        TimeEdit,
        HyperLinkEdit,
        MRUEdit,
        ToggleSwitch,
        SparklineEdit
    }
}

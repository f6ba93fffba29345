/*
 * Declares text-editor option enums in one namespace and, in another, alignment-provider
 * interfaces and a change-notification delegate; none of it holds state or logic.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.XtraEditors.Design;
using DevExpress.XtraEditors.TextEditorUtils;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
namespace DevExpress.XtraEditors.Controls {
    /// <summary>
    /// Members with no assigned value count up from zero, so Default is 0 and System is 4, and
    /// reordering them changes the integer behind each name.
    /// </summary>
    public enum TextCaseMode {
        Default,
        UpperCase,
        LowerCase,
        SentenceCase,
        System
    }
    public enum TextEditStyles { Standard, HideTextEditor, DisableTextEditor }
}
namespace DevExpress.XtraEditors.Repository {
    public interface IHorzAlignmentProvider {
        HorzAlignment Alignment { get; }
    }
    /// <summary>
    /// Extends IHorzAlignmentProvider, so implementers must also supply Alignment.
    /// </summary>
    public interface IHorzAlignmentProviderEx : IHorzAlignmentProvider {
        bool AutoSizeItem { get; set; }
    }
    public delegate void RepositoryItemChangedEventHandler(object sender, RepositoryItemChangedEventArgs e);
}

/*
 * Lets a popup report the form that acts as its parent popup window.
 */
namespace DevExpress.Utils.Win {
    using System.Windows.Forms;

    public interface IChildPopup {
        Form ParentPopupWindow { get; }
    }
}

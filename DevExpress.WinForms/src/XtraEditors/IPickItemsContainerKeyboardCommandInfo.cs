/*
 * Gives keyboard commands the first item index and the item count they navigate within.
 */
using DevExpress.Utils;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public interface IPickItemsContainerKeyboardCommandInfo {
        int FirstItemIndex { get; }
        int ItemsCount { get; }
    }
}

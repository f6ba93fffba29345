/*
 * Calculation hook that returns nothing, so its results appear only through side effects, such as
 * changes to its arguments.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public interface IItemCalculator {
        void Calculate(GraphicsInfo gInfo, PickItemInfo info, object itemData);
    }
}

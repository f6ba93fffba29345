/*
 * Draws one pick item to a GraphicsCache, using container-level colors and appearances from the
 * draw info.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public interface IItemPainter {
        void Draw(GraphicsCache cache, PickItemInfo info, IPickItemsContainerDrawInfo drawInfo);
    }
}

/*
 * Supplies two container colors plus six appearance factories: normal, inactive and selected for
 * items, and normal, selected and inactive for descriptions. A painter chooses among them by item
 * state.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public interface IPickItemsContainerDrawInfo {
        Color ContainerBackColor { get; }
        Color PanelBackColor { get; }
        AppearanceDefault CreateDefaultAppearance();
        AppearanceDefault CreateDefaultAppearanceInactive();
        AppearanceDefault CreateSelectedItemAppearance();
        AppearanceDefault CreateDescriptionAppearance();
        AppearanceDefault CreateSelectedDescriptionAppearance();
        AppearanceDefault CreateDescriptionAppearanceInactive();
    }
}

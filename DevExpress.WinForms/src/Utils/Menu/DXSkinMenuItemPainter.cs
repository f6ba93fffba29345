/*
 * Menu item painter that takes separator visuals, colors, SVG palette and the highlighted-item
 * background from the skin of the supplied UserLookAndFeel. System menu colors pass through
 * LookAndFeelHelper.GetSystemColor with that look and feel. The selected-item skin element and the
 * skin fore color are used only when SupportsSkinHighlightItem is set. Otherwise the colors stay
 * system-based and drawing falls back to DXMenuItemPainter.
 */
namespace DevExpress.Utils.Menu {
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.LookAndFeel;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Paint;
    using DevExpress.XtraPrinting.Native;
    using DevExpress.Accessibility;
    using DevExpress.Utils.Gesture;
    using DevExpress.Skins;
    using DevExpress.Utils.Design;
    using DevExpress.Utils.Svg;
    public class DXSkinMenuItemPainter : DXMenuItemPainter {
        private UserLookAndFeel lookAndFeel;
        public DXSkinMenuItemPainter(UserLookAndFeel lookAndFeel) {
            this.lookAndFeel = lookAndFeel;
        }
        protected internal Color GetSystemColor(Color color) { 
            return LookAndFeelHelper.GetSystemColor(this.lookAndFeel, color);
        }
        /// <summary>
        /// Scales the base indent by the touch factor when touch UI is on, then by DPI, truncating
        /// each time: base 20, touch 1.5 and DPI 1.25 give 30, then 37.
        /// </summary>
        protected override int ButtonItemContentIndent {
            get { 
                int res = base.ButtonItemContentIndent;
                if(lookAndFeel.GetTouchUI()) {
                    res = (int)(res * lookAndFeel.GetTouchScaleFactor());
                }
                res = (int)(res * DpiProvider.Default.DpiScaleFactor);
                return res;
            }
        }
        public override void DoDrawSeparator(DXDrawItemEventArgs e) {
            // Fills with the menu back color first, so transparent parts of the separator skin
            // element show the menu background.
            e.Graphics.FillRectangle(new SolidBrush(GetSystemColor(SystemColors.Menu)), e.Bounds);
            SkinElementInfo info = new SkinElementInfo(BarSkins.GetSkin(lookAndFeel)[BarSkins.SkinPopupMenuSeparator], e.Bounds);
            ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, info);
        }
        public override void DoMeasureSeparator(DXMenuItem item, DXMeasureItemEventArgs e) {
            SkinElementInfo info = new SkinElementInfo(BarSkins.GetSkin(lookAndFeel)[BarSkins.SkinPopupMenuSeparator], Rectangle.Empty);
            // Only the height comes from the skin element's minimum bounds; the width is left as
            // it arrived.
            Rectangle bounds = ObjectPainter.CalcObjectMinBounds(e.Cache, SkinElementPainter.Default, info);
            e.ItemHeight = bounds.Height;
        }
        protected internal override AppearanceDefault GetAppearanceDefault(ObjectState itemState) { 
            AppearanceDefault res = base.GetAppearanceDefault(itemState);
            res.BackColor = GetSystemColor(SystemColors.Menu);
            res.ForeColor = GetSystemColor(SystemColors.MenuText);
            // Disabled changes only the fore color, while hot and pressed replace both colors.
            if(itemState == ObjectState.Disabled) res.ForeColor = GetSystemColor(SystemColors.GrayText);
            if(itemState == ObjectState.Hot || itemState == ObjectState.Pressed) {
                res.BackColor = GetSystemColor(SystemColors.MenuHighlight);
                res.ForeColor = GetSystemColor(SystemColors.HighlightText);
                if(SupportsSkinHighlightItem && lookAndFeel != null) {
                    Color foreColor = BarSkins.GetSkin(lookAndFeel)[BarSkins.SkinPopupMenu].GetForeColor(itemState);
                    // An empty skin fore color keeps the system highlight text color.
                    if(foreColor != Color.Empty) res.ForeColor = foreColor;
                }
            }
            return res;
        }

        protected override ISvgPaletteProvider GetPalette(ObjectState state) {
            return SvgPaletteHelper.GetSvgPalette((ISkinProvider)lookAndFeel, state);
        }

        protected override void DrawButtonItemBackground(DXMenuItem item, DXDrawItemEventArgs e, DrawInfo info) {
            // If the skin has no selected-link element, this falls through to the base background.
            if(UseHighlightItemSkinElement(item, e.State)) {
                SkinElement element = BarSkins.GetSkin(lookAndFeel)[BarSkins.SkinPopupMenuLinkSelected];
                if(element != null) {
                    SkinElementInfo element_info = new SkinElementInfo(element, info.Bounds);
                    ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, element_info);
                    return;
                }
            }
            base.DrawButtonItemBackground(item, e, info);
        }

        bool UseHighlightItemSkinElement(DXMenuItem item, DrawItemState state) {
            if(!SupportsSkinHighlightItem) return false;
            // Requires the item to be selected and enabled, with no hovered back color set on the
            // item.
            return (state & DrawItemState.Selected) != 0 && (state & DrawItemState.Disabled) == 0 && !item.AppearanceHovered.Options.UseBackColor;
        }
        /// <summary>
        /// Unset by default, so the highlight skin element and skin fore color are not used until
        /// it is set.
        /// </summary>
        protected internal bool SupportsSkinHighlightItem { get; set; }
    }
}

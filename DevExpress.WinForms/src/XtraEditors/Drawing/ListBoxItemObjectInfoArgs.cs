/*
 * Carries the drawing state of one list box item for the item painters: text, rectangles,
 * appearance, draw state, highlight count and context buttons. A single instance can be refilled
 * for each item through AssignFromItemInfo before the painter draws it.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Drawing {
    public class ListBoxItemObjectInfoArgs : ObjectInfoArgs {
        string itemText, searchMember;
        Rectangle textRect, actionBounds;
        AppearanceObject paintAppearance;
        BaseListBoxViewInfo viewInfo;
        DrawItemState itemState;
        int highlightCharsCount;
        bool allowDrawSkinBackground;
        ContextItemCollectionViewInfo contextButtonsViewInfo;
        /// <summary>
        /// The owner control must be a BaseListBoxControl, because its ItemPadding is read through
        /// a cast. Skin background drawing starts out enabled.
        /// </summary>
        public ListBoxItemObjectInfoArgs(BaseListBoxViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) {
            this.itemText = String.Empty;
            this.viewInfo = viewInfo;
            this.textRect = this.actionBounds = Rectangle.Empty;
            this.allowDrawSkinBackground = true;
            this.Padding = ((BaseListBoxControl)this.ViewInfo.OwnerControl).ItemPadding;
        }
        public Padding Padding { get; set; }
        protected internal virtual object GetHtmlContext() {
            return ViewInfo.GetHtmlContext();
        }
        public bool DrawFocusRect { get { return ViewInfo.DrawFocusRect; } }
        public string ItemText { get { return itemText; } set { itemText = value; } }
        public string SearchMember { get { return searchMember; } set { searchMember = value; } }
        public int HighlightCharsCount { get { return highlightCharsCount; } set { highlightCharsCount = value; } }
        public Rectangle TextRect { get { return textRect; } set { textRect = value; } }
        public Rectangle ActionBounds { get { return actionBounds; } set { actionBounds = value; } }
        public AppearanceObject PaintAppearance { get { return paintAppearance; } set { paintAppearance = value; } }
        public BaseListBoxViewInfo ViewInfo { get { return viewInfo; } }
        public DrawItemState ItemState { get { return itemState; } set { itemState = value; } }
        public bool AllowDrawSkinBackground { get { return allowDrawSkinBackground; } set { allowDrawSkinBackground = value; } }
        public ContextItemCollectionViewInfo ContextButtonsViewInfo { get { return contextButtonsViewInfo; } set { contextButtonsViewInfo = value; } }
        /// <summary>
        /// Copies the item's values and turns skin background drawing back on, so the previous
        /// item's setting does not carry over. SearchMember and Padding are left untouched and keep
        /// their earlier values. Action bounds are empty when the item has no action.
        /// </summary>
        public virtual void AssignFromItemInfo(BaseListBoxViewInfo.ItemInfo item) {
            this.itemText = item.Text;
            this.textRect = item.TextRect;
            this.itemState = item.State;
            this.paintAppearance = item.PaintAppearance;
            this.Bounds = item.Bounds;
            this.HighlightCharsCount = item.HighlightCharsCount;
            this.actionBounds = item.ActionInfo == null ? Rectangle.Empty : item.ActionInfo.Bounds;
            this.allowDrawSkinBackground = true;
            this.contextButtonsViewInfo = item.contextButtonsViewInfo;
        }
    }
}

/*
 * Paints list box items. The base painter draws three layers in order: the item bar, then the
 * text, then the context buttons. Subclasses supply the bar, the text rectangle, the search-match
 * drawing and the leading-character highlight. One subclass fills items with their appearance, and
 * the other draws skin element images and takes colors and padding from the skin's content
 * margins. All measurements come from a ListBoxItemObjectInfoArgs filled for each item. The file
 * also defines per-item action objects, a painter that colors an action by its state, and a
 * collection that reports the combined bounds of its actions.
 */
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Drawing {
    public abstract class BaseListBoxItemPainter : ObjectPainter {
        /// <summary>
        /// Inverts each RGB channel and forces full opacity, so (255, 200, 0) becomes (0, 55, 255).
        /// The focus rectangle uses it as its second color so that it contrasts with the back
        /// color.
        /// </summary>
        public static Color GetContrastColor(Color color) {
            return Color.FromArgb(255 - color.R, 255 - color.G, 255 - color.B);
        }
        public BaseListBoxItemPainter() {
        }
        /// <summary>
        /// The argument is expected to be a ListBoxItemObjectInfoArgs. The order matters because
        /// each later layer paints over the earlier ones.
        /// </summary>
        public override void DrawObject(ObjectInfoArgs e) {
            var info = e as ListBoxItemObjectInfoArgs;
            DrawItemBar(info);
            DrawItemText(info);
            DrawItemContextButton(info);
        }
        protected virtual void DrawItemContextButton(ListBoxItemObjectInfoArgs args) {
            if(args.ContextButtonsViewInfo == null) return;
            ContextItemCollectionPainter painter = new ContextItemCollectionPainter();
            painter.Draw(new ContextItemCollectionInfoArgs(args.ContextButtonsViewInfo, args.Cache, args.Bounds));
        }
        /// <summary>
        /// The subclass first computes the text rectangle, and it is then clipped so it does not
        /// run into the action area. When the view info finds matches for the search member, they
        /// replace the plain draw. The leading-character highlight is painted afterwards, on top of
        /// either.
        /// </summary>
        protected virtual void DrawItemText(ListBoxItemObjectInfoArgs e) {
            Rectangle textRect = CalcItemTextRectangle(e);
            textRect = UpdateTextRect(e, textRect);
            DisplayTextHighlightRangeArgs matchedRanges = e.ViewInfo.GetMatchedRanges(e.SearchMember, e.ItemText);
            StringFormat format = e.PaintAppearance.GetStringFormat(e.ViewInfo.DefaultTextOptions);
            if(matchedRanges != null)
                DrawItemMatches(e, textRect, format, matchedRanges);
            else
                e.PaintAppearance.DrawString(e.Cache, e.ItemText, textRect, format);
            if(e.HighlightCharsCount > 0)
                DrawItemHighlight(e, textRect, format);
        }
        protected abstract void DrawItemMatches(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format, DisplayTextHighlightRangeArgs rangesInfo);
        protected abstract void DrawItemHighlight(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format);
        /// <summary>
        /// Links in selected items use the system highlight-text color. When the parsed string has
        /// no markup, the plain match drawing is reused. Otherwise the match colors are applied
        /// into the parsed string, which is then drawn once.
        /// </summary>
        protected virtual void DrawItemHtmlText(ListBoxItemObjectInfoArgs e, Rectangle textRect, DisplayTextHighlightRangeArgs matchedRanges) {
            Color linkColor = e.ViewInfo.LinkColor;
            if((e.ItemState & DrawItemState.Selected) == DrawItemState.Selected) {
                linkColor = LookAndFeelHelper.GetSystemColor(e.ViewInfo.LookAndFeel, SystemColors.HighlightText);
            }
            StringInfo stringInfo = StringPainter.Default.Calculate(e.Cache, e.PaintAppearance, e.ViewInfo.DefaultTextOptions, linkColor, e.ItemText, textRect, e.GetHtmlContext());
            if(matchedRanges != null) {
                if(stringInfo.SimpleString) {
                    DrawItemMatches(e, textRect, e.PaintAppearance.GetStringFormat(e.ViewInfo.DefaultTextOptions), matchedRanges);
                    return;
                }
                AppearanceDefault matchHtmlAppearance = GetMatchedHtmlTextAppearance(e);
                StringPainter.Default.ApplyMatch(stringInfo, matchedRanges.Ranges, matchHtmlAppearance.BackColor, matchHtmlAppearance.ForeColor);
            }
            StringPainter.Default.DrawString(e.Cache, stringInfo);
        }
        protected abstract void DrawItemBar(ListBoxItemObjectInfoArgs e);
        /// <summary>
        /// When the text overlaps the action area, the text is shortened to end 3 pixels before it.
        /// For example, text at X=10 with width 100 and an action at X=90 gives width 90-10-3 = 77.
        /// The width never goes below zero, and empty or non-overlapping action bounds leave the
        /// rectangle unchanged.
        /// </summary>
        protected virtual Rectangle UpdateTextRect(ListBoxItemObjectInfoArgs e, Rectangle textRect) {
            if(e.ActionBounds.IsEmpty) return textRect;
            if(!e.ActionBounds.IntersectsWith(textRect)) return textRect;
            if(textRect.Right > e.ActionBounds.X)
                textRect.Width = Math.Max(0, e.ActionBounds.X - textRect.X - 3);
            return textRect;
        }
        protected abstract Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e);
        /// <summary>
        /// The default ignores the item's look and feel; the skin painter overrides this to use it.
        /// </summary>
        protected virtual AppearanceDefault GetMatchedHtmlTextAppearance(ListBoxItemObjectInfoArgs e) {
            return LookAndFeelHelper.GetHighlightSearchAppearance(null, true);
        }
        /// <summary>
        /// Clamps the highlight count to the text length, so a count of 5 on "abc" yields "abc"
        /// instead of throwing.
        /// </summary>
        protected string GetHighlightText(ListBoxItemObjectInfoArgs e) {
            int count = Math.Min(e.HighlightCharsCount, e.ItemText.Length);
            return e.ItemText.Substring(0, count);
        }
        /// <summary>
        /// The box spans the item's height minus one pixel at top and bottom, and is one pixel
        /// wider than the measured prefix. Left to right, it starts one pixel left of the text.
        /// Right to left, it starts where the full measured item text begins, counted back from the
        /// right edge.
        /// </summary>
        protected Rectangle CalcHighlightBounds(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format, string highlightText) {
            SizeF sizeFrom = e.PaintAppearance.CalcTextSize(e.Cache, format, highlightText, textRect.Width);
            if(!e.ViewInfo.RightToLeft) {
                return new Rectangle(textRect.Left - 1, e.Bounds.Y + 1, (int)sizeFrom.Width + 1, e.Bounds.Height - 2);
            }
            SizeF itemTextSize = e.PaintAppearance.CalcTextSize(e.Cache, format, e.ItemText, textRect.Width);
            return new Rectangle(textRect.Right - (int)itemTextSize.Width - 1, e.Bounds.Y + 1, (int)sizeFrom.Width + 1, e.Bounds.Height - 2);
        }
        /// <summary>
        /// Returns the scaled sum of the left and right padding; subclasses substitute their own
        /// defaults when the padding is empty.
        /// </summary>
        public virtual int GetHorzPadding(ListBoxItemObjectInfoArgs e) {
            return e.ViewInfo.ScaleInteger(e.Padding.Horizontal);
        }
        public virtual int GetVertPadding(ListBoxItemObjectInfoArgs e) {
            return e.ViewInfo.ScaleInteger(e.Padding.Vertical);
        }
        protected internal virtual Padding GetItemPadding(ListBoxItemObjectInfoArgs e) {
            return e.ViewInfo.ScalePaddingInternal(e.Padding);
        }
        /// <summary>
        /// The base colors pass the supplied default through; the skin painter overrides them.
        /// </summary>
        public virtual Color GetItemForeColor(ListBoxItemObjectInfoArgs e, ObjectState state, Color defaultColor) {
            return defaultColor;
        }
        public virtual Color GetItemBackColor(ListBoxItemObjectInfoArgs e, ObjectState state, Color defaultColor) {
            return defaultColor;
        }
        /// <summary>
        /// Lets code outside the class hierarchy get the subclass's text rectangle.
        /// </summary>
        internal Rectangle GetItemTextRectangle(ListBoxItemObjectInfoArgs e) {
            return CalcItemTextRectangle(e);
        }
        /// <summary>
        /// No palette by default; the skin painter returns one for its skin element.
        /// </summary>
        public virtual ISvgPaletteProvider GetSvgPalette(BaseListBoxViewInfo viewInfo, ObjectState state) {
            return null;
        }
    }
    /// <summary>
    /// Painter used without a skin. It fills items with their appearance, draws the leading
    /// highlight in inverted colors and uses a fixed 2-pixel default indent.
    /// </summary>
    public class ListBoxItemPainter : BaseListBoxItemPainter {
        /// <summary>
        /// Default indent in unscaled pixels, used when the args carry an empty padding.
        /// </summary>
        const int fHorzTextIndent = 2;
        static readonly Padding DefaultItemPadding = new Padding(fHorzTextIndent);
        public ListBoxItemPainter() { }
        /// <summary>
        /// Fills the whole item bounds. A focus rectangle is drawn only if the view allows it and
        /// the item has focus.
        /// </summary>
        protected override void DrawItemBar(ListBoxItemObjectInfoArgs e) {
            e.PaintAppearance.FillRectangle(e.Cache, e.Bounds);
            if(e.DrawFocusRect && (e.ItemState & DrawItemState.Focus) != 0) {
                e.Cache.DrawFocusRectangle(e.Bounds, e.PaintAppearance.BackColor, GetContrastColor(e.PaintAppearance.BackColor));
            }
        }
        protected override void DrawItemMatches(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format, DisplayTextHighlightRangeArgs rangesInfo) {
            AppearanceDefault highlightAppearance = GetMatchedHtmlTextAppearance(e);
            e.Cache.Paint.DrawMultiColorString(e.Cache, textRect, e.ItemText, rangesInfo, e.PaintAppearance, format, highlightAppearance.ForeColor, highlightAppearance.BackColor, false);
        }
        /// <summary>
        /// Inverts the item colors for the prefix: the box uses the fore brush and the text uses
        /// the back brush.
        /// </summary>
        protected override void DrawItemHighlight(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format) {
            string highlightText = GetHighlightText(e);
            Rectangle chRect = CalcHighlightBounds(e, textRect, format, highlightText);
            e.Cache.FillRectangle(e.PaintAppearance.GetForeBrush(e.Cache), chRect);
            e.PaintAppearance.DrawString(e.Cache, highlightText, chRect, e.PaintAppearance.GetFont(), e.PaintAppearance.GetBackBrush(e.Cache), format);
        }
        /// <summary>
        /// Inflating by the negative indent trims that amount from both sides, so TextRect at X=0
        /// with width 100 and indent 2 becomes X=2 with width 96.
        /// </summary>
        protected override Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e) {
            return Rectangle.Inflate(e.TextRect, -GetHorzTextIndent(e), 0);
        }
        /// <summary>
        /// With custom padding, the indent is the whole horizontal padding (left plus right), and
        /// Inflate applies it to each side.
        /// </summary>
        protected int GetHorzTextIndent(ListBoxItemObjectInfoArgs e) {
            return e.Padding == Padding.Empty ? e.ViewInfo.ScaleInteger(fHorzTextIndent) : e.ViewInfo.ScaleInteger(e.Padding.Horizontal);
        }
        /// <summary>
        /// Empty padding falls back to the same scaled 2-pixel default as the horizontal indent.
        /// </summary>
        public override int GetVertPadding(ListBoxItemObjectInfoArgs e) {
            return e.Padding == Padding.Empty ? e.ViewInfo.ScaleInteger(fHorzTextIndent) : e.ViewInfo.ScaleInteger(e.Padding.Vertical);
        }
        protected internal override Padding GetItemPadding(ListBoxItemObjectInfoArgs e) {
            return e.ViewInfo.ScalePaddingInternal(e.Padding == Padding.Empty ? DefaultItemPadding : e.Padding);
        }
    }
    /// <summary>
    /// Skin-based painter. The element from the common skin supplies the bar image, text margins,
    /// padding, colors and SVG palette. Most size and color methods fall back to base behavior when
    /// the element is missing.
    /// </summary>
    public class ListBoxSkinItemPainter : BaseListBoxItemPainter {
        public ListBoxSkinItemPainter() { }
        /// <summary>
        /// Subclasses can redirect every skin lookup by overriding the skin or the element name.
        /// </summary>
        protected virtual SkinElement GetSkinElement(BaseListBoxViewInfo viewInfo) {
            return GetSkin(viewInfo)[GetSkinElementName()];
        }
        protected virtual Skin GetSkin(BaseListBoxViewInfo viewInfo) { return CommonSkins.GetSkin(viewInfo.LookAndFeel); }
        protected virtual string GetSkinElementName() {
            return CommonSkins.SkinHighlightedItem;
        }
        protected virtual SkinProductId GetSkinProductId(BaseListBoxViewInfo viewInfo) {
            return GetSkin(viewInfo).GetProductId();
        }
        protected override void DrawItemBar(ListBoxItemObjectInfoArgs e) {
            DrawItemBarCore(e);
            if(e.DrawFocusRect && (e.ItemState & DrawItemState.Focus) != 0) {
                e.Cache.DrawFocusRectangle(e.Bounds, e.PaintAppearance.BackColor, GetContrastColor(e.PaintAppearance.BackColor));
            }
        }
        /// <summary>
        /// Image index 0 is used for hot items and 1 for selected ones. Index 2 is used for
        /// selected and grayed items when the element image has more than two frames, and hot takes
        /// priority over selected. An item in none of these states, or one whose element is
        /// missing, gets no background at all. The appearance fill is used only when skin
        /// background drawing is turned off.
        /// </summary>
        protected virtual void DrawItemBarCore(ListBoxItemObjectInfoArgs e) {
            if(e.AllowDrawSkinBackground) {
                SkinElement element = GetSkinElement(e.ViewInfo);
                if(element == null) return;
                SkinElementInfo info = new SkinElementInfo(element, e.Bounds);
                int state = -1;
                if((e.ItemState & DrawItemState.HotLight) != 0)
                    state = 0;
                else if((e.ItemState & DrawItemState.Selected) != 0) {
                    state = 1;
                    if((e.ItemState & DrawItemState.Grayed) != 0 && element.HasImage && element.Image.ImageCount > 2)
                        state = 2;
                }
                if(state == -1) return;
                info.ImageIndex = state; 
                ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, info);
                return;
            }
            e.PaintAppearance.FillRectangle(e.Cache, e.Bounds);
        }
        protected override void DrawItemMatches(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format, DisplayTextHighlightRangeArgs rangesInfo) {
            AppearanceDefault highlightAppearance = GetMatchedHtmlTextAppearance(e);
            e.Cache.Paint.DrawMultiColorString(e.Cache, textRect, e.ItemText, rangesInfo, e.PaintAppearance, format, highlightAppearance.ForeColor, highlightAppearance.BackColor, false);
        }
        protected override AppearanceDefault GetMatchedHtmlTextAppearance(ListBoxItemObjectInfoArgs e) {
            return LookAndFeelHelper.GetHighlightSearchAppearance(e.ViewInfo.LookAndFeel, false);
        }
        protected override void DrawItemHighlight(ListBoxItemObjectInfoArgs e, Rectangle textRect, StringFormat format) {
            string highlightText = GetHighlightText(e);
            Rectangle chRect = CalcHighlightBounds(e, textRect, format, highlightText);
            // Draws the prefix box in the skin's window-text color and its text in the window
            // color, which gives an inverted look that follows the skin.
            e.Cache.FillRectangle(LookAndFeelHelper.GetSystemColor(e.ViewInfo.LookAndFeel, SystemColors.WindowText), chRect);
            Brush textBrush = e.Cache.GetSolidBrush(LookAndFeelHelper.GetSystemColor(e.ViewInfo.LookAndFeel, SystemColors.Window));
            e.PaintAppearance.DrawString(e.Cache, highlightText, chRect, e.PaintAppearance.GetFont(), textBrush, format);
        }
        /// <summary>
        /// Moves the left edge by the element's left content margin and reduces the width by twice
        /// its right margin.
        /// </summary>
        protected override Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e) {
            Rectangle textRect = e.TextRect;
            SkinElement element = GetSkinElement(e.ViewInfo);
            if(element != null)
                return new Rectangle(textRect.X + element.ContentMargins.Left, textRect.Y, textRect.Width - (element.ContentMargins.Right * 2), textRect.Height);
            return textRect;
        }
        /// <summary>
        /// Looks up the palette by the state's name together with the skin product and the element
        /// name.
        /// </summary>
        public override ISvgPaletteProvider GetSvgPalette(BaseListBoxViewInfo viewInfo, ObjectState state) {
            return SvgPaletteHelper.GetElementSvgPalette(viewInfo.LookAndFeel, state.ToString(), GetSkinProductId(viewInfo), GetSkinElementName());
        }
        /// <summary>
        /// Explicit padding always wins. Otherwise the element's content margins are read under a
        /// DPI change for the cache's scale factor, which is null when there is no cache.
        /// </summary>
        public override int GetHorzPadding(ListBoxItemObjectInfoArgs e) {
            if(e.Padding != Padding.Empty) return base.GetHorzPadding(e);
            SkinElement element = GetSkinElement(e.ViewInfo);
            if(element == null) return base.GetHorzPadding(e);
            using(SafeForcedSkinElementDpiChange.Create(element, e.Cache?.ScaleFactor)) {
                return element.ContentMargins.Width;
            }
        }
        /// <summary>
        /// Follows the same rules as the horizontal case, adding a scaled 2 pixels to the margins'
        /// height.
        /// </summary>
        public override int GetVertPadding(ListBoxItemObjectInfoArgs e) {
            if(e.Padding != Padding.Empty) return base.GetVertPadding(e);
            SkinElement element = GetSkinElement(e.ViewInfo);
            if(element == null) return base.GetVertPadding(e);
            using(SafeForcedSkinElementDpiChange.Create(element, e.Cache?.ScaleFactor)) {
                return element.ContentMargins.Height + e.ViewInfo.ScaleInteger(2);
            }
        }
        /// <summary>
        /// Skin margins are used only when the padding is empty, with one extra scaled pixel added
        /// at top and bottom.
        /// </summary>
        protected internal override Padding GetItemPadding(ListBoxItemObjectInfoArgs e) {
            if(e.Padding == Padding.Empty) {
                SkinElement element = GetSkinElement(e.ViewInfo);
                if(element != null) {
                    SkinPaddingEdges edges = element.ContentMargins;
                    return new Padding(edges.Left, edges.Top + e.ViewInfo.ScaleInteger(1), edges.Right, edges.Bottom + e.ViewInfo.ScaleInteger(1));
                }
            }
            return base.GetItemPadding(e);
        }
        public override Color GetItemBackColor(ListBoxItemObjectInfoArgs e, ObjectState state, Color defaultColor) {
            return base.GetItemForeColor(e, state, defaultColor);
        }
        /// <summary>
        /// A state of exactly Disabled returns the default. Selected states use the
        /// SelectedTextColor property; when also disabled, this becomes SelectionDisabledColor or
        /// the element's disabled fore color. A state of exactly Hot uses HotTextColor instead. An
        /// empty result falls through to the element's fore color for the state, and then to its
        /// color's fore color.
        /// </summary>
        public override Color GetItemForeColor(ListBoxItemObjectInfoArgs e, ObjectState state, Color defaultColor) {
            if(state == ObjectState.Disabled) return base.GetItemForeColor(e, state, defaultColor);
            SkinElement element = GetSkinElement(e.ViewInfo);
            if(element != null) {
                Color color = Color.Empty;
                if((state & ObjectState.Selected) == ObjectState.Selected) {
                    color = GetElementColor(element, "SelectedTextColor");
                    if((state & ObjectState.Disabled) == ObjectState.Disabled) {
                        Color sc = GetElementColor(element, "SelectionDisabledColor");
                        color = !sc.IsEmpty ? sc : element.GetForeColor(ObjectState.Disabled);
                    }
                }
                if(state == ObjectState.Hot)
                    color = GetElementColor(element, "HotTextColor");
                if(!color.IsEmpty)
                    return color;
                color = element.GetForeColor(state);
                if(!color.IsEmpty)
                    return color;
                return element.Color.GetForeColor();
            }
            return base.GetItemForeColor(e, state, defaultColor);
        }
        /// <summary>
        /// A missing property yields Color.Empty, which the callers treat as not set.
        /// </summary>
        internal static Color GetElementColor(SkinElement element, string propName) {
            object res = element.Properties.GetColor(propName);
            if(res != null) return (Color)res;
            return Color.Empty;
        }
    }
    /// <summary>
    /// Wraps a view-info item to expose its index and data item. Painter creates a new painter on
    /// each read.
    /// </summary>
    public class ListItemActionInfo : ObjectInfoArgs {
        protected BaseListBoxViewInfo.ItemInfo info;
        public ListItemActionInfo(BaseListBoxViewInfo.ItemInfo info) {
            this.info = info;
        }
        public int ItemIndex { get { return info.Index; } }
        public object Item { get { return info.Item; } }
        public virtual ObjectPainter Painter { get { return new ListItemActionPainter(); } }
    }
    public class ListItemDeleteActionInfo : ListItemActionInfo {
        public ListItemDeleteActionInfo(BaseListBoxViewInfo.ItemInfo info) : base(info) { }
        public override ObjectPainter Painter { get { return new ListItemDeleteActionPainter(); } }
        /// <summary>
        /// Returns null when there is no item or no owning list box control. Otherwise it returns
        /// the delete button element from the editors skin of that control's look and feel.
        /// </summary>
        public SkinElement SkinElement {
            get {
                if(info == null || info.ListBoxControl == null) return null;
                return EditorsSkins.GetSkin(info.ListBoxControl.LookAndFeel)[EditorsSkins.SkinDeleteListBoxButton];
            }
        }
    }
    /// <summary>
    /// Minimum size is a fixed 10 by 10. Actions are red normally, green when the state is exactly
    /// Hot, and yellow whenever Pressed is set, with pressed taking priority.
    /// </summary>
    public class ListItemActionPainter : ObjectPainter {
        public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
            return new Rectangle(0, 0, 10, 10);
        }
        public override void DrawObject(ObjectInfoArgs e) {
            Brush brush = Brushes.Red;
            if(e.State == ObjectState.Hot)
                brush = Brushes.Green;
            if((e.State & ObjectState.Pressed) == ObjectState.Pressed)
                brush = Brushes.Yellow;
            e.Cache.FillRectangle(brush, e.Bounds);
        }
    }
    public class ListItemActionCollection : System.Collections.ObjectModel.Collection<ListItemActionInfo> {
        public ListItemActionCollection() { }
        /// <summary>
        /// Starts from the first action with non-empty bounds and stretches the width to the right
        /// edge of each later non-empty one, keeping the first one's X, Y and height. For example,
        /// (100,0,10,10) followed by (115,0,10,10) gives (100,0,25,10). Returns empty when no
        /// action has bounds.
        /// </summary>
        public Rectangle Bounds {
            get {
                Rectangle res = Rectangle.Empty;
                if(this.Count == 0) return Rectangle.Empty;
                for(int n = 0; n < this.Count; n++) {
                    ListItemActionInfo item = this[n];
                    if(!item.Bounds.IsEmpty) {
                        if(res.IsEmpty)
                            res = item.Bounds;
                        else
                            res.Width = item.Bounds.Right - res.X;
                    }
                }
                return res;
            }
        }
    }
}

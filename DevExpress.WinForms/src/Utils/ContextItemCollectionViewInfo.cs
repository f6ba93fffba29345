/*
 * Holds the view infos of a context item collection and their layout, which stay valid until the
 * collection's change index or the owner's display bounds change. CalcItems rebuilds everything in
 * a fixed order. It sizes each item, cuts the top and bottom strips from the display, then cuts
 * the side strips from the band between them and centers the center panel in that band. Next it
 * lays out each panel and finally places the anchored items. Pointer handling works on the result:
 * hit, hover and pressed state and the cursor come from a mouse location, skipping hidden or
 * unfitted items. Automatic items fade through a single animation, read back as a coefficient or
 * per-part opacities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Animation;
namespace DevExpress.Utils {
	/// <summary>
	/// Lays out the items of a context item collection over its owner's display bounds: five
	/// panels (top, bottom, near, far and center), each holding its items at the near, center or
	/// far position, then the items anchored to others. It also keeps the hover state and the
	/// fade of the automatic items.
	/// </summary>
	public class ContextItemCollectionViewInfo : ISupportXtraAnimation {
		/// <summary>
		/// A shared key under which this object's fade animation is stored and looked up.
		/// </summary>
		static readonly object animationId = new object();
		readonly List<ContextItemViewInfo> items = new List<ContextItemViewInfo>();
		/// <summary>
		/// isReady, readyChangeIndex and readyDisplayBounds record what CalcItems ran against, and
		/// IsReady compares them with the current values.
		/// </summary>
		bool isReady, shouldShowAutoItems;
		int readyChangeIndex;
		Rectangle readyDisplayBounds;
		/// <summary>
		/// Changed only through HoverItem, so hover-out and hover-in calls stay paired.
		/// </summary>
		ContextItemViewInfo hoverItem;
		public ContextItemCollectionViewInfo(ContextItemCollection collection, ContextItemCollectionOptions options, ISupportContextItems owner) {
			Collection = collection;
			Options = options;
			Owner = owner;
		}
		public ContextItemCollection Collection { get; private set; }
		public ContextItemCollectionOptions Options { get; private set; }
		public ISupportContextItems Owner { get; private set; }
		public Control OwnerControl { get { return Owner == null ? null : Owner.Control; } }
		public List<ContextItemViewInfo> Items { get { return items; } }
		/// <summary>
		/// Reading direction comes from the owner control. Without a control, the layout is
		/// left-to-right.
		/// </summary>
		public bool IsRightToLeft { get { return OwnerControl != null && OwnerControl.RightToLeft == RightToLeft.Yes; } }
		public Rectangle TopPanelBounds { get; private set; }
		public Rectangle BottomPanelBounds { get; private set; }
		public Rectangle CenterPanelBounds { get; private set; }
		public Rectangle NearPanelBounds { get; private set; }
		public Rectangle FarPanelBounds { get; private set; }
		public float HoverItemOpacity { get { return Options.HoverStateOpacity; } }
		public float NormalItemOpacity { get { return Options.NormalStateOpacity; } }
		public Point MousePosition { get; set; }
		public Cursor PrevCursor { get; set; }
		public bool StopAnimation { get; set; }
		/// <summary>
		/// The layout stands while the collection has not changed and the owner's display bounds
		/// are the same.
		/// </summary>
		public bool IsReady {
			// isReady alone is not enough: a different ChangeIndex or DisplayBounds makes the
			// layout stale.
			get { return isReady && readyChangeIndex == CollectionChangeIndex && readyDisplayBounds == Owner.DisplayBounds; }
		}
		/// <summary>
		/// A collection without an owner reports 0, so its layout goes stale only when the bounds
		/// change.
		/// </summary>
		int CollectionChangeIndex { get { return Collection.Owner == null ? 0 : Collection.Owner.ChangeIndex; } }
		public ContextItemViewInfo HoverItem {
			get { return hoverItem; }
			set {
				// Setting the current item again does nothing. Otherwise the old item gets
				// OnHoverOut before the new item gets OnHoverIn.
				if(hoverItem == value) return;
				ContextItemViewInfo prev = hoverItem;
				hoverItem = value;
				if(prev != null) prev.OnHoverOut();
				if(value != null) value.OnHoverIn();
			}
		}
		public virtual void CalcItems() {
			// New view infos replace the old ones, so hit and pressed info held on the old ones
			// does not carry over.
			Items.Clear();
			foreach(ContextItem item in Collection) {
				ContextItemViewInfo info = item.CreateViewInfo(this);
				// Sizes must come first, because each panel's thickness comes from its largest
				// item.
				info.CalcBestSize();
				Items.Add(info);
			}
			Rectangle display = Owner.DisplayBounds;
			// The top and bottom strips span the full display width. A panel without items gives
			// Rectangle.Empty and takes no space.
			TopPanelBounds = CalcHorizontalPanel(ContextItemPanel.Top, display, Options.TopPanelPadding, false);
			BottomPanelBounds = CalcHorizontalPanel(ContextItemPanel.Bottom, display, Options.BottomPanelPadding, true);
			// Example: a display 200 high with a 30-high top strip and no bottom strip gives a
			// band from 30 to 200 below the display top.
			Rectangle middle = Rectangle.FromLTRB(display.Left, TopPanelBounds.IsEmpty ? display.Top : TopPanelBounds.Bottom,
				display.Right, BottomPanelBounds.IsEmpty ? display.Bottom : BottomPanelBounds.Top);
			// Left and Right follow the reading direction: in right-to-left, the Left panel sits
			// at the right edge of the band.
			Rectangle left = CalcVerticalPanel(ContextItemPanel.Left, middle, Options.NearPanelPadding, IsRightToLeft);
			Rectangle right = CalcVerticalPanel(ContextItemPanel.Right, middle, Options.FarPanelPadding, !IsRightToLeft);
			NearPanelBounds = left;
			FarPanelBounds = right;
			// The center panel is sized to its row of items and centered in the whole band,
			// without subtracting the side strips.
			CenterPanelBounds = CalcCenterPanel(middle, Options.CenterPanelPadding);
			// Top, bottom and center lay their items in a row, while the side panels lay theirs in
			// a column.
			LayoutPanel(ContextItemPanel.Top, TopPanelBounds, Options.TopPanelPadding, true);
			LayoutPanel(ContextItemPanel.Bottom, BottomPanelBounds, Options.BottomPanelPadding, true);
			LayoutPanel(ContextItemPanel.Center, CenterPanelBounds, Options.CenterPanelPadding, true);
			LayoutPanel(ContextItemPanel.Left, NearPanelBounds, Options.NearPanelPadding, false);
			LayoutPanel(ContextItemPanel.Right, FarPanelBounds, Options.FarPanelPadding, false);
			// Anchored items belong to no panel, so they are placed last, after the panel items
			// they may refer to.
			LayoutAnchoredItems();
			// Recorded last, so IsReady matches this collection state and display.
			readyChangeIndex = CollectionChangeIndex;
			readyDisplayBounds = display;
			isReady = true;
		}
		List<ContextItemViewInfo> GetPanelItems(ContextItemPanel panel) {
			List<ContextItemViewInfo> res = new List<ContextItemViewInfo>();
			foreach(ContextItemViewInfo info in Items)
				if(info.Item.AnchorElement == null && info.Item.AlignmentOptions.Panel == panel) res.Add(info);
			return res;
		}
		Rectangle CalcHorizontalPanel(ContextItemPanel panel, Rectangle display, Padding padding, bool atBottom) {
			int height = 0;
			foreach(ContextItemViewInfo info in GetPanelItems(panel)) height = Math.Max(height, info.Size.Height);
			// No items, or only zero-height ones, means there is no strip.
			if(height == 0) return Rectangle.Empty;
			height += padding.Vertical;
			// Example: a tallest item of 24 with padding 4 above and 4 below gives a strip 32
			// high, which at the bottom starts 32 above display.Bottom.
			return new Rectangle(display.X, atBottom ? display.Bottom - height : display.Y, display.Width, height);
		}
		Rectangle CalcVerticalPanel(ContextItemPanel panel, Rectangle middle, Padding padding, bool atRight) {
			int width = 0;
			foreach(ContextItemViewInfo info in GetPanelItems(panel)) width = Math.Max(width, info.Size.Width);
			if(width == 0) return Rectangle.Empty;
			width += padding.Horizontal;
			// The width is the widest item plus the horizontal padding. An atRight strip ends at
			// middle.Right.
			return new Rectangle(atRight ? middle.Right - width : middle.X, middle.Y, width, middle.Height);
		}
		Rectangle CalcCenterPanel(Rectangle middle, Padding padding) {
			List<ContextItemViewInfo> panelItems = GetPanelItems(ContextItemPanel.Center);
			if(panelItems.Count == 0) return Rectangle.Empty;
			Size size = CalcLineSize(panelItems, true);
			size.Width += padding.Horizontal;
			size.Height += padding.Vertical;
			// Example: a 300x100 band and a 68x24 line with padding 2 all round give 72x28, placed
			// at offset (114, 36).
			return new Rectangle(middle.X + (middle.Width - size.Width) / 2, middle.Y + (middle.Height - size.Height) / 2, size.Width, size.Height);
		}
		Size CalcLineSize(List<ContextItemViewInfo> line, bool horizontal) {
			int length = 0, thickness = 0;
			foreach(ContextItemViewInfo info in line) {
				// Options.Indent goes between items, never before the first: three items 20 wide
				// with indent 4 give 20+4+20+4+20 = 68.
				if(length > 0) length += Options.Indent;
				length += horizontal ? info.Size.Width : info.Size.Height;
				thickness = Math.Max(thickness, horizontal ? info.Size.Height : info.Size.Width);
			}
			// The line's length becomes the width for a row and the height for a column.
			return horizontal ? new Size(length, thickness) : new Size(thickness, length);
		}
		/// <summary>
		/// Near items run from the start of the panel, far items from its end and center items
		/// around its middle, Options.Indent apart; each is centered across the panel. An item
		/// that does not fit in the panel is marked so and not drawn.
		/// </summary>
		void LayoutPanel(ContextItemPanel panel, Rectangle bounds, Padding padding, bool horizontal) {
			if(bounds.IsEmpty) return;
			// Items are placed and checked for fit against the panel minus its padding.
			Rectangle content = new Rectangle(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Horizontal, bounds.Height - padding.Vertical);
			List<ContextItemViewInfo> panelItems = GetPanelItems(panel);
			// Only rows are mirrored in right-to-left; columns keep top-to-bottom order.
			bool reverse = horizontal && IsRightToLeft;
			foreach(ContextItemPosition position in new[] { ContextItemPosition.Near, ContextItemPosition.Center, ContextItemPosition.Far }) {
				// Each position forms its own line, placed independently, so the near, center and
				// far lines can overlap in a small panel.
				List<ContextItemViewInfo> line = panelItems.FindAll(i => i.Item.AlignmentOptions.Position == position);
				if(line.Count == 0) continue;
				int start = horizontal ? content.X : content.Y, end = horizontal ? content.Right : content.Bottom;
				int length = horizontal ? CalcLineSize(line, true).Width : CalcLineSize(line, false).Height;
				// In a mirrored row near and far swap places, while center stays.
				ContextItemPosition actual = !reverse || position == ContextItemPosition.Center ? position :
					position == ContextItemPosition.Near ? ContextItemPosition.Far : ContextItemPosition.Near;
				int pos = actual == ContextItemPosition.Near ? start : actual == ContextItemPosition.Far ? end - length : start + (end - start - length) / 2;
				// Reversing puts the line's first item rightmost in a mirrored row.
				if(reverse) line.Reverse();
				foreach(ContextItemViewInfo info in line) {
					Rectangle r = horizontal ?
						new Rectangle(pos, content.Y + (content.Height - info.Size.Height) / 2, info.Size.Width, info.Size.Height) :
						new Rectangle(content.X + (content.Width - info.Size.Width) / 2, pos, info.Size.Width, info.Size.Height);
					// These flags make IsShown skip the item for hit testing and hover.
					info.IsNotFittedWidth = r.Left < content.Left || r.Right > content.Right;
					info.IsNotFittedHeight = r.Top < content.Top || r.Bottom > content.Bottom;
					info.CalcViewInfo(r);
					// The next item starts after this one plus the indent.
					pos += (horizontal ? info.Size.Width : info.Size.Height) + Options.Indent;
				}
			}
		}
		void LayoutAnchoredItems() {
			// AnchorLayoutHelper.CalcOrder gets every item, and items without an anchor element
			// are skipped in the loop.
			List<IAnchored> all = new List<IAnchored>(Items);
			foreach(IAnchored element in AnchorLayoutHelper.CalcOrder(all)) {
				ContextItemViewInfo info = (ContextItemViewInfo)element;
				if(info.Item.AnchorElement == null) continue;
				// Bounds are reset to the item's size at the origin before LayoutToAnchor works
				// out the final rectangle.
				info.Bounds = new Rectangle(Point.Empty, info.Size);
				Rectangle r = AnchorLayoutHelper.LayoutToAnchor(info);
				// Anchored items have both not-fitted flags cleared, so IsShown does not exclude
				// them for fit.
				info.IsNotFittedWidth = info.IsNotFittedHeight = false;
				info.CalcViewInfo(r);
			}
		}
		public ContextItemViewInfo GetItemViewInfo(ContextItem item) {
			// Returns null for an item without a view info, for example before CalcItems has run.
			return Items.Find(i => i.Item == item);
		}
		/// <summary>
		/// A panel holding only automatic items fades with them.
		/// </summary>
		public Color GetPanelColor(ContextItemPanel panel) {
			// Left takes the near color and every other value past Center takes the far color,
			// whatever the reading direction.
			Color color = panel == ContextItemPanel.Top ? Options.TopPanelColor : panel == ContextItemPanel.Bottom ? Options.BottomPanelColor :
				panel == ContextItemPanel.Center ? Options.CenterPanelColor : panel == ContextItemPanel.Left ? Options.NearPanelColor : Options.FarPanelColor;
			// Alpha scales with the fade, so alpha 200 at coefficient 0.5 becomes 100.
			if(color.IsEmpty || GetPanelItems(panel).Exists(i => i.GetActualVisibility() == ContextItemVisibility.Visible)) return color;
			return Color.FromArgb((int)(color.A * GetCurrentAnimationCoeff()), color);
		}
		public List<ContextItemViewInfo> GetViewInfosByVisibility(ContextItemVisibility visibility) {
			return Items.FindAll(i => i.GetActualVisibility() == visibility);
		}
		public bool ShouldCheckItemsInfoBeforeDraw() { return true; }
		/// <summary>
		/// Whether the pointer is over the activation area, so the automatic items show; the change
		/// fades them in or out when the options animate.
		/// </summary>
		public bool ShouldShowAutoItems {
			get { return shouldShowAutoItems; }
			set {
				// An unchanged value starts no animation and no redraw.
				if(shouldShowAutoItems == value) return;
				// The fade starts from the current progress, so reversing mid-fade continues from
				// there instead of jumping.
				float from = GetCurrentAnimationCoeff();
				shouldShowAutoItems = value;
				if(CanAnimate && Options.AnimationTime > 0) {
					// The sequence animation runs in time units, from from * AnimationTime to
					// AnimationTime or 0. The float animation runs the coefficient to 1 or 0.
					if(Options.GetAnimationType() == ContextAnimationType.SequenceAnimation)
						XtraAnimator.Current.AddAnimation(new WaveAnimationInfo(this, SequenceLength, animationId, Options.AnimationTime, from * Options.AnimationTime, value ? Options.AnimationTime : 0));
					else
						XtraAnimator.Current.AddAnimation(new ContextFloatAnimationInfo(this, animationId, Options.AnimationTime, from, value ? 1f : 0f));
				}
				// Redraws whether or not an animation was added, so without animation the new
				// state shows at once.
				Owner.Redraw(Owner.DrawBounds);
			}
		}
		/// <summary>
		/// How far the automatic items have faded in: 0 hidden, 1 shown.
		/// </summary>
		public float GetCurrentAnimationCoeff() {
			// Reads whichever animation is stored under animationId. With none, the answer is the
			// target state.
			BaseAnimationInfo info = XtraAnimator.Current.Get(this, animationId);
			if(info is FloatAnimationInfo) return ((FloatAnimationInfo)info).Value;
			// Wave progress is the elapsed time as a fraction of AnimationTime.
			if(info is WaveAnimationInfo) return ((WaveAnimationInfo)info).CurrentTime / Options.AnimationTime;
			return ShouldShowAutoItems ? 1f : 0f;
		}
		/// <summary>
		/// A sequence animation shows the parts of an item (the stars of a rating) one after
		/// another: one opacity a part.
		/// </summary>
		int SequenceLength {
			get {
				// There is one part per item at least. Example: two items, one a rating with 5
				// stars, give 5 parts.
				int length = Items.Count;
				foreach(ContextItemViewInfo info in Items)
					if(info.Item is RatingContextButton) length = Math.Max(length, ((RatingContextButton)info.Item).ItemCount);
				return length;
			}
		}
		public List<float> GetCurrentOpacities() {
			WaveAnimationInfo wave = XtraAnimator.Current.Get(this, animationId) as WaveAnimationInfo;
			// A wave that has not started gives no opacities, so the steady state is used instead.
			if(wave != null && wave.IsStarted) return wave.Opacities;
			float coeff = ShouldShowAutoItems ? 1f : 0f;
			List<float> res = new List<float>();
			// When not animating, every part shares 1 or 0, and the list length equals
			// SequenceLength.
			for(int i = 0; i < SequenceLength; i++) res.Add(coeff);
			return res;
		}
		/// <summary>
		/// Removes every animation the animator holds for this object, including the fade.
		/// </summary>
		public void StopAllAnimations() { XtraAnimator.RemoveObject(this); }
		public bool CanAnimate {
			get {
				ContextAnimationType type = Options.GetAnimationType();
				// There is no animation when StopAnimation is set, when the options choose None,
				// or when there is no owner control.
				return !StopAnimation && type != ContextAnimationType.None && OwnerControl != null;
			}
		}
		bool IsShown(ContextItemViewInfo info) {
			ContextItemVisibility visibility = info.GetActualVisibility();
			// Hidden or unfitted items never count as shown and Visible ones always do, while the
			// rest show only while ShouldShowAutoItems is set.
			if(visibility == ContextItemVisibility.Hidden || info.IsNotFittedWidth || info.IsNotFittedHeight) return false;
			return visibility == ContextItemVisibility.Visible || ShouldShowAutoItems;
		}
		/// <summary>
		/// The topmost shown item under the point (items are drawn in order, so the last wins).
		/// </summary>
		public ContextItemViewInfo GetItemViewInfoByLocation(Point location) {
			for(int i = Items.Count - 1; i >= 0; i--)
				if(IsShown(Items[i]) && Items[i].Bounds.Contains(location)) return Items[i];
			return null;
		}
		public void UpdateContextButtonHitInfo(Point location) {
			ContextItemViewInfo hover = null;
			// Every shown item gets fresh hit info and every other item's info is cleared. When
			// several items are hit, the last one in order becomes the hover item.
			foreach(ContextItemViewInfo info in Items) {
				info.HitInfo = IsShown(info) ? info.CalcHitInfo(location) : null;
				if(info.HitInfo != null) hover = info;
			}
			HoverItem = hover;
		}
		public void UpdateContextButtonPressedInfo(Point location) {
			// Only the topmost item under the point gets pressed info, and that info also decides
			// the pressed glyph in GetActualGlyph.
			ContextItemViewInfo pressed = GetItemViewInfoByLocation(location);
			foreach(ContextItemViewInfo info in Items)
				info.PressedInfo = info == pressed ? info.CalcHitInfo(location) : null;
		}
		public void UpdateHyperlinkCursor(Point location) {
			ContextButtonViewInfo button = HoverItem as ContextButtonViewInfo;
			// Only a hovered button with HTML text and a link under the point changes the cursor.
			if(button != null && button.AllowHtmlText && button.StringInfo.GetLinkByPoint(location) != null)
				SetCursor(Cursors.Hand);
		}
		public void SetCursor(Cursor cursor) {
			// A null cursor or a missing owner control leaves the cursor as it is.
			if(cursor != null && OwnerControl != null) OwnerControl.Cursor = cursor;
		}
		/// <summary>
		/// The animation interface gets the same owner control, which may be null.
		/// </summary>
		Control ISupportXtraAnimation.OwnerControl { get { return OwnerControl; } }
	}
}

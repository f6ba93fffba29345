/*
 * Turns mouse, size and animation events from an owner control into updates of a
 * ContextItemCollectionViewInfo: pointer position, auto-item visibility, hit info, cursor and
 * pressed-item state. A click counts only when mouse-down and mouse-up land on the same enabled
 * item; PressedItem holds that item between the two calls. Most handlers return false without
 * acting when the view info or its owner, collection or options are missing, so callers can tell
 * whether the event was handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils {
	public class ContextItemCollectionHandler {
		public ContextItemCollectionHandler() : this(null) { }
		public ContextItemCollectionHandler(ContextItemCollectionViewInfo collectionViewInfo) {
			this.ViewInfo = collectionViewInfo;
			this.lockUpdate = 0;
		}
		public ContextItemCollectionViewInfo ViewInfo { get; set; }
		protected Cursor PrevCursor { get; set; }
		protected Cursor DefaultCursor { get { return Cursors.Arrow; } }
		/// <summary>
		/// Shows auto items only while the pointer is inside the owner's activation bounds, and
		/// computes the item layout first if the view info is not ready. It then refreshes hit info
		/// and cursors. Nothing happens in design mode.
		/// </summary>
		public virtual void UpdateItemsByMouse(Point location) {
			if (ViewInfo == null) return;
			if (ViewInfo.Owner.DesignMode) return;
			ViewInfo.MousePosition = location;
			if (ViewInfo.Owner.ActivationBounds.Contains(location)) {
				CheckViewInfo();
				ViewInfo.ShouldShowAutoItems = true;
			} else ViewInfo.ShouldShowAutoItems = false;
			ViewInfo.UpdateContextButtonHitInfo(location);
			UpdateCursor(location);
			ViewInfo.UpdateHyperlinkCursor(location);
		}
		/// <summary>
		/// Saves the control's cursor before the first override and restores it once the pointer is
		/// over neither an item nor any of the five panels. The item cursor takes precedence over
		/// the panel cursor. After a restore PrevCursor is cleared, so the next override saves
		/// whatever cursor is current then.
		/// </summary>
		private void UpdateCursor(Point location) { 
			if (PrevCursor == null)
				PrevCursor = ViewInfo.OwnerControl.Cursor;
			if (ViewInfo.HoverItem != null) {
				ViewInfo.SetCursor(ViewInfo.Options.ItemCursor);
				return;
			} 
			if (ViewInfo.TopPanelBounds.Contains(location) || ViewInfo.BottomPanelBounds.Contains(location) || ViewInfo.CenterPanelBounds.Contains(location) ||
				ViewInfo.NearPanelBounds.Contains(location) || ViewInfo.FarPanelBounds.Contains(location)) {
				ViewInfo.SetCursor(ViewInfo.Options.PanelCursor);
				return;
			}
			ViewInfo.SetCursor(PrevCursor);
			PrevCursor = null;
		}
		protected virtual void CheckViewInfo() {
			if (ViewInfo == null || ViewInfo.IsReady) return;
			ViewInfo.CalcItems();
		}
		public virtual bool OnMouseMove(MouseEventArgs e) {
			if (IsEmptyViewInfo) return false;
			UpdateItemsByMouse(e.Location);
			// The pressed item gets move events only while it is enabled.
			if (PressedItem != null && PressedItem.Item.Enabled) PressedItem.OnMouseMove(e);
			return true;
		}
		protected virtual Point GetCurrentMousePosition() {
			return Control.MousePosition;
		}
		public virtual bool OnMouseEnter(EventArgs e) { 
			if (IsEmptyViewInfo) return false;
			ViewInfo.PrevCursor = null;
			// Enter carries no location, so the current screen position is converted to client
			// coordinates.
			UpdateItemsByMouse(ViewInfo.OwnerControl.PointToClient(GetCurrentMousePosition()));
			return true;
		}
		public virtual bool OnMouseLeave(EventArgs e) {
			if (IsEmptyViewInfo) return false;
			// int.MinValue puts the tracked position outside every bounds check. Hit info is
			// refreshed with a point 10 pixels above and left of the display bounds, so no button
			// counts as hit.
			ViewInfo.MousePosition = new Point(int.MinValue, int.MinValue);
			ViewInfo.ShouldShowAutoItems = false;
			ViewInfo.UpdateContextButtonHitInfo(new Point(ViewInfo.Owner.DisplayBounds.Location.X - 10, ViewInfo.Owner.DisplayBounds.Location.Y - 10));
			ClearPressedInfo();
			// With the position off-area, UpdateCursor restores the saved cursor unless a hover
			// item remains.
			UpdateCursor(ViewInfo.MousePosition);
			return true;
		}
		ContextItemViewInfo pressedItem = null;
		protected ContextItemViewInfo PressedItem {
			get { return pressedItem; }
			// Redraws the old and new items' bounds only when the value actually changes, so
			// repeated presses on one item cause no repaint.
			set {
				if (PressedItem == value) return;
				ContextItemViewInfo prev = PressedItem;
				this.pressedItem = value;
				OnPressedItemChanged(prev, PressedItem);
			}
		}
		protected virtual void OnPressedItemChanged(ContextItemViewInfo prev, ContextItemViewInfo current) {
			if(prev != null) {
				ViewInfo.Owner.Redraw(prev.RedrawBounds);
			}
			if (current != null) {
				ViewInfo.Owner.Redraw(current.RedrawBounds);
			}
		}
		private void ClearPressedInfo() {
			if (PressedItem != null && PressedItem.PressedInfo != null)
				PressedItem.PressedInfo.Clear();
			PressedItem = null;
		}
		/// <summary>
		/// Nonzero only while OnMouseUp runs. Any mouse-down or mouse-up that arrives during an
		/// item's click handling is ignored.
		/// </summary>
		int lockUpdate = 0;
		public virtual bool OnMouseUp(MouseEventArgs e) {
			if (IsEmptyViewInfo || lockUpdate != 0) return false;
			lockUpdate++;
			ContextItemViewInfo info = ViewInfo.GetItemViewInfoByLocation(e.Location);
			// The release must hit the same enabled item that was pressed; releasing elsewhere
			// only clears the pressed state.
			if (PressedItem != null && info == PressedItem && PressedItem.Item.Enabled) {
				PressedItem.OnItemClick(e);
				// Checked again because the click handler may reach code, such as OnMouseLeave,
				// that clears PressedItem.
				if (PressedItem != null) {
					PressedItem.OnMouseUp(e);
				}
				ClearPressedInfo();
				lockUpdate--;
				return true;				
			}
			ClearPressedInfo();
			lockUpdate--;
			return false;
		}
		private bool IsEmptyViewInfo {
			get {
				return ViewInfo == null || ViewInfo.Owner == null || ViewInfo.Collection == null || ViewInfo.Options == null;
			}
		}
		public virtual bool OnMouseDown(MouseEventArgs e) {
			if (IsEmptyViewInfo || lockUpdate != 0) return false;
			// Returns true for any item under the pointer, even a disabled one. Only enabled items
			// get pressed hit info and a redraw.
			PressedItem = ViewInfo.GetItemViewInfoByLocation(e.Location);
			if (PressedItem != null && PressedItem.Item.Enabled) {
				ViewInfo.UpdateContextButtonHitInfo(e.Location);
				ViewInfo.UpdateContextButtonPressedInfo(e.Location);
				ViewInfo.Owner.Redraw(PressedItem.RedrawBounds); 
			}
			return PressedItem != null;
		}
		/// <summary>
		/// Unlike the mouse handlers, this checks only for a missing view info. It then recomputes
		/// layout and repaints immediately.
		/// </summary>
		public virtual bool OnSizeChanged(EventArgs e) {
			if (ViewInfo == null) return false;
			ViewInfo.CalcItems();
			ViewInfo.Owner.Redraw();
			ViewInfo.Owner.Update();
			return true;
		}
		/// <summary>
		/// Disabling clears hover, hides auto items and stops running animations. Enabling only
		/// lifts the stop flag.
		/// </summary>
		public virtual bool EnableInnerAnimation(bool enabled) {
			if (IsEmptyViewInfo) return false;
			if (enabled)
				ViewInfo.StopAnimation = false;
			else {
				ViewInfo.HoverItem = null;
				ViewInfo.ShouldShowAutoItems = false;
				ViewInfo.StopAnimation = true;
				ViewInfo.StopAllAnimations();
			}
			return true;
		}
	}
}

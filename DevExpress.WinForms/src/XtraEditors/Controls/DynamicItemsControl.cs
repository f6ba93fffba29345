/*
 * Base for a control that lays out values around a selected one. Subclasses supply neighbors,
 * display text, disabled state and the default value through virtual hooks, and InvalidValue marks
 * a slot with no value. It owns four appearances, created in the constructor and destroyed in
 * Dispose. Changes to SelectedValue, ItemPadding and MaxItemsCount call LayoutChanged. Mouse move,
 * enter and leave refresh ViewInfo.HotInfo through CalcHitInfo, which delegates to the view info
 * from CreateViewInfo.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Design;
using DevExpress.Utils.Editors;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Base;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Analytics.Utils;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.Utils.Text.Internal;

namespace DevExpress.XtraEditors.Controls {
	internal class DynamicItemsControl : BaseStyleControl {
		public DynamicItemsControl() : base() {
			this.appearanceItem = CreateAppearance();
			this.appearanceItemHighlight = CreateAppearance();
			this.appearanceItemSelected = CreateAppearance();
			this.appearanceItemDisabled = CreateAppearance();
			this.itemPadding = Padding.Empty;
			// A virtual call from the constructor: an override runs before the derived class's
			// constructor body, so it must not depend on fields that body sets.
			this.selectedValue = GetDefaultValue();
		}
		protected internal virtual bool GetIsBestFit() { return false; }
		public DynamicItemsControlSelectionMode SelectionMode { get; set; }
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			base.SetBoundsCore(x, y, width, height, specified);
		}
		protected virtual object GetDefaultValue() {
			return null;
		}
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			DestroyAppearance(appearanceItem);
			DestroyAppearance(appearanceItemDisabled);
			DestroyAppearance(appearanceItemSelected);
			DestroyAppearance(appearanceItemHighlight);
		}
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new DynamicItemsControlViewInfo(this); }
		protected override BaseControlPainter CreatePainter() { return new DynamicItemsControlPainter(); }
		/// <summary>
		/// Designer convention: AppearanceItem is written to designer code only when this returns
		/// true, and the appearance itself decides.
		/// </summary>
		bool ShouldSerializeAppearanceItem() { return AppearanceItem.ShouldSerialize(); }
		[DXCategory(CategoryName.Appearance)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItem { get { return appearanceItem; } }
		bool ShouldSerializeAppearanceItemHighlight() { return AppearanceItemHighlight.ShouldSerialize(); }
		[DXCategory(CategoryName.Appearance)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemHighlight { get { return appearanceItemHighlight; } }
		bool ShouldSerializeAppearanceItemSelected() { return AppearanceItemSelected.ShouldSerialize(); }
		[DXCategory(CategoryName.Appearance)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemSelected { get { return appearanceItemSelected; } }
		bool ShouldSerializeAppearanceItemDisabled() { return AppearanceItemDisabled.ShouldSerialize(); }
		[DXCategory(CategoryName.Appearance)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemDisabled { get { return appearanceItemDisabled; } }
		[DXCategory(CategoryName.Layout)]
		public Padding ItemPadding {
			get { return itemPadding; }
			set {
				if (ItemPadding == value) return;
				itemPadding = value;
				LayoutChanged();
			}
		}
		protected internal virtual object GetCenterValue() { return SelectedValue; }
		protected internal virtual string GetDisplayText(object value) { if (value != null) return value.ToString(); return ""; }
		/// <summary>
		/// The base control has no neighbors and returns null; MonthItemsControl overrides both to
		/// step one month.
		/// </summary>
		protected internal virtual object GetPrevValue(object value) { return null; }
		protected internal virtual object GetNextValue(object value) { return null; }
		protected internal virtual object MinValueItem { get { return InvalidValue; } }
		public object SelectedValue {
			get { return selectedValue; }
			set {
				// object.Equals handles null on either side and compares boxed values by content,
				// so assigning an equal DateTime again triggers no layout or repaint.
				if(object.Equals(selectedValue, value)) return;
				selectedValue = value;
				OnSelectedValueChanged();
			}
		}
		protected virtual void OnSelectedValueChanged() {
			LayoutChanged();
			// Control.Update paints any invalidated area right away rather than on the next queued
			// paint message.
			Update();
		}
		public override Size GetPreferredSize(Size proposedSize) {
			// Graphics are borrowed for measuring and released in finally even if CalcBestFit
			// throws. Only the height comes from the best fit, so a current size of 200x30 and a
			// best fit of 150x120 give 200x120; proposedSize is ignored.
			ViewInfo.GInfo.AddGraphics(null, ScaleDPI);
			Size res;
			try {
				res = ViewInfo.CalcBestFit(ViewInfo.GInfo.Graphics);
				Size currentSize = Size;
				res = new Size(currentSize.Width, res.Height);
			} finally { ViewInfo.GInfo.ReleaseGraphics(); }
			return res;
		}
		/// <summary>
		/// Shared sentinel for a slot with no value; as a plain object it equals only itself, so
		/// object.Equals tests against it are reference checks.
		/// </summary>
		public static object InvalidValue = new object();
		int maxItemsCount = 7;
		public virtual int MaxItemsCount {
			get { return maxItemsCount; }
			set {
				// The count is forced to be odd before the comparison: 6 becomes 7, 0 becomes 1
				// and -2 becomes -1, so setting 6 while the count is 7 changes nothing.
				if(value % 2 == 0) value++;
				if(MaxItemsCount == value) return;
				maxItemsCount = value;
				LayoutChanged();
			}
		}
		AppearanceObject appearanceItem;
		AppearanceObject appearanceItemHighlight;
		AppearanceObject appearanceItemSelected;
		AppearanceObject appearanceItemDisabled;
		Padding itemPadding;
		object selectedValue;
		public override Size CalcBestSize() {
			return GetPreferredSize(Size.Empty);
		}
		protected internal virtual bool IsDisabledValue(object value) { return false; }
		public virtual DynamicItemsControlHitInfo CalcHitInfo(Point point) {
			var hitInfo = new DynamicItemsControlHitInfo() { HitPoint = point };
			ViewInfo.CalcHitInfo(hitInfo);
			return hitInfo;
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
		}
		protected internal new DynamicItemsControlViewInfo ViewInfo { get { return (DynamicItemsControlViewInfo)base.ViewInfo; } }
		protected override void OnMouseMove(MouseEventArgs e) {
			// Base handlers can mark the event handled only when e already is a DXMouseEventArgs;
			// a wrapper built here is never passed to them, so its Handled stays as created.
			DXMouseEventArgs ea = e is DXMouseEventArgs ? (DXMouseEventArgs)e : new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
			base.OnMouseMove(e);
			if(ea.Handled) return;
			ViewInfo.HotInfo = CalcHitInfo(e.Location);
		}
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			// A point far outside the control replaces the last mouse position, so hot tracking is
			// no longer computed from a point over the control.
			ViewInfo.HotInfo = CalcHitInfo(new Point(-10000, -10000));
		}
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			ViewInfo.HotInfo = CalcHitInfo(PointToClient(Control.MousePosition));
		}
		public virtual int GetActualMaxItemsCount() { return MaxItemsCount; }
	}
}

/*
 * Holds the display settings for a set of context items (opacities, panel paddings and colors,
 * indent, animation, HTML text, tooltips and cursors) alongside the item collection itself. Most
 * setters ignore an equal value, store the new one and pass the property name, old value and new
 * value to OnOptionsChanged, which bumps the owner's ChangeIndex and forwards the call.
 * ShowToolTips, AllowHtmlTextInToolTip, PanelCursor and ItemCursor store their values without
 * notifying anyone. The collection sets each inserted item's back-reference, raises
 * ItemCollectionChanged with the index, and notifies its owner after inserts, removals and clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;
using System.Drawing.Design;
namespace DevExpress.Utils {
	public class ContextItemCollectionOptions : BaseOptions {
		public ContextItemCollectionOptions() : this((IContextItemCollectionOptionsOwner)null) { }
		public ContextItemCollectionOptions(IContextItemCollectionOptionsOwner owner) {
			this.Owner = owner;
		}
		/// <summary>
		/// May be null; in that case option changes are stored but reported to no one.
		/// </summary>
		public IContextItemCollectionOptionsOwner Owner { get; private set; }
		float normalOpacity = 0.75f;
		[DefaultValue(0.75f), XtraSerializableProperty()]
		public float NormalStateOpacity {
			get { return normalOpacity; }
			set {
				if (NormalStateOpacity == value) return;
				float oldValue = NormalStateOpacity;
				normalOpacity = CheckOpacity(value);
				OnOptionsChanged("NormalStateOpacity", oldValue, NormalStateOpacity);
			}
		}
		/// <summary>
		/// Clamps an opacity into the range 0 to 1. For example, -0.2 becomes 0, 1.3 becomes 1 and
		/// 0.5 is kept.
		/// </summary>
		private float CheckOpacity(float value) {
			if (value > 1.0f) return 1.0f;
			if (value < 0.0f) return 0.0f;
			return value;
		}
		float hoverOpacity = 1f;
		[DefaultValue(1f), XtraSerializableProperty()]
		public float HoverStateOpacity {
			get { return hoverOpacity; }
			set {
				if (HoverStateOpacity == value) return;
				float oldValue = HoverStateOpacity;
				hoverOpacity = CheckOpacity(value);
				OnOptionsChanged("HoverStateOpacity", oldValue, HoverStateOpacity);
			}
		}
		float disabledOpacity = 0.6f;
		[DefaultValue(0.6f), XtraSerializableProperty()]
		public float DisabledStateOpacity {
			get { return disabledOpacity; }
			set {
				if (DisabledStateOpacity == value) return;
				float oldValue = DisabledStateOpacity;
				disabledOpacity = CheckOpacity(value);
				OnOptionsChanged("DisabledStateOpacity", oldValue, DisabledStateOpacity);
			}
		}
		bool allowGlyphSkinning;
		[DefaultValue(false), XtraSerializableProperty()]
		public bool AllowGlyphSkinning {
			get { return allowGlyphSkinning; }
			set {
				if (AllowGlyphSkinning == value) return;
				bool oldValue = AllowGlyphSkinning;
				allowGlyphSkinning = value;
				// The change is reported under the name AllowGlyphColorize rather than the
				// property's own name, so listeners must match that string.
				OnOptionsChanged("AllowGlyphColorize", oldValue, AllowGlyphSkinning);
			}
		}
		/// <summary>
		/// Each panel padding defaults to 5 on every side. Padding has no DefaultValue attribute
		/// here, so the WinForms designer uses the Reset and ShouldSerialize pair to restore the
		/// default and to skip saving it.
		/// </summary>
		Padding topPanelPadding = new Padding(5);
		void ResetTopPanelPadding() { this.TopPanelPadding = new Padding(5); }
		bool ShouldSerializeTopPanelPadding() { return this.TopPanelPadding != new Padding(5); }
		[XtraSerializableProperty()]
		public virtual Padding TopPanelPadding {
			get { return topPanelPadding; }
			set {
				if (TopPanelPadding == value) return;
				Padding oldValue = TopPanelPadding;
				topPanelPadding = value;
				OnOptionsChanged("TopPanelPadding", oldValue, TopPanelPadding);
			}
		}
		Padding bottomPanelPadding = new Padding(5);
		void ResetBottomPanelPadding() { this.BottomPanelPadding = new Padding(5); }
		bool ShouldSerializeBottomPanelPadding() { return this.BottomPanelPadding != new Padding(5); }
		[XtraSerializableProperty()]
		public virtual Padding BottomPanelPadding {
			get { return bottomPanelPadding; }
			set {
				if (BottomPanelPadding == value) return;
				Padding oldValue = BottomPanelPadding;
				bottomPanelPadding = value;
				OnOptionsChanged("BottomPanelPadding", oldValue, BottomPanelPadding);
			}
		}
		Padding centerPanelPadding = new Padding(5);
		void ResetCenterPanelPadding() { this.CenterPanelPadding = new Padding(5); }
		bool ShouldSerializeCenterPanelPadding() { return this.CenterPanelPadding != new Padding(5); }
		[XtraSerializableProperty()]
		public virtual Padding CenterPanelPadding {
			get { return centerPanelPadding; }
			set {
				if (CenterPanelPadding == value) return;
				Padding oldValue = CenterPanelPadding;
				centerPanelPadding = value;
				OnOptionsChanged("CenterPanelPadding", oldValue, CenterPanelPadding);
			}
		}
		Padding nearPanelPadding = new Padding(5);
		void ResetNearPanelPadding() { this.NearPanelPadding = new Padding(5); }
		bool ShouldSerializeNearPanelPadding() { return this.NearPanelPadding != new Padding(5); }
		[XtraSerializableProperty()]
		public virtual Padding NearPanelPadding {
			get { return nearPanelPadding; }
			set {
				if (NearPanelPadding == value) return;
				Padding oldValue = NearPanelPadding;
				nearPanelPadding = value;
				OnOptionsChanged("NearPanelPadding", oldValue, NearPanelPadding);
			}
		}
		Padding farPanelPadding = new Padding(5);
		void ResetFarPanelPadding() { this.FarPanelPadding = new Padding(5); }
		bool ShouldSerializeFarPanelPadding() { return this.FarPanelPadding != new Padding(5); }
		[XtraSerializableProperty()]
		public virtual Padding FarPanelPadding {
			get { return farPanelPadding; }
			set {
				if (FarPanelPadding == value) return;
				Padding oldValue = FarPanelPadding;
				farPanelPadding = value;
				OnOptionsChanged("FarPanelPadding", oldValue, FarPanelPadding);
			}
		}
		/// <summary>
		/// Color.Empty means no color is set. The color is serialized only once it is non-empty.
		/// </summary>
		Color topPanelColor = Color.Empty;
		void ResetTopPanelColor() { this.TopPanelColor = Color.Empty; }
		bool ShouldSerializeTopPanelColor() { return !this.TopPanelColor.IsEmpty; }
		[XtraSerializableProperty()]
		public Color TopPanelColor {
			get { return topPanelColor; }
			set {
				if (TopPanelColor == value) return;
				Color oldValue = TopPanelColor;
				topPanelColor = value;
				OnOptionsChanged("TopPanelColor", oldValue, TopPanelColor);
			}
		}
		Color bottomPanelColor = Color.Empty;
		void ResetBottomPanelColor() { this.BottomPanelColor = Color.Empty; }
		bool ShouldSerializeBottomPanelColor() { return !this.BottomPanelColor.IsEmpty; }
		[XtraSerializableProperty()]
		public Color BottomPanelColor {
			get { return bottomPanelColor; }
			set {
				if (BottomPanelColor == value) return;
				Color oldValue = BottomPanelColor;
				bottomPanelColor = value;
				OnOptionsChanged("BottomPanelColor", oldValue, BottomPanelColor);
			}
		}
		Color centerPanelColor = Color.Empty;
		void ResetCenterPanelColor() { this.CenterPanelColor = Color.Empty; }
		bool ShouldSerializeCenterPanelColor() { return !this.CenterPanelColor.IsEmpty; }
		[XtraSerializableProperty()]
		public Color CenterPanelColor {
			get { return centerPanelColor; }
			set {
				if (CenterPanelColor == value) return;
				Color oldValue = CenterPanelColor;
				centerPanelColor = value;
				OnOptionsChanged("CenterPanelColor", oldValue, CenterPanelColor);
			}
		}
		Color nearPanelColor = Color.Empty;
		void ResetNearPanelColor() { this.NearPanelColor = Color.Empty; }
		bool ShouldSerializeNearPanelColor() { return !this.NearPanelColor.IsEmpty; }
		[XtraSerializableProperty()]
		public Color NearPanelColor {
			get { return nearPanelColor; }
			set {
				if (NearPanelColor == value) return;
				Color oldValue = NearPanelColor;
				nearPanelColor = value;
				OnOptionsChanged("NearPanelColor", oldValue, NearPanelColor);
			}
		}
		Color farPanelColor = Color.Empty;
		void ResetFarPanelColor() { this.FarPanelColor = Color.Empty; }
		bool ShouldSerializeFarPanelColor() { return !this.FarPanelColor.IsEmpty; }
		[XtraSerializableProperty()]
		public Color FarPanelColor {
			get { return farPanelColor; }
			set {
				if (FarPanelColor == value) return;
				Color oldValue = FarPanelColor;
				farPanelColor = value;
				OnOptionsChanged("FarPanelColor", oldValue, FarPanelColor);
			}
		}
		/// <summary>
		/// No range check is applied, so any integer, including a negative one, is stored.
		/// </summary>
		int indent = 0;
		[DefaultValue(0), XtraSerializableProperty]
		public int Indent {
			get { return this.indent; }
			set {
				if (Indent == value) return;
				int oldValue = Indent;
				indent = value;
				OnOptionsChanged("Indent", oldValue, Indent);
			}
		}
		int animationTime = 200;
		[DefaultValue(200), XtraSerializableProperty]
		public int AnimationTime {
			get { return this.animationTime; }
			set {
				// Negative times are raised to 0 before the equality check. For example, setting
				// -50 while the time is already 0 changes nothing and raises no notification.
				value = Math.Max(value, 0);
				if (AnimationTime == value) return;
				int oldValue = AnimationTime;
				animationTime = value;
				OnOptionsChanged("AnimationTime", oldValue, AnimationTime);
			}
		}
		ContextAnimationType animationType = ContextAnimationType.Default;
		[DefaultValue(ContextAnimationType.Default), XtraSerializableProperty]
		public ContextAnimationType AnimationType {
			get { return this.animationType; }
			set {
				if (AnimationType == value) return;
				ContextAnimationType oldValue = AnimationType;
				animationType = value;
				OnOptionsChanged("AnimationType", oldValue, AnimationType);
			}
		}
		/// <summary>
		/// Default defers to the owner's animation type. Without an owner, Default itself is
		/// returned.
		/// </summary>
		protected internal virtual ContextAnimationType GetAnimationType() {
			if (AnimationType == ContextAnimationType.Default && Owner != null) return Owner.AnimationType;
			return AnimationType;
		}
		bool allowHtmlText = false;
		[DefaultValue(false), XtraSerializableProperty]
		public bool AllowHtmlText {
			get { return this.allowHtmlText; }
			set {
				if (AllowHtmlText == value) return;
				bool oldValue = AllowHtmlText;
				allowHtmlText = value;
				OnOptionsChanged("AllowHtmlText", oldValue, AllowHtmlText);
			}
		}
		/// <summary>
		/// Changing this raises no notification and leaves the owner's ChangeIndex untouched.
		/// </summary>
		bool showToolTips = true;
		[DefaultValue(true), XtraSerializableProperty]
		public bool ShowToolTips {
			get { return showToolTips; }
			set {
				if(showToolTips == value) return;
				showToolTips = value;
			}
		}
		DefaultBoolean allowHtmlTextInToolTip = DefaultBoolean.Default;
		[DefaultValue(DefaultBoolean.Default), XtraSerializableProperty]
		public DefaultBoolean AllowHtmlTextInToolTip {
			get { return allowHtmlTextInToolTip; }
			set {
				if(allowHtmlTextInToolTip == value) return;
				allowHtmlTextInToolTip = value;
			}
		}
		/// <summary>
		/// ChangeIndex is incremented before forwarding, so the owner's handler already sees the
		/// new index. Without an owner the change is silent.
		/// </summary>
		protected virtual void OnOptionsChanged(string propertyName, object oldValue, object newValue) {
			if (Owner != null) {
				Owner.ChangeIndex++;
				Owner.OnOptionsChanged(propertyName, oldValue, newValue);
			}
		}
		/// <summary>
		/// Neither cursor is marked XtraSerializableProperty, and changes to them are not reported.
		/// </summary>
		Cursor panelCursor = Cursors.Arrow;
		[DefaultValue(typeof(Cursor), "Arrow")]
		public Cursor PanelCursor {
			get { return panelCursor; }
			set {
				if(panelCursor == value) return;
				panelCursor = value;
			}
		}
		Cursor itemCursor = Cursors.Arrow;
		[DefaultValue(typeof(Cursor), "Arrow")]
		public Cursor ItemCursor {
			get { return itemCursor; }
			set {
				if(itemCursor == value) return;
				itemCursor = value;
			}
		}
		/// <summary>
		/// Derived classes override this so that Clone returns an instance of their own type.
		/// </summary>
		protected virtual ContextItemCollectionOptions CreateOptions() {
			return new ContextItemCollectionOptions();
		}
		/// <summary>
		/// The copy comes from the parameterless constructor, so it has no owner and reports its
		/// later changes to no one.
		/// </summary>
		public virtual ContextItemCollectionOptions Clone() {
			ContextItemCollectionOptions res = CreateOptions();
			res.Assign(this);
			return res;
		}
		/// <summary>
		/// Copies fields directly and bypasses the setters. No clamping runs and no per-property
		/// notification is sent; only a single ChangeIndex bump occurs at the end. This instance
		/// keeps its own owner.
		/// </summary>
		public virtual void Assign(ContextItemCollectionOptions options) {
			this.allowHtmlText = options.AllowHtmlText;
			this.normalOpacity = options.NormalStateOpacity;
			this.hoverOpacity = options.HoverStateOpacity;
			this.disabledOpacity = options.DisabledStateOpacity;
			this.allowGlyphSkinning = options.AllowGlyphSkinning;
			this.animationTime = options.AnimationTime;
			this.animationType = options.AnimationType;
			this.bottomPanelColor = options.BottomPanelColor;
			this.topPanelColor = options.TopPanelColor;
			this.centerPanelColor = options.CenterPanelColor;
			this.nearPanelColor = options.NearPanelColor;
			this.farPanelColor = options.FarPanelColor;
			this.bottomPanelPadding = options.BottomPanelPadding;
			this.indent = options.Indent;
			this.topPanelPadding = options.TopPanelPadding;
			this.centerPanelPadding = options.CenterPanelPadding;
			this.nearPanelPadding = options.NearPanelPadding;
			this.farPanelPadding = options.FarPanelPadding;
			this.showToolTips = options.ShowToolTips;
			this.allowHtmlTextInToolTip = options.AllowHtmlTextInToolTip;
			this.panelCursor = options.PanelCursor;
			this.itemCursor = options.ItemCursor;
			if (Owner != null) Owner.ChangeIndex++;
		}
	}
	/// <summary>
	/// Assigns, by type name, the editor that Visual Studio's property grid uses at design time for
	/// this collection.
	/// </summary>
	[Editor("DevExpress.XtraEditors.Design.ContextItemCollectionUITypeEditor, DevExpress.XtraEditors.v22.2.Design, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
	public class ContextItemCollection : CollectionBase, ICloneable, IEnumerable<ContextItem> {
		public ContextItemCollection() : this((IContextItemCollectionOwner)null) { }
		public ContextItemCollection(IContextItemCollectionOwner owner) {
			this.Owner = owner;
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextItemCollectionOptions Options { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IContextItemCollectionOwner Owner { get; set; }
		/// <summary>
		/// The setter goes through CollectionBase's set hooks, which this class does not override.
		/// The insert and remove handling below does not run for replaced items.
		/// </summary>
		public ContextItem this[int index] {
			get { return (ContextItem)this.List[index]; }
			set { List[index] = value; }
		}
		/// <summary>
		/// Linear scan using ordinal, case-sensitive string equality. With duplicate names the
		/// first match wins; with no match the result is null.
		/// </summary>
		public ContextItem this[string name] {
			get {
				for(int i = 0; i < this.List.Count; i++) {
					ContextItem item = this.List[i] as ContextItem;
					if(item.Name == name) return item;
				}
				return null;
			}
		}
		public int IndexOf(ContextItem item) {
			return this.List.IndexOf(item);
		}
		public int Add(ContextItem item) {
			return this.List.Add(item);
		}
		public void Insert(int index, ContextItem item) {
			this.List.Insert(index, item);
		}
		public void Remove(ContextItem item) {
			this.List.Remove(item);
		}
		public bool Contains(ContextItem item) {
			return this.List.Contains(item);
		}
		/// <summary>
		/// Add and Insert both end up here through CollectionBase. The item's back-reference is set
		/// before listeners and the owner are told.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) {
			base.OnInsertComplete(index, value);
			((ContextItem)value).Collection = this;
			RaiseItemCollectionChanged(index, false);
			OnCollectionChanged();
		}
		/// <summary>
		/// Does nothing without an owner. With one, it resolves anchors, bumps ChangeIndex and then
		/// notifies the owner, in that order.
		/// </summary>
		protected virtual void OnCollectionChanged() {
			if(Owner != null) {
				UpdateAnchorElements();
				Owner.ChangeIndex++;
				Owner.OnCollectionChanged();
			}
		}
		/// <summary>
		/// Lets callers rerun owner notification even when the list has not changed.
		/// </summary>
		public void UpdateCollection() {
			OnCollectionChanged();
		}
		/// <summary>
		/// Runs only in design mode. It fills AnchorElement for items that have a non-empty id and
		/// no element yet; already resolved items are left alone.
		/// </summary>
		private void UpdateAnchorElements() {
			if(!Owner.IsDesignMode)
				return;
			foreach(ContextItem item in this.List) {
				if(item.AnchorElementId != Guid.Empty && item.AnchorElement == null) {
					item.AnchorElement = item.GetAnchorElementById(item.AnchorElementId);
				}
			}
		}
		/// <summary>
		/// Removal clears the item's back-reference and reports the removal to listeners with
		/// isRemoved set to true.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value) {
			base.OnRemoveComplete(index, value);
			((ContextItem)value).Collection = null;
			RaiseItemCollectionChanged(index, true);
			OnCollectionChanged();
		}
		/// <summary>
		/// Clear raises no ItemCollectionChanged and leaves each item's Collection unchanged; only
		/// the owner is notified.
		/// </summary>
		protected override void OnClearComplete() {
			base.OnClearComplete();
			OnCollectionChanged();
		}
		#region ICloneable Members
		/// <summary>
		/// The copy has no owner and no Options. Each cloned item is added through Add, so its
		/// Collection points to the copy.
		/// </summary>
		public object Clone() {
			ContextItemCollection res = new ContextItemCollection();
			foreach(ContextItem item in List) {
				res.Add((ContextItem)item.Clone());
			}
			return res;
		}
		#endregion
		public event ItemCollectionChangedEventHandler ItemCollectionChanged;
		/// <summary>
		/// Raised only when there are subscribers; the index is the position of the item that was
		/// inserted or removed.
		/// </summary>
		protected virtual void RaiseItemCollectionChanged(int index, bool isRemoved) {
			if(this.ItemCollectionChanged != null) {
				ItemCollectionChangedEventArgs e = new ItemCollectionChangedEventArgs(index, isRemoved);
				this.ItemCollectionChanged(this, e);
			}
		}
		/// <summary>
		/// Casts each entry of the untyped list to ContextItem while yielding it.
		/// </summary>
		IEnumerator<ContextItem> IEnumerable<ContextItem>.GetEnumerator() {
			foreach(ContextItem item in List)
				yield return item;
		}
	}
}

/*
 * Holds the settings of one context item (layout, appearance, images, tooltip and anchoring) and
 * reports each effective property change to the owner of the collection the item belongs to. Most
 * setters follow one path: skip an unchanged value, store the new one, then call OnItemChanged
 * with the property name and the old and new values. OnItemChanged stays silent while an update
 * lock is held or when the item has no collection. Image settings live in a
 * ContextItemImageOptionsCollection that calls back into this item. Cloning and assigning copy
 * properties under a lock that is released without any notification.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Editors;
using DevExpress.Skins;
using DevExpress.XtraEditors;
namespace DevExpress.Utils {
	public class ContextItem : ICloneable, IContextItemChanged {
		string toolTip = string.Empty;
		string toolTipTitle = string.Empty;
		DefaultBoolean allowGlyphSkinning = DefaultBoolean.Default;
		/// <summary>
		/// Each new item gets its own random Id, and ShouldSerializeId persists it whenever it is
		/// not Guid.Empty. Anchoring by AnchorElementId looks items up by this value.
		/// </summary>
		Guid guid = Guid.NewGuid();
		Size size = Size.Empty;   
		string name = string.Empty;
		bool enabled = true;		
		Point anchorOffset = Point.Empty;
		Guid anchorElementId = Guid.Empty;
		AppearanceObject appearanceNormal, appearanceHover;
		ContextItemImageOptions imageOptionsCore = null;
		ContextItemImageOptionsCollection imageOptionsCollectionCore = null;
		ContextItemAlignmentOptions alignmentOptionsCore = null;
		ContextAnimationType animationType = ContextAnimationType.Default;		
		object tag;
		object gifAnimationId;
		ContextItemVisibility visibility = ContextItemVisibility.Auto;
		int anchorIndent = 0;
		ContextItem anchorElement = null;
		AnchorAlignment anchorAlignment = AnchorAlignment.Default;
		[EditorBrowsable(EditorBrowsableState.Never), DXCategory("Appearance"), Description(""), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextItemImageOptions ImageOptions {
			// The default factory wraps ImageOptionsCollection, so ImageOptions keeps no separate
			// image state: its Image, SvgImage and HoverImage read and write the collection's
			// ItemNormal and ItemHovered slots.
			get {
				if(imageOptionsCore == null)
					imageOptionsCore = CreateImageOptions();
				return imageOptionsCore;
			}
		}
		bool ShouldSerializeImageOptions() { return ImageOptions.ShouldSerialize(); }
		void ResetImageOptions() { ImageOptions.Reset(); }
		protected virtual ContextItemImageOptions CreateImageOptions() { return new ContextItemImageOptions(ImageOptionsCollection); }
		[DXCategory("Appearance"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ContextItemImageOptionsCollection ImageOptionsCollection {
			get {
				if(imageOptionsCollectionCore == null)
					imageOptionsCollectionCore = CreateImageOptionsCollection();
				return imageOptionsCollectionCore;
			}
		}
		bool ShouldSerializeImageOptionsCollection() { return ImageOptionsCollection.ShouldSerialize(); }
		void ResetImageOptionsCollection() { ImageOptionsCollection.Reset(); }
		/// <summary>
		/// Passing this as the IContextItemChanged owner routes image edits back into
		/// OnItemChanged. On the way, the collection renames an Image change to Glyph or
		/// HoverGlyph.
		/// </summary>
		protected virtual ContextItemImageOptionsCollection CreateImageOptionsCollection() { return new ContextItemImageOptionsCollection(this); }
		[DXCategory("Layout"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ContextItemAlignmentOptions AlignmentOptions {
			get {
				if(alignmentOptionsCore == null)
					alignmentOptionsCore = CreateAlignmentOptions();
				return alignmentOptionsCore;
			}
		}
		bool ShouldSerializeAlignmentOptions() { return AlignmentOptions.ShouldSerialize(); }
		void ResetAlignmentOptions() { AlignmentOptions.Reset(); }
		protected virtual ContextItemAlignmentOptions CreateAlignmentOptions() { return new ContextItemAlignmentOptions(this); }
		[DefaultValue(DefaultBoolean.Default)]
		[DXCategory("Appearance"), Description("")]
		public DefaultBoolean AllowGlyphSkinning {
			get { return allowGlyphSkinning; }
			set {
				// This pattern is shared by the plain setters below: an equal value returns before
				// anything is stored, so reassigning the same value raises no notification.
				if(AllowGlyphSkinning == value) return;
				DefaultBoolean prevValue = AllowGlyphSkinning;
				allowGlyphSkinning = value;
				OnItemChanged("AllowGlyphSkinning", prevValue, AllowGlyphSkinning);
			}
		}
		void ResetAppearanceNormal() { AppearanceNormal.Reset(); }
		bool ShouldSerializeAppearanceNormal() { return AppearanceNormal.ShouldSerialize(); }
		[DXCategory("Appearance"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public AppearanceObject AppearanceNormal {
			get {
				// The object is created and subscribed on first read, so its Changed event reaches
				// OnAppearanceNormalChanged only after something has touched this property.
				// ShouldSerialize and Reset also create it.
				if(appearanceNormal == null) {
					appearanceNormal = new AppearanceObject();
					appearanceNormal.Changed += new EventHandler(OnAppearanceNormalChanged);
				}
				return appearanceNormal; 
			}
		}
		/// <summary>
		/// Appearance edits mutate the same object, so there is no separate old value to report and
		/// null is passed.
		/// </summary>
		void OnAppearanceNormalChanged(object sender, EventArgs e) {
			OnItemChanged("AppearanceNormal", null, AppearanceNormal);
		}
		void ResetAppearanceHover() { AppearanceHover.Reset(); }
		bool ShouldSerializeAppearanceHover() { return AppearanceHover.ShouldSerialize(); }
		[DXCategory("Appearance"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public AppearanceObject AppearanceHover {
			get {
				if(appearanceHover == null) {
					appearanceHover = new AppearanceObject();
					appearanceHover.Changed += new EventHandler(OnAppearanceHoverChanged);
				}
				return appearanceHover;
			}
		}
		void OnAppearanceHoverChanged(object sender, EventArgs e) {
			OnItemChanged("AppearanceHover", null, AppearanceHover);
		}
		/// <summary>
		/// Nothing is reported while IsLockUpdate is true, or when Collection or its Owner is null.
		/// Otherwise the owner's ChangeIndex is bumped before the change is handed over, so the
		/// counter is already advanced when the owner reacts.
		/// </summary>
		protected internal virtual void OnItemChanged(string propertyName, object oldValue, object newValue) {
			if(IsLockUpdate) return;
			if(CollectionOwner != null) {
				CollectionOwner.ChangeIndex++;
				CollectionOwner.OnItemChanged(this, propertyName, oldValue, newValue);
			}
		}
		/// <summary>
		/// This is the entry point for ContextItemImageOptionsCollection, which knows the item only
		/// through IContextItemChanged.
		/// </summary>
		void IContextItemChanged.OnItemChanged(string propertyName, object oldValue, object newValue) {
			OnItemChanged(propertyName, oldValue, newValue);
		}
		protected int LockUpdateCount { get; set; }
		protected internal bool IsLockUpdate { get { return LockUpdateCount > 0; } }
		/// <summary>
		/// Locks nest: two BeginUpdate calls need two EndUpdate calls. For example, 2→1 stays
		/// silent, and 1→0 raises one OnItemChanged with an empty name and null values in place of
		/// the individual changes made under the lock.
		/// </summary>
		public void BeginUpdate() { LockUpdateCount++; }
		public void EndUpdate() {
			// An unbalanced call is ignored, so the count never drops below zero.
			if(LockUpdateCount == 0) return;
			LockUpdateCount--;
			if(LockUpdateCount == 0) OnItemChanged(string.Empty, null, null);
		}
		/// <summary>
		/// Releases one lock level without the summary notification. Assign and
		/// AssignPropertiesInternal use it, so copying properties reports nothing.
		/// </summary>
		public void CancelUpdate() {
			if(LockUpdateCount == 0) return;
			LockUpdateCount--;
		}
		bool ShouldSerializeId() { return Id != Guid.Empty; }
		[Browsable(false)]
		public Guid Id { 
			get { return guid; } 
			set {
				if(Id == value) return;
				Guid prevId = Id;
				guid = value;
				OnItemChanged("Id", prevId, Id);
			}
		}
		[DefaultValue(ContextAnimationType.Default), DXCategory("Appearance"), Description("")]
		public ContextAnimationType AnimationType { 
			get { return animationType; } 
			set { 
				if(AnimationType == value) return;
				ContextAnimationType prevValue = AnimationType;
				animationType = value;
				OnItemChanged("AnimationType", prevValue, AnimationType);
			} 
		}
		[DefaultValue(null), DXCategory("Appearance"), Description(""), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Editor("DevExpress.Utils.Design.DXImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
		public virtual Image Glyph { 
			get { return ImageOptions.Image; } 
			set {				
				ImageOptions.Image = value;
			} 
		}
		[DefaultValue(null), DXCategory("Appearance"), Description(""), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Editor("DevExpress.Utils.Design.DXImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
		public virtual Image HoverGlyph { 
			get { return ImageOptions.HoverImage; } 
			set {
				ImageOptions.HoverImage = value;
			} 
		}
		[Browsable(false)]
		public bool HasGlyph { get { return Glyph != null || ImageOptionsCollection.ItemNormal.HasImage; } }
		[Browsable(false)]
		public bool HasHoverGlyph { get{ return HoverGlyph != null || ImageOptions.HoverImage != null || ImageOptions.HasSvgImage ; } }
		[DefaultValue(ContextItemAlignment.TopNear), DXCategory("Layout"), Description(""), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual ContextItemAlignment Alignment {
			get { return AlignmentOptions.Alignment; }
			// The value is applied through AlignmentOptions.CheckAlignment, and whatever Alignment
			// reads afterwards is reported as the new value.
			set {
				if(Alignment == value) return;
				ContextItemAlignment prevValue = Alignment;
				AlignmentOptions.CheckAlignment(value);
				OnItemChanged("Alignment", prevValue, Alignment);	
			}
		}
		protected internal virtual Orientation Orientation {
			// An anchored item takes its anchor's orientation, following the chain up to the first
			// unanchored item. Otherwise any Near or Far side alignment, for example NearCenter,
			// gives Vertical, and the rest, for example TopNear, give Horizontal.
			get {
				if(AnchorElement != null)
					return AnchorElement.Orientation;
				if(Alignment == ContextItemAlignment.NearTop || Alignment == ContextItemAlignment.NearCenter || Alignment == ContextItemAlignment.NearBottom)
					return Orientation.Vertical;
				if(Alignment == ContextItemAlignment.FarTop || Alignment == ContextItemAlignment.FarCenter || Alignment == ContextItemAlignment.FarBottom)
					return Orientation.Vertical;
				return Orientation.Horizontal;
			}
		}
		void ResetSize() { Size = Size.Empty; }
		bool ShouldSerializeSize() { return !Size.IsEmpty; }
		[Browsable(false)]
		public Size Size {
			get { return size; }
			set {
				// Negative sides clamp to 0 before the equality check. For example, (-5, 10) is
				// stored as (0, 10), and setting (-1, -1) on an empty size changes nothing.
				value.Width = Math.Max(0, value.Width);
				value.Height = Math.Max(0, value.Height);
				if(Size == value) return;
				Size prevValue = Size;
				size = value;
				OnItemChanged("Size", prevValue, Size);	
			}
		}
		[DXCategory("Design"), DefaultValue(""), Description("")]
		public string Name {
			get { return name; }
			set {
				if(Name == value) return;
				string prevValue = Name;
				name = value;
				OnItemChanged("Name", prevValue, Name);
			}
		}   
		[DXCategory("Data"), Description(""), DefaultValue(null), TypeConverter(typeof(ObjectEditorTypeConverter))]
		public object Tag {
			get { return tag; }
			set { 
				if(Tag == value) return;
				object prevValue = Tag;
				tag = value;
				OnItemChanged("Tag", prevValue, Tag);	
			}
		}
		[DXCategory("Behavior"), DefaultValue(true), Description("")]
		public bool Enabled {
			get {
				return enabled;
			}
			set {
				if(Enabled == value) return;
				bool prevValue = enabled;
				enabled = value;
				OnItemChanged("Enabled", prevValue, Enabled);
			}
		}
		/// <summary>
		/// A plain object created on first read, so its identity is distinct per item. Clone does
		/// not carry it over.
		/// </summary>
		protected internal object GifAnimationId { 
			get {
				if(gifAnimationId == null)
					gifAnimationId = new object();
				return gifAnimationId;
			}
		}
		[DefaultValue(ContextItemVisibility.Auto), DXCategory("Appearance"), Description("")]
		public ContextItemVisibility Visibility { 
			get { return visibility; } 
			set {
				if(Visibility == value) return;
				ContextItemVisibility prevValue = Visibility;
				visibility = value;
				OnItemChanged("Visibility", prevValue, Visibility);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextItemCollection Collection { get; internal set; }
		/// <summary>
		/// This is null for an item outside any collection, which is what keeps OnItemChanged
		/// silent for it.
		/// </summary>
		protected IContextItemCollectionOwner CollectionOwner {
			get {
				if(Collection != null)return Collection.Owner;
				return null;
			}
		}
		[DefaultValue(0), DXCategory("Layout"), Description("")]
		public int AnchorIndent { 
			get { return anchorIndent; }
			set {
				if(AnchorIndent == value) return;
				int prevValue = AnchorIndent;
				anchorIndent = value;
				OnItemChanged("AnchorIndent", prevValue, anchorIndent);
			}
		}
		void ResetAnchorOffset() { AnchorOffset = Point.Empty; }
		bool ShouldSerializeAnchorOffset() { return !AnchorOffset.IsEmpty; }
		[DXCategory("Layout"), Description("")]
		public Point AnchorOffset {
			get { return anchorOffset; }
			set {
				if(AnchorOffset == value) return;
				Point prevValue = AnchorOffset;
				anchorOffset = value;
				OnItemChanged("AnchorOffset", prevValue, AnchorOffset);
			}
		}
		[Category("Layout"), Description(""), DefaultValue(null),
		 Editor("DevExpress.XtraEditors.Design.ContextItemAnchorElementEditor, " + AssemblyInfo.SRAssemblyEditorsDesignFull, typeof(UITypeEditor)), MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ContextItem AnchorElement {
			get { return anchorElement; }
			set {
				// The setter ignores the current anchor and any item already anchored to this one,
				// so it cannot form a direct two-item cycle.
				if(AnchorElement == value || (value != null && value.anchorElement == this))
					return;
				ContextItem prevValue = AnchorElement;
				anchorElement = value;
				OnAnchorElementChanged(prevValue, AnchorElement);
			}
		}
		[DXCategory("ToolTip"), DefaultValue(""), Description(""), Localizable(true)]
		public virtual string ToolTip {
			get { return toolTip; }
			set {
				if(ToolTip == value) return;
				string prevValue = ToolTip;
				toolTip = value;
				OnItemChanged("ToolTip", prevValue, ToolTip);
			}
		}
		/// <summary>
		/// Setting AnchorElementId here re-enters through OnAnchorElementIdChanged. When the Id
		/// differs, the lookup finds either this same anchor, which the setter ignores, or nothing,
		/// and an AnchorElementId change is raised before this AnchorElement change. For null, only
		/// the AnchorElement change is raised.
		/// </summary>
		protected virtual void OnAnchorElementChanged(ContextItem prev, ContextItem current) {
			AnchorElementId = current == null ? Guid.Empty : current.Id;
			OnItemChanged("AnchorElement", prev, current);
		}
		bool ShouldSerializeAnchorElementId() { return AnchorElementId != Guid.Empty; }
		[Browsable(false)]
		public Guid AnchorElementId {
			get { return anchorElementId; }
			set {
				if(AnchorElementId == value) return;
				Guid prevValue = AnchorElementId;
				anchorElementId = value;
				OnAnchorElementIdChanged(prevValue, AnchorElementId);
			}
		}
		void OnAnchorElementIdChanged(Guid prev, Guid current) {
			// Guid.Empty clears the anchor and returns before the AnchorElementId notification. An
			// id not found in Collection is still stored, but AnchorElement stays as it was.
			if(current == Guid.Empty) { AnchorElement = null; return; }
			ContextItem item = GetAnchorElementById(current);
			if(item != null)
				AnchorElement = item;
			OnItemChanged("AnchorElementId", prev, current);
		}
		/// <summary>
		/// Performs a linear search of this item's own collection and returns the first item with a
		/// matching Id. It returns null when the item has no collection or nothing matches.
		/// </summary>
		protected internal virtual ContextItem GetAnchorElementById(Guid anchorId) {
			if(Collection == null) return null;
			foreach(ContextItem item in Collection) {
				if(item.Id == anchorId) return item;
			}
			return null;
		}
		[DXCategory("Layout"), DefaultValue(AnchorAlignment.Default), Description("")]
		public AnchorAlignment AnchorAlignment {
			get { return anchorAlignment; }
			set {
				if(AnchorAlignment == value) return;
				AnchorAlignment prevValue = AnchorAlignment;
				anchorAlignment = value;
				OnItemChanged("AnchorAlignment", prevValue, AnchorAlignment);
			}
		}
		public event ContextItemClickEventHandler Click;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RaiseContextItemClick(MouseEventArgs e, ContextItemViewInfo itemInfo) {
			if(Click == null) return;
			ContextItemClickEventArgs ea = new ContextItemClickEventArgs(this, itemInfo);
			Click(this, ea);
		}
		public event ContextButtonToolTipEventHandler CustomToolTip;
		protected internal virtual void RaiseCustomToolTip(ContextButtonToolTipEventArgs e) {
			if(CustomToolTip != null)
				CustomToolTip(this, e);
		}
		protected internal virtual ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new ContextItemViewInfo(this, collectionViewInfo);
		}
		public object Clone() {
			// Creates an instance of the runtime type and copies into it, so the copy keeps the
			// source's Id, Collection and event subscribers.
			ContextItem res = Create();
			res.Assign(this);
			return res;
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public void AssignPropertiesInternal(ContextItem item) {
			AssignPropertiesInternal(item, true);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AssignPropertiesInternal(ContextItem item, bool assignCollection) {
			// Properties are copied under a lock released by CancelUpdate, so nothing is reported.
			// When assignCollection is false, the Collection reference copied from item is
			// replaced by this item's previous one.
			ContextItemCollection prevCollection = Collection;
			BeginUpdate();
			try {
				AssignProperties(item);
				if(!assignCollection) Collection = prevCollection;
			}
			finally {
				CancelUpdate();
			}
		}
		protected virtual void Assign(ContextItem item) {
			BeginUpdate();
			try {
				AssignProperties(item);
				// Besides the properties, the source's Click and CustomToolTip subscribers are
				// added, so both items raise events to the same handlers.
				Click += item.Click;
				CustomToolTip += item.CustomToolTip;
			}
			finally { 
				CancelUpdate();
			}
		}
		/// <summary>
		/// Order affects anchoring. AnchorElement is copied first, which also sets AnchorElementId
		/// from it. The id copied next is then resolved against this item's Collection as it stood
		/// before Collection is copied further down.
		/// </summary>
		protected virtual void AssignProperties(ContextItem item) {			
			ImageOptionsCollection.Assign(item.ImageOptionsCollection);
			Alignment = item.Alignment;
			Name = item.Name;
			Tag = item.Tag;
			Visibility = item.Visibility;
			AnchorIndent = item.AnchorIndent;
			AnchorOffset = item.AnchorOffset;
			AnchorElement = item.AnchorElement;
			AnchorElementId = item.AnchorElementId;
			AnchorAlignment = item.AnchorAlignment;
			AnimationType = item.AnimationType;
			Collection = item.Collection;
			Id = item.Id;
			AppearanceNormal.Assign(item.AppearanceNormal);
			AppearanceHover.Assign(item.AppearanceHover);
			AllowGlyphSkinning = item.AllowGlyphSkinning;
			ToolTip = item.ToolTip;
			Enabled = item.Enabled;
		}
		protected virtual ContextItem Create() {
			// Reflection asks for a public parameterless constructor of the runtime type. A
			// subclass without one leaves cs null, and Clone then fails.
			ConstructorInfo cs = GetType().GetConstructor(new Type[] { });
			return(ContextItem)cs.Invoke(new object[] { });
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image GetActualGlyph(ISkinProvider provider = null) {
			// ItemNormal's image fetched with the Normal-state skin palette is returned first.
			// Glyph, which is ItemNormal's raster Image, is the fallback when that yields null.
			return ImageOptionsCollection.GetImage("ItemNormal", SvgPaletteHelper.GetSvgPalette(provider, ObjectState.Normal)) ?? Glyph;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image GetActualHoverGlyph(ISkinProvider provider = null) {
			// When ImageOptions has an SVG image, it is fetched with the Hot-state palette, so
			// hovering shows ItemNormal's SVG in hot-state colours. Otherwise HoverImage and
			// HoverGlyph are tried, and both read ItemHovered.Image.
			if(ImageOptions.HasSvgImage)
				return ImageOptions.GetImage(SvgPaletteHelper.GetSvgPalette(provider, ObjectState.Hot));
			return ImageOptions.HoverImage ?? HoverGlyph;
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public ContextItem OriginItem { get; set; }
	}
}

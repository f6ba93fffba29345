/*
 * Shows a context item as a check button whose glyph depends on both its checked state and its
 * hover state. The view info copies the owning CheckContextButton's Checked flag when it is built
 * and again in CalcViewInfo. CheckViewInfoCore treats the cached layout as current only while that
 * copy still matches the button. A click inside the glyph bounds flips both the copy and the
 * button before the base click handling runs. The two checked glyphs come from image options
 * first; otherwise they come from skin frames that are loaded once and cached in fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.Utils {
	public class CheckContextButtonViewInfo : ContextButtonViewInfoBase {
		/// <summary>
		/// Skin images cached on first read by the Default* properties; each stays null until its
		/// getter runs.
		/// </summary>
		Image defaultGlyph;
		Image defaultCheckedGlyph;
		Image defaultHoverCheckedGlyph;
		Image defaultHoverGlyph;
		public CheckContextButtonViewInfo(CheckContextButton owner, ContextItemCollectionViewInfo collectionViewInfo)
			: base(owner, collectionViewInfo) {
			Checked = owner.Checked;
		}
		protected override bool CheckViewInfoCore(Rectangle bounds) {
			return this.Checked == CheckItem.Checked;
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			this.Checked = CheckItem.Checked;
		}
		/// <summary>
		/// Reads one frame of the context-item check-box skin element; the properties below use
		/// frame 0 for unchecked, 1 for hovered unchecked, 4 for checked and 5 for hovered checked.
		/// </summary>
		Image GetCheckButtonSkinImage(int index) {
			return GetSkinElementImage(EditorsSkins.SkinContextItemCheckBox, index, false);
		}
		/// <summary>
		/// The glyph fills the whole content area, so CalcHitInfo reports a glyph hit for any point
		/// inside the content.
		/// </summary>
		protected internal override Rectangle GlyphBounds { get { return this.ContentBounds; } }
		protected internal override Image DefaultGlyph {
			get {
				if(defaultGlyph == null) {
					defaultGlyph = this.GetCheckButtonSkinImage(0);
				}
				return defaultGlyph;
			}
		}
		protected internal virtual Image DefaultCheckedGlyph {
			get {
				if(defaultCheckedGlyph == null) {
					defaultCheckedGlyph = this.GetCheckButtonSkinImage(4);
				}
				return defaultCheckedGlyph;
			}
		}
		/// <summary>
		/// Scaling needs both the base permission and a glyph of the item's own.
		/// </summary>
		protected override bool AllowScale() {
			return base.AllowScale() && Item.HasGlyph;
		}
		/// <summary>
		/// An image option named ItemChecked in the normal state wins; when the lookup gives null,
		/// skin frame 4 is used.
		/// </summary>
		protected internal virtual Image CheckedGlyph {
			get {
				return this.GetImageFromImageOptionsCollection("ItemChecked", ObjectState.Normal) ?? DefaultCheckedGlyph;
			}
		}
		/// <summary>
		/// Padding is added on top of the base best size, so the final Size includes it.
		/// </summary>
		protected internal override void CalcBestSize() {
			base.CalcBestSize();
			this.Size = GetSizeWithPadding(this.Size);
		}
		protected internal virtual Image DefaultHoverCheckedGlyph {
			get {
				if(defaultHoverCheckedGlyph == null) {
					defaultHoverCheckedGlyph = this.GetCheckButtonSkinImage(5);
				}
				return defaultHoverCheckedGlyph;
			}
		}
		protected internal override Image DefaultHoverGlyph {
			get {
				if(defaultHoverGlyph == null) {
					defaultHoverGlyph = this.GetCheckButtonSkinImage(1);
				}
				return defaultHoverGlyph;
			}
		}
		/// <summary>
		/// The lookup is given ItemHoverChecked and ItemChecked in the hot state; a null result
		/// falls back to skin frame 5.
		/// </summary>
		protected internal virtual Image HoverCheckedGlyph {
			get {
				return this.GetImageFromImageOptionsCollection("ItemHoverChecked", "ItemChecked", ObjectState.Hot) ?? DefaultHoverCheckedGlyph;
			}
		}
		protected override ContextItemPainter CreatePainter() {
			return new CheckContextButtonPainter(this);
		}
		public bool Checked { get; set; }
		public CheckContextButton Button { get { return (CheckContextButton)Item; } }
		protected CheckContextButton CheckItem { get { return (CheckContextButton)Item; } }
		/// <summary>
		/// Only a glyph hit toggles, e.g. Checked false becomes true on both this view info and the
		/// button, and then the base click runs with the new state.
		/// </summary>
		public override void OnItemClick(MouseEventArgs e) {
			if(this.HitInfo.HitTest == ContextItemHitTest.Glyph) {
				CheckItem.Checked = this.Checked = !Checked;
			}
			base.OnItemClick(e);
		}
		/// <summary>
		/// Checked and hovered gives HoverCheckedGlyph, checked alone gives CheckedGlyph, and
		/// unchecked uses the item's Glyph or HoverGlyph.
		/// </summary>
		public override Image GetActualGlyph() {
			if(Checked) {
				if(!IsHovered) return this.CheckedGlyph;
				return this.HoverCheckedGlyph;
			}
			if(!IsHovered) return Glyph;
			return HoverGlyph;
		}
		/// <summary>
		/// A null from the base is returned as is; otherwise the hit test is overwritten with Glyph
		/// or None, based only on GlyphBounds.
		/// </summary>
		protected internal override ContextItemHitInfo CalcHitInfo(Point hitPoint) {
			ContextItemHitInfo result = base.CalcHitInfo(hitPoint);
			if(result == null) return result;
			ContextItemHitTest hitTest = GlyphBounds.Contains(hitPoint) ? ContextItemHitTest.Glyph : ContextItemHitTest.None;
			result.SetHitTest(hitTest);
			return result;
		}
	}
	public class CheckContextButtonPainter : ContextButtonPainterBase {
		public CheckContextButtonPainter(CheckContextButtonViewInfo viewInfo) : base(viewInfo) { }
		public new CheckContextButtonViewInfo ItemInfo { get { return base.ItemInfo as CheckContextButtonViewInfo; } }
	}
}

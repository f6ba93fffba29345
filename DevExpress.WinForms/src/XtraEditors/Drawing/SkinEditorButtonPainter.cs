using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// How a skinned button draws its skin image: always (Default), or only while it is hot or
	/// pressed (Light), so a light button shows its parent's background when it is idle.
	/// </summary>
	public enum PaintStyles { Default, Light }
}

namespace DevExpress.XtraEditors.Drawing {
	/// <summary>
	/// Draws an editor button through the skin: the button's skin element (the skin's Button
	/// element unless a derived painter picks another) in the frame of the button state, then the
	/// content, which is the caption and image for a custom kind and the kind's glyph (an arrow
	/// for drop-down kinds) otherwise. A split drop-down button is drawn as its two parts.
	/// </summary>
	public class SkinEditorButtonPainter : ObjectPainter {
		protected SkinElementInfo info;
		public SkinEditorButtonPainter(ISkinProvider provider) {
			Provider = provider;
			info = new SkinElementInfo(null);
		}
		public ISkinProvider Provider { get; private set; }

		public override void DrawObject(ObjectInfoArgs e) {
			EditorButtonObjectInfoArgs button = (EditorButtonObjectInfoArgs)e;
			DropDownButtonObjectInfoArgs dropDown = button as DropDownButtonObjectInfoArgs;
			if(dropDown != null && dropDown.ViewInfo != null && dropDown.ViewInfo.OwnerControl.IsSplitButtonVisible) {
				DrawPart(dropDown, dropDown.BaseButtonInfo, ButtonPredefines.Glyph);
				DrawPart(dropDown, dropDown.ArrowButtonInfo, ButtonPredefines.DropDown);
				return;
			}
			DrawPart(button, button, button.Button.Kind);
		}
		void DrawPart(EditorButtonObjectInfoArgs owner, EditorButtonObjectInfoArgs part, ButtonPredefines kind) {
			if(part.Cache == null) part.Cache = owner.Cache;
			info = new SkinElementInfo(GetSkinElement(owner, kind), part.Bounds);
			UpdateButtonInfo(part);
			DrawButton(part);
			Rectangle content = GetContentRect(part.Bounds);
			if(IsCustomContent(kind)) DrawCaption(owner, part, content);
			else DrawArrow(part, content);
		}
		Rectangle GetContentRect(Rectangle bounds) {
			if(info.Element == null) return Rectangle.Inflate(bounds, -2, -2);
			SkinPaddingEdges margins = info.Element.ContentMargins;
			return Rectangle.FromLTRB(bounds.Left + margins.Left, bounds.Top + margins.Top, bounds.Right - margins.Right, bounds.Bottom - margins.Bottom);
		}
		/// <summary>The frame of each state: 0 normal, 1 hot, 2 pressed, 3 disabled, 4 selected.</summary>
		protected virtual int CalcImageIndex(ObjectState state) {
			if((state & ObjectState.Disabled) != 0) return 3;
			if((state & ObjectState.Pressed) != 0) return 2;
			if((state & ObjectState.Hot) != 0) return 1;
			if((state & ObjectState.Selected) != 0) return 4;
			return 0;
		}
		protected virtual void UpdateButtonInfo(ObjectInfoArgs e) {
			info.Cache = e.Cache;
			info.Bounds = e.Bounds;
			info.State = e.State;
			StyleObjectInfoArgs style = e as StyleObjectInfoArgs;
			info.RightToLeft = style != null && style.RightToLeft;
#pragma warning disable CS0618
			info.ImageIndex = CalcImageIndex(e.State);
#pragma warning restore CS0618
		}
		protected virtual void DrawButton(ObjectInfoArgs e) {
			if(info.Element == null) return;
			info.Cache = e.Cache;
			SkinElementPainter.Default.DrawObject(info);
		}
		/// <summary>Kinds with no glyph of their own show the button's caption and image.</summary>
		protected virtual bool IsCustomContent(ButtonPredefines kind) {
			return kind == ButtonPredefines.Glyph || kind == ButtonPredefines.Text;
		}
		protected virtual SkinElement GetSkinElement(EditorButtonObjectInfoArgs e, ButtonPredefines kind) {
			return GetButtonSkinElement();
		}
		protected SkinElement GetButtonSkinElement() {
			return CommonSkins.GetSkin(Provider)[CommonSkins.SkinButton];
		}
		/// <summary>A colour of the skin by name; empty when the skin has none.</summary>
		protected Color GetButtonSkinColor(string colorName) {
			return CommonSkins.GetSkin(Provider).Colors.GetColor(colorName, Color.Empty);
		}
		/// <summary>The button element's text colour in the state; grey text for a disabled button whose element has none.</summary>
		protected virtual Color GetSkinForeColor(EditorButtonObjectInfoArgs e, bool isEnabled = true) {
			SkinElement element = GetButtonSkinElement();
			Color color = element == null ? Color.Empty : element.GetForeColor(e.State);
			if(!isEnabled && color.IsEmpty) return SystemColors.GrayText;
			return color;
		}
		/// <summary>
		/// A colour the button's appearance sets wins; otherwise the skin's, and the control text
		/// colour when the skin has none.
		/// </summary>
		protected internal virtual Color GetForeColor(EditorButtonObjectInfoArgs e) {
			bool isEnabled = (e.State & ObjectState.Disabled) == 0;
			Color own = e.Appearance.ForeColor;
			if(isEnabled && !own.IsEmpty && own != SystemColors.ControlText) return own;
			Color skin = GetSkinForeColor(e, isEnabled);
			if(!skin.IsEmpty) return skin;
			return own.IsEmpty ? SystemColors.ControlText : own;
		}
		void DrawCaption(EditorButtonObjectInfoArgs owner, EditorButtonObjectInfoArgs part, Rectangle content) {
			EditorButton button = part.Button.Caption != null || part.Button.Image != null ? part.Button : owner.Button;
			int x = content.X;
			if(button.Image != null) {
				Size size = button.Image.Size;
				bool alone = string.IsNullOrEmpty(button.Caption);
				Rectangle image = new Rectangle(alone ? content.X + (content.Width - size.Width) / 2 : content.X, content.Y + (content.Height - size.Height) / 2, size.Width, size.Height);
				part.Cache.Graphics.DrawImage(button.Image, image);
				x = image.Right + 2;
			}
			if(string.IsNullOrEmpty(button.Caption)) return;
			Rectangle text = Rectangle.FromLTRB(x, content.Top, content.Right, content.Bottom);
			using(StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
				part.Cache.DrawString(button.Caption, owner.Appearance.GetFont(), GetForeColor(part), text, format);
		}
		/// <summary>The glyph of a standard kind: a down arrow for the drop-down kinds, in the button's text colour.</summary>
		protected virtual void DrawArrow(EditorButtonObjectInfoArgs e, Rectangle rect) {
			if(e.Button.Kind != ButtonPredefines.DropDown && e.Button.Kind != ButtonPredefines.Combo && e.Button.Kind != ButtonPredefines.Down) return;
			int cx = rect.X + rect.Width / 2, cy = rect.Y + rect.Height / 2;
			e.Cache.FillPolygon(new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) }, GetForeColor(e));
		}
	}
}

/*
 * Stores the appearance values of one skin element: back, fore, solid-image-center and empty-space
 * colors, two gradient modes and font hints. As with borders, the plain properties keep raw
 * values, and the Get* methods resolve them through GetColor against the owning Skin. SetOwner
 * records that Skin together with an element name. Assign copies only appearance values, so the
 * target keeps its own owner, element name and conversion flag. An Empty color means "unset" both
 * for serialization and for IsEmpty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using DevExpress.Skins.Utils;
using DevExpress.Skins.Info;
using DevExpress.Skins;
using DevExpress.Utils;
namespace DevExpress.Skins {
	public class SkinColor : ICloneable {
		private Color backColor;
		private Color backColor2;
		private Color foreColor;
		private Color solidImageCenterColor;
		private Color solidImageCenterColor2;
		private Color emptySpaceColor;
		private bool fontBold;
		private float fontSize;
		private LinearGradientMode gradientMode, solidImageCenterGradientMode;
		private Skin owner;
		private string skinElementName = string.Empty;
		private bool allowColorConversion = true;
		public SkinColor() {
			// Both gradient modes start as Horizontal to match their DefaultValue attributes, so
			// untouched modes are not serialized.
			this.gradientMode = LinearGradientMode.Horizontal;
			this.solidImageCenterGradientMode = LinearGradientMode.Horizontal;
			SkinCounters.SkinColorCounter++;
		}
		#region ICloneable Members
		/// <summary>
		/// Implemented explicitly, so cloning needs a cast to ICloneable. The shallow copy keeps
		/// the same owner reference.
		/// </summary>
		object ICloneable.Clone() {
			SkinCounters.SkinColorCloneCounter++;
			return MemberwiseClone();
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public void Assign(SkinColor source) {
			backColor = source.backColor;
			backColor2 = source.backColor2;
			foreColor = source.foreColor;
			solidImageCenterColor = source.solidImageCenterColor;
			solidImageCenterColor2 = source.solidImageCenterColor2;
			emptySpaceColor = source.emptySpaceColor;
			fontBold = source.fontBold;
			fontSize = source.fontSize;
			gradientMode = source.gradientMode;
			solidImageCenterGradientMode = source.solidImageCenterGradientMode;
		}
		[Browsable(false)]
		public Skin Owner { get { return owner; }
		}
		protected internal void SetOwner(Skin owner, string skinElementName) {
			this.owner = owner;
			this.skinElementName = skinElementName;
		}
		public Color GetEmptySpaceColor() {
			return GetColor(EmptySpaceColor);
		}
		public Color GetBackColor() {
			return GetColor(BackColor);
		}
		public Color GetBackColor2() {
			return GetColor(BackColor2);
		}
		public Color GetForeColor() {
			return GetColor(ForeColor);
		}
		public Color GetSolidImageCenterColor() {
			return GetColor(SolidImageCenterColor);
		}
		public Color GetSolidImageCenterColor2() {
			return GetColor(SolidImageCenterColor2);
		}
		/// <summary>
		/// Order matters. Empty returns first, so unset colors never reach the Skin. System colors
		/// are mapped before the conversion flag is checked. Without an owner, the raw value comes
		/// back unchanged.
		/// </summary>
		protected Color GetColor(Color clr) {
			if (clr == Color.Empty) return clr;
			if (Owner != null) {
				if (clr.IsSystemColor) return Owner.GetSystemColor(clr);
				if (AllowColorConversion) return Owner.ConvertColorByBaseColor(clr);
			}
			return clr;
		}
		/// <summary>
		/// This flag only disables base-color conversion; system colors are still mapped by the
		/// owner.
		/// </summary>
		protected internal bool AllowColorConversion {
			get { return allowColorConversion; }
			set { allowColorConversion = value; }
		}
		[DefaultValue(false)]
		public bool FontBold {
			get { return fontBold; }
			set { fontBold = value; }
		}
		/// <summary>
		/// Zero means no size is set; IsEmpty counts 0.0f as empty.
		/// </summary>
		[DefaultValue(0.0f)]
		public float FontSize {
			get { return fontSize; }
			set { fontSize = value; }
		}
		[DefaultValue(LinearGradientMode.Horizontal)]
		public LinearGradientMode GradientMode {
			get { return gradientMode; }
			set { gradientMode = value; }
		}
		[DefaultValue(LinearGradientMode.Horizontal)]
		public LinearGradientMode SolidImageCenterGradientMode {
			get { return solidImageCenterGradientMode; }
			set { solidImageCenterGradientMode = value; }
		}
		/// <summary>
		/// The designer finds these ShouldSerialize methods by name; Empty colors are left out of
		/// serialized output.
		/// </summary>
		private bool ShouldSerializeBackColor() { return BackColor != Color.Empty; }
		public Color BackColor {
			get { return backColor; }
			set { backColor = value; }
		}
		private bool ShouldSerializeBackColor2() { return BackColor2 != Color.Empty; }
		public Color BackColor2 {
			get { return backColor2; }
			set { backColor2 = value; }
		}
		public Color EmptySpaceColor {
			get { return emptySpaceColor; }
			set { emptySpaceColor = value; }
		}
		private bool ShouldSerializeEmptySpaceColor() { return EmptySpaceColor != Color.Empty; }
		private bool ShouldSerializeForeColor() { return ForeColor != Color.Empty; }
		public Color ForeColor {
			get { return foreColor; }
			set { foreColor = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool IsEmpty { 
			get {
				return BackColor.IsEmpty && ForeColor.IsEmpty && 
					BackColor2.IsEmpty && 
					SolidImageCenterColor.IsEmpty && SolidImageCenterColor2.IsEmpty &&
					EmptySpaceColor.IsEmpty && FontSize == 0.0f && !FontBold;
			}
		}
		private bool ShouldSerializeSolidImageCenterColor() { return SolidImageCenterColor != Color.Empty; }
		public Color SolidImageCenterColor {
			get { return solidImageCenterColor; }
			set { solidImageCenterColor = value; }
		}
		private bool ShouldSerializeSolidImageCenterColor2() { return SolidImageCenterColor2 != Color.Empty; }
		public Color SolidImageCenterColor2 {
			get { return solidImageCenterColor2; }
			set { solidImageCenterColor2 = value; }
		}
		/// <summary>
		/// A fixed size estimate plus one pointer, e.g. 16 + 16 + 1 + 4 + 8 = 45 on a 64-bit
		/// process.
		/// </summary>
		internal static readonly int MemSize = 16 + 16 + 1 + 4 + IntPtr.Size;
	}
}

/*
 * A padding-edges variant that reports 100 as its default side value in place of 0. The base
 * class's text and serialization logic therefore treats sides equal to 100 as unset. Note that a
 * parameterless instance still starts with zero fields. ScaleToCompact builds compact edges from
 * scaled sides, and GetMarginWithoutDefaultValue keeps explicitly set sides while replacing sides
 * still at 100 with scaled values from other edges.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.Skins {
	public class SkinCompactPaddingEdges : SkinPaddingEdges {
		public SkinCompactPaddingEdges(Padding padding) : base(padding) { }
		public SkinCompactPaddingEdges() { }
		public SkinCompactPaddingEdges(int all) : base(all) { }
		public SkinCompactPaddingEdges(int left, int top, int right, int bottom) : base(left, top, right, bottom) { }
		public override string ToString() {
			// All equals 100 only when the all-flag is set with 100 on every side, giving empty
			// text. Zero sides print "(All=0)" because the base would return an empty string for
			// them.
			if(All == DefaultPaddingValue) return string.Empty;
			if(IsEmpty) return "(All=0)";
			return base.ToString();
		}
		public static SkinCompactPaddingEdges ScaleToCompact(SkinPaddingEdges edges, float scale) {
			SkinCompactPaddingEdges s = new SkinCompactPaddingEdges(ScaleUtils.Round(edges.Left * scale),
				ScaleUtils.Round(edges.Top * scale), ScaleUtils.Round(edges.Right * scale), ScaleUtils.Round(edges.Bottom * scale));
			return s;
		}
		/// <summary>
		/// Makes the inherited Clone return a compact instance, so the default of 100 survives
		/// cloning.
		/// </summary>
		protected override SkinPaddingEdges CreateInstance() {
			return new SkinCompactPaddingEdges();
		}
		public SkinCompactPaddingEdges GetMarginWithoutDefaultValue(SkinPaddingEdges edges, float scale) {
			// Example: with Left = 100, edges.Left = 4 and scale 1.5, the new Left is Round(6) =
			// 6. With Left = 7 it stays 7, unscaled.
			SkinCompactPaddingEdges s = new SkinCompactPaddingEdges(
				ScaleUtils.Round(Left != DefaultPaddingValue ? Left : (edges.Left * scale)),
				ScaleUtils.Round(Top != DefaultPaddingValue ? Top : (edges.Top * scale)),
				ScaleUtils.Round(Right != DefaultPaddingValue ? Right : (edges.Right * scale)),
				ScaleUtils.Round(Bottom != DefaultPaddingValue ? Bottom : (edges.Bottom * scale))
			);
			return s;
		}
		protected override int DefaultPaddingValue {
			get { return 100; }
		}
		/// <summary>
		/// These attributes match DefaultPaddingValue, so the property grid treats 100 as the
		/// unmodified value.
		/// </summary>
		[DefaultValue(100)]
		public override int All {
			get { return base.All; }
			set { base.All = value; }
		}
		[DefaultValue(100)]
		public override int Left {
			get { return base.Left; }
			set { base.Left = value; }
		}
		[DefaultValue(100)]
		public override int Right {
			get { return base.Right; }
			set { base.Right = value; }
		}
		[DefaultValue(100)]
		public override int Top {
			get { return base.Top; }
			set { base.Top = value; }
		}
		[DefaultValue(100)]
		public override int Bottom {
			get { return base.Bottom; }
			set { base.Bottom = value; }
		}
	}
}

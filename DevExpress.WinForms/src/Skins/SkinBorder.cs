/*
 * Holds one color per border side plus optional "thin" inset edges for a skin element. The side
 * properties store and return raw colors, while the Get* methods resolve them through GetColor.
 * GetColor passes Empty through, maps system colors through the owning Skin, and otherwise
 * converts by the skin's base color unless conversion is switched off. The thin edges are created
 * lazily, so HasThin reports whether any exist without allocating them.
 */
using System;
using System.ComponentModel;
using DevExpress.Skins.Utils;
using System.Drawing;
using DevExpress.Skins.Info;
namespace DevExpress.Skins {
	public class SkinBorder : ICloneable {
		private Color left, right, top, bottom;
		private SkinPaddingEdges thin = null;
		private Skin owner;
		private bool allowColorConversion = true;
		public SkinBorder() {
			left = right = top = bottom = Color.Empty;
			SkinCounters.SkinBorderCounter++;
		}
		public virtual object Clone() { 
			SkinCounters.SkinBorderCloneCounter++;
			// Shallow copy: the clone shares the same owner and the same thin edges instance as
			// this border.
			return MemberwiseClone(); 
		}
		public void Assign(SkinBorder source) {
			left = source.left; right = source.right; top = source.top; bottom = source.bottom;
			// Copies the values into this border's own Thin, creating it if needed, instead of
			// sharing the source's instance.
			if(source.HasThin) Thin.Assign(source.Thin); 
			else thin = null;
		}
		[Browsable(false)]
		public Skin Owner { get { return owner; } }
		protected internal void SetOwner(Skin owner) {
			this.owner = owner;
		}
		[Browsable(false)]
		public bool IsEmpty {
			get {
				// Reads the thin field before touching Thin, so checking emptiness never allocates
				// edges; the Thin getter is reached only when an instance already exists.
				return All.IsEmpty && Top.IsEmpty && Bottom.IsEmpty && Left.IsEmpty && Right.IsEmpty &&
					(thin == null || 
					(Thin.Left == 0 && Thin.Top == 0 && Thin.Right == 0 && Thin.Bottom == 0));
			}
		}
		public void SetBorderColor(Color color) {
			left = right = top = bottom = color;
		}
		public Color All { 
			get { 
				// Returns Empty unless all four raw sides match. The shared color comes back
				// already resolved through GetLeft, unlike the raw side getters.
				if(Left != Right || Left != Top || Left != Bottom) return Color.Empty;
				return GetLeft(); 
			} 
			set {
				Top = Bottom = value;
				Right = Left = value; 
			}
		}
		[Browsable(false)]
		public bool HasThin { get { return thin != null; } }
		public SkinPaddingEdges Thin { get { if(thin == null) thin = new SkinPaddingEdges(); return thin; } set { thin = value; } }
		public Color Left { get { return left; } set { left = value; } }
		public Color Right { get { return right; } set { right = value; } }
		public Color Top { get { return top; } set { top = value; } }
		public Color Bottom { get { return bottom; } set { bottom = value; } }
		
		public Color GetLeft() {
			return GetColor(this.Left);
		}
		public Color GetRight() {
			return GetColor(this.Right);
		}
		public Color GetTop() {
			return GetColor(this.Top);
		}
		public Color GetBottom() {
			return GetColor(this.Bottom);
		}
		protected Color GetColor(Color clr) {
			if(clr == Color.Empty) return clr;
			if(Owner != null) {
				// System colors go to the skin's system palette even when AllowColorConversion is
				// off; the flag only governs base-color conversion.
				if(clr.IsSystemColor) return Owner.GetSystemColor(clr);
				if(AllowColorConversion) return Owner.ConvertColorByBaseColor(clr);
			}
			return clr;
		}
		protected internal bool AllowColorConversion {
			get { return allowColorConversion; }
			set { allowColorConversion = value; }
		}
		private bool ShouldSerializeLeft() { return Left != Color.Empty; }
		private bool ShouldSerializeRight() { return Right != Color.Empty; }
		private bool ShouldSerializeTop() { return Top != Color.Empty; }
		private bool ShouldSerializeBottom() { return Bottom != Color.Empty;}
		/// <summary>
		/// Compares raw values, so a border with all four sides Empty also counts as single-color.
		/// </summary>
		public bool SingleColor { get { return Top == Left && Top == Bottom && Left == Right; } }
		/// <summary>
		/// A fixed size estimate: four colors at 4 each plus two pointers, e.g. 32 on a 64-bit
		/// process.
		/// </summary>
		internal static readonly int MemSize = 4 * 4 + IntPtr.Size * 2;
	}
}

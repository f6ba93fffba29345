/*
 * Represents four integer side insets plus an "all" flag meaning every side shares one value, and
 * uses them to shrink element bounds to client areas and grow client areas back to bounds. While
 * the flag is set, the side getters return top, so top holds the shared value. A single-side
 * setter clears the flag; OnChanged and Init set it again only when all four sides are equal and
 * non-zero. Right-to-left handling swaps left/right (or top/bottom for vertical flips) into a new
 * instance. Add, Sub, Scale(float) and Clone also build new instances, while Scale(float, float)
 * rewrites this one. SkinCounters tallies are adjusted as instances are built.
 */
using System;
using System.ComponentModel;
using DevExpress.Skins.Utils;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Skins.Info;
using DevExpress.Utils;
using System.Collections.Generic;
namespace DevExpress.Skins {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SkinPaddingEdges : ICloneable {
		/// <summary>
		/// Sets the flag false even when the four sides are equal, and leaves the counters
		/// untouched, unlike the other constructors.
		/// </summary>
		public SkinPaddingEdges(Padding padding) {
			top = padding.Top; left = padding.Left; bottom = padding.Bottom; right = padding.Right;
			all = false;
		}
		/// <summary>
		/// Fields stay zero while the flag keeps its initial true, so All reads 0 and IsEmpty is
		/// true.
		/// </summary>
		public SkinPaddingEdges() {
			SkinCounters.SkinPaddingEdgesCounter++;
			SkinCounters.SkinPaddingEdgesEmpty++;
		}
		public SkinPaddingEdges(int all) {
			SkinCounters.SkinPaddingEdgesEmpty++;
			Init(all, all, all, all);
			SkinCounters.SkinPaddingEdgesCounter++;
		}
		public SkinPaddingEdges(int left, int top, int right, int bottom) {
			// Empty is counted first, and Init takes it back if any side is non-zero, so the net
			// count covers only all-zero instances.
			SkinCounters.SkinPaddingEdgesEmpty++;
			Init(left, top, right, bottom);
			SkinCounters.SkinPaddingEdgesCounter++;
		}
		protected virtual int DefaultPaddingValue { get { return 0; } }
		public SkinPaddingEdges GetRightToLeft(bool rightToLeft) {
			return GetRightToLeft(rightToLeft, FlipType.Default);
		}
		public SkinPaddingEdges GetRightToLeft(bool rightToLeft, FlipType rtlFlipType) {
			if(!rightToLeft) return this;
			return RightToLeft(rtlFlipType);
		}
		public SkinPaddingEdges RightToLeft() {
			return RightToLeft(FlipType.Default);
		}
		/// <summary>
		/// Returns this same instance when the relevant sides already match, so callers must not
		/// change the result expecting a copy. Example: (L2, T1, R5, B1) becomes (L5, T1, R2, B1).
		/// </summary>
		public SkinPaddingEdges RightToLeft(FlipType rtlFlipType) {
			if(rtlFlipType == FlipType.VerticalFlip) {
				if(Top != Bottom) return new SkinPaddingEdges(Left, Bottom, Right, Top);
				return this;
			}
			if(Left != Right) return new SkinPaddingEdges(Right, Top, Left, Bottom);
			return this;
		}
		protected virtual void OnChanged() {
			// A zero side never sets the flag, so All = 0 ends with the flag cleared.
			all = top == left && top == right && top == bottom && top != 0;
			SkinCounters.SkinPaddingEdgesChangedCounter++;
		}
		public void Assign(Padding padding) {
			Left = padding.Left; Right = padding.Right; Top = padding.Top; Bottom = padding.Bottom;
		}
		public void Assign(SkinPaddingEdges padding) {
			Left = padding.Left; Right = padding.Right; Top = padding.Top; Bottom = padding.Bottom;
		}
		public Padding ToPadding() {
			if(IsEmpty) return Padding.Empty;
			return new Padding(Left, Top, Right, Bottom);
		}
		public Padding ToPaddingVertical() {
			if(IsEmpty) return Padding.Empty;
			return new Padding(0, Top, 0, Bottom);
		}
		public Padding ToPaddingHorizontal() {
			if(IsEmpty) return Padding.Empty;
			return new Padding(Left, 0, Right, 0);
		}
		[Browsable(false)]
		public bool IsEmpty { get { return left == 0 && top == 0 && right == 0 && bottom == 0; } }
		[DefaultValue(0), RefreshProperties(RefreshProperties.All)]
		public virtual int All { 
			// Returns 0 whenever the flag is clear, even if all sides happen to be equal, as after
			// the Padding constructor.
			get { if(!all) return 0; return top; } 
			set { 
				if(!all || top != value) {
					all = true;
					top = left = right = bottom = value; 
					OnChanged();
				}
			}
		}
		[DefaultValue(0), RefreshProperties(RefreshProperties.All)]
		public virtual int Bottom { 
			get { if(!all) return bottom; return top; } 
			// Clearing the flag is safe: whenever the flag was set, all four fields already held
			// the shared value, so the other getters still read correct data.
			set { if(all || bottom != value) { all = false; bottom = value; OnChanged(); } }
		}
		[DefaultValue(0), RefreshProperties(RefreshProperties.All)]
		public virtual int Top { 
			get { return top; } set { if(all || top != value) { all = false; top = value; OnChanged(); } }
		}
		[DefaultValue(0), RefreshProperties(RefreshProperties.All)]
		public virtual int Left { 
			get { if(!all) return left; return top; } 
			set { if(all || left != value) { all = false; left = value; OnChanged(); } }
		}
		[DefaultValue(0), RefreshProperties(RefreshProperties.All)]
		public virtual int Right { 
			get { if(!all) return right; return top; } 
			set { if(all || right != value) { all = false; right = value; OnChanged(); } }
		}
		int top, right, left, bottom;
		bool all = true;
		/// <summary>
		/// With the flag set, top * 2 equals left + right because all the fields are equal.
		/// </summary>
		public int Width { get { if(!all) return left + right; return top * 2; } }
		public int Height { get { if(!all) return top + bottom; return top * 2; } }
		public Rectangle GetClient(bool rightToleft, Rectangle bounds) {
			return GetRightToLeft(rightToleft).Deflate(bounds);
		}
		public Rectangle GetClient(SkinElementInfo ee, Rectangle bounds) {
			// Unless every image part is allowed, only the sides the element actually has are
			// removed from the bounds.
			SkinPaddingEdges edges = ee.RightToLeft ? GetRightToLeft(ee.RightToLeft) : this;
			if(ee.AllowedParts == SkinImagePart.All) return edges.Deflate(bounds);
			if(ee.HasLeftEdge) {
				bounds.Width -= edges.Left;
				bounds.X += edges.Left;
			}
			if(ee.HasRightEdge) {
				bounds.Width -= edges.Right;
			}
			if(ee.HasTopEdge) {
				bounds.Y += edges.Top;
				bounds.Height -= edges.Top;
			}
			if(ee.HasBottomEdge) {
				bounds.Height -= edges.Bottom;
			}
			return bounds;
		}
		public static SkinPaddingEdges operator +(SkinPaddingEdges edgs1, SkinPaddingEdges edgs2) { 
			return edgs1.Add(edgs2);
		} 
		public static SkinPaddingEdges operator -(SkinPaddingEdges edgs1, SkinPaddingEdges edgs2) { 
			return edgs1.Sub(edgs2);
		} 
		public SkinPaddingEdges Add(SkinPaddingEdges edgs) {
			// Each sum goes through the setters, so the flag is recomputed on every step. Example:
			// (2,2,2,2) + (1,1,1,1) clears it at Left = 3 and sets it again at Bottom = 3.
			SkinPaddingEdges edg = new SkinPaddingEdges();
			edg.Left = this.Left + edgs.Left;
			edg.Right = this.Right + edgs.Right;
			edg.Top = this.Top + edgs.Top;
			edg.Bottom = this.Bottom + edgs.Bottom;
			return edg;
		}
		public SkinPaddingEdges Sub(SkinPaddingEdges edgs) {
			SkinPaddingEdges edg = new SkinPaddingEdges();
			edg.Left = Left - edgs.Left;
			edg.Right = Right - edgs.Right;
			edg.Top = Top - edgs.Top;
			edg.Bottom = Bottom - edgs.Bottom;
			return edg;
		}
		public Rectangle GetBounds(SkinElementInfo ee, Rectangle client) {
			SkinPaddingEdges edges = GetRightToLeft(ee.RightToLeft);
			if(ee.AllowedParts == SkinImagePart.All) {
				client = edges.Inflate(client);
			} else {
				if(ee.HasLeftEdge) {
					client.Width += edges.Left;
					client.X -= edges.Left;
				}
				if(ee.HasRightEdge) {
					client.Width += edges.Right;
				}
				if(ee.HasTopEdge) {
					client.Y -= edges.Top;
					client.Height += edges.Top;
				}
				if(ee.HasBottomEdge) {
					client.Height += edges.Bottom;
				}
			}
			return client;
		}
		public override string ToString() {
			if(IsEmpty) return string.Empty;
			// Example: sides (L3, T0, R3, B0) produce "(Left=3, Right=3)", because GetText skips
			// any side equal to the default.
			if(All != 0) return string.Format("(All={0})", All);
			string text = GetText("", "Left", Left);
			text = GetText(text, "Top", Top);
			text = GetText(text, "Right", Right);
			text = GetText(text, "Bottom", Bottom);
			return string.Format("({0})", text);
		}
		private string GetText(string currentText, string name, int val) {
			if(val == DefaultPaddingValue) return currentText;
			if(currentText.Length > 0) currentText += ", ";
			return string.Format("{0}{1}={2}", currentText, name, val);
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		public override bool Equals(object obj) {
			SkinPaddingEdges edges = obj as SkinPaddingEdges;
			if(edges == null) return false;
			// Compares the flag as well as the sides, so equal sides built through the Padding
			// constructor differ from the same sides built through Init.
			return edges.all == all && edges.top == top && edges.left == left && edges.bottom == bottom && edges.right == right;
		}
		/// <summary>
		/// Writes the fields directly and truncates toward zero; all stays set only while the sides remain equal. For example,
		/// 5*1.5 gives 7.
		/// </summary>
		public void Scale(float dx, float dy) {
			this.top = (int)(top * dy);
			this.left = (int)(left * dx);
			this.right = (int)(right * dx);
			this.bottom = (int)(bottom * dy);
			all = all && top == left && top == right && top == bottom;
		}
		public SkinPaddingEdges Scale(float scale) {
			// The constructor recomputes the flag from the rounded sides; it is then overwritten
			// with this instance's flag.
			SkinPaddingEdges edges = new SkinPaddingEdges(ScaleUtils.Round(Left * scale), ScaleUtils.Round(Top * scale), ScaleUtils.Round(Right * scale), ScaleUtils.Round(Bottom * scale));
			edges.all = all;
			return edges;
		}
		/// <summary>
		/// With the flag set, only All is serialized; otherwise each side that differs from the
		/// default is.
		/// </summary>
		private bool ShouldSerializeAll() { return all && !(top == DefaultPaddingValue); }
		private bool ShouldSerializeBottom() { return !all && !(bottom == DefaultPaddingValue); }
		private bool ShouldSerializeLeft() { return !all && !(left == DefaultPaddingValue); }
		private bool ShouldSerializeRight() { return !all && !(right == DefaultPaddingValue); }
		private bool ShouldSerializeTop() { return !all && !(top == DefaultPaddingValue); }
		/// <summary>
		/// Resets go through the setters, so the flag and OnChanged stay consistent.
		/// </summary>
		private void ResetAll() { All = DefaultPaddingValue; }
		private void ResetBottom() { Bottom = DefaultPaddingValue; }
		private void ResetLeft() { Left = DefaultPaddingValue; }
		private void ResetRight() { Right = DefaultPaddingValue; }
		private void ResetTop() { Top = DefaultPaddingValue; }
		#region ICloneable Members
		public object Clone() {
			SkinPaddingEdges s = CreateInstance();
			// Copies the fields directly, bypassing the setters, so the flag is kept as is.
			// CreateInstance lets a subclass return its own type.
			s.all = all; s.top = top; s.right = right; s.bottom = bottom; s.left = left;
			SkinCounters.SkinPaddingEdgesCloneCounter++;
			if(left != 0 || top != 0 || right != 0 || bottom != 0) SkinCounters.SkinPaddingEdgesEmpty--;
			return s;
		}
		protected virtual SkinPaddingEdges CreateInstance() {
			return new SkinPaddingEdges();
		}
		#endregion
		public Rectangle Deflate(Rectangle bounds) {
			if(IsEmpty)
				return bounds;
			Rectangle client = bounds;
			int left, top, right, bottom;
			// Reads the fields directly; with the flag set, top supplies every inset.
			if(all) {
				left = top = right = bottom = this.top;
			} else {
				left = this.left; top = this.top;
				right = this.right; bottom = this.bottom;
			}
			// When the insets do not fit, the width becomes 0. Example: X=10, W=5 with insets 8
			// and 4 moves X to 15, because the left inset alone exceeds the width. With insets 3
			// and 4, X stays 10.
			if(client.Width < (left + right)) {
				if(client.Width < left)
					client.X += client.Width;
				client.Width = 0;
			} else {
				client.X += left;
				client.Width -= left + right;
			}
			if(client.Height < (top + bottom)) {
				if(client.Height < top)
					client.Y += client.Height;
				client.Height = 0;
			} else {
				client.Y += top;
				client.Height -= top + bottom;
			}
			return client;
		}
		public Rectangle Deflate(Rectangle bounds, bool useLeft, bool useTop, bool useRight, bool useBottom) {
			if(useLeft) {
				bounds.X += Left;
				bounds.Width -= Left;
			}
			if(useTop) {
				bounds.Y += Top;
				bounds.Height -= Top;
			}
			if(useRight) {
				bounds.Width -= Right;
			}
			if(useBottom) {
				bounds.Height -= Bottom;
			}
			// The size is clamped at 0, but X and Y have already moved by the full insets.
			if(bounds.Width < 0) bounds.Width = 0;
			if(bounds.Height < 0) bounds.Height = 0;
			return bounds;
		}
		/// <summary>
		/// Does not clamp, so it undoes the partial Deflate only when no clamping occurred there.
		/// </summary>
		public Rectangle Inflate(Rectangle bounds, bool useLeft, bool useTop, bool useRight, bool useBottom) {
			if(useLeft) {
				bounds.X -= Left;
				bounds.Width += Left;
			}
			if(useTop) {
				bounds.Y -= Top;
				bounds.Height += Top;
			}
			if(useRight) {
				bounds.Width += Right;
			}
			if(useBottom) {
				bounds.Height += Bottom;
			}
			return bounds;
		}
		public Rectangle Inflate(Rectangle bounds) {
			bounds.X -= this.Left;
			bounds.Width += this.Left + this.Right;
			bounds.Y -= this.Top;
			bounds.Height += this.Top + this.Bottom;
			return bounds;
		}
		internal void Init(int left, int top, int right, int bottom) {
			this.left = left; this.top = top;
			this.right = right; this.bottom = bottom;
			all = top == left && top == right && top == bottom && top != 0;
			if(left != 0 || top != 0 || right != 0 || bottom != 0) SkinCounters.SkinPaddingEdgesEmpty--;
		}
		/// <summary>
		/// Maps side names to direct field writes, used by Init(string[]).
		/// </summary>
		static IDictionary<string, Action<SkinPaddingEdges, int>> setters = new Dictionary<string, Action<SkinPaddingEdges, int>> {
			{"Left", (spe, value) => spe.left = value},
			{"Top", (spe, value) => spe.top = value},
			{"Right", (spe, value) => spe.right = value},
			{"Bottom", (spe, value) => spe.bottom = value}
		};
		/// <summary>
		/// Each entry is "Name=value", with whitespace trimmed. Unknown names are skipped and
		/// unnamed sides keep their values. An entry without "=" throws IndexOutOfRangeException,
		/// and a non-numeric value throws FormatException. Example: {"Left=2", " Top = 2"} sets
		/// left and top to 2.
		/// </summary>
		internal void Init(string[] values) {
			foreach(string val in values) {
				string[] vals = val.Split('=');
				Action<SkinPaddingEdges, int> setter;
				if(setters.TryGetValue(vals[0].Trim(), out setter))
					setter(this, int.Parse(vals[1].Trim()));
			}
			all = top == left && top == right && top == bottom && top != 0;
			if(left != 0 || top != 0 || right != 0 || bottom != 0) SkinCounters.SkinPaddingEdgesEmpty--;
		}
		private static SkinPaddingEdges empty = null;
		/// <summary>
		/// One lazily created instance shared by every caller, so changing it through its setters
		/// affects them all.
		/// </summary>
		public static SkinPaddingEdges Empty { get { if(empty == null) empty = new SkinPaddingEdges(); return empty; } }
		/// <summary>
		/// Four ints plus the one-byte flag: 17.
		/// </summary>
		internal static readonly int MemSize = 4 * 4 + 1;
	}
}

/*
 * Integer rectangle arithmetic for skin layout: union, cutting one rectangle out of another
 * sideways, placing a size inside a destination, and growing or shrinking by a Padding. Each
 * method gets its Rectangle or Size by value, edits that copy and returns it, so the caller's
 * values are left unchanged. The methods share no state and can be called in any order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Skins {
	public static class RectangleHelper {
		public static Rectangle UnionRect(Rectangle r1, Rectangle r2) {
			// Rectangle.IsEmpty means all four fields are zero, so such a rectangle is skipped
			// rather than pulling the union out to the origin: Empty united with (10,10,5,5) gives
			// (10,10,5,5).
			if(r1.IsEmpty) return r2;
			if(r2.IsEmpty) return r1;
			// Example: (0,0,10,10) and (5,5,10,10) give a minimum of (0,0) and a maximum of
			// (15,15), so the result is (0,0,15,15).
			int minX = Math.Min(r1.X, r2.X), minY = Math.Min(r1.Y, r2.Y), maxX = Math.Max(r1.Right, r2.Right), maxY = Math.Max(r1.Bottom, r2.Bottom);
			return new Rectangle(minX, minY, maxX - minX, maxY - minY);
		}
		public static Rectangle SubtractRectFromLeft(Rectangle from, Rectangle rect) {
			// Keeps the part of from that lies right of rect's right edge, at from's full height:
			// from (0,0,100,20) and rect (0,0,30,20) give (30,0,70,20).
			return new Rectangle(rect.Right, from.Y, from.Right - rect.Right, from.Height);
		}
		public static Rectangle SubtractRectFromLeft(Rectangle from, Rectangle rect, bool isRightToLeft) {
			// In right-to-left layout the removed rect sits on the right, so the part left of
			// rect.X is kept: rect at X=70 inside (0,0,100,20) gives (0,0,70,20).
			if(isRightToLeft) {
				return new Rectangle(from.X, from.Y, rect.X - from.X, from.Height);
			}
			return new Rectangle(rect.Right, from.Y, from.Right - rect.Right, from.Height);
		}
		public static Rectangle SubtractRectHorizontal(Rectangle from, Rectangle rect) {
			// Keeps whichever side of rect has more room, and a tie keeps the right side: from
			// (0,0,100,20) and rect (60,0,10,20) give gaps of 60 and 30, so the result is
			// (0,0,60,20).
			bool isLeft = (rect.X - from.X) > (from.Right - rect.Right);
			if(isLeft) return new Rectangle(from.X, from.Y, rect.X - from.X, from.Height);
			return new Rectangle(rect.Right, from.Y, from.Right - rect.Right, from.Height);
		}
		public static Rectangle GetCenterBounds(Rectangle dest, Size size) {
			// The size is clamped to dest so the result never exceeds it, and integer halving puts
			// an odd leftover pixel on the right or bottom. Dest (0,0,11,10) with size (4,20)
			// gives (3,0,4,10).
			if(dest.Width < size.Width) size.Width = dest.Width;
			if(dest.Height < size.Height) size.Height = dest.Height;
			return new Rectangle(dest.X + ((dest.Width - size.Width) / 2), dest.Y + ((dest.Height - size.Height) / 2), size.Width, size.Height);
		}
		public static Size Deflate(Size source, Padding padding) {
			// Horizontal is Left+Right and Vertical is Top+Bottom; nothing clamps the result, so
			// it can go below zero.
			source.Width -= padding.Horizontal;
			source.Height -= padding.Vertical;
			return source;
		}
		public static Size Inflate(Size source, Padding padding) {
			source.Width += padding.Horizontal;
			source.Height += padding.Vertical;
			return source;
		}
		public static Rectangle Deflate(Rectangle source, Padding padding) {
			// Moves the origin in by Left and Top and shrinks by both sides; Inflate below does
			// exactly the reverse.
			source.X += padding.Left;
			source.Y += padding.Top;
			source.Width -= padding.Horizontal;
			source.Height -= padding.Vertical;
			return source;
		}
		public static Rectangle Inflate(Rectangle source, Padding padding) {
			source.X -= padding.Left;
			source.Y -= padding.Top;
			source.Width += padding.Horizontal;
			source.Height += padding.Vertical;
			return source;
		}
		public static Rectangle GetBounds(Rectangle dest, Size size, SkinOffset offset, SkinOffsetKind defaultOffset) {
			SkinOffsetKind kind = offset.Kind;
			// An Undefined kind falls back to defaultOffset. Near aligns to the left edge, Far to
			// the right edge, and any other kind centres horizontally; the vertical position is
			// centred in every case.
			if(kind == SkinOffsetKind.Undefined) kind = defaultOffset;
			Rectangle rect = dest;
			if(dest.Width < size.Width) size.Width = dest.Width;
			if(dest.Height < size.Height) size.Height = dest.Height;
			switch(kind) {
				case SkinOffsetKind.Near:
					rect.Location = new Point(dest.X, dest.Y + (dest.Height - size.Height) / 2);
					break;
				case SkinOffsetKind.Far:
					rect.Location = new Point(dest.Right - size.Width, dest.Y + (dest.Height - size.Height) / 2);
					break;
				default:
					rect.Location = new Point(dest.X + ((dest.Width - size.Width) / 2), dest.Y + ((dest.Height - size.Height) / 2));
					break;
			}
			rect.Size = size;
			// The offset is added after clamping, so it can move the result outside dest: dest
			// (0,0,100,20), size (10,10), Far and offset (-2,0) give (88,5,10,10).
			rect.Offset(offset.Offset.X, offset.Offset.Y);
			return rect;
		}
		public static bool IntersectsWith(Rectangle rect, params Rectangle[] samples) {
			// Returns true at the first intersecting sample; an empty samples array gives false.
			for(int n = 0; n < samples.Length; n++) {
				if(rect.IntersectsWith(samples[n])) return true;
			}
			return false;
		}
	}
}

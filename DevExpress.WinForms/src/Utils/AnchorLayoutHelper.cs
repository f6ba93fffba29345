/*
 * Computes positions for elements that can be attached to another element's bounds. CalcOrder
 * returns the given elements together with every anchor in their chains, ordered so that anchors
 * come before the elements attached to them. LayoutToAnchor then computes one element's rectangle
 * from its anchor's bounds, its alignment, indent and offset, so callers can place anchors first
 * and use their updated bounds for the elements that follow.
 */
namespace DevExpress.Utils {
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	
	public static class AnchorLayoutHelper {
		public static List<IAnchored> CalcOrder(List<IAnchored> elements) {
			int count = elements.Count;
			List<IAnchored> secondaries = new List<IAnchored>();
			// Column i holds element i at row 0, its anchor at row 1, that anchor's own anchor at
			// row 2, and so on up the chain.
			IAnchored[,] items = new IAnchored[count, count];
			for(int i = 0; i < count; i++) {
				IAnchored element = elements[i];
				int level = 0;
				items[level, i] = element;
				for(IAnchored e = element; e.AnchorElement != null; e = e.AnchorElement) {
					level++;
					items[level, i] = e.AnchorElement;
				}
			}

			// Rows are read from the deepest level down and Distinct keeps first occurrences, so
			// anchors come first: for [A anchored to B, B], the rows give B, then A, B, and the
			// result is B, A.
			for(int i = count-1; i > -1 ; i--) {
				for(int j = 0; j < count; j++) {
					IAnchored element = items[i, j];
					if(element != null) {
						secondaries.Add(element);
					}
				}
			}

			secondaries = secondaries.Distinct().ToList();
			return secondaries;
		}
		
		public static Rectangle LayoutToAnchor(IAnchored element) {
			Rectangle result = element.Bounds;
			if(element.AnchorElement == null) return result;
			AnchorAlignment alignment = element.AnchorAlignment;
			// In right-to-left mode Left and Right swap sides, and Top and Bottom align to the
			// anchor's right edge instead of its left.
			if(element.IsRightToLeft) {
				if(alignment == AnchorAlignment.Right || alignment == AnchorAlignment.Left) {
					alignment = alignment == AnchorAlignment.Left ? AnchorAlignment.Right : AnchorAlignment.Left;
				}
			}
			switch(alignment) {
				case AnchorAlignment.Left:
					// Example: anchor Left 100, element width 40 and indent 5 give X = 55, so the
					// element ends indent pixels before the anchor.
					result.X = element.AnchorBounds.Left - element.Bounds.Width - element.AnchorIndent;
					result.Y = element.AnchorBounds.Top;
					break;
				case AnchorAlignment.Right:
					result.X = element.AnchorBounds.Right + element.AnchorIndent;
					result.Y = element.AnchorBounds.Top;
					break;
				case AnchorAlignment.Top:
					if(element.IsRightToLeft) {
						result.X = element.AnchorBounds.Right - element.Bounds.Width;
					} else {
						result.X = element.AnchorBounds.Left;
					}
					result.Y = element.AnchorBounds.Top - element.Bounds.Height - element.AnchorIndent;
					break;
				case AnchorAlignment.Default:
				case AnchorAlignment.Bottom:
					if(element.IsRightToLeft) {
						result.X = element.AnchorBounds.Right - element.Bounds.Width;
					} else {
						result.X = element.AnchorBounds.Left;
					}
					result.Y = element.AnchorBounds.Bottom + element.AnchorIndent;
					break;
			}
			result.X += element.AnchorOffset.X;
			result.Y += element.AnchorOffset.Y;
			return result;
		}
	}
}

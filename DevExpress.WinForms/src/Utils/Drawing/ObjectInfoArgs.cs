/*
 * Adds an ObjectState to the graphics arguments. Assign copies state and bounds but not the cache,
 * and the offset helpers move rectangles while leaving empty ones untouched.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing {
	public class ObjectInfoArgs : GraphicsInfoArgs {
		ObjectState state;
		public ObjectInfoArgs() : this(null) { }
		public ObjectInfoArgs(GraphicsCache cache) : this(cache, Rectangle.Empty, ObjectState.Normal) { }
		public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) : base(cache, bounds) {
			this.state = state;
		}
		public virtual void Assign(ObjectInfoArgs info) {
			this.state = info.state;
			Bounds = info.Bounds;
		}
		public virtual ObjectState State {
			get { return state; }
			set { state = value; }
		}
		/// <summary>
		/// Derived classes override this to move their own rectangles along with Bounds.
		/// </summary>
		public virtual void OffsetContent(int x, int y) {
			Rectangle bounds = Bounds;
			bounds.Offset(x, y);
			Bounds = bounds;
		}
		protected void OffsetRectangleRef(ref Rectangle bounds, int x, int y) {
			// Offsetting Rectangle.Empty by (5,5) would give (5,5,0,0), which is no longer
			// IsEmpty, so unset rectangles are left as they are.
			if (bounds.IsEmpty) return;
			bounds.Offset(x, y);
		}
		protected Rectangle OffsetRectangle(Rectangle bounds, int x, int y) {
			if (bounds.IsEmpty) return bounds;
			bounds.Offset(x, y);
			return bounds;
		}
	}
}

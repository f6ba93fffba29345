/*
 * Turns any event arguments into one mouse-args type that tracks Handled. GetMouseArgs returns the
 * input as is when it already has this type. From a HandledMouseEventArgs it keeps a link back to
 * the source, so Handled is copied onto it. From non-mouse arguments it samples the current cursor
 * position and buttons, and IsMouseEvent records whether the input really was mouse args.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace DevExpress.Utils {
	public class DXMouseEventArgs : HandledMouseEventArgs {
		HandledMouseEventArgs original;
		internal bool ishMouseWheel = false;
		protected DXMouseEventArgs(HandledMouseEventArgs e)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta, e.Handled) {
			original = e;
			Sync();
		}
		public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta, bool handled)
			: base(buttons, clicks, x, y, delta, handled) {
		}
		public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : this(buttons, clicks, x, y, delta, false) { }
		public static DXMouseEventArgs GetMouseArgs(Control control, EventArgs eventArgs) {
			DXMouseEventArgs res = eventArgs as DXMouseEventArgs;
			if (res == null) {
				HandledMouseEventArgs hme = eventArgs as HandledMouseEventArgs;
				MouseEventArgs me = eventArgs as MouseEventArgs;
				// With no coordinates available, the screen cursor position is converted to client
				// coordinates only when the control has a handle; otherwise screen coordinates are
				// kept. The click count is 1 and the delta is 0.
				if (me == null) {
					Point mousePos = Control.MousePosition;
					if (control != null && control.IsHandleCreated)
						mousePos = control.PointToClient(mousePos);
					me = new MouseEventArgs(Control.MouseButtons, 1, mousePos.X, mousePos.Y, 0);
				}
				if (hme != null) {
					res = new DXMouseEventArgs(hme);
				}
				else {
					res = new DXMouseEventArgs(me.Button, me.Clicks, me.X, me.Y, me.Delta);
				}
				res.IsMouseEvent = eventArgs is MouseEventArgs;
			}
			return res;
		}
		[ EditorBrowsable(EditorBrowsableState.Never), Browsable(false) ]
		public bool IsHMouseWheel { get { return ishMouseWheel; } }
		/// <summary>
		/// Both the getter and the setter push this object's flag onto the linked source args, so
		/// either object reports the same Handled value.
		/// </summary>
		public new bool Handled {
			get { Sync(); return base.Handled; }
			set {
				base.Handled = value;
				Sync();
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Sync() {
			if (original != null) original.Handled = base.Handled;
		}
		public static DXMouseEventArgs GetMouseArgs(MouseEventArgs eventArgs) {
			return GetMouseArgs(null, eventArgs);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMouseEvent { get; set; }
	}
}

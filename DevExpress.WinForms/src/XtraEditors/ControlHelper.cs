/*
 * Keeps a look-and-feel object and an appearance object for an IDXControl owner and passes their
 * change events back to that owner. The constructor picks a form, container or plain-control
 * look-and-feel from its flags and subscribes to both objects, and Dispose removes those
 * subscriptions. Static helpers turn a horizontal mouse-wheel message into DXMouseEventArgs,
 * return the active form only on its own thread, and send layout suspend and resume calls through
 * form-specific paths.
 */
#region using
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraPrinting.Native;
using DevExpress.Utils;
#endregion
namespace DevExpress.XtraEditors {
	#region ControlHelper
	public class ControlHelper : IDisposable {
		#region Static
		public static Point InvalidPoint = new Point(-10000, -10000);
		#endregion
		IDXControl owner;
		UserLookAndFeel lookAndFeel;
		AppearanceObject appearance;
		bool isDisposing = false;
		/// <summary>
		/// owner must be assigned before CreateLookAndFeel runs, because that method reads
		/// owner.Control; overrides of both Create methods run here, before any derived constructor
		/// body.
		/// </summary>
		public ControlHelper(IDXControl owner, bool isForm, bool isUserControl) {
			this.owner = owner;
			lookAndFeel = CreateLookAndFeel(isForm, isUserControl);
			lookAndFeel.StyleChanged += new EventHandler(OnLookAndFeelStyleChanged);
			appearance = CreateAppearance();
			appearance.Changed += new EventHandler(OnAppearance_Changed);
		}
		public ControlHelper(IDXControl owner, bool isForm) : this(owner, isForm, false) { }
		protected virtual UserLookAndFeel CreateLookAndFeel(bool isForm, bool isUserControl) {
			if(isForm) return new DevExpress.LookAndFeel.Helpers.FormUserLookAndFeel(owner.Control as Form);
			else {
				return isUserControl ? new DevExpress.LookAndFeel.Helpers.ContainerUserLookAndFeel(owner.Control) : new DevExpress.LookAndFeel.Helpers.ControlUserLookAndFeel(owner.Control);
			}
		}
		protected virtual AppearanceObject CreateAppearance() {
			return new AppearanceObject();
		}
		/// <summary>
		/// Form.ActiveForm may return a form owned by another UI thread, and using it here would be
		/// a cross-thread call, so null is returned instead.
		/// </summary>
		public static Form GetSafeActiveForm() {
			Form form = Form.ActiveForm;
			if(form != null && form.InvokeRequired) return null;
			return form;
		}
		#region WM_HMOUSEWHEEL
		public static bool IsHMouseWheel(MouseEventArgs e) {
			DXMouseEventArgs dxArgs = e as DXMouseEventArgs;
			return dxArgs == null ? false : dxArgs.IsHMouseWheel;
		}	
		/// <summary>
		/// WParam holds the signed wheel delta in its high word, and LParam holds the screen X and
		/// Y in its low and high words; casting to short keeps negative values such as a leftward
		/// tilt.
		/// </summary>
		public static DXMouseEventArgs GenerateMouseHWheel(ref Message m, Control c) {
			short delta = (short)Win32.HiWord(m.WParam);
			int keys = Win32.LoWord(m.WParam);
			Point p = new Point();
			p.X = (short)Win32.LoWord(m.LParam);
			p.Y = (short)Win32.HiWord(m.LParam);
			// PointToClient needs a window handle, so without one the point stays in screen
			// coordinates.
			if(c.IsHandleCreated) p = c.PointToClient(p);
			var e = new DXMouseEventArgs(MouseButtons.None, 0, p.X, p.Y, delta);
			// IsHMouseWheel reads this flag to tell this event from a vertical wheel event.
			e.ishMouseWheel = true;
			return e;
		}
		#endregion
		public static void SuspendLayout(Control control) {
			if(control is Form) {
				SuspendFormLayout((Form)control);
				return;
			}
			control.SuspendLayout();
		}
		public static void ResumeLayout(Control control, bool performLayout) {
			if(control is Form) {
				ResumeFormLayout((Form)control, performLayout);
				return;
			}
			control.ResumeLayout(performLayout);
		}
		public static void ResumeLayout(Control control) {
			if(control is Form) {
				ResumeFormLayout((Form)control);
				return;
			}
			control.ResumeLayout();
		}
		static void ResumeFormLayout(Form form, bool performLayout) {
			form.ResumeLayout(performLayout);
		}
		static void ResumeFormLayout(Form form) {
			form.ResumeLayout();
		}
		static void SuspendFormLayout(Form form) {
			form.SuspendLayout();
		}
		public IDXControl Owner {
			get { return owner; }
		}
		public bool IsDisposing { get { return isDisposing; } }
		/// <summary>
		/// isDisposing is set first, so code that checks IsDisposing during teardown sees it. A new
		/// delegate on the same method and target compares equal to the subscribed one, so the
		/// handlers are really removed; afterwards LookAndFeel returns null.
		/// </summary>
		public virtual void Dispose() {
			isDisposing = true;
			if(appearance != null)
				appearance.Changed -= new EventHandler(OnAppearance_Changed);
			if(lookAndFeel != null) {
				lookAndFeel.StyleChanged -= new EventHandler(OnLookAndFeelStyleChanged);
				lookAndFeel.Dispose();
				lookAndFeel = null;
			}
			GC.SuppressFinalize(this);
		}
		public AppearanceObject Appearance { get { return appearance; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		void OnLookAndFeelStyleChanged(object sender, EventArgs e) {
			Owner.OnLookAndFeelStyleChanged(sender);
		}
		protected void OnAppearance_Changed(object sender, EventArgs e) {
			Owner.OnAppearanceChanged(sender);
		}
	}
	#endregion
}

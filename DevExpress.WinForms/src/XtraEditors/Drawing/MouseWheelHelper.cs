/*
 * Forwards mouse wheel events from a form to the control under the cursor, in what the code calls
 * "smart" processing. The setting is on by default, but the getter reports it off while the
 * OS-level wheel routing option reads as enabled. That option is read from the registry once and
 * cached. DoMouseWheel lets the container handle the event first. If nothing marks it handled, the
 * child control tree is searched for the deepest control containing the point, and a copy of the
 * arguments with converted coordinates is passed to that control when it implements
 * IMouseWheelSupport.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraEditors.Drawing {
	public class MouseWheelHelper {
		/// <summary>
		/// Cached result of the routing check; null means the registry has not been read yet.
		/// </summary>
		static bool? isMouseWheelSystemRoutingEnabled = null;
		internal static bool IsWindows10() {
			try {
				// ProductName is lower-cased before the comparison, so case does not matter; any
				// exception while reading yields false.
				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
				if(regkey != null) {
					string productName = (string)regkey.GetValue("ProductName");
					regkey.Dispose();
					if((productName != null) && (productName.ToLower().Contains("windows 10"))) return true;
				}
			} catch { }
			return false;
		}
		public static bool IsMouseWheelSystemRoutingEnabled() {
			if(isMouseWheelSystemRoutingEnabled.HasValue) return isMouseWheelSystemRoutingEnabled.Value;
			// Stored as false before any registry access, so an OS mismatch or a failed read is
			// cached as false and the registry is not queried again.
			isMouseWheelSystemRoutingEnabled = false;
			if(!IsWindows10()) return false;
			try {
				using(RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop")) {
					// A missing value defaults to 0, meaning off; if the key itself is absent, key
					// is null and the call throws into the catch, leaving false.
					object value = key.GetValue("MouseWheelRouting", 0);
					isMouseWheelSystemRoutingEnabled = (Convert.ToInt32(value) != 0);
				}
			} catch { }
			return isMouseWheelSystemRoutingEnabled.Value;
		}

		static bool smartMouseWheelProcessing = true;
		public static bool SmartMouseWheelProcessing { 
			get { 
				// While the stored flag is true, the getter reports the inverse of OS wheel
				// routing; once set to false it always reports false.
				if(smartMouseWheelProcessing) return !IsMouseWheelSystemRoutingEnabled();
				return smartMouseWheelProcessing; 
			} 
			set { 
				smartMouseWheelProcessing = value; 
			} 
		}
		public static bool ProcessSmartMouseWheel(Control control, MouseEventArgs e) {
			return true;
		}
		/// <summary>
		/// The copy keeps button, clicks, delta and the horizontal-wheel flag, and only replaces
		/// the location.
		/// </summary>
		static DXMouseEventArgs Clone(DXMouseEventArgs source, Point newLocation) {
			DXMouseEventArgs res = new DXMouseEventArgs(source.Button, source.Clicks, newLocation.X, newLocation.Y, source.Delta);
			res.ishMouseWheel = source.IsHMouseWheel;
			return res;
		}
		public static bool IsAllowSmartMouseWheel(Control control, MouseEventArgs e) {
			return ProcessSmartMouseWheel(control, e);
		}
		public static bool IsAllowSmartMouseWheel(Control control) {
			if(!SmartMouseWheelProcessing)
				return false;
			// Smart processing is allowed only when the control's form implements
			// IMouseWheelContainer.
			IMouseWheelContainer mouseWheelContainer = control.FindForm() as IMouseWheelContainer;
			return mouseWheelContainer != null;
		}
		public static void DoMouseWheel(IMouseWheelContainer container, MouseEventArgs e) {
			if(SmartMouseWheelProcessing) ProcessMouseWheel(container, e);
			else container.BaseOnMouseWheel(e);
		}
		static void ProcessMouseWheel(IMouseWheelContainer container, MouseEventArgs e) {
			// The container handles the event first; forwarding happens only if that did not set
			// Handled.
			container.BaseOnMouseWheel(e); 
			HandledMouseEventArgs hme = e as HandledMouseEventArgs;
			if(hme != null && hme.Handled) return;
			Control controlInPosition = FindControl(e.Location, container.Control);
			// When the point hits only the container itself, nothing is forwarded.
			if(controlInPosition != container.Control) {
				// Converts through screen coordinates, from container client space to the target
				// control's client space.
				Point newLocation = controlInPosition.PointToClient(container.Control.PointToScreen(e.Location));
				ProcessControlMouseWheel(Clone(DXMouseEventArgs.GetMouseArgs(e), newLocation), controlInPosition);
			}
		}
		static void ProcessControlMouseWheel(MouseEventArgs e, Control controlInPosition) {
			IMouseWheelSupport canMouseWheel = controlInPosition as IMouseWheelSupport;
			if(canMouseWheel != null) {
				canMouseWheel.OnMouseWheel(e);
			}
		}
		/// <summary>
		/// The point is in the parent's client coordinates and is tested against each child's
		/// Bounds in index order, so the first child that contains it wins. The recursion returns
		/// the parent when no child matches, so the result is the deepest matching descendant, or
		/// the parent itself.
		/// </summary>
		static Control FindControl(Point point, Control parent) {
			for(int i = 0; i < parent.Controls.Count; i++) {
				Point testPoint = parent.IsHandleCreated ? parent.PointToScreen(point) : point;
				Control child = parent.Controls[i];
				if(CanIgnoreControl(child)) continue;
				if(child.Bounds.Contains(point)) {
					// A child whose Ignore flag is set receives the event itself, and its children
					// are not searched.
					if(child is IChildControlsIgnoreMouseWheel && ((IChildControlsIgnoreMouseWheel)child).Ignore) return child;
					Control result = FindControl(child.IsHandleCreated ? child.PointToClient(testPoint) : point, child);
					if(result != null) return result;
					return child;
				}
			}
			return parent;
		}
		static bool CanIgnoreControl(Control ctrl){
			return false;
		}
	}
}

/*
 * Works out DPI values for the system, the application, forms, windows and controls, and rescales
 * controls when their DPI changes, with one instance per thread. When DpiAwarenessHelper does not
 * report PerMonitorV2, the queries fall back to the application DPI, which is then the system DPI
 * read from the screen device context. In per-monitor mode it asks GetDpiForWindow for each window
 * and falls back to the application DPI taken from the first open form that has a handle.
 * Rescaling is two-step: a factor is stored against a root control in a static table, then removed
 * and applied with Control.Scale between two messages sent to the whole control tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Helpers;
using DevExpress.XtraEditors;

namespace DevExpress.Utils.DPI {
	public class DpiUtilities {
		/// <summary>
		/// One instance per thread, so the cached DPI values and the lock counter are per thread as
		/// well.
		/// </summary>
		[ThreadStatic] static DpiUtilities _default;
		/// <summary>
		/// Caches for the system and application DPI; Reset clears both.
		/// </summary>
		Size? dpi, applicationDPI;
		/// <summary>
		/// Font transformation is required only while this is zero, so Lock and Unlock calls nest:
		/// two Locks need two Unlocks.
		/// </summary>
		int dpiFontTransformationLocker = 0;
		public static DpiUtilities Default {
			get {
				if(_default == null)
					_default = new DpiUtilities();
				return _default;
			}
		}
		public Size SystemDPI {
			get {
				if(!dpi.HasValue)
					dpi = GetSystemDPI();
				return dpi.Value;
			}
		}
		public void Reset() {
			applicationDPI = dpi = null;
			// Also clears the cached awareness mode, so per-monitor checks are resolved again.
			DpiAwarenessHelper.Default.ResetInternal();
		}
		public Size ApplicationDPI2 {
			get { return TryGetApplicationDPI(); }
		}
		public bool RequireDPIFontTransformation {
			get { return DpiAwarenessHelper.Default.IsPerMonitor() && dpiFontTransformationLocker == 0; }
		}
		public void LockDPIFontTransformation() {
			dpiFontTransformationLocker++;
		}
		public void UnlockDPIFontTransformation() {
			dpiFontTransformationLocker--;
		}
		/// <summary>
		/// A computed value is only cached when GetApplicationDPI finds a form or the process is
		/// not per-monitor; otherwise each call recomputes.
		/// </summary>
		protected Size TryGetApplicationDPI(Control useAsMainForm = null) {
			if(!applicationDPI.HasValue)
				return GetApplicationDPI(useAsMainForm);
			return applicationDPI.Value;
		}
		public int GetDpi(IDXControl control, bool ignoreDpiData = false) {
			// A null control yields the application DPI width.
			if(control == null) return ApplicationDPI2.Width;
			return GetDpi(control.Control);
		}
		public int GetDpi(Control ctrl) {
			// Outside per-monitor mode every control shares the application DPI; otherwise the
			// containing form's DPI wins, and a control without a form uses its own window.
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) return ApplicationDPI2.Width;
			if(ctrl != null) {
				Form form = ctrl.FindForm();
				if(form != null) return GetFormDPI(form).Width;
				return GetFormDPI(ctrl).Width;
			}
			return ApplicationDPI2.Width;
		}
		Size GetApplicationDPI(Control useAsMainForm = null) {
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) {
				// Outside per-monitor mode the system DPI is cached as the application DPI.
				applicationDPI = SystemDPI;
				return SystemDPI;
			}
			// The fallback control is used only when no open form has a handle; with neither, the
			// system DPI is returned uncached so a later call can pick up a form.
			Control form = GetMainForm();
			if(form == null) {
				if(useAsMainForm != null && useAsMainForm.IsHandleCreated) form = useAsMainForm;
				else return SystemDPI;
			}
			applicationDPI = GetFormDPICore(form);
			return applicationDPI.Value;
		}
		public Size GetFormDPI(Control form) {
			// Forms without a handle, and any form outside per-monitor mode, get the application
			// DPI.
			if(form == null || !form.IsHandleCreated || !DpiAwarenessHelper.Default.IsPerMonitor())
				return ApplicationDPI2;
			// Passing false makes a failed native query fall back to the application DPI instead
			// of the system DPI.
			return GetFormDPICore(form, false);
		}
		public Size GetWindowDPI(IntPtr hWnd) {
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) return ApplicationDPI2;
			return GetWindowDPICore(hWnd, false);
		}
		/// <summary>
		/// Unlike GetFormDPI, this ignores the awareness mode; it returns Size.Empty without a
		/// handle and 96 by 96 when the API is missing, fails or returns 0. For example, a native
		/// 144 gives Size(144, 144).
		/// </summary>
		public Size InternalGetDpiForWindow(Form form) {
			if(form == null || !form.IsHandleCreated)
				return Size.Empty;
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetDpiForWindow)) {
					uint value = DpiNativeMethods.GetDpiForWindow(new HandleRef(form, form.Handle));
					if(value > 0) {
						return new Size((int)value, (int)value);
					}
				}
			}
			catch { }
			return new Size(96, 96);
		}
		/// <summary>
		/// Returns DEFAULT for a missing handle, a missing API or a failed call.
		/// </summary>
		public DPI_AWARENESS_CONTEXT InternalGetDpiAwarenessContext(Form form) {
			if(form == null || !form.IsHandleCreated)
				return DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_DEFAULT;
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetWindowDpiAwarenessContext)) {
					return DpiNativeMethods.GetWindowDpiAwarenessContext(new HandleRef(form, form.Handle));
				}
			}
			catch { }
			return DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_DEFAULT;
		}
		/// <summary>
		/// Returns INVALID when the API is missing or the call throws.
		/// </summary>
		public DPI_HOSTING_BEHAVIOR InternalGetThreadDpiHostingBehavior() {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetThreadDpiHostingBehavior)) {
					return DpiNativeMethods.GetThreadDpiHostingBehavior();
				}
			}
			catch { }
			return DPI_HOSTING_BEHAVIOR.DPI_HOSTING_BEHAVIOR_INVALID;
		}
		public DPI_HOSTING_BEHAVIOR InternalSetThreadDpiHostingBehavior(DPI_HOSTING_BEHAVIOR behavior) {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.SetThreadDpiHostingBehavior)) {
					return DpiNativeMethods.SetThreadDpiHostingBehavior(behavior);
				}
			}
			catch { }
			return DPI_HOSTING_BEHAVIOR.DPI_HOSTING_BEHAVIOR_INVALID;
		}
		public DPI_AWARENESS_CONTEXT InternalGetThreadDpiAwarenessContext() {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetThreadDpiAwarenessContext)) {
					return (DPI_AWARENESS_CONTEXT)DpiNativeMethods.GetThreadDpiAwarenessContext();
				}
			}
			catch { }
			return DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_DEFAULT;
		}
		/// <summary>
		/// The wrapped API returns the previous thread context, which callers can pass back in
		/// later to restore it; failures return DEFAULT.
		/// </summary>
		public DPI_AWARENESS_CONTEXT InternalSetThreadDpiAwarenessContext(DPI_AWARENESS_CONTEXT context) {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.SetThreadDpiAwarenessContext)) {
					return DpiNativeMethods.SetThreadDpiAwarenessContext(context);
				}
			}
			catch { }
			return DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_DEFAULT;
		}
		/// <summary>
		/// GetApplicationDPI relies on the default true here: falling back to ApplicationDPI2 would
		/// call GetApplicationDPI again for the same form.
		/// </summary>
		Size GetFormDPICore(Control form, bool useSystemDpi = true) {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetDpiForWindow)) {
					uint value = DpiNativeMethods.GetDpiForWindow(new HandleRef(form, form.Handle));
					if(value > 0) {
						return new Size((int)value, (int)value); //resolved dpi per form, currently not displayed dpi.
					}
				}
			}
			catch { }
			if(!useSystemDpi) return ApplicationDPI2;
			return SystemDPI;
		}
		Size GetWindowDPICore(IntPtr hWnd, bool useSystemDpi = true) {
			try {
				if(DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetDpiForWindow)) {
					uint value = DpiNativeMethods.GetDpiForWindow(hWnd);
					if(value > 0) {
						return new Size((int)value, (int)value); //resolved dpi per form, currently not displayed dpi.
					}
				}
			}
			catch { }
			if(!useSystemDpi) return ApplicationDPI2;
			return SystemDPI;
		}
		/// <summary>
		/// Returns the first form in Application.OpenForms order that has a handle, or null.
		/// </summary>
		public static Form GetMainForm() {
			for(int i = 0; i < Application.OpenForms.Count; i++) {
				Form currentForm = Application.OpenForms[i];
				if(currentForm.IsHandleCreated) return currentForm;
			}
			return null;
		}
		public static Size GetSystemDPI() {
			// Reads the horizontal logical DPI of the screen device context and uses it for both
			// dimensions; the context is released even if the read throws.
			IntPtr screen = NativeMethods.GetDC(IntPtr.Zero);
			try {
				int value = NativeMethods.GetDeviceCaps(screen, NativeMethods.LOGPIXELSX);
				return new Size(value, value);
			}
			finally {
				NativeMethods.ReleaseDC(IntPtr.Zero, screen);
			}
		}
	  public Size GetDpiByOwner(object owner) {
			int currentDpi = GetDpiByOwnerCore(owner);
			return new Size(currentDpi, currentDpi);
		}
		/// <summary>
		/// A UserLookAndFeel is replaced by its owner control; IDXControl is tested before Control,
		/// and anything else gets the application DPI width.
		/// </summary>
		int GetDpiByOwnerCore(object owner) {
			UserLookAndFeel lookAndFeel = owner as UserLookAndFeel;
			if(lookAndFeel != null && lookAndFeel.OwnerControl != null)
				owner = lookAndFeel.OwnerControl;
			IDXControl dxControl = owner as IDXControl;
			if(dxControl != null)
				return GetDpi(dxControl);
			Control control = owner as Control;
			if(control != null) {
				return GetDpi(control);
			}
			return ApplicationDPI2.Width;
		}
		/// <summary>
		/// Reflects WinForms' non-public per-control deviceDpi field; the null-conditional uses
		/// below treat a missing field as nothing stored.
		/// </summary>
		static FieldInfo storedDeviceDpiControl = NativeField<Control>.Try("deviceDpi");
		public int GetStoredDeviceDPIByControl(Control control) {
			// -1 means no stored value: font transformation is off, the control is null, or the
			// field is unavailable.
			if(!RequireDPIFontTransformation || control == null) return -1;
			var dpi = (int?)storedDeviceDpiControl?.GetValue(control);
			if(dpi == null) return -1;
			return dpi ?? -1;
		}
		public void SetStoredDeviceDPI(Control control, int dpi) {
			if(!RequireDPIFontTransformation || control == null) return;
			storedDeviceDpiControl?.SetValue(control, dpi);
		}
		public float GetFactorBetweenSystemDPIAndDeviceDPI(Control control) {
			int storedDPI = GetStoredDeviceDPIByControl(control);
			if(storedDPI == -1) return 1f;
			int systemDPI = GetSystemDPI().Width;
			// For example, a stored 144 against a system 96 gives a factor of 1.5.
			return (float)storedDPI / (float)systemDPI;
		}
		public float GetFactorBetweenSystemDPIAndDeviceDPI(ScaleHelper scaleDPI) {
			// A null helper counts as nothing stored, giving a factor of 1.
			int storedDPI = scaleDPI != null ? scaleDPI.ScaleDpi : -1;
			if(storedDPI == -1) return 1f;
			int systemDPI = GetSystemDPI().Width;
			return (float)storedDPI / (float)systemDPI;
		}
		/// <summary>
		/// Children are handled depth-first before the control itself; controls without a handle
		/// get no message, but their children are still visited.
		/// </summary>
		public static void RecursiveSendMessageToControls(Control.ControlCollection controlCollection, int message) {
			foreach(Control child in controlCollection) {
				RecursiveSendMessageToControls(child.Controls, message);
				if(child.IsHandleCreated) NativeMethods.SendMessage(child.Handle, message, IntPtr.Zero, IntPtr.Zero);
			}
		}
		public static void RecursiveSendMessageToControlWithChildren(Control control, int message) {
			RecursiveSendMessageToControls(control.Controls, message);
			if(control.IsHandleCreated) NativeMethods.SendMessage(control.Handle, message, IntPtr.Zero, IntPtr.Zero);
		}
		/// <summary>
		/// Looked up by name, so on a Control type without this event, add and remove do nothing.
		/// </summary>
		static EventInfo storedDpiChangedBeforeParent = typeof(Control).GetEvent("DpiChangedBeforeParent");
		public void AddDpiChangedBeforeParentEventHandler(Control control, Delegate handler) {
			storedDpiChangedBeforeParent?.AddEventHandler(control, handler);
		}
		public void RemoveDpiChangedBeforeParentEventHandler(Control control, Delegate handler) {
			storedDpiChangedBeforeParent?.RemoveEventHandler(control, handler);
		}
		/// <summary>
		/// Static, so the pending scale factors are shared by every per-thread instance.
		/// </summary>
		static WeakKeyDictionary<Control, SizeF> rootComponentsToScaleOnLoad = new WeakKeyDictionary<Control, SizeF>();
		public void StoreDpiScaleFactor(Control control, SizeF scaleFactor) {
			// Factors are recorded only in per-monitor mode.
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) return;
			rootComponentsToScaleOnLoad.Add(control, scaleFactor);
		}
		internal void RemoveStoredDpiScaleFactor(Control control) {
			// Removes a pending factor without applying it.
			SizeF scaleChangedSize = Default.GetValueAndRemoveFromScaleList(control);
		}
		public void RestoreDpiScaleFactorAndApplyIt(Control control) {
			SizeF scaleChangedSize = Default.GetValueAndRemoveFromScaleList(control);
			// Nothing is applied when no factor was pending or its height is exactly 1.
			if(scaleChangedSize != SizeF.Empty && scaleChangedSize.Height != 1.0f) {
				// The same message pair is sent to the whole tree before and after Control.Scale.
				RecursiveSendMessageToControlWithChildren(control, 738);
				control.Scale(scaleChangedSize);
				RecursiveSendMessageToControlWithChildren(control, 739);
			}
		}
		SizeF GetValueAndRemoveFromScaleList(Control control) {
			SizeF scaleChangedSize = SizeF.Empty;
			// Outside per-monitor mode nothing is read or removed, and Empty is returned.
			if(DpiAwarenessHelper.Default.IsPerMonitor() && rootComponentsToScaleOnLoad.ContainsKey(control)) {
				scaleChangedSize = rootComponentsToScaleOnLoad[control];
				rootComponentsToScaleOnLoad.Remove(control);
			}
			return scaleChangedSize;
		}
		/// <summary>
		/// Walks from the control up to its top-level parent and refuses when the control or any
		/// ancestor already has a pending factor, so a chain holds at most one.
		/// </summary>
		public bool AllowStoreDpiScaleFactor(Control control) {
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) return false;
			Control topControl = control;
			while(topControl.Parent != null) {
				if(rootComponentsToScaleOnLoad.ContainsKey(topControl)) return false;
				topControl = topControl.Parent;
			}
			return !rootComponentsToScaleOnLoad.ContainsKey(topControl);
		}
		public void CheckDpiScaleFactorOnParentChanged(Control control, ScaleHelper scaleDPI, bool checkIsHandleCreated, bool checkFindFormIsHandleCreated, Action<ScaleHelper> setScaleDpi) {
			// Skips controls with a pending factor in their chain, controls without a parent, and,
			// on request, controls or forms without a handle.
			if(!AllowStoreDpiScaleFactor(control) || control.Parent == null || checkIsHandleCreated && !control.IsHandleCreated) return;
			if(checkFindFormIsHandleCreated) {
				if(control.FindForm() == null || !control.FindForm().IsHandleCreated) return;
			}
			ScaleHelper storedScaleHelper = scaleDPI;
			ScaleHelper currentScaleHelper = ScaleHelper.CreateScaleHelperByDPI(control);
			// The new helper is handed back through setScaleDpi before scaling; the per-axis
			// factor is current over stored, so 1.0 to 1.5 scales by 1.5. It is stored and then
			// applied at once.
			if(storedScaleHelper.ScaleDpi == currentScaleHelper.ScaleDpi) return;
			setScaleDpi(currentScaleHelper);
			StoreDpiScaleFactor(control, new SizeF(currentScaleHelper.ScaleFactorHorz / storedScaleHelper.ScaleFactorHorz, (currentScaleHelper.ScaleFactorVert / storedScaleHelper.ScaleFactorVert)));
			RestoreDpiScaleFactorAndApplyIt(control);
		}
		public void CheckDpiScaleFactorOnLoadPopupForm(Control popupForm, ScaleHelper embeddedControlScaleDPI, Control embeddedControl) {
			if(!DpiAwarenessHelper.Default.IsPerMonitor()) return;
			int storedDPI = Default.GetStoredDeviceDPIByControl(popupForm);
			int embeddedControlDpi = embeddedControlScaleDPI.ScaleDpi;
			// Skips when the popup has no stored device DPI or when it already matches the
			// embedded control.
			if(storedDPI == -1 || embeddedControlDpi == storedDPI) return;
			Size embeddedControlSize = embeddedControl.Size;
			// For example, an embedded DPI of 144 against a stored 96 gives 1.5.
			float scaleFactor = (float)embeddedControlDpi / (float)storedDPI;
			StoreDpiScaleFactor(embeddedControl, new SizeF(scaleFactor, scaleFactor));
			RestoreDpiScaleFactorAndApplyIt(embeddedControl);
			// The control's pre-scale size is put back, so its size is not changed by the scaling.
			embeddedControl.Size = embeddedControlSize;
		}
	}
}

/*
 * Chooses which menu manager shows a DXPopupMenu for a control, and provides the built-in
 * managers. Lookup walks from the control up its parent chain. It takes the first provider that
 * has a MenuManager, or the first result of the registered find routines. Otherwise it falls back
 * to the shared owner-drawn standard manager, or to a skin manager when the starting control
 * supports DX menus and uses a skin style. Each built-in manager wraps the menu in a native popup,
 * records the show through DXMenuShowTracker, then shows it; a show context lets callers ask
 * whether any menu was shown while it was open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
namespace DevExpress.Utils.Menu {
	public class MenuManagerHelper {
		/// <summary>
		/// Routines are checked in registration order. The list is created on first registration,
		/// so with none registered FindMenuManager returns null.
		/// </summary>
		static IList<Func<Control, IDXMenuManager>> findRoutines;
		public static void RegisterFindRoutine(Func<Control, IDXMenuManager> routine) {
			if(findRoutines == null) findRoutines = new List<Func<Control, IDXMenuManager>>();
			findRoutines.Add(routine);
		}
		public static IDXMenuManager FindMenuManager(Control container) {
			if(findRoutines == null) return null;
			for(int i = 0; i < findRoutines.Count; i++) {
				// The first routine that returns a non-null manager wins, and later routines are
				// not called.
				IDXMenuManager manager = findRoutines[i](container);
				if(manager != null) return manager;
			}
			return null;
		}
		public static StandardMenuManager Standard { get { return StandardMenuManager.Default; } }
		public static StandardExMenuManager StandardEx { get { return StandardExMenuManager.Default; } }
		/// <summary>
		/// Passes skinSupported as false, so this overload always returns the shared StandardEx
		/// manager whatever the look-and-feel style.
		/// </summary>
		public static IDXMenuManager GetMenuManager(UserLookAndFeel lookAndFeel) {
			return GetMenuManager(lookAndFeel, false);
		}
		/// <summary>
		/// A new SkinMenuManager is built on each call only when skinSupported is true and the
		/// style is LookAndFeelStyle.Skin; every other combination returns the StandardEx
		/// singleton.
		/// </summary>
		static IDXMenuManager GetMenuManager(UserLookAndFeel lookAndFeel, bool skinSupported) {
			if(skinSupported && lookAndFeel != null && lookAndFeel.Style == LookAndFeelStyle.Skin) {
				return new SkinMenuManager(lookAndFeel);
			}
			return StandardEx;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsStandardContextMenuManager(IDXMenuManager manager) {
			return manager is StandardMenuManager || manager is StandardExMenuManager;
		}
		static DefaultBoolean useParentMenuManagerCore = DefaultBoolean.Default;
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public static DefaultBoolean UseParentMenuManager { get { return useParentMenuManagerCore; } set { useParentMenuManagerCore = value; } }
		/// <summary>
		/// With UseParentMenuManager at Default, a control may defer to its parent only when it has
		/// neither a ContextMenuStrip nor a ContextMenu. True always allows it, and False never
		/// does.
		/// </summary>
		protected static bool CanUseParentMenuManager(Control control) {
			if(UseParentMenuManager == DefaultBoolean.Default) return control.ContextMenuStrip == null && control.ContextMenu == null;
			return UseParentMenuManager != DefaultBoolean.False;
		}
		public static IDXMenuManager GetMenuManager(UserLookAndFeel lookAndFeel, Control container) {
			// Captured before the loop because container is reassigned to each parent; only the
			// starting control decides whether a skin manager may be the fallback.
			bool isMenuSupport = container is IDXMenuSupport;
			while(container != null) {
				IDXMenuManagerProvider manager = container as IDXMenuManagerProvider;
				// A provider's manager still goes through the three-argument overload, which in
				// design mode can hand the search on to the provider's parent.
				if(manager != null && manager.MenuManager != null)
					return GetMenuManager(lookAndFeel, manager.MenuManager, container);
				IDXMenuManager newManager = FindMenuManager(container);
				if(newManager != null) return newManager;
				container = container.Parent;
			}
			return GetMenuManager(lookAndFeel, isMenuSupport);
		}
		/// <summary>
		/// Returns menuManager unchanged unless it is null or the control is sited in design mode.
		/// In that case the search restarts from control.Parent when CanUseParentMenuManager allows
		/// it, and otherwise the StandardEx manager is used. A null control skips the parent
		/// search.
		/// </summary>
		public static IDXMenuManager GetMenuManager(UserLookAndFeel lookAndFeel, IDXMenuManager menuManager, Control control) {
			if(menuManager == null ||
				control != null && control.Site != null && control.Site.DesignMode) {
				if(control != null && CanUseParentMenuManager(control)) return GetMenuManager(lookAndFeel, control.Parent);
				return GetMenuManager(lookAndFeel);
			}
			return menuManager;
		}
		public static void ShowMenu(DXPopupMenu menu, UserLookAndFeel lookAndFeel, IDXMenuManager menuManager,
			Control control, Point pos) {
			menu.IsRightToLeft = WindowsFormsSettings.GetIsRightToLeft(control);
			// In design mode the passed manager is ignored and the StandardEx manager shows the
			// menu.
			if(control != null && control.Site != null && control.Site.DesignMode) {
				GetMenuManager(lookAndFeel).ShowPopupMenu(menu, control, pos);
			} else {
				GetMenuManager(lookAndFeel, menuManager, control).ShowPopupMenu(menu, control, pos);
			}
		}
	}
	public class DXMenuShowTracker : IDXMenuShowTracker {
		/// <summary>
		/// tracking counts nested StartTracking calls; shown counts menus shown while tracking is
		/// above zero.
		/// </summary>
		int tracking;
		int shown;
		protected DXMenuShowTracker() {
		}
		/// <summary>
		/// Each manager calls this just before showing a menu; shows outside any tracking scope are
		/// not counted.
		/// </summary>
		protected void TrackShowMenu() {
			if(tracking > 0) shown++;
		}
		void IDXMenuShowTracker.StartTracking() {
			// Only the outermost start resets shown. Example: start, start, then a show gives
			// tracking 2 and shown 1. One stop leaves Track true, and the second stop brings
			// tracking to 0 and clears shown.
			if(tracking++ == 0) shown = 0;
		}
		bool IDXMenuShowTracker.Track() {
			return tracking > 0 && shown > 0;
		}
		void IDXMenuShowTracker.StopTracking() {
			if(--tracking == 0) shown = 0;
		}
		/// <summary>
		/// Meant for a using block: the returned context starts tracking on the manager and stops
		/// it on Dispose. A manager that is not an IDXMenuShowTracker yields a context whose Shown
		/// is always false.
		/// </summary>
		public static IDXMenuShowContext Track(IDXMenuManager manager) {
			return new DXMenuShowContext(manager);
		}
		class DXMenuShowContext : IDXMenuShowContext {
			IDXMenuShowTracker tracker;
			public DXMenuShowContext(IDXMenuManager manager) {
				this.tracker = manager as IDXMenuShowTracker;
				if(tracker != null) tracker.StartTracking();
			}
			void IDisposable.Dispose() {
				if(tracker != null) tracker.StopTracking();
			}
			bool IDXMenuShowContext.Shown { get { return tracker != null && tracker.Track(); } }
		}
	}
}
namespace DevExpress.Utils.Menu {
	public class StandardMenuManager : DXMenuShowTracker, IDXMenuManager {
		static StandardMenuManager _default;
		/// <summary>
		/// Lazily created shared instance. Clone returns it unchanged and DisposeManager does
		/// nothing, so the same object serves every form.
		/// </summary>
		public static StandardMenuManager Default { 
			get {
				if(_default == null) _default = new StandardMenuManager();
				return _default;
			}
		}
		#region IDXMenuManager Members
		public void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos) {
			if(menu == null) return;
			DXPopupStandardMenu stMenu = new DXPopupStandardMenu(menu);
			TrackShowMenu();
			stMenu.Show(control, pos);
		}
		IDXMenuManager IDXMenuManager.Clone(Form newForm) {
			return this;
		}
		void IDXMenuManager.DisposeManager() {
		}
		#endregion
	}
	public class StandardExMenuManager : DXMenuShowTracker, IDXMenuManager {
		static StandardExMenuManager _default;
		public static StandardExMenuManager Default {
			get {
				if(_default == null) _default = new StandardExMenuManager();
				return _default;
			}
		}
		#region IDXMenuManager Members
		public void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos) {
			if(menu == null) return;
			// A new painter and native menu are created for each show, and the owner-draw menu's
			// Dispose disposes this painter.
			DXPopupStandardOwnerDrawMenu stMenu = new DXPopupStandardOwnerDrawMenu(new DXMenuItemPainter(), menu);
			TrackShowMenu();
			stMenu.Show(control, pos);
		}
		IDXMenuManager IDXMenuManager.Clone(Form newForm) {
			return this;
		}
		void IDXMenuManager.DisposeManager() {
		}
		#endregion
	}
	public class SkinMenuManager : DXMenuShowTracker, IDXMenuManager {
		UserLookAndFeel lookAndFeel;
		public SkinMenuManager(UserLookAndFeel lookAndFeel) {
			this.lookAndFeel = lookAndFeel;
		}
		#region IDXMenuManager Members
		public void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos) {
			if(menu == null) return;
			// Unlike the standard managers, this one holds a look-and-feel. Its skin painter makes
			// the owner-draw menu set a skin-colored background.
			DXPopupStandardOwnerDrawMenu stMenu = new DXPopupStandardOwnerDrawMenu(new DXSkinMenuItemPainter(lookAndFeel), menu);
			TrackShowMenu();
			stMenu.Show(control, pos);
		}
		IDXMenuManager IDXMenuManager.Clone(Form newForm) {
			return this;
		}
		void IDXMenuManager.DisposeManager() {
		}
		#endregion
	}
}

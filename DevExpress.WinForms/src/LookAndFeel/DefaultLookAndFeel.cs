/*
 * Links application-wide and per-control look-and-feel objects into parent chains. A
 * DefaultLookAndFeel component passes itself to UserLookAndFeel.DefaultInitialize when it is built
 * and calls DefaultResetOwner when it is disposed; its LookAndFeel property exposes the shared
 * UserLookAndFeel.Default. UserLookAndFeelDefault reads design-time settings once from the
 * local-machine registry and turns a "Style/Skin" string into a SetStyle call.
 * ContainerUserLookAndFeel holds touch settings for a form or user control. When its style changes
 * or a control is added, it walks down the control tree and makes itself the parent of child
 * look-and-feels. ControlUserLookAndFeel works the other way and searches up from its owner for a
 * parent, unless a parent was set explicitly.
 */
namespace DevExpress.LookAndFeel {
	using System;
	using System.ComponentModel;
	using DevExpress.Data.Utils;
	using DevExpress.XtraEditors.Internal;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraPrinting;
	using DevExpress.Utils.Design;
	using System.ComponentModel.Design;
	using DevExpress.XtraEditors.Design;
	using System.Windows.Forms.Design;
	using System.Drawing.Design;
	using DevExpress.XtraEditors.Forms;
	using DevExpress.Skins;
	using DevExpress.XtraEditors;
	using DevExpress.Utils.Serializing;
	using System.Windows.Forms;
	using DevExpress.Utils.About;
	using DevExpress.Skins.Info;
	using DevExpress.Utils.Mime;
	using DevExpress.Internal;
	using System.Drawing.Drawing2D;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.Utils.Extensions;
	/// <summary>
	/// A non-visual component that allows to change the current look and feel globally for all controls in the application.
	/// </summary>
	[ToolboxItem(false), DXToolboxItem(DXToolboxItemKind.Free)]
	public class DefaultLookAndFeel : Component {
		bool enableBonusSkins;
		/// <summary>
		/// Chains to the parameterless constructor first, so DefaultInitialize has run before the
		/// component is added to the container.
		/// </summary>
		public DefaultLookAndFeel(IContainer container) : this() {
			this.enableBonusSkins = false;
			if (container != null) {
				container.Add(this);
			}
		}
		[DefaultValue(false), Browsable(false),
		Description(""),
		]
		public bool EnableBonusSkins {
			get { return enableBonusSkins; }
			set {
				// Assigning the current value returns early, so OnEnableBonusSkinsChanged runs
				// only on a real change.
				if(EnableBonusSkins == value) return; 
				enableBonusSkins = value;
				OnEnableBonusSkinsChanged(EnableBonusSkins);
			}
		}
		/// <summary>
		/// Hook for derived classes; the base implementation does nothing.
		/// </summary>
		protected virtual void OnEnableBonusSkinsChanged(bool enabled) {
		}
		public DefaultLookAndFeel() {
			UserLookAndFeel.DefaultInitialize(this);
		}
		protected override void Dispose(bool disposing) {
			// DefaultResetOwner is called on every dispose, whatever the disposing flag is.
			UserLookAndFeel.DefaultResetOwner();
			base.Dispose(disposing);
		}
		/// <summary>
		/// Every instance returns the same UserLookAndFeel.Default, and Content serialization makes
		/// the designer write that object's settings rather than assign a new object.
		/// </summary>
		[DXCategory(CategoryName.Appearance),
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
		public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
	}
}
namespace DevExpress.LookAndFeel.DesignService {
	using DevExpress.LookAndFeel;
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using DevExpress.Utils.Design;
	using DevExpress.Skins.Info;
	using DevExpress.LookAndFeel.Design;
	using DevExpress.Skins;
	using DevExpress.LookAndFeel.Helpers;
	/// <summary>
	/// A service counts as initialized once its LookAndFeel has a parent, and that parent is
	/// treated as the root look-and-feel.
	/// </summary>
	public static class LookAndFeelServiceExtensions {
		public static bool IsInitialized(this ILookAndFeelService serv) {
			return serv.LookAndFeel.ParentLookAndFeel != null;
		}
		public static bool IsRootLookAndFeel(this ILookAndFeelService serv, UserLookAndFeel lookAndFeel) {
			return lookAndFeel == serv.LookAndFeel.ParentLookAndFeel;
		}
	}
}
namespace DevExpress.LookAndFeel.Design {
	using System;
	using System.ComponentModel;
	using DevExpress.Skins;
	using DevExpress.Utils.Design;
	/// <summary>
	/// Look-and-feel with no owner whose subscribe and default-changed hooks are empty, so it never
	/// follows another default look-and-feel; it records whether its style was modified.
	/// </summary>
	public class UserLookAndFeelDefault : UserLookAndFeel {
		internal bool userLookAndFeelModified;
		/// <summary>
		/// Lazy caches; null means the registry value has not been read yet.
		/// </summary>
		internal static bool? enableDesignTimeFormSkin, designTimeUserSkin;
		static object defaultDesignTimeLookAndFeel;
		/// <summary>
		/// Reads a named value from a subkey of HKEY_LOCAL_MACHINE\Software; a missing key, a
		/// missing value or any exception during access all yield defaultValue.
		/// </summary>
		static string GetRegistryKeyValue(string keyName, string defaultValue) {
			string result = defaultValue;
			try {
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\DevExpress");
				if(key != null) {
					result = key.GetValue(keyName, defaultValue).ToString();
					key.Close();
				}
			} catch {
				result = defaultValue;
			}
			return result;
		}
		internal static string DefaultDesignTimeLookAndFeel {
			get {
				// Cached once per process in a static field; an empty result is cached as well,
				// since only null triggers a new read.
				if(defaultDesignTimeLookAndFeel == null) {
					defaultDesignTimeLookAndFeel = GetRegistryKeyValue("DefaultDesignTimeLookAndFeel", string.Empty);
				}
				return defaultDesignTimeLookAndFeel.ToString();
			}
		}
		internal static bool DesignTimeUserSkin {
			get {
				if(designTimeUserSkin == null) {
					try {
						// Set to false before parsing, so if bool.Parse throws on text that is not
						// a boolean, the cache holds false instead of null and .Value below does
						// not throw.
						designTimeUserSkin = false;
						designTimeUserSkin = bool.Parse(GetRegistryKeyValue("DesignTimeUserSkin", "false"));
					} catch { } 
				}
				return designTimeUserSkin.Value;
			}
		}
		internal static bool EnableDesignTimeFormSkin {
			get {
				if(enableDesignTimeFormSkin == null) {
					try {
						enableDesignTimeFormSkin = false;
						// Same pattern, but the registry default is "true": a missing value gives
						// true, while text that cannot be parsed gives false.
						enableDesignTimeFormSkin = bool.Parse(GetRegistryKeyValue("EnableDesignTimeFormSkin", "true"));
					} catch { } 
				}
				return enableDesignTimeFormSkin.Value;
			}
		}
		internal string GetDefaultDesignTimeSkin() {
			string name = DefaultDesignTimeLookAndFeel;
			// Falls back to "Skin/Basic" when nothing is configured; the format is a style name, a
			// slash, then a skin name, as SetDefaultDesignTimeLookAndFeel parses it.
			if(string.IsNullOrEmpty(name)) name = "Skin/Basic";
			return name;
		}
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		public void SetUserLookAndFeelModified() {
			userLookAndFeelModified = true;
		}
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		public void ResetUserLookAndFeelModified() {
			userLookAndFeelModified = false;
		}
		/// <summary>
		/// Changes in the subscriber count trigger nothing for this instance.
		/// </summary>
		protected override void OnFirstSubscribe() { }
		protected override void OnLastUnsubscribe() { }
		public UserLookAndFeelDefault() : base(null) { }
		public override void Dispose() {
			base.Dispose();
			// Purge runs only after base.Dispose has finished.
			Purge();
		}
		protected override void SubscribeDefaultChanged() { }
		protected override void UnsubscribeDefaultChanged() { }
		/// <summary>
		/// Every style change sets the modified flag before the base notification; only
		/// ResetUserLookAndFeelModified clears it.
		/// </summary>
		protected internal override void OnStyleChanged() {
			userLookAndFeelModified = true;
			base.OnStyleChanged();
		}
		LookAndFeelProgressEventHandler styleChangeProgress;
		[ Browsable(false), EditorBrowsable(EditorBrowsableState.Never) ]
		public event LookAndFeelProgressEventHandler StyleChangeProgress {
			add { styleChangeProgress += value; }
			remove { styleChangeProgress -= value; }
		}
		protected override void OnStyleChangeProgress(LookAndFeelProgressEventArgs e) {
			// Raises the event only when handlers are attached.
			if(styleChangeProgress != null) styleChangeProgress(this, e);
		}
		/// <summary>
		/// For "Skin/X" the style is Skin and the skin is X. In design mode without user-skin
		/// registration, a custom skin X falls back to DefaultSkinName. A style name that does not
		/// parse stays Skin, and without a skin part the current SkinName is kept.
		/// </summary>
		protected internal void SetDefaultDesignTimeLookAndFeel(string style, string palette, bool isDesignMode, System.ComponentModel.Design.IDesignerHost host, bool registerUserSkins) {
			string[] styleParts = style.Split('/');
			string skinName = SkinName;
			ActiveLookAndFeelStyle LookAndFeelStyle = ActiveLookAndFeelStyle.Skin;
			try {
				LookAndFeelStyle = (ActiveLookAndFeelStyle)Enum.Parse(typeof(ActiveLookAndFeelStyle), styleParts[0]);
			} catch { }
			string skin;
			if(LookAndFeelStyle == ActiveLookAndFeelStyle.Skin && styleParts.Length > 1) {
				skin = styleParts[1];
				skinName = isDesignMode && !registerUserSkins && SkinCollectionHelper.IsCustomSkin(skin) 
					? DefaultSkinName : skin;
			}
			// Nothing happens if the style already matches and, for skins, the skin name and SVG
			// palette also match.
			if(ActiveStyle == LookAndFeelStyle) {
				if(LookAndFeelStyle != ActiveLookAndFeelStyle.Skin || (skinName == SkinName && ActiveSvgPaletteName == palette)) return;
			}
			// The WindowsXP style skips user-skin registration and palette selection entirely.
			if(LookAndFeelStyle == ActiveLookAndFeelStyle.WindowsXP) {
				SetWindowsXPStyle();
				return;
			}
			if(registerUserSkins) DevExpress.Skins.SkinManager.Default.RegisterDTUserSkins(host);
			// When GetSkinCategory returns a non-default category, the palette is passed through
			// even if it is null; otherwise a null palette becomes Skin.DefaultSkinPaletteName.
			string paletteName = SkinCollectionHelper.GetSkinCategory(skinName) != default(SkinCategory)
				? palette
				: palette ?? Skin.DefaultSkinPaletteName;
			SetStyle((DevExpress.LookAndFeel.LookAndFeelStyle)LookAndFeelStyle, false, true, skinName, paletteName);
		}
	}
}
namespace DevExpress.LookAndFeel.Helpers {
	using System;
	using System.Security.Permissions;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using DevExpress.XtraEditors.Forms;
	using DevExpress.XtraEditors;
	using DevExpress.Utils.Design;
	using DevExpress.Utils;
	using DevExpress.Utils.Menu;
	using DevExpress.Skins;
	using DevExpress.Skins.Info;
	using DevExpress.Utils.About;
	using DevExpress.Licensing;
	using DevExpress.LookAndFeel.Design;
	using DevExpress.Utils.Base;
	/// <summary>
	/// Look-and-feel owned by a container control that pushes itself down as the parent of
	/// descendant controls and keeps its own touch-UI mode and scale factor.
	/// </summary>
	public class ContainerUserLookAndFeel : UserLookAndFeel, IFormLookAndFeel {
		/// <summary>
		/// Reset restores the scale to 2, and ShouldSerialize reports it only when it differs from
		/// 2.
		/// </summary>
		const float defaultTouchUIScaleFactor = 2f;
		float touchScaleFactor = defaultTouchUIScaleFactor; 
		DefaultBoolean touchUIMode = DefaultBoolean.Default;
		public ContainerUserLookAndFeel(object owner) : base(owner) {
			// Only the container's direct ControlAdded is hooked here; nested containers are
			// hooked as they are added.
			if(Container != null) Container.ControlAdded += Container_ControlAdded;
		}
		public override void Dispose() {
			if(Container != null) Container.ControlAdded -= Container_ControlAdded;
			base.Dispose();
		}
		public override void Reset() {
			touchScaleFactor = defaultTouchUIScaleFactor;
			touchUIMode = DefaultBoolean.Default;
			base.Reset();
		}
		public override bool ShouldSerialize() {
			if(TouchScaleFactor != defaultTouchUIScaleFactor) return true;
			if(TouchUIMode != DefaultBoolean.Default) return true;
			return base.ShouldSerialize();
		}
		/// <summary>
		/// Nested containers get their own ControlAdded handler and a Disposed handler that
		/// detaches it; removing each handler first prevents double subscription. The whole
		/// container tree is then walked again, not just the new control.
		/// </summary>
		void Container_ControlAdded(object sender, ControlEventArgs e) {
			Control newControl = e.Control;
			if(SkipControl(newControl)) return;
			if(IsNestedContainer(newControl)) {
				newControl.Disposed -= Control_Disposed;
				newControl.Disposed += Control_Disposed;
				newControl.ControlAdded -= Container_ControlAdded;
				newControl.ControlAdded += Container_ControlAdded;
			}
			UpdateControlLookAndFeel(Container, Container, this);
		}
		protected virtual bool IsNestedContainer(Control control) {
			return control is MdiClient;
		}
		/// <summary>
		/// Null controls are skipped; derived classes can skip more.
		/// </summary>
		protected virtual bool SkipControl(Control control) {
			if (control == null)
				return true;
			return false;
		}
		void Control_Disposed(object sender, EventArgs e) {
			((Control)sender).ControlAdded -= Container_ControlAdded;
		}
		protected Control Container {
			get {
				return (Control)OwnerControl;
			}
		}
		[Description(""),
		DXCategory(CategoryName.Appearance),
		DefaultValue(defaultTouchUIScaleFactor),
		]
		public virtual float TouchScaleFactor {
			get { return touchScaleFactor; }
			set {
				// OnStyleChanged fires only when the value actually changes.
				if(TouchScaleFactor == value) return;
				touchScaleFactor = value;
				OnStyleChanged();
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DefaultBoolean FormTouchUIMode {
			get { return TouchUIMode; }
			set { TouchUIMode = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		float IFormLookAndFeel.FormTouchScaleFactor {
			get { return TouchScaleFactor; }
			set { TouchScaleFactor = value; }
		}
		[Description(""),
		DXCategory(CategoryName.Appearance),
		DefaultValue(DefaultBoolean.Default),
		]
		public virtual DefaultBoolean TouchUIMode {
			get { return touchUIMode; }
			set {
				if(TouchUIMode == value) return;
				touchUIMode = value;
				OnStyleChanged();
			}
		}
		public override bool GetTouchUI() {
			// An explicit True or False wins; Default defers to the base rule.
			if(TouchUIMode != DefaultBoolean.Default) return TouchUIMode == DefaultBoolean.True;
			return base.GetTouchUI();
		}
		public override float GetTouchScaleFactor() {
			// Example: with TouchUIMode True and a factor of 2 the result is 2; with False it is 1
			// whatever the factor is; with Default the base value is used.
			if(TouchUIMode == DefaultBoolean.Default) return base.GetTouchScaleFactor();
			return TouchUIMode == DefaultBoolean.True ? TouchScaleFactor : 1f;
		}
		protected internal override void OnStyleChanged() {
			// With subscribers and a created handle, layout is suspended around the base
			// notification and the child walk. It is resumed with performLayout true in finally,
			// even if either of them throws. From another thread, only the suspend and resume are
			// posted via BeginInvoke; the notification and the walk still run on the calling
			// thread.
			if(HasSubscribers && Container != null && Container.IsHandleCreated) {
				try {
					if(Container.InvokeRequired)
						Container.BeginInvoke(new MethodInvoker(Container.SuspendLayout));
					else
						Container.SuspendLayout();
					base.OnStyleChanged();
					UpdateChildrenLookAndFeel(Container, Container, this);
				} finally {
					if(Container.InvokeRequired)
						Container.BeginInvoke(new Action<bool>(Container.ResumeLayout), true);
					else
						Container.ResumeLayout(true);
				}
			} else { 
				base.OnStyleChanged();
			}
		}
		/// <summary>
		/// A container look-and-feel reports itself as a user control; FormUserLookAndFeel returns
		/// false, and the child walk uses this to skip nested forms.
		/// </summary>
		bool IFormLookAndFeel.IsUserControl { get { return true; } }
		/// <summary>
		/// Re-parents the owner's own look-and-feel if it differs from lookAndFeel, then sets every
		/// ISupportLookAndFeel descendant.
		/// </summary>
		internal static void UpdateControlChildrenLookAndFeel(Control owner, Control control, UserLookAndFeel lookAndFeel) {
			ISupportLookAndFeel isp = owner as ISupportLookAndFeel;
			if(isp != null && isp.LookAndFeel != null && isp.LookAndFeel != lookAndFeel)
				isp.LookAndFeel.SetParentLookAndFeelCore(lookAndFeel);
			UpdateContainerChildrenLookAndFeel(owner, control, lookAndFeel);
		}
		/// <summary>
		/// Unlike UpdateChildrenLookAndFeel, this walk does not stop at providers, form
		/// look-and-feels or IgnoreChildren.
		/// </summary>
		internal static void UpdateContainerChildrenLookAndFeel(Control owner, Control control, UserLookAndFeel lookAndFeel) {
			if(control != owner) {
				ISupportLookAndFeel isp = control as ISupportLookAndFeel;
				if(isp != null) {
					isp.LookAndFeel.SetControlParentLookAndFeel(lookAndFeel);
				}
			}
			for(int i = control.Controls.Count - 1; i >= 0; i--) {
				UpdateContainerChildrenLookAndFeel(control, control.Controls[i], lookAndFeel);
			}
		}
		internal static void UpdateControlLookAndFeel(Control owner, Control control, UserLookAndFeel lookAndFeel) {
			UpdateChildrenLookAndFeel(owner, control, lookAndFeel);
		}
		/// <summary>
		/// The owner itself is not re-parented. A child that is an ILookAndFeelProvider, with its
		/// subtree, is left alone. A child whose look-and-feel belongs to a form is skipped
		/// entirely. A user-control look-and-feel gets the parent, but its subtree is left to it.
		/// IgnoreChildren stops the descent.
		/// </summary>
		internal static void UpdateChildrenLookAndFeel(Control owner, Control control, UserLookAndFeel lookAndFeel) {
			if(control == null) return;
			if(control != owner) {
				if(control is ILookAndFeelProvider) return;
				ISupportLookAndFeel isp = control as ISupportLookAndFeel;
				if(isp != null) {
					if(isp.LookAndFeel is IFormLookAndFeel && !((IFormLookAndFeel)isp.LookAndFeel).IsUserControl) return;
					if(isp.LookAndFeel != null) {
						isp.LookAndFeel.SetControlParentLookAndFeel(lookAndFeel);
					}
					if(isp.LookAndFeel is IFormLookAndFeel && ((IFormLookAndFeel)isp.LookAndFeel).IsUserControl) return;
					if(isp.IgnoreChildren) return;
				}
			}
			// Children are visited from last to first.
			for(int i = control.Controls.Count - 1; i >= 0; i--) {
				UpdateChildrenLookAndFeel(owner, control.Controls[i], lookAndFeel);
			}
		}
		/// <summary>
		/// Touch settings are copied first only when the source is also a container look-and-feel,
		/// and each assignment may raise OnStyleChanged.
		/// </summary>
		public override void Assign(UserLookAndFeel source) {
			ContainerUserLookAndFeel c = source as ContainerUserLookAndFeel;
			if(c != null) {
				TouchUIMode = c.TouchUIMode;
				TouchScaleFactor = c.TouchScaleFactor;
			}
			base.Assign(source);
		}
	}
	public class FormUserLookAndFeel : ContainerUserLookAndFeel, IFormLookAndFeel {
		public FormUserLookAndFeel(Form owner) : base(owner) { }
		bool IFormLookAndFeel.IsUserControl { get { return false; } }
	}
	/// <summary>
	/// Look-and-feel owned by a single control that finds its parent by searching upward from the
	/// owner, unless a parent was set explicitly.
	/// </summary>
	public class ControlUserLookAndFeel : UserLookAndFeel {
		Control owner;
		/// <summary>
		/// Becomes true after SetParentLookAndFeel, or after Assign from a source whose
		/// AllowParentEvents is false. While it is true, SetControlParentLookAndFeel ignores
		/// automatic updates until ResetParentLookAndFeel clears it.
		/// </summary>
		bool userParentLookAndFeel;
		public ControlUserLookAndFeel(Control owner) : base(owner) {
			this.owner = owner;
			if(owner != null) {
				// Both events try to resolve a parent while none is set yet.
				this.owner.ParentChanged += new EventHandler(OnControl_ParentChanged);
				this.owner.HandleCreated += new EventHandler(OnControl_HandleCreated);
			}
		}
		public override void Assign(UserLookAndFeel source) {
			if(!source.AllowParentEvents) {
				userParentLookAndFeel = true;
			}
			base.Assign(source);
		}
		public override void Dispose() {
			if(owner != null) {
				// Removing a new delegate instance works because delegate equality compares the
				// target and the method.
				owner.ParentChanged -= new EventHandler(OnControl_ParentChanged);
				owner.HandleCreated -= new EventHandler(OnControl_HandleCreated);
			}
			base.Dispose();
		}
		/// <summary>
		/// Returns null when the owner has no form or the form is not an ISupportLookAndFeel.
		/// Otherwise it climbs from the owner itself upward: the first ILookAndFeelProvider wins,
		/// an IgnoreChildren control on the way gives null, and reaching the top gives the form's
		/// look-and-feel.
		/// </summary>
		protected UserLookAndFeel GetParentControlLookAndFeel() {
			if(Owner == null) return null;
			ISupportLookAndFeel isp = Owner.FindForm() as ISupportLookAndFeel;
			if(isp != null) {
				for(Control current = Owner; current != null; current = current.Parent) {
					if(current is ILookAndFeelProvider) return ((ILookAndFeelProvider)current).LookAndFeel;
					ISupportLookAndFeel isp2 = current as ISupportLookAndFeel;
					if(isp2 != null) {
						if(isp2.IgnoreChildren) return null;
					}
				}
			}
			if(isp != null) return isp.LookAndFeel;
			return null;
		}
		/// <summary>
		/// Clears the explicit flag first so the automatic parent, even a null one, is accepted.
		/// </summary>
		public override void ResetParentLookAndFeel() {
			userParentLookAndFeel = false;
			SetControlParentLookAndFeel(GetParentControlLookAndFeel());
		}
		public void UpdateChildControlLookAndFeel(Control child) {
			// Does nothing until a parent is known.
			if(ParentLookAndFeel != null)
				EnsureParentLookAndFeel(child, ParentLookAndFeel);
		}
		protected internal void UpdateParentControlLookAndFeel() {
			UserLookAndFeel parentLookAndFeel = GetParentControlLookAndFeel();
			// A null result leaves the current parent unchanged, unlike ResetParentLookAndFeel,
			// which passes null through.
			if(parentLookAndFeel != null) {
				SetControlParentLookAndFeel(parentLookAndFeel);
			}
		}
		protected internal void UpdateChildrenControlsLookAndFeel(UserLookAndFeel parentLookAndFeel) {
			SetControlParentLookAndFeel(parentLookAndFeel);
			UpdateChildrenControlsLookAndFeel(Owner, parentLookAndFeel);
		}
		protected internal void UpdateChildrenControlsLookAndFeel() {
			UpdateParentControlLookAndFeel();
			// If no parent can be found or is already set, the children are left untouched.
			if(ParentLookAndFeel == null) return;
			UpdateChildrenControlsLookAndFeel(Owner, ParentLookAndFeel);
		}
		/// <summary>
		/// Depth-first over children from last to first; EnsureParentLookAndFeel skips the owner.
		/// </summary>
		protected void UpdateChildrenControlsLookAndFeel(Control control, UserLookAndFeel parentLookAndFeel) {
			EnsureParentLookAndFeel(control, parentLookAndFeel);
			for(int i = control.Controls.Count - 1; i >= 0; i--) {
				UpdateChildrenControlsLookAndFeel(control.Controls[i], parentLookAndFeel);
			}
		}
		void EnsureParentLookAndFeel(Control control, UserLookAndFeel parentLookAndFeel) {
			if(control != Owner) {
				ISupportLookAndFeel isp = control as ISupportLookAndFeel;
				if(isp != null) {
					isp.LookAndFeel.SetControlParentLookAndFeel(parentLookAndFeel);
				}
			}
		}
		protected Control Owner {
			get { return owner; }
		}
		protected override void SetParentLookAndFeel(UserLookAndFeel value) {
			userParentLookAndFeel = true;
			SetParentLookAndFeelCore(value);
		}
		protected internal override void SetControlParentLookAndFeel(UserLookAndFeel value) {
			// A parent set explicitly blocks every automatic re-parenting from the tree walks.
			if(userParentLookAndFeel) return;
			base.SetControlParentLookAndFeel(value);
		}
		void OnControl_HandleCreated(object sender, EventArgs e) {
			OnControl_ParentChanged(sender, e);
		}
		void OnControl_ParentChanged(object sender, EventArgs e) {
			// The lookup runs only while no parent exists, so after one is found, later parent
			// changes do not re-resolve it here.
			if(userParentLookAndFeel || ParentLookAndFeel != null) return;
			UpdateParentControlLookAndFeel();
		}
	}
}

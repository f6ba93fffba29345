// Stand-in for the DevExpress WinForms look-and-feel settings (DevExpress.LookAndFeel.UserLookAndFeel): the paint style and
// skin name a control uses, inherited from a parent or the application default, with change notification. No skin engine
// is behind it. Built into DevExpress.WinForms.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
    public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    public class LookAndFeelProgressEventArgs : EventArgs
    {
        public LookAndFeelProgressEventArgs(int progress) { Progress = progress; }
        public int Progress { get; private set; }
    }
    public delegate void LookAndFeelProgressEventHandler(object sender, LookAndFeelProgressEventArgs e);

    /// <summary>A control whose look and feel children follow.</summary>
    /// <summary>A control whose look and feel its child controls follow.</summary>
    public interface ILookAndFeelProvider
    {
        UserLookAndFeel LookAndFeel { get; }
    }

    public interface ISupportLookAndFeel
    {
        bool IgnoreChildren { get; }
        UserLookAndFeel LookAndFeel { get; }
    }

    /// <summary>The look and feel of a form or user control.</summary>
    public interface IFormLookAndFeel
    {
        bool IsUserControl { get; }
        DefaultBoolean FormTouchUIMode { get; set; }
        float FormTouchScaleFactor { get; set; }
    }

    /// <summary>
    /// Paint style and skin of a control. Unless it has its own (UseDefaultLookAndFeel off), it takes them from its parent
    /// look and feel, or from Default.
    /// </summary>
    public class UserLookAndFeel : IDisposable, DevExpress.Skins.ISkinProvider
    {
        public const string DefaultSkinName = "Basic";
        private static UserLookAndFeel defaultLookAndFeel;
        private LookAndFeelStyle style = LookAndFeelStyle.Skin;
        private string skinName = DefaultSkinName;
        private string svgPaletteName;
        private bool useDefaultLookAndFeel = true, useWindowsXPTheme;
        private UserLookAndFeel parentLookAndFeel;
        private EventHandler styleChanged;
        private int subscribers;

        public UserLookAndFeel(object ownerControl)
        {
            OwnerControl = ownerControl;
            SubscribeDefaultChanged();
        }

        /// <summary>The application-wide look and feel that the others follow by default.</summary>
        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel ?? (defaultLookAndFeel = new UserLookAndFeel(null)); }
        }

        public object OwnerControl { get; private set; }
        /// <summary>Makes the component (a DefaultLookAndFeel) the owner of the application-wide look and feel.</summary>
        public static void DefaultInitialize(object owner) { Default.OwnerControl = owner; }
        public static void DefaultResetOwner() { Default.OwnerControl = null; }
        /// <summary>False when this look and feel does not follow its parent's changes.</summary>
        public bool AllowParentEvents { get; set; } = true;
        /// <summary>Drops the painters and caches made for the style; this stand-in keeps none.</summary>
        protected void Purge() { }
        public bool IsDisposed { get; private set; }

        public LookAndFeelStyle Style { get { return style; } set { if (style == value) return; style = value; useDefaultLookAndFeel = false; OnStyleChanged(); } }
        public string SkinName { get { return skinName; } set { if (skinName == value) return; skinName = value; OnStyleChanged(); } }
        public bool UseDefaultLookAndFeel { get { return useDefaultLookAndFeel; } set { if (useDefaultLookAndFeel == value) return; useDefaultLookAndFeel = value; OnStyleChanged(); } }
        public bool UseWindowsXPTheme { get { return useWindowsXPTheme; } set { if (useWindowsXPTheme == value) return; useWindowsXPTheme = value; OnStyleChanged(); } }
        public UserLookAndFeel ParentLookAndFeel
        {
            get { return parentLookAndFeel; }
            set { SetParentLookAndFeel(value); }
        }

        /// <summary>The look and feel whose settings count: this one, its parent's, or the default.</summary>
        public virtual UserLookAndFeel ActiveLookAndFeel
        {
            get
            {
                if (!UseDefaultLookAndFeel || this == Default) return this;
                if (ParentLookAndFeel != null && ParentLookAndFeel != this) return ParentLookAndFeel.ActiveLookAndFeel;
                return Default;
            }
        }
        public ActiveLookAndFeelStyle ActiveStyle
        {
            get
            {
                var active = ActiveLookAndFeel;
                if (active.UseWindowsXPTheme) return ActiveLookAndFeelStyle.WindowsXP;
                return (ActiveLookAndFeelStyle)Enum.Parse(typeof(ActiveLookAndFeelStyle), active.style.ToString());
            }
        }
        public string ActiveSkinName { get { return ActiveLookAndFeel.skinName; } }
        public string ActiveSvgPaletteName { get { return ActiveLookAndFeel.svgPaletteName; } }

        public event EventHandler StyleChanged
        {
            add { if (styleChanged == null) OnFirstSubscribe(); styleChanged += value; subscribers++; }
            remove { styleChanged -= value; if (--subscribers == 0) OnLastUnsubscribe(); }
        }
        protected bool HasSubscribers { get { return styleChanged != null; } }
        protected virtual void OnFirstSubscribe() { }
        protected virtual void OnLastUnsubscribe() { }
        protected virtual void SubscribeDefaultChanged() { if (defaultLookAndFeel != null && defaultLookAndFeel != this) defaultLookAndFeel.StyleChanged += OnParentStyleChanged; }
        protected virtual void UnsubscribeDefaultChanged() { if (defaultLookAndFeel != null && defaultLookAndFeel != this) defaultLookAndFeel.StyleChanged -= OnParentStyleChanged; }
        private void OnParentStyleChanged(object sender, EventArgs e) { if (UseDefaultLookAndFeel) OnStyleChanged(); }

        protected internal virtual void OnStyleChanged()
        {
            if (styleChanged != null) styleChanged(this, EventArgs.Empty);
        }
        protected virtual void OnStyleChangeProgress(LookAndFeelProgressEventArgs e) { }

        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel)
        {
            SetStyle(style, useWindowsXPTheme, useDefaultLookAndFeel, skinName, svgPaletteName);
        }
        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel, string skinName)
        {
            SetStyle(style, useWindowsXPTheme, useDefaultLookAndFeel, skinName, svgPaletteName);
        }
        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel, string skinName, string paletteName)
        {
            this.style = style; this.useWindowsXPTheme = useWindowsXPTheme; this.useDefaultLookAndFeel = useDefaultLookAndFeel;
            this.skinName = skinName ?? DefaultSkinName; this.svgPaletteName = paletteName;
            OnStyleChanged();
        }
        public void SetSkinStyle(string skinName) { SetStyle(LookAndFeelStyle.Skin, false, false, skinName); }
        public void SetWindowsXPStyle() { SetStyle(LookAndFeelStyle.Flat, true, false); }
        public void SetFlatStyle() { SetStyle(LookAndFeelStyle.Flat, false, false); }
        public void SetUltraFlatStyle() { SetStyle(LookAndFeelStyle.UltraFlat, false, false); }
        public void SetStyle3D() { SetStyle(LookAndFeelStyle.Style3D, false, false); }
        public void SetDefaultStyle() { SetStyle(LookAndFeelStyle.Skin, false, true, DefaultSkinName); }

        /// <summary>Follows the given look and feel from now on.</summary>
        public virtual void SetParentLookAndFeelCore(UserLookAndFeel value)
        {
            if (parentLookAndFeel == value || value == this) return;
            if (parentLookAndFeel != null) parentLookAndFeel.StyleChanged -= OnParentStyleChanged;
            parentLookAndFeel = value;
            if (parentLookAndFeel != null) parentLookAndFeel.StyleChanged += OnParentStyleChanged;
            if (UseDefaultLookAndFeel) OnStyleChanged();
        }
        /// <summary>Sets the parent the user chose.</summary>
        protected virtual void SetParentLookAndFeel(UserLookAndFeel value) { SetParentLookAndFeelCore(value); }
        /// <summary>Sets the parent that the control tree gives.</summary>
        protected internal virtual void SetControlParentLookAndFeel(UserLookAndFeel value) { SetParentLookAndFeelCore(value); }
        public virtual void ResetParentLookAndFeel() { SetParentLookAndFeelCore(null); }

        public virtual bool GetTouchUI() { return this != Default && Default.GetTouchUI(); }
        public virtual float GetTouchScaleFactor() { return this != Default ? Default.GetTouchScaleFactor() : 1f; }

        public virtual void Assign(UserLookAndFeel source)
        {
            if (source == null) return;
            SetStyle(source.style, source.useWindowsXPTheme, source.useDefaultLookAndFeel, source.skinName, source.svgPaletteName);
        }
        public virtual void Reset() { SetStyle(LookAndFeelStyle.Skin, false, true, DefaultSkinName, null); }
        public virtual bool ShouldSerialize() { return !useDefaultLookAndFeel || style != LookAndFeelStyle.Skin || skinName != DefaultSkinName || useWindowsXPTheme; }

        public virtual void Dispose()
        {
            UnsubscribeDefaultChanged();
            if (parentLookAndFeel != null) parentLookAndFeel.StyleChanged -= OnParentStyleChanged;
            parentLookAndFeel = null;
            styleChanged = null;
            IsDisposed = true;
        }
        public override string ToString() { return ActiveStyle == ActiveLookAndFeelStyle.Skin ? ActiveSkinName : ActiveStyle.ToString(); }
    }
}

namespace DevExpress.Utils.Design
{
    /// <summary>Type converter that expands the object's properties in the property grid.</summary>
    public class UniversalTypeConverterEx : ExpandableObjectConverter { }
}

namespace DevExpress.Skins
{
    public interface IDpiProvider
    {
        float DpiScaleFactor { get; }
    }
    public interface IPerMonitorDpiProvider
    {
        float GetDpiScaleFactor(IntPtr hWnd);
    }
}

namespace DevExpress.LookAndFeel.DesignService
{
    /// <summary>The designer service that holds the look and feel of a design surface.</summary>
    public interface ILookAndFeelService
    {
        DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; }
    }
}

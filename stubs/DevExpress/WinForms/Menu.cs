// Stand-in for the DevExpress WinForms menu core (DevExpress.Utils.Menu.DXMenuItem, DXPopupStandardMenu) and the
// drop-down button's view info that 001's DropDownButton, DXPopupMenu and menu managers build on. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.Utils.Menu
{
    /// <summary>An item of a DXPopupMenu: caption, image, state and a Click that is also reported to its collection's owner.</summary>
    public class DXMenuItem : IDisposable
    {
        private bool visible = true, enabled = true;
        private string caption;
        public DXMenuItem() : this("") { }
        public DXMenuItem(string caption) : this(caption, null) { }
        public DXMenuItem(string caption, EventHandler click) { this.caption = caption; if (click != null) Click += click; }
        public string Caption { get { return caption; } set { if (caption == value) return; caption = value; OnChanged(); } }
        public bool Visible { get { return visible; } set { if (visible == value) return; visible = value; OnChanged(); } }
        public bool Enabled { get { return enabled; } set { if (enabled == value) return; enabled = value; OnChanged(); } }
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        private DXMenuItemImageOptions imageOptions;
        private readonly AppearanceObject appearanceHovered = new AppearanceObject();
        public DXMenuItemImageOptions ImageOptions { get { return imageOptions ?? (imageOptions = new DXMenuItemImageOptions(this)); } }
        public Image Image { get { return imageOptions == null ? null : imageOptions.Image; } set { ImageOptions.Image = value; } }
        public bool HasImage { get { return imageOptions != null && imageOptions.HasImage; } }
        public Size GetImageSize() { return HasImage ? ImageOptions.GetImageSize() : Size.Empty; }
        public AppearanceObject AppearanceHovered { get { return appearanceHovered; } }
        public event EventHandler Click;
        public DXMenuItemCollection Collection { get; private set; }
        protected internal void SetCollection(DXMenuItemCollection collection) { Collection = collection; }
        /// <summary>Raises Click and tells the owning collection that the item was clicked.</summary>
        public virtual void GenerateClickEvent()
        {
            if (Click != null) Click(this, EventArgs.Empty);
            if (Collection != null) Collection.OnItemClick(this);
        }
        protected internal virtual void OnChanged() { if (Collection != null) Collection.OnMenuItemChanged(this); }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            Click = null;
            if (imageOptions != null) imageOptions.Dispose();
            appearanceHovered.Dispose();
        }
        protected internal virtual void ResetPaintAppearance() { }
        public virtual bool IsRightToLeft { get; set; }
        public virtual bool GetIsRightToLeft() { return IsRightToLeft; }
    }

    /// <summary>Shows a DXPopupMenu as a standard WinForms context menu: one MenuItem per visible item, submenus nested, clicks handed back.</summary>
    public class DXPopupStandardMenu : IDisposable
    {
        private readonly Dictionary<MenuItem, DXMenuItem> items = new Dictionary<MenuItem, DXMenuItem>();
        private ContextMenu standardMenu;

        public DXPopupStandardMenu(DXPopupMenu menu) { Menu = menu; }
        public DXPopupMenu Menu { get; private set; }

        public virtual void Show(Control control, Point pos)
        {
            if (Menu == null || control == null) return;
            Menu.GenerateBeforePopupEvent();
            OnBeforeShow();
            BeforeShowInternal(control as IDXMenuSupport);
            DestroyStandardMenu();
            standardMenu = new ContextMenu();
            standardMenu.RightToLeft = Menu.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
            standardMenu.Popup += (s, e) => InitMenuPopup(standardMenu.Handle);
            standardMenu.Collapse += (s, e) => Menu.GenerateCloseUpEvent();
            AddItems(standardMenu.MenuItems, Menu.Items);
            standardMenu.Show(control, pos);
        }
        private void AddItems(System.Windows.Forms.Menu.MenuItemCollection target, DXMenuItemCollection source)
        {
            foreach (DXMenuItem item in source)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && target.Count > 0) target.Add("-");
                var standardItem = new MenuItem(item.Caption) { Enabled = item.Enabled };
                items[standardItem] = item;
                SubscribeEvents(standardItem);
                var subMenu = item as DXSubMenuItem;
                if (subMenu != null)
                {
                    subMenu.GenerateBeforePopupEvent();
                    AddItems(standardItem.MenuItems, subMenu.Items);
                }
                target.Add(standardItem);
            }
        }
        protected DXMenuItem GetItemFromStandardItem(MenuItem item)
        {
            DXMenuItem result;
            return item != null && items.TryGetValue(item, out result) ? result : null;
        }
        protected virtual void SubscribeEvents(MenuItem stItem) { stItem.Click += OnStandardItemClick; }
        private void OnStandardItemClick(object sender, EventArgs e)
        {
            DXMenuItem item = GetItemFromStandardItem(sender as MenuItem);
            if (item != null) item.GenerateClickEvent();
        }
        protected virtual void OnBeforeShow() { }
        protected virtual void BeforeShowInternal(IDXMenuSupport owner) { }
        protected virtual void InitMenuPopup(IntPtr menuHandle) { }
        protected virtual void DestroyStandardMenu()
        {
            if (standardMenu != null) standardMenu.Dispose();
            standardMenu = null;
            items.Clear();
        }
        public virtual void Dispose() { DestroyStandardMenu(); }
    }
}

namespace DevExpress.XtraEditors
{
    public delegate void ShowDropDownControlEventHandler(object sender, ShowDropDownControlEventArgs e);
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>
    /// Layout and painting of a DropDownButton: the caption part and, unless the arrow is hidden, an arrow part at the far
    /// side. As a split button the arrow part is a button of its own (separator, own pressed state and colors).
    /// </summary>
    public class DropDownButtonViewInfo : BaseButtonViewInfo
    {
        public DropDownButtonViewInfo(DropDownButton owner) : base(owner) { }
        public new DropDownButton OwnerControl { get { return (DropDownButton)base.OwnerControl; } }
        private DropDownButton Button { get { return OwnerControl; } }
        private bool ShowsArrow { get { return Button.GetDropDownArrowStyle() != DropDownArrowStyle.Hide; } }

        public int ArrowButtonWidth { get { return 16 + Button.DropDownButtonPadding.Horizontal; } }
        public Rectangle ArrowButtonBounds { get; private set; }
        public ObjectState ArrowButtonState { get; private set; }

        public override void CalcViewInfo(GraphicsCache cache, Rectangle bounds)
        {
            base.CalcViewInfo(cache, bounds);
            if (!ShowsArrow) { ArrowButtonBounds = Rectangle.Empty; return; }
            bool rightToLeft = WindowsFormsSettings.GetIsRightToLeft(OwnerControl);
            int width = Math.Min(ArrowButtonWidth, bounds.Width);
            ArrowButtonBounds = new Rectangle(rightToLeft ? bounds.X : bounds.Right - width, bounds.Y, width, bounds.Height);
            Rectangle client = ClientRect;
            ClientRect = new Rectangle(rightToLeft ? client.X + width : client.X, client.Y, Math.Max(0, client.Width - width), client.Height);
            UpdateArrowButtonState();
        }

        /// <summary>True only for a split button, whose arrow part takes its own clicks.</summary>
        public bool IsArrowButtonContainsPoint(Point point)
        {
            if (!IsReady) CalcViewInfo(null, OwnerControl.ClientRectangle);
            return Button.IsSplitButtonVisible && ArrowButtonBounds.Contains(point);
        }

        public void UpdateArrowButtonState()
        {
            if (!OwnerControl.Enabled) ArrowButtonState = ObjectState.Disabled;
            else if (Button.IsArrowButtonDown) ArrowButtonState = ObjectState.Pressed;
            else ArrowButtonState = IsHot ? ObjectState.Hot : ObjectState.Normal;
        }

        private AppearanceObject GetArrowAppearance()
        {
            switch (ArrowButtonState)
            {
                case ObjectState.Disabled: return Button.AppearanceDropDownDisabled;
                case ObjectState.Pressed: return Button.AppearanceDropDownPressed;
                case ObjectState.Hot: return Button.AppearanceDropDownHovered;
                default: return Button.AppearanceDropDown;
            }
        }

        protected override DevExpress.XtraEditors.Drawing.SkinEditorButtonPainter CreateSkinPainter() { return new DevExpress.XtraEditors.Drawing.SkinDropDownButtonPainter(OwnerControl.LookAndFeel); }
        protected override string SkinElementName { get { return Button.IsSplitButtonVisible ? DevExpress.Skins.CommonSkins.SkinDropDownButton1 : base.SkinElementName; } }
        /// <summary>A split button is skinned only when the skin has both its parts.</summary>
        protected override bool HasSkinElement { get { return base.HasSkinElement && (!Button.IsSplitButtonVisible || HasSkinImage(DevExpress.Skins.CommonSkins.SkinDropDownButton2)); } }
        /// <summary>A split button's two parts: the caption part and the arrow part, each in its own state.</summary>
        protected override DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs CreateButtonInfo(GraphicsCache cache)
        {
            var button = new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph) { Caption = OwnerControl.Text };
            button.Appearance.Assign(PaintAppearance);
            var info = new DropDownButtonObjectInfoArgs(cache, this, button, PaintAppearance) { Bounds = Bounds, State = State };
            info.BaseButtonInfo.Bounds = ArrowButtonBounds.IsEmpty ? Bounds : ArrowButtonBounds.X == Bounds.X
                ? Rectangle.FromLTRB(ArrowButtonBounds.Right, Bounds.Y, Bounds.Right, Bounds.Bottom) : Rectangle.FromLTRB(Bounds.X, Bounds.Y, ArrowButtonBounds.X, Bounds.Bottom);
            info.BaseButtonInfo.State = Button.IsSplitButtonVisible && Button.IsArrowButtonDown && !Button.DownCore ? ObjectState.Normal : State;
            info.BaseButtonInfo.Button.Caption = OwnerControl.Text;
            info.ArrowButtonInfo.Bounds = ArrowButtonBounds;
            info.ArrowButtonInfo.State = ArrowButtonState;
            return info;
        }

        public override void Draw(GraphicsCache cache)
        {
            if (HasSkinElement)
            {
                base.Draw(cache);
                if (!ArrowButtonBounds.IsEmpty && !Button.IsSplitButtonVisible) DrawArrow(cache, PaintAppearance.GetForeColor());
                return;
            }
            base.Draw(cache);
            if (ArrowButtonBounds.IsEmpty) return;
            AppearanceObject arrowAppearance = GetArrowAppearance();
            Color fore = ArrowButtonState == ObjectState.Disabled ? SystemColors.GrayText : PaintAppearance.GetForeColor();
            if (Button.IsSplitButtonVisible)
            {
                Rectangle arrow = Rectangle.Inflate(ArrowButtonBounds, -1, -1);
                if (arrowAppearance.BackColor != Color.Empty) cache.FillRectangle(arrowAppearance.BackColor, arrow);
                else if (ArrowButtonState == ObjectState.Pressed) cache.FillRectangle(ControlPaint.Dark(PaintAppearance.GetBackColor(), 0.05f), arrow);
                int x = ArrowButtonBounds.X == Bounds.X ? ArrowButtonBounds.Right - 1 : ArrowButtonBounds.X;
                cache.DrawLine(new Point(x, Bounds.Y + 3), new Point(x, Bounds.Bottom - 4), PaintAppearance.GetBorderColor(), 1);
                if (arrowAppearance.ForeColor != Color.Empty) fore = arrowAppearance.ForeColor;
            }
            DrawArrow(cache, fore);
        }
        private void DrawArrow(GraphicsCache cache, Color fore)
        {
            int cx = ArrowButtonBounds.X + ArrowButtonBounds.Width / 2, cy = ArrowButtonBounds.Y + ArrowButtonBounds.Height / 2;
            cache.FillPolygon(new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) }, fore);
        }
    }
}

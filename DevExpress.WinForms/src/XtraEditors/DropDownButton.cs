/*
 * Extends SimpleButton with an attached popup, either a menu or another IDXDropDownControl, that
 * opens below the button or above it when the screen's working area lacks room. With the split
 * style, the arrow part handles its own mouse presses and opens the popup while the main part
 * clicks normally; otherwise a click opens or closes the popup. Showing first raises
 * ShowDropDownControl, whose handlers can swap or cancel the popup, then ShowDropDownCore picks a
 * menu manager or the control's own Show. The hasShown, hasClosed and dropDownVisible flags track
 * the open state, so a click that itself closed the popup does not reopen it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors {
	[DXToolboxItem(DXToolboxItemKind.Free), ToolboxItem(false)]
	public class DropDownButton : SimpleButton, DevExpress.Utils.Menu.IDXMenuSupport, IDXDropDownControlOwner {
		/// <summary>
		/// When false, DoShowDropDown returns at once, so no click opens the popup; hiding still
		/// works.
		/// </summary>
		private bool actAsDropDown = true;
		static DropDownButton() {
			arrowButtonClick = new object();
			showDropDownControl = new object();
		}
		public DropDownButton() {
			dropDownControl = null;
			arrowButtonDown = false;
			dropDownArrowStyle = DropDownArrowStyle.Default;
			// Four appearances for the drop-down part in the normal, hovered, pressed and disabled
			// states; Dispose releases them.
			appearanceDropDown = CreateAppearance();
			appearanceDropDownHovered = CreateAppearance();
			appearanceDropDownPressed = CreateAppearance();
			appearanceDropDownDisabled = CreateAppearance();
		}
		/// <summary>
		/// Designer serialization hook: the appearance is written only when it reports changes.
		/// </summary>
		private bool ShouldSerializeAppearanceDropDown() {
			return AppearanceDropDown.ShouldSerialize();
		}
		[DXCategory(CategoryName.Appearance)]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceDropDown { get { return appearanceDropDown; } }
		private bool ShouldSerializeAppearanceDropDownHovered() {
			return AppearanceDropDownHovered.ShouldSerialize();
		}
		[DXCategory(CategoryName.Appearance)]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceDropDownHovered { get { return appearanceDropDownHovered; } }
		private bool ShouldSerializeAppearanceDropDownPressed() {
			return AppearanceDropDownPressed.ShouldSerialize();
		}
		[DXCategory(CategoryName.Appearance)]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceDropDownPressed { get { return appearanceDropDownPressed; } }
		private bool ShouldSerializeAppearanceDropDownDisabled() {
			return AppearanceDropDownDisabled.ShouldSerialize();
		}
		[DXCategory(CategoryName.Appearance)]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceDropDownDisabled { get { return appearanceDropDownDisabled; } }
		[DefaultValue(null), DXCategory(CategoryName.Behavior), Description("")]
		[TypeConverter(typeof(System.ComponentModel.ReferenceConverter))]
		public virtual IDXDropDownControl DropDownControl {
			get { return dropDownControl;}
			set {
				if(DropDownControl == value) return;
				// The CloseUp subscription moves with the control, so only the current
				// IDXDropDownControlEx notifies this button when it closes.
				if(DropDownControl != null && DropDownControl is IDXDropDownControlEx) (DropDownControl as IDXDropDownControlEx).CloseUp -= new EventHandler(OnDropDownCloseUp);
				dropDownControl = value;
				if(DropDownControl != null && DropDownControl is IDXDropDownControlEx) (DropDownControl as IDXDropDownControlEx).CloseUp += new EventHandler(OnDropDownCloseUp);
			}
		}
		[Description("")]
		[DXCategory(CategoryName.Behavior)]
		[DefaultValue(null)]
		public IDXMenuManager MenuManager {
			get { return menuManager; }
			set {
				menuManager = value;
			}
		}
		[
		SmartTagProperty("DropDown Arrow Style", "", SmartTagActionType.RefreshContent),
		DefaultValue(DropDownArrowStyle.Default)]
		[DXCategory(CategoryName.Appearance)]
		[Description("")]
		public DropDownArrowStyle DropDownArrowStyle {
			get { return dropDownArrowStyle; }
			set {
				if(DropDownArrowStyle == value) return;
				this.dropDownArrowStyle = value;
				OnPropertiesChanged(true);
			}
		}
		protected internal virtual DropDownArrowStyle GetDropDownArrowStyle() {
			// Default resolves to SplitButton, so a button whose style is left unset shows a
			// separate arrow part.
			if(DropDownArrowStyle == DropDownArrowStyle.Default)
				return DropDownArrowStyle.SplitButton;
			return DropDownArrowStyle;
		}
		protected internal bool IsSplitButtonVisible { get { return GetDropDownArrowStyle() == DropDownArrowStyle.SplitButton; } }
		#region for compatibility
		[System.ComponentModel.Browsable(false), Obsolete("Use the DropDownArrowStyle property instead"),
		SmartTagProperty("Show Arrow Button", "", 0, SmartTagActionType.RefreshContent),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DXCategory(CategoryName.Behavior)]
		public bool ShowArrowButton {
			// Maps the old flag onto the style: true gives Default, which resolves to SplitButton,
			// and false gives Show.
			get { return GetDropDownArrowStyle() == DropDownArrowStyle.SplitButton; }
			set {
				DropDownArrowStyle = value ? DropDownArrowStyle.Default : DropDownArrowStyle.Show;
			}
		}
		#endregion
		[Description("")]
		[DefaultValue(true), DXCategory(CategoryName.Behavior)]
		public bool ActAsDropDown {
			get { return actAsDropDown; }
			set {
				if(ActAsDropDown == value) return;
				actAsDropDown = value;
				LayoutChanged();
			}
		}
		protected internal DropDownButtonViewInfo ViewInfo { get { return base.ViewInfo as DropDownButtonViewInfo; } }
		[Browsable(false)]
		public bool IsOpened {
			get {
				if(dropDownControl == null) return false;
				// Extended controls report their own Visible; plain ones rely on dropDownVisible,
				// which WndProc sets from the menu-loop messages.
				if (IsDropDownControlEx) return DropDownControl.Visible;
				else return dropDownVisible;
			}
		}
		bool IsDropDownControlEx { get { return dropDownControl is IDXDropDownControlEx; } }
		bool IsDropDownControlEx2 { get { return dropDownControl is IDXDropDownControlEx2; } }
		/// <summary>
		/// The button draws as pressed only while the popup is open and was opened through
		/// DoShowDropDown.
		/// </summary>
		protected internal override bool DownCore { get { return IsOpened && hasShown; } }
		#region Render
		protected override Size DefaultSize { get { return new Size(base.DefaultSize.Width + 60, base.DefaultSize.Height); } }
		protected override void Dispose(bool disposing) {
			fDisposing = true;
			if (disposing) {
				// Handlers are detached before the reference is cleared, so the popup's CloseUp
				// event no longer points at this button.
				if (IsDropDownControlEx) (DropDownControl as IDXDropDownControlEx).CloseUp -= new EventHandler(OnDropDownCloseUp);
				UnsubscribeOnDxPopupMenuEvents();
				dropDownControl = null;
				menuManager = null;
				DestroyAppearance(AppearanceDropDown);
				DestroyAppearance(AppearanceDropDownHovered);
				DestroyAppearance(AppearanceDropDownPressed);
				DestroyAppearance(AppearanceDropDownDisabled);
			}
			base.Dispose(disposing);
		}
		#region KeyPressShouldNotDropDown
		protected override bool ProcessKeyMessage(ref Message m) {
			// Any key message clears hasClosed, so after keyboard use CheckHasClosed does not
			// swallow the next click.
			hasClosed = false;
			return base.ProcessKeyMessage(ref m);
		}
		#endregion KeyPressShouldNotDropDown
		#endregion
		#region Clicks
		/// <summary>
		/// The arrow part looks pressed while the mouse is held on it or while the popup is shown.
		/// </summary>
		protected internal bool IsArrowButtonDown { get { return this.arrowButtonDown || this.DownCore; } }
		protected virtual bool IsPressButtonContainsPoint(Point point) {
			// With a split arrow only the arrow area counts as the part that opens the popup;
			// otherwise the whole button does.
			if(IsSplitButtonVisible)
				return IsArrowButtonContainsPoint(point);
			else return ViewInfo.Bounds.Contains(point);
		}
		public virtual bool IsArrowButtonContainsPoint(Point point) {
			return ViewInfo.IsArrowButtonContainsPoint(point);
		}
		protected override void UpdatePressedState(bool setPressed) {
			ViewInfo.UpdateArrowButtonState();
			base.UpdatePressedState(setPressed);
		}
	 	protected void OnDropDownCloseUp(object sender, EventArgs e) {
			// If the popup closes while the cursor is over the part that opens it, the same click
			// also reaches the button; hasClosed makes ShowHideDropDown ignore that click instead
			// of reopening the popup.
			if(IsPressButtonContainsPoint(PointToClient(Cursor.Position)))
				hasClosed = true;
			hasShown = false;
			UpdatePressedState(false);
			// Removes the one-time subscription made when a menu manager returned its own popup in
			// ShowDropDownCore.
			if(shouldUnsubscribeOnCloseUpEvent) {
				var popup = sender as IDXDropDownControlEx;
				if(popup != null) {
					popup.CloseUp -= new EventHandler(OnDropDownCloseUp);
				}
				shouldUnsubscribeOnCloseUpEvent = false;
			}
			UnsubscribeOnDxPopupMenuEvents();
		}
		protected override bool IsInLink(EditorButtonObjectInfoArgs buttonInfo, Point location) {
			DropDownButtonObjectInfoArgs buttonArgs = buttonInfo as DropDownButtonObjectInfoArgs;
			// The location is a link only if the inner button's formatted text has a link at that
			// point; missing info means no link.
			if(buttonArgs == null || buttonArgs.BaseButtonInfo == null) return false;
			return buttonArgs.BaseButtonInfo.StringInfo != null ? buttonArgs.BaseButtonInfo.StringInfo.GetLinkByPoint(location) != null : false;
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			// A left press on the arrow is kept from the base handler, so the main button is
			// neither pressed nor clicked; arrowButtonDown remembers the press for OnMouseUp.
			if(e.Button == MouseButtons.Left && IsArrowButtonContainsPoint(new Point(e.X, e.Y))) {
				this.arrowButtonDown = true;
				this.UpdatePressedState(true);
				return;
			}
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			if(e.Button == MouseButtons.Left && this.arrowButtonDown) {
				// A release outside the arrow, or with validation cancelled, only resets the
				// pressed state and does not open the popup.
				if(IsArrowButtonContainsPoint(new Point(e.X, e.Y)) && !GetValidationCanceled())
					OnArrowClick();
				this.arrowButtonDown = false;
				this.UpdatePressedState(false);
				return;
			}
			base.OnMouseUp(e);
		}
		protected override void OnKeyUp(KeyEventArgs e) {
			if(e.Handled) return;
			// Without a split arrow, releasing Space after a key press raises Click directly,
			// which toggles the popup through OnClick, and clears the key-pressed flag; with a
			// split arrow the base handling applies.
			if(e.KeyData == Keys.Space && this.ViewInfo.IsKeyPressed && !IsSplitButtonVisible) {
				OnClick(EventArgs.Empty);
				this.ViewInfo.IsKeyPressed = false;
				UpdateViewInfoState();
				return;
			}
			base.OnKeyUp(e);
		}
		protected virtual void OnArrowClick() {
			RaiseArrowButtonClick();
			ShowHideDropDown();
		}
		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			// With a split arrow the main part acts as a plain button and only the arrow opens the
			// popup.
			if(IsSplitButtonVisible) return;
			ShowHideDropDown();
		}
		void ShowHideDropDown() {
			// A click that arrives right after the popup closed under the cursor is consumed here
			// once.
			if(CheckHasClosed())
				return;
			if(IsOpened)
				DoHideDropDown();
			else DoShowDropDown();
		}
		bool CheckHasClosed() {
			// Returns true at most once per close, clearing the flag as it reads it.
			if(hasClosed) {
				hasClosed = false;
				return true;
			}
			return false;
		}
		private bool arrowButtonDown, dropDownVisible;
		#endregion
		#region Menu
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override ContextMenu ContextMenu {
			// Standard context menus are disabled: the getter always returns null and the setter
			// ignores the value.
			get { return null; }
			set { }
		}
		/// <summary>
		/// Lets a menu implementation see this control's window messages before the base handling.
		/// </summary>
		event DXMenuWndProcHandler IDXMenuSupport.WndProc { add { wndProcHandler += value; } remove { if(wndProcHandler != null) wndProcHandler -= value; } }
		event DXMenuWndProcHandler wndProcHandler;
		DXPopupMenu IDXMenuSupport.Menu { get { return DropDownControl as DXPopupMenu; } }
		void IDXMenuSupport.ShowMenu(Point pos) {
			ShowDropDownCore(DropDownControl, pos);
		}
		protected override void WndProc(ref Message m) {
			if(wndProcHandler != null)
				wndProcHandler(this, ref m);
			// Only popup menu loops, which a nonzero wParam marks, count here; leaving one runs
			// the same close-up handling as a popup's CloseUp event.
			if(m.Msg == WM_ENTERMENULOOP && CheckWParam(m))
				dropDownVisible = true;
			if(m.Msg == WM_EXITMENULOOP && CheckWParam(m)) {
				dropDownVisible = false;
				OnDropDownCloseUp(this, EventArgs.Empty);
			}
			base.WndProc(ref m);
		}
		private bool CheckWParam(Message m) {
			// The cast goes through long so a 64-bit wParam cannot overflow the conversion to int;
			// only zero versus nonzero matters.
			return (int)(long)m.WParam != 0;
		}
		protected virtual Point CalcMenuLocation() {
			// Starts at the button's bottom-left corner in client coordinates; in right-to-left
			// layouts X moves to the right edge, or to the arrow width for a split button.
			Point pos = new Point(0, Bounds.Height);
			if(WindowsFormsSettings.GetIsRightToLeft(FindForm())) { 
				if(GetDropDownArrowStyle() != DropDownArrowStyle.SplitButton) {
					pos.X = Bounds.Width;
				}
				else {
					pos.X = ViewInfo.ArrowButtonWidth;
				}
			}
			if(!IsDropDownControlEx) {
				// Plain drop-downs are placed by ControlUtils.CalcLocation in screen coordinates
				// and converted back to client coordinates; the above-or-below check applies only
				// to extended controls.
				pos = ControlUtils.CalcLocation(PointToScreen(pos), PointToScreen(Location), Size.Empty);
				return PointToClient(pos);
			}
			Control dropDownCore = DropDownControl as Control;
			// Example: a popup 200 pixels tall with a bottom margin of 3 that must open above gets
			// Y = -(200 + 3 + 1) = -204.
			int popupMargin = dropDownCore == null ? 0 : dropDownCore.Margin.Bottom + 1;
			int height = 0;
			// Height comes from CalcBestSize when the control offers it, otherwise from its
			// current Height, and stays 0 for a popup that is not a Control.
			if(IsDropDownControlEx2)
				height = ((IDXDropDownControlEx2)DropDownControl).CalcBestSize().Height;
			else if(dropDownCore != null)
				height = dropDownCore.Height;
			if(GetShouldShowDropDownControlAboveDropDownButton(height))
				pos.Y = -(height + popupMargin);
			return pos;
		}
		protected virtual bool GetShouldShowDropDownControlAboveDropDownButton(int height) {
			Point absoluteControlPoint = this.PointToScreen(new Point(0, Bounds.Height));
			// Example: a working-area bottom of 1040, a button bottom at screen Y 900 and a popup
			// 200 pixels tall give 1100 > 1040, so the popup opens above; the screen used is the
			// one holding the button's top-left corner.
			return ScreenWorkingArea.Bottom < absoluteControlPoint.Y + height;
		}
		protected virtual bool ShouldShowDropDownControlAboveDropDownButton {
			get {
				Control dropDownCore = DropDownControl as Control;
				if(dropDownCore == null) return false;
				return GetShouldShowDropDownControlAboveDropDownButton(dropDownCore.Height);
			}
		}
		protected Rectangle ScreenWorkingArea {
			get {
				Point absoluteControlPoint = this.PointToScreen(new Point(0, 0));
				Screen screen = Screen.FromPoint(absoluteControlPoint);
				return screen.WorkingArea;
			}
		}
		public void HideDropDown() {
			// The public hide also resets the pressed and view states, which DoHideDropDown leaves
			// alone.
			DoHideDropDown();
			this.UpdatePressedState(false);
			this.UpdateViewInfoState();
		}
		public void ShowDropDown() {
			if(IsOpened) return;
			// The pressed look is set before showing and reverted if the popup did not open, for
			// example when ActAsDropDown is false or a handler cancelled it.
			this.UpdatePressedState(true);
			DoShowDropDown();
			if(!IsOpened)
				this.UpdatePressedState(false);
			this.UpdateViewInfoState();
		}
		protected void DoHideDropDown() {
			HideDropDownCore(dropDownControl);
			// Clearing hasClosed here stops a later click from being swallowed after a
			// programmatic hide.
			hasClosed = hasShown = false;
		}
		protected void DoShowDropDown() {
			if(!ActAsDropDown) return;
			// Handlers can replace the control or set Allow to false; a replacement becomes the
			// new DropDownControl, which moves the CloseUp subscription to it.
			ShowDropDownControlEventArgs e = new ShowDropDownControlEventArgs(dropDownControl, true);
			RaiseShowDropDownControl(e);
			if(e.DropDownControl == null || !e.Allow) return;
			DropDownControl = e.DropDownControl;
			// hasShown is set before the show call, so DownCore draws the pressed state while the
			// popup is open.
			hasShown = true;
			ShowDropDownCore(dropDownControl, CalcMenuLocation());
		}
		bool shouldUnsubscribeOnCloseUpEvent;
		bool hasClosed, hasShown;
		/// <summary>
		/// Tried in order: an extended control with a menu manager outside design mode; a
		/// DXPopupMenu through a drop-down menu manager, whose returned popup gets a one-time
		/// CloseUp handler; an extended control shown by itself; otherwise the look-and-feel menu
		/// manager, with the DXPopupMenu CloseUp subscribed unless that manager is the standard
		/// context-menu one.
		/// </summary>
		protected virtual void ShowDropDownCore(IDXDropDownControl control, Point location) {
			if(control == null) return;
			if(!IsDesignMode && MenuManager != null && control is IDXDropDownControlEx) {
				control.Show(MenuManager, this, location);
				return;
			}
			var menuManager = MenuManager as IDXDropDownMenuManager;
			if(menuManager != null && DropDownControl is DXPopupMenu) {
				var popup = menuManager.ShowDropDownMenu((DXPopupMenu)DropDownControl, this, location) as IDXDropDownControlEx;
				if(popup != null) {
					popup.CloseUp += new EventHandler(OnDropDownCloseUp);
					shouldUnsubscribeOnCloseUpEvent = true;
					return;
				}
			}
			if(control is IDXDropDownControlEx) {
				(control as IDXDropDownControlEx).Show(this, location);
				return;
			}
			IDXMenuManager manager = MenuManagerHelper.GetMenuManager(LookAndFeel, this);
			if(!MenuManagerHelper.IsStandardContextMenuManager(manager))
				SubscribeOnDxPopupMenuEvents();
			control.Show(manager, this, location);
		}
		private void SubscribeOnDxPopupMenuEvents() {
			DXPopupMenu menu = DropDownControl as DXPopupMenu;
			if(menu != null) menu.CloseUp += new EventHandler(OnDropDownCloseUp);
		}
		private void UnsubscribeOnDxPopupMenuEvents() {
			DXPopupMenu menu = DropDownControl as DXPopupMenu;
			if(menu != null) menu.CloseUp -= new EventHandler(OnDropDownCloseUp);
		}
		protected virtual void HideDropDownCore(IDXDropDownControl control) {
			if(control != null) control.Hide();
		}
		#region Events
		/// <summary>
		/// Keys into the inherited Events list, created once in the static constructor.
		/// </summary>
		static readonly object arrowButtonClick, showDropDownControl;
		[Description("")
		, DXCategory(CategoryName.Events)]
		public event EventHandler ArrowButtonClick {
			add { this.Events.AddHandler(arrowButtonClick, value); }
			remove { this.Events.RemoveHandler(arrowButtonClick, value); }
		}
		protected virtual void RaiseArrowButtonClick() {
			EventHandler eventHelper = (EventHandler)Events[arrowButtonClick];
			if(eventHelper != null)
				eventHelper(this, EventArgs.Empty);
		}
		[Description("")
		, DXCategory(CategoryName.Events)]
		public event ShowDropDownControlEventHandler ShowDropDownControl {
			add { this.Events.AddHandler(showDropDownControl, value); }
			remove { this.Events.RemoveHandler(showDropDownControl, value); }
		}
		protected virtual void RaiseShowDropDownControl(ShowDropDownControlEventArgs e) {
			ShowDropDownControlEventHandler eventHelper = (ShowDropDownControlEventHandler)Events[showDropDownControl];
			if(eventHelper != null) eventHelper(this, e);
		}
		#endregion
		#region CreateViewInfo
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new DropDownButtonViewInfo(this); }
		#endregion CreateViewInfo
		#region Fields
		DevExpress.Utils.Menu.IDXDropDownControl dropDownControl;
		IDXMenuManager menuManager;
		DropDownArrowStyle dropDownArrowStyle;
		AppearanceObject appearanceDropDown;
		AppearanceObject appearanceDropDownHovered;
		AppearanceObject appearanceDropDownPressed;
		AppearanceObject appearanceDropDownDisabled;
		/// <summary>
		/// Win32 messages sent when a window enters and leaves a modal menu loop.
		/// </summary>
		const int WM_ENTERMENULOOP = 0x0211, WM_EXITMENULOOP = 0x0212;
		#endregion Fields
		private Padding dropDownButtonPadding;
		bool ShouldSerializeDropDownButtonPadding() {
			return DropDownButtonPadding != Padding.Empty;
		}
		void ResetDropDownButtonPadding() {
			DropDownButtonPadding = Padding.Empty;
		}
		[DXCategory(CategoryName.Appearance), Description("")]
		public Padding DropDownButtonPadding {
			get { return dropDownButtonPadding; }
			set {
				if(DropDownButtonPadding == value) return;
				dropDownButtonPadding = value;
				// A change raises the same padding-changed notification that a Padding change
				// raises.
				OnPaddingChanged(EventArgs.Empty);
			}
		}
		#endregion
	}
	/// <summary>
	/// Passed to ShowDropDownControl handlers: DoShowDropDown creates it with the current control
	/// and Allow set to true, then reads both back after the handlers run.
	/// </summary>
	public class ShowDropDownControlEventArgs : EventArgs {
		private bool allow;
		private DevExpress.Utils.Menu.IDXDropDownControl dropDownControl;
		public ShowDropDownControlEventArgs(DevExpress.Utils.Menu.IDXDropDownControl dropDownControl, bool allow) {
			this.dropDownControl = dropDownControl;
			this.allow = allow;
		}
		public bool Allow { get { return allow; } set { allow = value; } }
		public DevExpress.Utils.Menu.IDXDropDownControl DropDownControl { 
			get { return dropDownControl; } 
			set { dropDownControl = value; } 
		}
	}
}

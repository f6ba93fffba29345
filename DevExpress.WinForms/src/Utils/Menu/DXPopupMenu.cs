/*
 * A popup menu that is itself a submenu item and carries DPI scaling, right-to-left, layout and
 * toolbar settings, and multi-column options. ShowPopup resets the paint appearance and looks up a
 * menu manager from the control's look-and-feel or the default one. It then takes right-to-left
 * from the control and hands the menu to that manager; without a manager nothing is shown.
 * CloseUp, PopupHide and ItemClick handlers live in an EventHandlerList created on first use and
 * keyed by static objects. HidePopup clears Visible and then raises PopupHide, while CloseUp fires
 * only through GenerateCloseUpEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.LookAndFeel;
using DevExpress.Utils.DPI;
using DevExpress.XtraEditors;
namespace DevExpress.Utils.Menu {
	public class DXPopupMenu : DXSubMenuItem, IDXDropDownControl, IOptionsMultiColumnOwner{
		/// <summary>
		/// Static keys that identify each event kind in the EventHandlerList.
		/// </summary>
		private static readonly Object closeUp = new Object();
		private static readonly Object popupHide = new Object();
		static readonly Object itemClick = new Object();
		EventHandlerList events;
		[
		Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
		]
		public static int MaxSubMenuLevel = 6;
		/// <summary>
		/// Chains to the scaling constructor, then records the control the menu is shown for as its
		/// context owner.
		/// </summary>
		public DXPopupMenu(Control contextOwnerControl, ScaleHelper scaleDPI = null) : this(scaleDPI) {
			ContextOwnerControl = contextOwnerControl;
		}
		/// <summary>
		/// This and the constructor below set the same defaults: BottomRight alignment, the Menu
		/// view type, and a ToolbarHideDistance of -1.
		/// </summary>
		public DXPopupMenu(EventHandler beforePopup, ScaleHelper scaleDPI = null) : base("", beforePopup) {
			this.scaleDPI = scaleDPI;
			this.alignment = ContentAlignment.BottomRight;
			this.menuViewType = MenuViewType.Menu;
			this.ToolbarHideDistance = -1;
		}
		public DXPopupMenu(ScaleHelper scaleDPI = null) : base("") {
			this.scaleDPI = scaleDPI;
			this.alignment = ContentAlignment.BottomRight;
			this.menuViewType = MenuViewType.Menu;
			this.ToolbarHideDistance = -1;
		}
		ScaleHelper scaleDPI = null;
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public ScaleHelper ScaleDPI {
			// Falls back to ScaleHelper.NoScale when none was given, so callers never get null.
			get { return scaleDPI ?? ScaleHelper.NoScale; }
			set { scaleDPI = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public float? ScaleFactor {
			get {
				// Null rather than a factor of 1 signals that no scaling was supplied; otherwise
				// the horizontal factor is returned.
				return ScaleDPI != ScaleHelper.NoScale ? (float?)ScaleDPI.ScaleFactorHorz : null;
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int DeviceDpi {
			// Reports -1 when no scaling was supplied.
			get { return ScaleDPI != ScaleHelper.NoScale ? ScaleDPI.ScaleDpi : -1; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsDesignTimeMenu { get; set; }
		/// <summary>
		/// Replaces the scale helper; passing null makes ScaleDPI fall back to NoScale.
		/// </summary>
		public void EnsureMenuDPI(ScaleHelper scaleDPI) {
			this.scaleDPI = scaleDPI;
		}
		public override bool IsRightToLeft {
			// The flag is stored on the Items collection, and the getter reports false when Items
			// is null.
			get { return Items != null ? Items.IsRightToLeft : false; }
			set { Items.IsRightToLeft = value; }
		}
		public override bool GetIsRightToLeft() {
			return IsRightToLeft;
		}
		OptionsMultiColumn optionsMultiColumn;
		void ResetOptionsMultiColumn() { this.OptionsMultiColumn.Reset(); }
		bool ShouldSerializeOptionsMultiColumn() { return this.OptionsMultiColumn.ShouldSerializeCore(); }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OptionsMultiColumn OptionsMultiColumn {
			get {
				if(optionsMultiColumn == null) {
					optionsMultiColumn = new OptionsMultiColumn(this);
				}
				return optionsMultiColumn;
			}
		}
		DefaultBoolean multiColumn = DefaultBoolean.Default;
		[DefaultValue(DefaultBoolean.Default)]
		public DefaultBoolean MultiColumn {
			get { return multiColumn; }
			set {
				if(MultiColumn == value) return;
				multiColumn = value;
			}
		}

		void ResetAlignment() { Alignment = ContentAlignment.BottomRight; }
		/// <summary>
		/// Alignment is serialized only when it differs from the BottomRight default that the
		/// constructors set.
		/// </summary>
		bool ShouldSerializeAlignment() { return Alignment != ContentAlignment.BottomRight; }
		ContentAlignment alignment;
		public ContentAlignment Alignment {
			get {
				return alignment;
			}
			set { 
				alignment = value; 
			}
		}
		MenuViewType menuViewType;
		[DefaultValue(MenuViewType.Menu)]
		public MenuViewType MenuViewType {
			get {
				return menuViewType;
			}
			set {
				menuViewType = value;		
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int ToolbarHideDistance { get; set; }
		#region IDXDropDownControl implementation
		bool IDXDropDownControl.Visible { get { return Visible; } }
		/// <summary>
		/// With no manager the call returns and the menu stays hidden. Right-to-left is taken from
		/// the target control before the manager shows the menu.
		/// </summary>
		void IDXDropDownControl.Show(IDXMenuManager manager, Control control, Point pos) {
			if(manager == null) return;
			this.IsRightToLeft = WindowsFormsSettings.GetIsRightToLeft(control);
			manager.ShowPopupMenu(this, control, pos);			
		}
		void IDXDropDownControl.Hide() {
			HidePopup();
		}
		#endregion
		/// <summary>
		/// A control without ISupportLookAndFeel is paired with the default look-and-feel when the
		/// manager is looked up.
		/// </summary>
		public void ShowPopup(Control control, Point location) {
			ResetPaintAppearance();
			ISupportLookAndFeel sf = control as ISupportLookAndFeel;
			DevExpress.LookAndFeel.UserLookAndFeel userLookAndFeel = sf == null ? DevExpress.LookAndFeel.UserLookAndFeel.Default : sf.LookAndFeel;
			(this as IDXDropDownControl).Show(MenuManagerHelper.GetMenuManager(userLookAndFeel, control), control, location);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Control ContextOwnerControl { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void ShowPopup(Control control, Point location, bool isContextMenu) {
			if(isContextMenu) {
				ContextOwnerControl = control;
			}
			ShowPopup(control, location);
		}
		public virtual void GenerateCloseUpEvent() {
			RaiseCloseUp();
		}
		/// <summary>
		/// Created on first access, so a menu with no handlers keeps no list.
		/// </summary>
		protected EventHandlerList Events {
			get {
				if(events == null) {
					events = new EventHandlerList();
				}
				return events;
			}
		}
		/// <summary>
		/// Each Raise method looks up its handler by key and invokes it only if one was added.
		/// </summary>
		protected virtual void RaiseCloseUp() {
			EventHandler handler = Events[closeUp] as EventHandler;
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		protected virtual void RaisePopupHide() {
			EventHandler handler = Events[popupHide] as EventHandler;
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		protected virtual void RaiseItemClick(DXMenuItem item) {
			EventHandler<DXMenuItemEventArgs> handler = Events[itemClick] as EventHandler<DXMenuItemEventArgs>;
			if(handler != null) {
				handler(this, new DXMenuItemEventArgs() { Item = item });
			}
		}
		/// <summary>
		/// Base click handling runs first, then ItemClick subscribers get the clicked item.
		/// </summary>
		protected override void OnItemClick(DXMenuItem item) {
			base.OnItemClick(item);
			RaiseItemClick(item);
		}
		public event EventHandler CloseUp {
			add { Events.AddHandler(closeUp, value); }
			remove { Events.RemoveHandler(closeUp, value); }
		}
		public event EventHandler<DXMenuItemEventArgs> ItemClick {
			add { Events.AddHandler(itemClick, value); }
			remove { Events.RemoveHandler(itemClick, value); }
		}
		Object ownerPopup;
		public Object OwnerPopup {
		  get { return ownerPopup; }
		  set { ownerPopup = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public event EventHandler PopupHide {
			add { Events.AddHandler(popupHide, value); }
			remove { Events.RemoveHandler(popupHide, value); }
		}
		/// <summary>
		/// Visible is cleared before PopupHide is raised, so handlers already see the menu hidden.
		/// </summary>
		public void HidePopup() {
			Visible = false;
			RaisePopupHide();
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowCaption { get; set; }
		int toolbarRowCount = 2;
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int ToolbarRowCount {
			get { return toolbarRowCount; }
			// Clamped to the range 1 to 3; for example, 0 becomes 1 and 5 becomes 3.
			set { toolbarRowCount = Math.Max(1, Math.Min(3, value)); }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool AllowToolbarTransparency { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool? ShowItemToolTips { get; set; }
		#region IOptionsMultiColumnOwner Members
		/// <summary>
		/// Left empty, so changes to the multi-column options cause no reaction in the menu itself.
		/// </summary>
		void IOptionsMultiColumnOwner.OnChanged() {
		}
		#endregion
	}
}

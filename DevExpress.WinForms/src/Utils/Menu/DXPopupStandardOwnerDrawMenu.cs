/*
 * Shows a DXPopupMenu as a native menu whose items are owner-drawn by a DXCustomMenuItemPainter.
 * Before showing, it records the largest image width and height among the top-level items. Every
 * native item is then switched to owner draw, and its measure and draw callbacks go to the
 * painter; items captioned "-" go to the separator methods. When the painter is a skin painter,
 * the popup's background is set to a native brush in the skin's menu color, and that brush is
 * deleted when the native menu is destroyed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DevExpress.Utils.Registrator;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using System.Security;
using DevExpress.Utils.Menu;
namespace DevExpress.Utils.Menu {
	public class DXPopupStandardOwnerDrawMenu : DXPopupStandardMenu {
		/// <summary>
		/// Mask bit telling SetMenuInfo that only the hbrBack field of MENUINFO is to be applied.
		/// </summary>
		const uint MIM_BACKGROUND = 2;
		DXCustomMenuItemPainter menuPainter;
		Size imageSize = Size.Empty;
		public DXPopupStandardOwnerDrawMenu(DXCustomMenuItemPainter menuPainter, DXPopupMenu menu) : base(menu) {
			this.menuPainter = menuPainter;
		}
		/// <summary>
		/// Disposes the painter passed to the constructor, so that painter is owned by this menu
		/// from then on.
		/// </summary>
		public override void Dispose() {
			if(MenuPainter != null)
				MenuPainter.Dispose();
			menuPainter = null;
			base.Dispose();
		}
		[SecuritySafeCritical]
		protected override void InitMenuPopup(IntPtr menuHandle) {
			// Only a skin painter changes the popup background; with any other painter this method
			// does nothing.
			DXSkinMenuItemPainter p = MenuPainter as DXSkinMenuItemPainter;
			if(p == null) return;
			// Any exception from reading the color or from the native calls is ignored, so a
			// failure here does not stop the menu from opening.
			try {
				Color color = p.GetSystemColor(SystemColors.Menu);
				MENUINFO menuInfo = new MENUINFO();
				// cbSize must hold the marshalled size of MENUINFO for the native call to accept
				// the structure.
				menuInfo.cbSize = (uint)Marshal.SizeOf(typeof(MENUINFO));
				menuInfo.fMask = MIM_BACKGROUND;
				backBrush = NativeMethods.CreateSolidBrush(NativeMethods.COLORREF.FromColor(color));
				menuInfo.hbrBack = backBrush;
				SetMenuInfoInternal(menuHandle, ref menuInfo);
				if(Menu != null) {
					Menu.ResetPaintAppearance();
				}
			}
			catch { }
		}
		IntPtr backBrush;
		protected override void BeforeShowInternal(IDXMenuSupport owner) {
			DXSkinMenuItemPainter p = MenuPainter as DXSkinMenuItemPainter;
			// Skin item highlighting is turned on only when the menu is shown for an owner; a null
			// owner turns it off.
			if(p != null) p.SupportsSkinHighlightItem = owner != null;
		}
		protected override void DestroyStandardMenu() {
			if(backBrush != IntPtr.Zero) NativeMethods.DeleteObject(backBrush);
			base.DestroyStandardMenu();
		}
		protected DXCustomMenuItemPainter MenuPainter { get { return menuPainter; } }
		protected override void SubscribeEvents(MenuItem stItem) {
			base.SubscribeEvents(stItem);
			stItem.OwnerDraw = true;
			stItem.MeasureItem += new MeasureItemEventHandler(OnMenuMeasureItem);
			stItem.DrawItem += new DrawItemEventHandler(OnMenuDrawItem);
		}
		protected virtual void OnMenuMeasureItem(object sender, MeasureItemEventArgs e) {
			DXMenuItem item = GetItemFromStandardItem(sender as MenuItem);
			if(item == null) return;
			// A cache is created for each measure event and disposed when it ends. The image size
			// comes from the owner of the item's collection when there is one, else from the size
			// gathered in OnBeforeShow.
			using(DevExpress.Utils.Drawing.GraphicsCache graphicsCache = new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics, Menu?.ScaleDPI)) {
				Size maxImageSize = item.Collection == null || item.Collection.Owner == null ?
					MaxImageSize : item.Collection.Owner.MaxImageSize;
				// A caption of exactly "-" marks a separator, which the painter's separator
				// methods measure and draw instead of the item methods.
				if(item.Caption == "-") {
					MenuPainter.DoMeasureSeparator(item, new DXMeasureItemEventArgs(graphicsCache, e, maxImageSize));
				}
				else {
					MenuPainter.DoMeasureItem(item, new DXMeasureItemEventArgs(graphicsCache, e, maxImageSize));
				}
			}
		}
		protected virtual void OnMenuDrawItem(object sender, DrawItemEventArgs e) {
			MenuItem standardItem = sender as MenuItem;
			DXMenuItem item = GetItemFromStandardItem(standardItem);
			if(item == null) return;
			using(DevExpress.Utils.Drawing.GraphicsCache graphicsCache = new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics, Menu?.ScaleDPI)) {
				Size maxImageSize = item.Collection == null || item.Collection.Owner == null ? MaxImageSize : item.Collection.Owner.MaxImageSize;
				if(item.Caption == "-") {
					MenuPainter.DoDrawSeparator(new DXDrawItemEventArgs(graphicsCache, e, maxImageSize) { Menu = Menu });
				}
				else {
					MenuPainter.DoDrawItem(item, new DXDrawItemEventArgs(graphicsCache, e, maxImageSize) { Menu = Menu });
				}
			}
		}
		protected override void OnBeforeShow() {
			imageSize = Size.Empty;
			// Only top-level items are scanned, and width and height are maximised separately.
			// Example: images of 16x16 and 24x20 give 24x20.
			for(int i = 0; i < Menu.Items.Count; i++) {
				DXMenuItem item = Menu.Items[i];
				if(item.HasImage) {
					using(var helper = SafeForcedImageOptionsDpiChange.Create(item.ImageOptions, Menu?.ScaleFactor)) {
						Size imageSize = item.GetImageSize();
						this.imageSize.Width = Math.Max(imageSize.Width, this.imageSize.Width);
						this.imageSize.Height = Math.Max(imageSize.Height, this.imageSize.Height);
					}
				}
			}
		}
		protected Size MaxImageSize { get { return imageSize; } }
		/// <summary>
		/// Managed layout of the native MENUINFO structure; the field order must stay as declared
		/// for SetMenuInfo to read it.
		/// </summary>
		struct MENUINFO {
			public uint cbSize;
			public uint fMask;
			public uint dwStyle;
			public uint cyMax;
			public IntPtr hbrBack;
			public uint dwContextHelpID;
			public UIntPtr dwMenuData;
		}
		[DllImport("user32.dll", EntryPoint = "SetMenuInfo", SetLastError = true)]
		private static extern bool SetMenuInfoInternal(IntPtr hmenu, ref MENUINFO lpcmi);
	}
}

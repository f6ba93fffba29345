/*
 * Declares a three-valued button-type enum and the handler delegate for popup allow-click events.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Popup {
	/// <summary>
	/// None is 0, so an unset field of this type holds None.
	/// </summary>
	public enum BlobSimpleButtonType { None, Ok, Cancel };
    public delegate void PopupAllowClickEventHandler(object sender, PopupAllowClickEventArgs e);
}

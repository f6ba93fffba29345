/*
 * Popup contract: close the popup, expose its window and a settable child popup window, approve
 * mouse clicks, suppress outside clicks, and test child forms. The Ex version adds a check on
 * activation and a hidden-window notification.
 */
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils.Win {
	public interface IPopupControl {
		void ClosePopup();
		Control PopupWindow { get; }
		bool AllowMouseClick(Control control, Point mousePosition);
		bool SuppressOutsideMouseClick { get; }
		bool IsChildPopup(Form childForm, Form parentForm);
		Control ChildPopupWindow { get; set; }
	}
	public interface IPopupControlEx : IPopupControl { 
		void CheckClosePopup(Control activatedControl, System.IntPtr hWnd);
		void WindowHidden(Control control);
	}
}

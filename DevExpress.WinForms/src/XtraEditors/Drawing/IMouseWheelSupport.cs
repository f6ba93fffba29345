/*
 * Declares a single method that receives WinForms mouse-wheel event arguments.
 */
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.XtraEditors.Drawing {
	public interface IMouseWheelSupport {
		void OnMouseWheel(MouseEventArgs e);
	}
}

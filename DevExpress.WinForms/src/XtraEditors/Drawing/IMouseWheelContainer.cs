/*
 * Pairs a base mouse-wheel handler taking MouseEventArgs with access to a WinForms Control.
 */
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Drawing {
    public interface IMouseWheelContainer {
        void BaseOnMouseWheel(MouseEventArgs e);
        Control Control { get; }
    }
}

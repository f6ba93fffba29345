/*
 * Declares a hook that draws an editor background through a GraphicsCache and returns a boolean.
 */
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.XtraEditors.Drawing {
	public interface IEditorBackgroundProvider {
		bool DrawBackground(Control ownerEdit, GraphicsCache cache);
	}
}

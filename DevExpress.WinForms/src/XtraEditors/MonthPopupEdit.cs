/*
 * Popup editor whose settings are RepositoryItemMonthPopupEdit. It registers the editor on type
 * initialization, reports that focus is never inside it, and centers the popup vertically on the
 * edit box.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Editors;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Design;
using DevExpress.Data.Browsing.Design;
using DevExpress.Data.Design;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Popup.Utils;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Popup.Design;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Internal;
using DevExpress.Utils.Frames;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.Customization;

namespace DevExpress.XtraEditors {
	internal class MonthPopupEdit : PopupBaseEdit {
		static MonthPopupEdit() {
			RepositoryItemMonthPopupEdit.Register();
		}
		public override string EditorTypeName { get { return RepositoryItemMonthPopupEdit.EditorClassNameCore; } }
		public override bool EditorContainsFocus { get { return false; } }
		public new RepositoryItemMonthPopupEdit Properties { get { return (RepositoryItemMonthPopupEdit)base.Properties; } }
		protected internal override Rectangle CalcPopupFormBounds(Size size) {
			Rectangle bounds = base.CalcPopupFormBounds(size);
			Rectangle clientRect = RectangleToScreen(ClientRectangle);
			// Keeps the base X and size but centers the popup vertically on the editor's screen
			// rectangle: at Y 300 with height 20, a popup 140 high gets Y = 300 + (20 - 140) / 2 =
			// 240.
			bounds = new Rectangle(bounds.X, clientRect.Y + (clientRect.Height - bounds.Height) / 2, bounds.Width, bounds.Height);
			return bounds;
		}
	}
}

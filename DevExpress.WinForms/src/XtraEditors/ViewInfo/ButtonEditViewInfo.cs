using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.XtraEditors.TextEditorUtils;
using DevExpress.XtraEditors.Accessibility;
using DevExpress.Accessibility;
using DevExpress.Utils.Design;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraImageUtils;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Text;
namespace DevExpress.XtraEditors.ViewInfo {
}

using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.Skins;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraEditors.ViewInfo {
}

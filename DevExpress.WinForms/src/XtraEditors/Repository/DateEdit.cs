using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;
using DevExpress.Skins.XtraEditors;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Accessibility;
using DevExpress.Skins;
namespace DevExpress.XtraEditors.Repository {
}

using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.XtraEditors.Repository;
using NativeSkinMockCommandPaintEventArgs = DevExpress.Skins.CommandPaintEventArgs;

namespace DevExpress.XtraEditors.Drawing {
}

using DevExpress.XtraEditors.Repository;
using DevExpress.Data;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ListControls;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.DataProcessing {
}

/*
 * Two update modes: Immediate is 0 and the default, Postponed is 1.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public enum InplaceEditorUpdateMode {
        Immediate,
        Postponed
    }
}

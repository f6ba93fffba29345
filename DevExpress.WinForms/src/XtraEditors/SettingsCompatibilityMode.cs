/*
 * Values rise in declared order, from v16 at 0 to Latest at 6, with Latest last.
 */
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.XtraEditors {
    public enum SettingsCompatibilityMode {
        v16,
        v17_1,
        v17_2,
        v18_1,
        v18_2,
        v19_1,
        Latest
    }
}

/*
 * Lets an object hold a settable reference to its drop-down control.
 */
using DevExpress.Utils.Menu;

namespace DevExpress.XtraEditors {
    public interface IDXDropDownControlOwner {
        IDXDropDownControl DropDownControl { get; set; }
    }
}

/*
 * Seven key command kinds. None is last, with value 6, so a default-initialized value is
 * HorzShift.
 */
namespace DevExpress.XtraEditors {
    public enum PickItemsContainerKeyCommandType {
        HorzShift,
        Home,
        End,
        VertShift,
        Number,
        NumPadNumber,
        None
    }
}

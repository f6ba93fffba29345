/*
 * Enumerates three switch-state kinds, valued 0 to 2 in declared order.
 */
namespace DevExpress.XtraEditors.Controls {
    public enum SwitchStateType {
        SwitchToLeft,
        SwitchToRight,
        SwitchInOut
    }
}

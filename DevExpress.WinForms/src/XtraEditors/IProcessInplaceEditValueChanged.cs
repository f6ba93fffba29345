/*
 * A flag for processing in-place value changes, together with the current edit value.
 */
namespace DevExpress.XtraEditors {
    public interface IProcessInplaceEditValueChanged {
        bool ProcessInplaceEditValueChangedEvent { get; }
        object EditValue { get; }
    }
}

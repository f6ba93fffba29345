/*
 * A popup helper that can be closed, and a controller that holds a settable helper.
 */
namespace DevExpress.XtraEditors {
    public interface IPopupHelper{
        bool Close();
    }
    public interface IPopupHelperController {
        IPopupHelper PopupHelper { get; set; }
    }
}

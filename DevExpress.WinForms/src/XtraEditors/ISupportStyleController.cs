/*
 * Gives read and write access to an assigned style controller.
 */
namespace DevExpress.XtraEditors {
    public interface ISupportStyleController {
        IStyleController StyleController { get; set; }
    }
}

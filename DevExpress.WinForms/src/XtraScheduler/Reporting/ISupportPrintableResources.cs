/*
 * Declares two print-data sources: one returns resources, and the other returns a TimeInterval for
 * a given PrintContentMode.
 */
namespace DevExpress.XtraScheduler.Reporting {
	public interface ISupportPrintableResources {
		global::DevExpress.XtraScheduler.ResourceBaseCollection GetPrintResources();
	}
	public interface ISupportPrintableTimeInterval {
		global::DevExpress.XtraScheduler.TimeInterval GetPrintTimeInterval(PrintContentMode displayMode);
	}
}

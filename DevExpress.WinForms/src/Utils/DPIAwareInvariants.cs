/*
 * Holds the baseline DPI, 96, at which default images are used as they are.
 */
namespace DevExpress.Utils {
	public static class DPIAwareInvariants {
		public static readonly int DefaultDPI = 96;
	}
}

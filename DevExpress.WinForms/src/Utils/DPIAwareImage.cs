/*
 * A DPI-specific image variant: a DPIAwareImageBase whose locator supplies the bitmap and whose
 * DPI value names the screen resolution the variant targets.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace DevExpress.Utils {
	[TypeConverter(typeof(DPIAwareImageConverter))]
	[DebuggerDisplay("DPIAwareImage(ImageKey = {ImageKey}, DPI = {DPI})")]
	public class DPIAwareImage : DPIAwareImageBase {
		readonly int preferredDPI;
		public DPIAwareImage(ImageLocator imageLocator, int preferredDPI) : base(imageLocator) {
			this.preferredDPI = preferredDPI;
		}
		public int DPI { get { return preferredDPI; } }
	}
}

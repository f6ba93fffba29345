/*
 * Declares the handler delegate for report text-customizing events.
 */
#region Using Directives

using DevExpress.XtraScheduler;

#endregion

namespace DevExpress.XtraScheduler.Reporting {
	public delegate void TextCustomizingEventHandler(object sender, TextCustomizingEventArgs e);
}

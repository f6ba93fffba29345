/*
 * Abstract base for print data attached to a report view control: a subclass supplies CloneCore,
 * which both the typed Clone and ICloneable.Clone return, and Print, which draws that data through
 * a GraphicsCache.
 */
using System;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Reporting.Native {
	public abstract class ControlPrintInfo : IDisposable, ICloneable {
		ReportViewControlBase control;
		/// <summary>
		/// Leaves Control null; the settable Control property is then the only way to attach a
		/// control.
		/// </summary>
		protected ControlPrintInfo() { }
		protected ControlPrintInfo(ReportViewControlBase control) {
			Guard.ArgumentNotNull(control, "control");
			this.control = control;
		}
		protected internal ReportViewControlBase Control { get { return control; } set { control = value; } }
		#region ICloneable Members
		object ICloneable.Clone() {
			return CloneCore();
		}
		public ControlPrintInfo Clone() {
			return CloneCore();
		}
		protected internal abstract ControlPrintInfo CloneCore();
		#endregion
		/// <summary>
		/// Empty here; Dispose() passes true and suppresses finalization, while the finalizer
		/// passes false, so an override should free managed objects only when disposing is true.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		~ControlPrintInfo() {
			Dispose(false);
		}
		public abstract void Print(GraphicsCache cache);
	}
}

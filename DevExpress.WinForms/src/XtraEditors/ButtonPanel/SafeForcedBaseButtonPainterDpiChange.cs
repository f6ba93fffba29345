/*
 * Scope object for a using block that temporarily sets a painter's ForcedScaleFactor and restores
 * the earlier value on Dispose. The override happens only under per-monitor DPI awareness. With a
 * null painter or without that awareness, Create returns one shared empty instance whose Dispose
 * does nothing.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Taskbar.Core;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.DPI;
namespace DevExpress.XtraEditors.ButtonPanel {
    #region SafeForcedBaseButtonPainterDpiChange
    [Browsable(false)]
    public sealed class SafeForcedBaseButtonPainterDpiChange : IDisposable {
        BaseButtonPainter painter;
        float? prevForcedScaleFactor;
        /// <summary>
        /// Created lazily on first access and shared by every no-op call to Create.
        /// </summary>
        static SafeForcedBaseButtonPainterDpiChange emptySafeForcedBaseButtonPainterDpiChange;
        static SafeForcedBaseButtonPainterDpiChange EmptySafeForcedBaseButtonPainterDpiChange {
            get {
                if(emptySafeForcedBaseButtonPainterDpiChange == null)
                    emptySafeForcedBaseButtonPainterDpiChange = new SafeForcedBaseButtonPainterDpiChange(null, null);
                return emptySafeForcedBaseButtonPainterDpiChange;
            }
        }
        /// <summary>
        /// Private, so instances come only from Create; a null painter leaves both fields unset,
        /// making Dispose a no-op.
        /// </summary>
        SafeForcedBaseButtonPainterDpiChange(BaseButtonPainter painter, float? forcedScaleFactor) {
            if(painter == null)
                return;
            this.painter = painter;
            // Saved before the overwrite so Dispose can restore it, even when that value is null.
            this.prevForcedScaleFactor = painter.ForcedScaleFactor;
            if (DpiAwarenessHelper.Default.IsPerMonitor())
                painter.ForcedScaleFactor = forcedScaleFactor;
        }
        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through IDisposable; clearing
        /// painter makes a second call do nothing.
        /// </summary>
        void IDisposable.Dispose() {
            if(painter != null) {
                painter.ForcedScaleFactor = prevForcedScaleFactor;
                painter = null;
            }
        }
        public static SafeForcedBaseButtonPainterDpiChange Create(BaseButtonPainter painter, float? forcedScaleFactor) {
            if(!DpiAwarenessHelper.Default.IsPerMonitor() || painter == null)
                return EmptySafeForcedBaseButtonPainterDpiChange;
            return new SafeForcedBaseButtonPainterDpiChange(painter, forcedScaleFactor);
        }
    }
    #endregion SafeForcedBaseButtonPainterDpiChange
}

/*
 * Overrides an ImageOptions object's ForcedScaleFactor for the span of a using block and restores
 * the previous value on Dispose. The override happens only when the process is per-monitor DPI
 * aware and options are given; otherwise Create returns one shared instance whose Dispose does
 * nothing.
 */
#pragma warning disable IDE1006 // Naming Styles
namespace DevExpress.Utils {
    using System.ComponentModel;
    using DevExpress.Utils.DPI;
    using System;

    [Browsable(false)]
    public sealed class SafeForcedImageOptionsDpiChange : IDisposable {
        ImageOptions imageOptions;
        readonly float? prevForcedScaleFactor;
        static SafeForcedImageOptionsDpiChange emptySafeForcedImageOptionsDpiChange;
        /// <summary>
        /// Shared instance built with null options, so it never touches any ImageOptions.
        /// </summary>
        static SafeForcedImageOptionsDpiChange EmptySafeForcedImageOptionsDpiChange {
            get {
                if(emptySafeForcedImageOptionsDpiChange == null) {
                    emptySafeForcedImageOptionsDpiChange = new SafeForcedImageOptionsDpiChange(null, null);
                }
                return emptySafeForcedImageOptionsDpiChange;
            }
        }
        SafeForcedImageOptionsDpiChange(ImageOptions imageOptions, float? forcedScaleFactor) {
            if(imageOptions != null && DpiAwarenessHelper.Default.IsPerMonitor()) {
                this.imageOptions = imageOptions;
                prevForcedScaleFactor = imageOptions.ForcedScaleFactor;
                imageOptions.ForcedScaleFactor = forcedScaleFactor;
            }
        }
        /// <summary>
        /// Restores the saved factor and drops the reference, so a second Dispose does nothing.
        /// </summary>
        void IDisposable.Dispose() {
            if(imageOptions != null) {
                imageOptions.ForcedScaleFactor = prevForcedScaleFactor;
                imageOptions = null;
                GC.SuppressFinalize(this);
            }
        }
        public static SafeForcedImageOptionsDpiChange Create(ImageOptions imageOptions, float? forcedScaleFactor) {
            // Same test as the constructor, made here so no new object is allocated when nothing
            // would change.
            bool valid =  DpiAwarenessHelper.Default.IsPerMonitor() && imageOptions != null;
            if(!valid)
                return EmptySafeForcedImageOptionsDpiChange;
            return new SafeForcedImageOptionsDpiChange(imageOptions, forcedScaleFactor);            
        }
    }
}
    #pragma warning restore IDE1006 // Naming Styles

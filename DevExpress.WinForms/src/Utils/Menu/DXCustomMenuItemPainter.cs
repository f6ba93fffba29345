/*
 * Defines a base menu item painter whose measure, draw, separator and dispose hooks are all empty
 * virtual methods, so a subclass overrides only the steps it customizes and every other call does
 * nothing.
 */
namespace DevExpress.Utils.Menu {
    using System;
    using System.Windows.Forms;
    using DevExpress.LookAndFeel;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Paint;
    using DevExpress.XtraPrinting.Native;
    using DevExpress.Accessibility;
    using DevExpress.Utils.Gesture;
    using DevExpress.Utils.Svg;
    using DevExpress.Utils.Design;
    public class DXCustomMenuItemPainter : IDisposable {
        /// <summary>
        /// Leaves e untouched; an override must set the item's size itself.
        /// </summary>
        public virtual void DoMeasureItem(DXMenuItem item, DXMeasureItemEventArgs e) { }
        public virtual void DoDrawItem(DXMenuItem item, DXDrawItemEventArgs e) {}
        public virtual void DoDrawSeparator(DXDrawItemEventArgs e) { }
        public virtual void Dispose() { }

        public virtual void DoMeasureSeparator(DXMenuItem item, DXMeasureItemEventArgs dXMeasureItemEventArgs) { }
    }
}

/*
 * Declares the grid's extended-paint handler delegate, taking a sender and PaintExEventArgs.
 */
namespace DevExpress.XtraGrid {
    public delegate void PaintExEventHandler(object sender, PaintExEventArgs e);
}

using System.Drawing;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Provides members which can be used for calculating a baseline alignment.
    public interface ISupportsBaselineAlignment
    {
        //
        // Summary:
        //     Returns a distance between a control’s top border and its text baseline.
        //
        // Returns:
        //     An System.Drawing.Point value specifying the baseline's position.
        Point BaselinePosition { get; }
        //
        // Summary:
        //     Gets a value indicating whether a control’s value can be edited.
        //
        // Returns:
        //     true, if the control can be edited; otherwise false.
        bool IsEditable { get; }
    }
}

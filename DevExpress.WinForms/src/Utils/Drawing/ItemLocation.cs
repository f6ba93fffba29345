namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.ItemLocation enumeration.
    public enum ItemLocation
    {
        //
        // Summary:
        //     Default location.
        Default = 0,
        //
        // Summary:
        //     The element is positioned at the top edge of the destination.
        Top = 1,
        //
        // Summary:
        //     The element is positioned near the left edge of the destination.
        Left = 2,
        //
        // Summary:
        //     The element is positioned at the bottom edge of the destination.
        Bottom = 3,
        //
        // Summary:
        //     The element is positioned near the right edge of the destination.
        Right = 4
    }
}

namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.ItemVerticalAlignment
    //     enumeration.
    public enum ItemVerticalAlignment
    {
        //
        // Summary:
        //     Default alignment.
        Default = 0,
        //
        // Summary:
        //     The element is positioned near the top edge of the destination.
        Top = 1,
        //
        // Summary:
        //     The element is positioned in the center of the destination.
        Center = 2,
        //
        // Summary:
        //     The element is positioned near the bottom edge of the destination.
        Bottom = 3,
        //
        // Summary:
        //     The element is resized vertically to fit the dimension of the destination.
        Stretch = 4
    }
}

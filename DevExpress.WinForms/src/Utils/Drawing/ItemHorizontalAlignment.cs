namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.ItemHorizontalAlignment
    //     enumeration.
    public enum ItemHorizontalAlignment
    {
        //
        // Summary:
        //     Default alignment.
        Default = 0,
        //
        // Summary:
        //     The element is positioned near the left edge of the destination.
        Left = 1,
        //
        // Summary:
        //     The element is positioned in the center of the destination.
        Center = 2,
        //
        // Summary:
        //     The element is positioned near the right edge of the destination.
        Right = 3,
        //
        // Summary:
        //     The element is resized horizontally to fit the dimension of the destination.
        Stretch = 4
    }
}

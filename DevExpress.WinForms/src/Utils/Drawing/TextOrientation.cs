namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.TextOrientation enumeration.
    public enum TextOrientation
    {
        //
        // Summary:
        //     A specified style is applied by default.
        Default = 0,
        //
        // Summary:
        //     A specified text is displayed horizontally.
        Horizontal = 1,
        //
        // Summary:
        //     A specified text is displayed vertically rotated 90 degrees counter clockwise.
        VerticalUpwards = 2,
        //
        // Summary:
        //     A specified text is displayed vertically rotated 270 degrees counter clockwise.
        VerticalDownwards = 3
    }
}

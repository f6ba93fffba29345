namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Provides values used to specify size grip position.
    public enum SizeGripPosition
    {
        //
        // Summary:
        //     Displays the size grip in the left top corner.
        LeftTop = 0,
        //
        // Summary:
        //     Displays the size grip in the right top corner.
        RightTop = 1,
        //
        // Summary:
        //     Displays the size grip in the left bottom corner.
        LeftBottom = 2,
        //
        // Summary:
        //     Displays the size grip in the right bottom corner.
        RightBottom = 3
    }
}

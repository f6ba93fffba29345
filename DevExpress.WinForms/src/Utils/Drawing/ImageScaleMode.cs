namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.ImageScaleMode
    //     enumeration.
    public enum ImageScaleMode
    {
        //
        // Summary:
        //     Clips the image to the bounds of its destination.
        Clip = 0,
        //
        // Summary:
        //     Stretches the image to the bounds of its destination.
        Stretch = 1,
        //
        // Summary:
        //     Resizes the image so that it fits its destination.
        ZoomInside = 2,
        //
        // Summary:
        //     Stretches the image to cover the entire bounds of its destination.
        ZoomOutside = 3,
        //
        // Summary:
        //     Stretches the image horizontally to the bounds of its destination.
        StretchHorizontal = 4,
        //
        // Summary:
        //     Stretches the image vertically to the bounds of its destination.
        StretchVertical = 5,
        //
        // Summary:
        //     Stretches the image to cover the entire bounds of its destination
        //     along the larger of the two dimensions.
        Squeeze = 6,
        NoneCrop = 7
    }
}

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Represents the object that is used to provide the animation value and animation
    //     image.
    //
    // Parameters:
    //   animationInfo:
    //     A BaseAnimationInfo object that stores information about the animation.
    public delegate object BitmapAnimationImageCallback(BaseAnimationInfo animationInfo);
}

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Represents a custom animation.
    //
    // Parameters:
    //   animationInfo:
    //     A BaseAnimationInfo object that represents the animation.
    public delegate void CustomAnimationInvoker(BaseAnimationInfo animationInfo);
}

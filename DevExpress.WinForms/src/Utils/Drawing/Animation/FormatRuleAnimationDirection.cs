namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Lists values that set the animation direction.
    public enum FormatRuleAnimationDirection
    {
        //
        // Summary:
        //     An element fades in.
        FadeIn = 0,
        //
        // Summary:
        //     An element fades out.
        FadeOut = 1
    }
}

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Provides a mechanism to animate controls.
    public interface IXtraAnimationListener
    {
        //
        // Summary:
        //     Performs animation.
        //
        // Parameters:
        //   info:
        //     The animation information.
        void OnAnimation(BaseAnimationInfo info);
        //
        // Summary:
        //     Executes when animation ends.
        //
        // Parameters:
        //   info:
        //     The animation information.
        void OnEndAnimation(BaseAnimationInfo info);
    }
}

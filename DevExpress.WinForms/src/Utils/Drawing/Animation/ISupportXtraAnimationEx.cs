namespace DevExpress.Utils.Drawing.Animation
{
    /// <summary>
    /// Adds per-frame and end callbacks. Implementers must still supply OwnerControl and CanAnimate
    /// from the base.
    /// </summary>
    public interface ISupportXtraAnimationEx : ISupportXtraAnimation
    {
        //
        // Summary:
        //     Called on each animation step.
        //
        // Parameters:
        //   info:
        //     The step information.
        void OnFrameStep(BaseAnimationInfo info);
        //
        // Summary:
        //     Called when the animation ends.
        //
        // Parameters:
        //   info:
        //     The animation information.
        void OnEndAnimation(BaseAnimationInfo info);
    }
}

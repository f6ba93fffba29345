using System.Drawing;

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Provides members to animate the bounds of an object.
    public interface IXtraObjectWithBounds
    {
        //
        // Summary:
        //     Gets or sets the animation bounds of the associated object.
        //
        // Returns:
        //     A System.Drawing.Rectangle structure that specifies the animation bounds.
        Rectangle AnimatedBounds { get; set; }
        //
        // Summary:
        //     Fires when the bounds animation finishes.
        //
        // Parameters:
        //   anim:
        //     An inheritor of the BoundsAnimationInfo class, containing animation information.
        void OnEndBoundAnimation(BoundsAnimationInfo anim);
    }
}

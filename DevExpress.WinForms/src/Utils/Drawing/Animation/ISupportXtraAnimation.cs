using System.Windows.Forms;

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Provides members to support animation.
    public interface ISupportXtraAnimation
    {
        //
        // Summary:
        //     Gets a reference to the animation owner.
        //
        // Returns:
        //     A Control object representing the animation owner.
        Control OwnerControl { get; }
        //
        // Summary:
        //     Gets whether the object supports animation.
        //
        // Returns:
        //     True, to allow animation; otherwise, false.
        bool CanAnimate { get; }
    }
}

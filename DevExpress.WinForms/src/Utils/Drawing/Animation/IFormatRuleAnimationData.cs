namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Provides access to the state being animated.
    public interface IFormatRuleAnimationData
    {
        //
        // Summary:
        //     Gets the state to which the animation changes.
        //
        // Returns:
        //     An object that stores the state data.
        IFormatRuleState CurrentState { get; }
        //
        // Summary:
        //     Gets the initial state.
        //
        // Returns:
        //     An object that stores the state data.
        IFormatRuleState PreviousState { get; }
    }
}

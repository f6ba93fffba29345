namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Provides access to data that represents a control during animation.
    public interface IFormatRuleState
    {
        //
        // Summary:
        //     Gets an object that specifies a control's visual options.
        //
        // Returns:
        //     An System.Object implementing the default visual styles.
        object StateAppearance { get; }
        //
        // Summary:
        //     Gets an object that specifies a background image.
        //
        // Returns:
        //     An object implementing the default visual styles.
        object StateContextImage { get; }
        //
        // Summary:
        //     Gets painter options.
        //
        // Returns:
        //     An System.Object implementing the painter options for a control element.
        object StateDraw { get; }
    }
}

namespace DevExpress.Utils.Drawing.Animation
{
    /// <summary>
    /// Default is 0, so a field that was never assigned holds Default.
    /// </summary>
    public enum AnimationType
    {
        Default = 0,
        //
        // Summary:
        //     A specified animation effect is executed only once.
        Simple = 1,
        //
        // Summary:
        //     A specified animation effect is executed within the entire animation timeline.
        Cycle = 2
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>
    /// Members have no explicit zero besides Default, so an unset field reads as Default.
    /// </summary>
    public enum ProgressAnimationMode
    {
        Default = 0,
        //
        // Summary:
        //     The progress animation ends abruptly after reaching its maximum.
        Cycle = 1,
        //
        // Summary:
        //     The progress animation is continuous, moving in an end-to-end motion.
        PingPong = 2
    }
}

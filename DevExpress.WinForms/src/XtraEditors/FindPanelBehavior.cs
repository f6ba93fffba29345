namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Defines when to search data automatically (as-you-type or on Enter press).
    public enum FindPanelBehavior
    {
        //
        // Summary:
        //     The mode is determined by application settings for a specific ControlNavigator.
        Default = 0,
        //
        // Summary:
        //     The Find Panel operates in the "Filter" mode.
        Filter = 1,
        //
        // Summary:
        //     This value is reserved for internal use.
        Search = 2
    }
}

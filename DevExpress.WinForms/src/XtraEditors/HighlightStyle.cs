namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how to apply the highlighted appearance to NavBar headers
    //     and group captions.
    public enum HighlightStyle
    {
        //
        // Summary:
        //     Take the group appearance values from the skin.
        Default = 0,
        //
        // Summary:
        //     Apply a custom gradient color scheme to header appearance.
        Standard = 1,
        //
        // Summary:
        //     Take the group appearance values from the associated appearance settings.
        Skinned = 2
    }
}

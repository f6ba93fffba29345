namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Applies a specific style to a filter criteria display.
    public enum FilterCriteriaDisplayStyle
    {
        //
        // Summary:
        //     Applies the default style to a filter criteria display.
        Default = 0,
        //
        // Summary:
        //     Applies a visual style to a filter criteria display, emulating a multi-level
        //     LinqLike structure.
        Visual = 1,
        //
        // Summary:
        //     Applies a text style to a filter criteria display, emulating a single-line
        //     string of text.
        Text = 2
    }
}

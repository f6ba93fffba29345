namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Contains all available positions where indicators can be displayed.
    public enum IndicatorKind
    {
        //
        // Summary:
        //     A header indicator.
        Header = 0,
        //
        // Summary:
        //     A row indicator.
        Row = 1,
        //
        // Summary:
        //     A footer row indicator.
        RowFooter = 2,
        //
        // Summary:
        //     A detail indicator.
        Detail = 3,
        //
        // Summary:
        //     A band indicator.
        Band = 4
    }
}

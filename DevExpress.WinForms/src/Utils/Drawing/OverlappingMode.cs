namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.OverlappingMode enumeration.
    public enum OverlappingMode
    {
        //
        // Summary:
        //     The overlapped representation is not allowed.
        None = 0,
        //
        // Summary:
        //     Overlapping is forced in any case.
        Force = 1,
        //
        // Summary:
        //     An element is overlapped only if there is an adjacent item.
        Regular = 2
    }
}

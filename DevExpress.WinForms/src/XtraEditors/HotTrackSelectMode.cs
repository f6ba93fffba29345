namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists modes for updating a list box items selection state.
    public enum HotTrackSelectMode
    {
        //
        // Summary:
        //     An item becomes selected when a user moves mouse over this item.
        SelectItemOnHotTrack = 0,
        //
        // Summary:
        //     An item becomes selected when a user clicks this item.
        SelectItemOnClick = 1,
        //
        // Summary:
        //     An item becomes selected when a user moves mouse over this item and this item
        //     has enough extra space available.
        SelectItemOnHotTrackEx = 2
    }
}

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists the available default styles of the Ribbon control.
    public enum DefaultRibbonControlStyle
    {
        //
        // Summary:
        //     Applies the Office 2007 default ribbon control style.
        Office2007 = 0,
        //
        // Summary:
        //     Applies the Office 2010 default ribbon control style.
        Office2010 = 1,
        //
        // Summary:
        //     Applies the Office 2013 default ribbon control style.
        Office2013 = 2,
        //
        // Summary:
        //     Applies the MacOffice default ribbon control style.
        MacOffice = 3,
        //
        // Summary:
        //     Applies the TabletOffice default ribbon control style.
        TabletOffice = 4,
        //
        // Summary:
        //     Applies the OfficeUniversal default ribbon control style.
        OfficeUniversal = 5,
        //
        // Summary:
        //     Indicates that the Ribbon control is initialized with the Office 2019 default
        //     style.
        Office2019 = 6
    }
}

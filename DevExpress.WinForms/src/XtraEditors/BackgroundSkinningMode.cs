using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how skins are applied to element backgrounds.
    public enum BackgroundSkinningMode
    {
        //
        // Summary:
        //     A specified skinning mode is applied by default.
        Default = 0,
        //
        // Summary:
        //     The Legacy skinning mode applies skins to all elements.
        Legacy = 1,
        //
        // Summary:
        //     The DXSkinColors skinning mode uses skin colors to fill clearly defined element
        //     areas.
        DXSkinColors = 2,
        //
        // Summary:
        //     The AllColors skinning mode enables the application to fully use all skin
        //     colors.
        AllColors = 3
    }
}

/*
 * Chooses which image set to use for the current skin. The active skin name of a look-and-feel is
 * turned into a skin appearance type, which is then mapped to an image type.
 */
namespace DevExpress.Utils {
    using DevExpress.Skins;
    using DevExpress.Utils.Design;
    public static class DxImageUriUtils {
        public static SkinAppearanceType GetAppearanceType(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
            return SkinCollectionHelper.GetSkinAppearanceType(lookAndFeel.ActiveSkinName);
        }        
        public static ImageType GetImageType(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
            var type = GetAppearanceType(lookAndFeel);
            return GetImageType(type);
        }
        /// <summary>
        /// Default maps to Colored, Office2013 to Office2013 and Gray to Grayscale; any other
        /// appearance type also yields Colored.
        /// </summary>
        public static ImageType GetImageType(SkinAppearanceType appearanceType) {
            var result = ImageType.Colored;
            switch(appearanceType) {
                case SkinAppearanceType.Default:
                    result = ImageType.Colored;
                    break;
                case SkinAppearanceType.Office2013:
                    result = ImageType.Office2013;
                    break;
                case SkinAppearanceType.Gray:
                    result = ImageType.Grayscale;
                    break;
            }
            return result;
        }
    }
}

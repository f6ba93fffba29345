/*
 * Icon size kinds; ExtraLarge is 4, not 3, so the values are not contiguous.
 */
namespace DevExpress.Utils.Helpers {
    public enum IconSizeType { Medium = 0, Small = 1, Large = 2, ExtraLarge = 4 };
}

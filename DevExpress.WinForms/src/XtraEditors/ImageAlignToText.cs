/*
 * None is 0; the twelve placements that follow are numbered 1 to 12 in declared order.
 */
namespace DevExpress.XtraEditors {
    public enum ImageAlignToText {  
        None,
        LeftTop, LeftCenter, LeftBottom,
        RightTop, RightCenter, RightBottom,
        TopLeft, TopCenter, TopRight,
        BottomLeft, BottomCenter, BottomRight
    }
}

// Stand-in for the DevExpress WinForms context-button core that 001's context item files name: the alignment values and the
// anchoring contract. Built into DevExpress.WinForms.
namespace DevExpress.Utils
{
    public enum ContextItemAlignment { TopNear, TopFar, BottomNear, BottomFar, NearTop, NearCenter, NearBottom, FarTop, FarCenter, FarBottom, MiddleTop, MiddleBottom, CenterNear, CenterFar, Center }
    public enum AnchorAlignment { Default, Left, Right, Top, Bottom }
    /// <summary>An element placed next to another one (its anchor) at a side and distance.</summary>
    public interface IAnchored
    {
        IAnchored AnchorElement { get; }
        AnchorAlignment AnchorAlignment { get; }
        System.Drawing.Rectangle AnchorBounds { get; }
        int AnchorIndent { get; }
        System.Drawing.Rectangle Bounds { get; }
        System.Drawing.Point AnchorOffset { get; }
        bool IsRightToLeft { get; }
    }
}
namespace DevExpress.Utils.Editors
{
    /// <summary>The designer's converter of a free-form object property (an item's Tag); at run time a plain TypeConverter.</summary>
    public class ObjectEditorTypeConverter : System.ComponentModel.TypeConverter { }
}

// Stand-in for the DevExpress WinForms button-panel core (XtraEditors.ButtonPanel: the button painter base and the image
// location of a panel button) and the image-collection owner contract that 001's button-panel files name. The button
// panel itself is not rebuilt. Built into 001_DevExpress.
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    /// <summary>An object whose image collection is shown on a control.</summary>
    public interface IImageCollectionHelper
    {
        Control OwnerControl { get; }
    }
}
namespace DevExpress.XtraEditors.ButtonPanel
{
    public enum ImageLocation { Default, BeforeText, AfterText, AboveText, BelowText }
    /// <summary>Paints a panel button; a forced scale factor overrides the screen's while it is set.</summary>
    public class BaseButtonPainter : ObjectPainter
    {
        public float? ForcedScaleFactor { get; set; }
    }
}

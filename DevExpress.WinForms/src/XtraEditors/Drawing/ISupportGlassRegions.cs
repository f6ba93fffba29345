/*
 * Declares one query that tests a System.Drawing rectangle and answers with a boolean.
 */
using System.Drawing;
namespace DevExpress.XtraEditors.Drawing {
    public interface ISupportGlassRegions {
        bool IsOnGlass(Rectangle rect);
    }
}

/*
 * Hands out one shared ISkinProvider through Default, whose explicitly implemented SkinName always
 * reports the fixed skin name "Basic".
 */
using DevExpress.Skins;
using DevExpress.Utils.DirectXPaint.Svg;

namespace DevExpress.XtraEditors.Controls
{
    public class DefaultSkinProvider : ISkinProvider {
        static DefaultSkinProvider provider = new DefaultSkinProvider();
        public static DefaultSkinProvider Default {
            get { return provider; }
        }
        string ISkinProvider.SkinName { get { return "Basic"; } }
    }
}

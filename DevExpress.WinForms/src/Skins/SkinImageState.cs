/*
 * Pairs an image with colored image references keyed by color.
 */
namespace DevExpress.Skins {
    using System.Drawing;
    using System.Collections.Generic;
    using DevExpress.Skins.Info;
    using DevExpress.Utils;
    public class SkinImageState {
        public Dictionary<Color, SkinImage.ImageRef> ColoredImages { get; set; }
        public Image Image { get; set; }
    }
}

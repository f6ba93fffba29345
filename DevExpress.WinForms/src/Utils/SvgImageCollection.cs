/*
 * Image collection for SVG images: each image is stored as a new SvgBitmap inside an SvgImageInfo,
 * the info list is an SvgImageInfoCollection, and the creator is an SvgImageInfoCreator made
 * directly rather than through the factory. FromResources fills a new collection from an
 * assembly's embedded .svg resources.
 */
#pragma warning disable IDE1006 // Naming Styles
namespace DevExpress.Utils {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using DevExpress.Utils.Design;
    using DevExpress.Utils.DPI;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Svg;
    using DevExpress.XtraEditors;

    [ToolboxItem(false)]
    [DXToolboxItem(DXToolboxItemKind.Free)]
    public class SvgImageCollection : ImageCollection<SvgImage, SvgImageInfo> {
        public SvgImageCollection() : base() { }
        public SvgImageCollection(IContainer container) : base(container) {}

        public static SvgImageCollection FromResources(string resourceBaseName, Assembly assembly) {
            SvgImageCollection ic = new SvgImageCollection();
            // A null assembly or an empty base name gives an empty collection rather than an
            // error.
            if(assembly == null || string.IsNullOrEmpty(resourceBaseName))
                return ic;
            // Keeps names that contain the base name anywhere and end in .svg in any letter case.
            var resNames = assembly.GetManifestResourceNames().Where(x => x.Contains(resourceBaseName) && x.EndsWith(".svg", true, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            foreach(var resName in resNames) {
                Stream stream = assembly.GetManifestResourceStream(resName);
                // The key is the name without the base-name prefix and extension: with base
                // App.Icons, App.Icons.Save.svg becomes Save and App.Icons.Sub.Save.svg becomes
                // Sub.Save.
                string fileName = Path.GetFileNameWithoutExtension(resName.Replace(resourceBaseName + ".", string.Empty));
                ic.Add(fileName, new SvgImage(stream));
            }
            return ic;
        }
        protected override void SetImage(SvgImageInfo imageInfo, SvgImage image) {
            // Each assignment wraps the image in a fresh SvgBitmap; null clears the bitmap.
            imageInfo.Bitmap = image == null ? null : new SvgBitmap(image);
        }
        [Editor("DevExpress.Utils.Design.SvgImageInfoCollectionEditor," + AssemblyInfo.SRAssemblyDesignFull, typeof(System.Drawing.Design.UITypeEditor))]
        [EditorBrowsable(EditorBrowsableState.Never), DXCategory(CategoryName.Appearance), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new SvgImageInfoCollection ImageInfos { get { return base.ImageInfos as SvgImageInfoCollection; } }

        /// <summary>
        /// Supplies the derived collection so the ImageInfos cast above succeeds.
        /// </summary>
        protected override ImageInfoCollection<SvgImage, SvgImageInfo> CreateImageInfoCollection() {
            return new SvgImageInfoCollection(this);
        }
        protected override ImageInfoCreator<SvgImage, SvgImageInfo> CreateImageInfoCreator() {
            return new SvgImageInfoCreator();
        }

        protected override SvgImage LoadImageFromStream(string assemblyImageResourceName, Stream stream) {
            return SvgImage.FromStream(stream);
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles

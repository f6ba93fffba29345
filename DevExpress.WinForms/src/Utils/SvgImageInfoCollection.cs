/*
 * Concrete info collection and info creator for SVG images. The creator wraps each SvgImage in a
 * new SvgBitmap and picks the info class by source: a plain image, an image URI, a resource type
 * with a name, or an assembly with a manifest resource name.
 */
#pragma warning disable IDE1006 // Naming Styles
namespace DevExpress.Utils {
    using System;
    using System.Drawing;
    using DevExpress.Utils.Design;
    using DevExpress.Utils.DPI;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Svg;


    public class SvgImageInfoCollection : ImageInfoCollection<SvgImage, SvgImageInfo> {
        public SvgImageInfoCollection(SvgImageCollection collection) : base(collection) {

        }
    }

    public class SvgImageInfoCreator : ImageInfoCreator<SvgImage, SvgImageInfo> {
        /// <summary>
        /// Order matters: GetImplementedTypeFor returns the first entry assignable to the requested
        /// type.
        /// </summary>
        public override Type[] Types {
            get {
                return new Type[] {
                    typeof(SvgImageInfo),
                    typeof(DXGallerySvgImageInfo),
                    typeof(ProjectSvgImageInfo),
                    typeof(ProjectReferenceSvgImageInfo),
                };
            }
        }
        public override SvgImageInfo Create(string name, SvgImage image) {
            return new SvgImageInfo(name, new SvgBitmap(image));
        }
        public override SvgImageInfo Create(string name, DxImageUri imageUri, Size size) {
            // Null when the URI carries no SVG image, in which case ImageCollection.Insert adds
            // nothing.
            if(!imageUri.HasSvgImage)
                return null;
            return new DXGallerySvgImageInfo(name, imageUri.GetSvgBitmap(), imageUri.Uri);
        }

        public override SvgImageInfo Create(string name, SvgImage image, Type resourceType, string resourceName) {
            return new ProjectSvgImageInfo(name, new SvgBitmap(image), resourceType) { 
               ResourceName = resourceName
             };
        }
        public override SvgImageInfo Create(string name, SvgImage image, string assemblyName, string manifestResourceName) {
            return new ProjectReferenceSvgImageInfo(name, new SvgBitmap(image), assemblyName, manifestResourceName);
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles

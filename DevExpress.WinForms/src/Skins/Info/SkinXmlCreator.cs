/*
 * Loads a skin from an XML manifest resource, which may be gzip-compressed, and serves the images
 * the XML names from manifest resources of the same assembly. Load finds the stream, unwraps gzip
 * if it is present, and passes the stream to SkinXmlLoader with this object as the image loader.
 * The explicit interface methods forward to protected virtual methods, so subclasses can change
 * where images come from.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;
using System.IO.Compression;
using DevExpress.Utils;
using DevExpress.Utils.Svg;

namespace DevExpress.Skins.Info {
    public class SkinXmlCreator : SkinCreator, ISkinImageLoader {
        private Assembly skinAssembly;
        private string skinXml;
        private string relativePath;
        public SkinXmlCreator(String skinName, string relativePath)
            : this(skinName, relativePath, null, null) {
        }
        public SkinXmlCreator(String skinName, string relativePath, Assembly skinAssembly, string skinXml)
            : base(skinName) {
            this.relativePath = relativePath;
            this.skinXml = skinXml;
            this.skinAssembly = skinAssembly;
        }
        public override SkinCreator Clone(string skinName) {
            return new SkinXmlCreator(skinName, RelativePath, SkinAssembly, SkinXml);
        }
        protected Assembly SkinAssembly { get {
            if(skinAssembly == null) {
                // When no assembly is given, resources are looked up in the assembly that defines
                // SkinCreator.
                skinAssembly = typeof(SkinCreator).Assembly;
            }
            return skinAssembly; 
        } }
        protected virtual string DefaultSkinXml { get { return "skin.xml"; } }
        /// <summary>
        /// An explicit file name wins; otherwise the default applies, which subclasses can replace.
        /// </summary>
        protected string SkinXml { get { return skinXml == null ? DefaultSkinXml : skinXml; } }
        public string RelativePath { get { return relativePath; } }
        public override void Load() {
            SetLoaded();
            // Tries the name with RelativePath in front first, then the bare name.
            Stream str = SkinAssembly.GetManifestResourceStream(RelativePath + SkinXml);
            if (str == null) {
                str = SkinAssembly.GetManifestResourceStream(SkinXml);
            }
            // 0x1F 0x8B is the gzip header, and if the first byte differs the second is not read.
            // Rewinding afterwards lets both the decompressor and the parser start at the first
            // byte.
            bool isGZip = str.ReadByte() == 0x1F && str.ReadByte() == 0x8B;
            str.Position = 0;
            if(isGZip) {
                str = new GZipStream(str, CompressionMode.Decompress);
            }
            // Disposing here closes the resource stream, also when it is wrapped in a GZipStream.
            using(str) {
                SkinXmlLoader l = new SkinXmlLoader(this);
                l.LoadAllSkins(str, SkinName);
            }
        }
        Image ISkinImageLoader.Load(SkinImage image, string imageName) {
            return LoadImage(image, imageName);
        }
        object ISkinImageLoader.LoadSvgImage(SkinImage image, string imageName) {
            return LoadSvgImage(image, imageName);
        }
        protected virtual object LoadSvgImage(SkinImage image, string imageName) {
            imageName = imageName.ToLowerInvariant().Replace(@"\", @".");
            return new SvgBitmap(ResourceImageHelperCore.CreateSvgImageFromResources(RelativePath + imageName, SkinAssembly));
        }
        protected virtual Image LoadImage(SkinImage image, string imageName) {
            // Backslash folders become dot-separated, lowercased parts of the resource name, so
            // "Editors\Button.png" is looked up as RelativePath plus "editors.button.png".
            imageName = imageName.ToLowerInvariant().Replace(@"\", @".");
            return ResourceImageHelperCore.CreateImageFromResources(RelativePath + imageName, SkinAssembly);
        }
    }
}

/*
 * Loads a skin from a resource set named "SkinData" in the skin assembly. The XML is read as a
 * string under RelativePath plus "skin.xml" and parsed with this object as the image loader. Each
 * image the XML names is then fetched from the same resource set.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Resources;
using DevExpress.Utils;
using DevExpress.Utils.Svg;

namespace DevExpress.Skins.Info {
    public class SkinEmbeddedXmlCreator : SkinCreator, ISkinImageLoader {
        private Assembly skinAssembly;
        private string relativePath;
        private ResourceManager manager;
        public SkinEmbeddedXmlCreator(String skinName, string relativePath, Assembly skinAssembly)
            : base(skinName) {
            this.relativePath = relativePath;
            this.skinAssembly = skinAssembly;
        }
        public override SkinCreator Clone(string skinName) {
            return new SkinEmbeddedXmlCreator(skinName, RelativePath, SkinAssembly);
        }
        protected Assembly SkinAssembly { get { return skinAssembly; } }
        protected string SkinXml { get { return RelativePath + "skin.xml"; } }
        public string RelativePath { get { return relativePath; } }
        public override void Load() {
            SetLoaded();
            // The manager is kept in a field because the image callbacks below use it, so they
            // only work after Load has set it.
            manager = new ResourceManager("SkinData", SkinAssembly);
            string s = (string)manager.GetObject(SkinXml);
            SkinXmlLoader l = new SkinXmlLoader(this);
            l.LoadAllSkinsFromText(s, SkinName);
        }
        Image ISkinImageLoader.Load(SkinImage image, string imageName) {
            // Names are lowercased and backslashes turned into dots, so "Editors\Button.png"
            // becomes "editors.button.png" before RelativePath is added in front.
            imageName = imageName.ToLowerInvariant().Replace(@"\", @".");
            return (Image)manager.GetObject(RelativePath + imageName);
        }
        object ISkinImageLoader.LoadSvgImage(SkinImage image, string imageName) {
            imageName = imageName.ToLowerInvariant().Replace(@"\", @".");
            return new SvgBitmap((SvgImage)manager.GetObject(RelativePath + imageName));
        }
    }
}

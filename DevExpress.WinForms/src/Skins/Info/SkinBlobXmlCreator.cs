/*
 * Loads a skin whose images all come from one packed blob resource rather than separate resources.
 * The blob is read into a case-insensitive table that maps names to streams. The inherited XML
 * loading then runs and calls back into the image overrides, which take their entries from that
 * table. The table is dropped when loading ends, so image lookups only work during Load.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;

namespace DevExpress.Skins.Info {
    public class SkinBlobXmlCreator : SkinXmlCreator {
        private string sourceSkinName;
        public SkinBlobXmlCreator(String skinName, string relativePath)
            : this(skinName, relativePath, null, null) {
        }
        Hashtable images = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        public SkinBlobXmlCreator(String skinName, string relativePath, Assembly skinAssembly, string skinXml)
            : base(skinName, relativePath, skinAssembly, skinXml) 
        {
            sourceSkinName = skinName;
        }
        /// <summary>
        /// LoadBlob must run before base.Load, because the XML loader's image callbacks read the
        /// table that LoadBlob fills.
        /// </summary>
        public override void Load() {
            LoadBlob();
            base.Load();
            images = null;
        }
        protected virtual void LoadBlob() {
            // For source skin "Office" and RelativePath "Skins.", this tries "Skins.office.blob"
            // first, then "office.blob".
            Stream s = SkinAssembly.GetManifestResourceStream(RelativePath + sourceSkinName.ToLowerInvariant() + ".blob");
            if (s == null)
                s = SkinAssembly.GetManifestResourceStream(sourceSkinName.ToLowerInvariant() + ".blob");
            images = SkinBlobLoader.LoadBlob(s, false);
        }
        protected override string DefaultSkinXml { get { return sourceSkinName.ToLowerInvariant() + ".skin.xml"; } }
        /// <summary>
        /// Gives the blob stream to the SkinImage as raw data and returns null, so no Image is
        /// built here.
        /// </summary>
        protected override Image LoadImage(SkinImage image, string imageName) {
            Stream s = images[imageName] as Stream;
            if (s != null)
                image.SetRawData(s);
            return null;
        }
        protected override object LoadSvgImage(SkinImage image, string imageName) {
            Stream s = images[imageName] as Stream;
            if (s != null)
                return s;
            return null;
        }
        public override SkinCreator Clone(string skinName) {
            // The clone takes the new name but keeps the source name, so it reads the same blob
            // and XML resources.
            SkinBlobXmlCreator res = new SkinBlobXmlCreator(skinName, RelativePath, SkinAssembly, SkinXml);
            res.sourceSkinName = sourceSkinName;
            return res;
        }
    }
}

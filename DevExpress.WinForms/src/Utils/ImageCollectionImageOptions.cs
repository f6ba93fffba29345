/*
 * Image options for controls that draw either an image of their own (Image, SvgImage and ImageUri
 * pass straight through to the base) or a collection entry chosen by ImageIndex. The index lives
 * in its own field, normalized so any negative value becomes -1, meaning no entry, and the base
 * class reads it through GetImageIndex. Assign and Reset carry the index along with the base
 * options.
 */
#pragma warning disable IDE1006 // Naming Styles

namespace DevExpress.Utils {
    using System.ComponentModel;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using DevExpress.Utils.Design;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Drawing.ObjectProperties;
    using DevExpress.Utils.Svg;
    using DevExpress.XtraEditors;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ImageCollectionImageOptions : ImageOptions {
        /// <summary>
        /// -1 means no collection entry is selected; it is also the reset value and the one left
        /// out of serialization.
        /// </summary>
        int imageIndexCore = -1;
        [SmartTagProperty("Image", "Image", 0, SmartTagActionType.RefreshContentAfterExecute)]
        [Localizable(true), DXCategory(CategoryName.Appearance)]
#pragma warning disable DX1004 // All these properties must have the ?Description? attribute defined.
        [Editor("DevExpress.Utils.Design.DXImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
#pragma warning restore DX1004 // All these properties must have the ?Description? attribute defined.
        public override Image Image {
            get { return base.Image; }
            set { base.Image = value; }
        }
        [SmartTagProperty("SvgImage", "Image", 1, SmartTagActionType.RefreshContentAfterExecute)]
        [Localizable(true), DXCategory(CategoryName.Appearance)]
#pragma warning disable DX1004 // All these properties must have the ?Description? attribute defined.
        [Editor("DevExpress.Utils.Design.SvgImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
#pragma warning restore DX1004 // All these properties must have the ?Description? attribute defined.
        public override SvgImage SvgImage {
            get { return base.SvgImage; }
            set { base.SvgImage = value; }
        }
        [SmartTagProperty("Image Uri", "Image", 2, SmartTagActionType.RefreshContentAfterExecute)]
        [Localizable(true), DXCategory(CategoryName.Appearance)]
#pragma warning disable DX1004 // All these properties must have the ?Description? attribute defined.
        [Editor("DevExpress.Utils.Design.DxImageUriEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
#pragma warning restore DX1004 // All these properties must have the ?Description? attribute defined.
        public override DxImageUri ImageUri {
            get { return base.ImageUri; }
            set { base.ImageUri = value; }
        }


        protected virtual bool ShouldSerializeImageIndex() { return ImageIndex != -1; }
        protected virtual  void ResetImageIndex() { ImageIndex = -1; }
        public virtual int ImageIndex {
            get { return GetImageIndex(); }
            set {
                // Any negative value is stored as -1, so setting -5 reads back as -1 and is not
                // serialized; OnImageIndexChanged is handed to SetValue as the change callback.
                SetValue(ref imageIndexCore, value < 0 ? -1 : value, nameof(ImageIndex), OnImageIndexChanged);
            }
        }
        protected virtual void OnImageIndexChanged() {
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory(CategoryName.Appearance)]
        public object Images { get { return GetImageCollection(); } }
        protected override int GetImageIndex() {
            return imageIndexCore;
        }

        /// <summary>
        /// Empty and sealed: the index is copied in AssignCore instead, and subclasses cannot add
        /// behavior here.
        /// </summary>
        protected sealed override void AssignImageCollectionImageOptions(ImageOptions source) {
        }
        protected override void AssignCore(ImageOptions source) {
            base.AssignCore(source);
            ImageCollectionImageOptions icio = source as ImageCollectionImageOptions;
            if(icio != null) {
                // Written to the field directly, so the setter's normalization and
                // OnImageIndexChanged are skipped.
                imageIndexCore = icio.ImageIndex;
            }
        }
        protected override void ResetCore() {
            base.ResetCore();
            // Restores the no-entry state after the base reset, again bypassing the setter.
            imageIndexCore = -1;
        }
    }

 }
#pragma warning restore IDE1006 // Naming Styles

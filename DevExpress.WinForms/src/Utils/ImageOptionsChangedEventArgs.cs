/*
 * Event data for a changed image options property, naming the property and flagging whether the
 * image size changed too; the flag defaults to false.
 */
#pragma warning disable IDE1006 // Naming Styles

namespace DevExpress.Utils {
    using System.ComponentModel;

    public class ImageOptionsChangedEventArgs : PropertyChangedEventArgs {
        public ImageOptionsChangedEventArgs(string propertyName, bool imageSizeChanged = false) : base(propertyName) {
            ImageSizeChanged = imageSizeChanged;
        }
        public bool ImageSizeChanged { get; private set; }
    }
}
#pragma warning restore IDE1006 // Naming Styles

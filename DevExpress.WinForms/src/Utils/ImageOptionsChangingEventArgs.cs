/*
 * Event data sent before an image options property changes: it names the property, carries the
 * proposed value and whether the image size would change, and lets a handler set Cancel.
 */
#pragma warning disable IDE1006 // Naming Styles

namespace DevExpress.Utils { 
    using System.ComponentModel;

    public class ImageOptionsChangingEventArgs : PropertyChangingEventArgs {
        public ImageOptionsChangingEventArgs(string propertyName, object value, bool imageSizeChanging) : base(propertyName) {
            ImageSizeChanging = imageSizeChanging;
            Value = value;
        }
        public bool ImageSizeChanging { get; private set; }
        public object Value { get; private set; }
        public bool Cancel { get; set; }
    }
}
#pragma warning restore IDE1006 // Naming Styles

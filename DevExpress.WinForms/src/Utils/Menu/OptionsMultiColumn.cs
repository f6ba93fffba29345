/*
 * Multi-column display options for menus: column count, an item width limit and its switch,
 * indent, item text, large images and image alignment. Each setter ignores an unchanged value and
 * otherwise reports the property name with its old and new values through the base OnChanged. The
 * RaiseOnChanged override then notifies the owner given to the constructor. Assign copies the
 * fields directly rather than through the setters.
 */
using System.ComponentModel;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
namespace DevExpress.Utils.Menu {
   public class OptionsMultiColumn : BaseOptions {
      /// <summary>
      /// The owner may be null, in which case notification stops after the base raise.
      /// </summary>
      public OptionsMultiColumn(IOptionsMultiColumnOwner owner) {
        Owner = owner;
      }
      protected IOptionsMultiColumnOwner Owner { get; private set; }
      int columnCount;
      [DefaultValue(0)]
      public int ColumnCount {
         get { return columnCount; }
         set {
            // An unchanged value returns early with no report; for example, setting 3 twice
            // notifies only once. The other setters follow the same pattern.
            if (ColumnCount == value) return;
            int oldValue = ColumnCount;
            columnCount = value;
            OnChanged("ColumnCount", oldValue, ColumnCount);
         }
      }
      int maxItemWidth;
      [DefaultValue(0)]
      public int MaxItemWidth {
         get { return maxItemWidth; }
         set {
            if (MaxItemWidth == value) return;
            int oldValue = MaxItemWidth;
            maxItemWidth = value;
            OnChanged("MaxItemWidth", oldValue, MaxItemWidth);
         }
      }
      Utils.DefaultBoolean useMaxItemWidth = Utils.DefaultBoolean.Default;
      [DefaultValue(Utils.DefaultBoolean.Default)]
      public Utils.DefaultBoolean UseMaxItemWidth {
         get { return useMaxItemWidth; }
         set {
            if (UseMaxItemWidth == value) return;
            Utils.DefaultBoolean oldValue = UseMaxItemWidth;
            useMaxItemWidth = value;
            OnChanged("UseMaxItemWidth", oldValue, UseMaxItemWidth);
         }
      }
      /// <summary>
      /// Defaults to -1, unlike the 0 defaults of the column count and width fields.
      /// </summary>
      int itemIndent = -1;
      [DefaultValue(-1)]
      public int ItemIndent {
         get { return itemIndent; }
         set {
            if (ItemIndent == value) return;
            int oldValue = ItemIndent;
            itemIndent = value;
            // The change is reported under the name "GalleryItemIndent", so listeners that filter
            // by name must match that string.
            OnChanged("GalleryItemIndent", oldValue, ItemIndent);
         }
      }

      Utils.DefaultBoolean showItemText = Utils.DefaultBoolean.Default;
      [DefaultValue(Utils.DefaultBoolean.Default)]
      public Utils.DefaultBoolean ShowItemText {
         get { return showItemText; }
         set {
            if (ShowItemText == value) return;
            var oldValue = ShowItemText;
            showItemText = value;
            OnChanged("ShowItemText", oldValue, ShowItemText);
         }
      }

      Utils.DefaultBoolean largeImages = Utils.DefaultBoolean.Default;
      [DefaultValue(Utils.DefaultBoolean.Default)]
      public Utils.DefaultBoolean LargeImages {
         get { return largeImages; }
         set {
            if (LargeImages == value) return;
            var oldValue = LargeImages;
            largeImages = value;
            OnChanged("LargeImages", oldValue, LargeImages);
         }
      }
      Drawing.ItemHorizontalAlignment imageHorizontalAlignment = Drawing.ItemHorizontalAlignment.Default;
      [DefaultValue(Drawing.ItemHorizontalAlignment.Default)]
      public Drawing.ItemHorizontalAlignment ImageHorizontalAlignment {
         get { return imageHorizontalAlignment; }
         set {
            if (ImageHorizontalAlignment == value) return;
            Drawing.ItemHorizontalAlignment oldValue = ImageHorizontalAlignment;
            imageHorizontalAlignment = value;
            OnChanged("ImageHorizontalAlignment", oldValue, ImageHorizontalAlignment);
         }
      }


      Drawing.ItemVerticalAlignment imageVerticalAlignment = Drawing.ItemVerticalAlignment.Default;
      [DefaultValue(Drawing.ItemVerticalAlignment.Default)]
      public Drawing.ItemVerticalAlignment ImageVerticalAlignment {
         get { return imageVerticalAlignment; }
         set {
            if (ImageVerticalAlignment == value) return;
            Drawing.ItemVerticalAlignment oldValue = ImageVerticalAlignment;
                imageVerticalAlignment = value;
            OnChanged("ImageVerticalAlignment", oldValue, ImageVerticalAlignment);
         }
      }


      /// <summary>
      /// The base raise runs first, then the owner's OnChanged is called if there is an owner.
      /// </summary>
      protected override void RaiseOnChanged(BaseOptionChangedEventArgs e) {
         base.RaiseOnChanged(e);
         if (Owner != null) Owner.OnChanged();
      }
      [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeCore() {
         return base.ShouldSerialize();
      }
      /// <summary>
      /// Fields are written directly, so these setters raise no change reports during the copy; a
      /// source of another options type gets only the base copy.
      /// </summary>
      public override void Assign(BaseOptions options) {
         base.Assign(options);
         OptionsMultiColumn source = options as OptionsMultiColumn;
         if(source != null) {
            this.columnCount = source.ColumnCount;
            this.itemIndent = source.ItemIndent;
            this.largeImages = source.LargeImages;
            this.maxItemWidth = source.MaxItemWidth;
            this.showItemText = source.ShowItemText;
            this.useMaxItemWidth = source.UseMaxItemWidth;
            this.imageHorizontalAlignment = source.ImageHorizontalAlignment;
            this.imageVerticalAlignment = source.ImageVerticalAlignment;
         }
      }
   }
}

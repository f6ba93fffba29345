/*
 * Holds a context item's two image slots, normal and hovered, with ItemNormal serving as the
 * default. It relays every slot change to the owning item before the base class handles it,
 * renaming Image changes to Glyph or HoverGlyph.
 */
using System.ComponentModel;
namespace DevExpress.Utils {
	public class ContextItemImageOptionsCollection : BaseImageOptionsCollection {
		readonly ImageOptions itemNormal;
		readonly ImageOptions itemHovered;
		readonly IContextItemChanged owner;
		public ContextItemImageOptionsCollection(IContextItemChanged owner) {
			this.itemNormal = CreateImageOptions("ItemNormal");
			this.itemHovered = CreateImageOptions("ItemHovered");
			this.owner = owner;
		}
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOptions ItemHovered { get { return itemHovered; } }
		bool ShouldSerializeItemHovered() { return ItemHovered.ShouldSerialize(); }
		void ResetItemHovered() { ItemHovered.Reset(); }
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOptions ItemNormal { get { return itemNormal; } }
		bool ShouldSerializeItemNormal() { return ItemNormal.ShouldSerialize(); }
		void ResetItemNormal() { ItemNormal.Reset(); }		
		protected internal override ImageOptions DefaultOptions { get { return ItemNormal; } }
		protected override void OnItemChanged(ImageOptionsCollectionItemChangedEventArgs e) {
			// The owner is told first, with a null old value and the changed slot as the new
			// value.
			owner.OnItemChanged(ConvertPropertyName(e), null, e.ImageOptions);
			base.OnItemChanged(e);
		}
		protected virtual string ConvertPropertyName(ImageOptionsCollectionItemChangedEventArgs e) {
			// For example, an Image change on ItemHovered is reported as HoverGlyph, while an
			// SvgImage change on either slot keeps its own name.
			if(e.ImageOptions == ItemNormal && e.PropertyName == "Image") return "Glyph";
			if(e.ImageOptions == ItemHovered && e.PropertyName == "Image") return "HoverGlyph";
			return e.PropertyName;
		}
	}
}

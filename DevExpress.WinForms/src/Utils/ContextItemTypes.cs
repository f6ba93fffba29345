/*
 * Holds the shared types of the context-item feature: option enums, event delegates and the
 * contracts between items, their collection and its options. An item or option change is reported
 * upward through OnItemChanged or OnOptionsChanged to an owner that also holds a ChangeIndex.
 * ContextItemViewInfo reads these enums to pick animation, visibility and hit-test results.
 */
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils {
	/// <summary>
	/// Default means no choice of its own: ContextItemViewInfo then takes the animation type from
	/// the collection options.
	/// </summary>
	public enum ContextAnimationType { Default, None, OpacityAnimation, OutAnimation, SequenceAnimation }
	public enum ContextItemPosition { Near, Center, Far }
	public enum ContextItemPanel { Top, Bottom, Center, Left, Right }
	/// <summary>
	/// The base item view info reports only Glyph or Item; the other values are for richer item
	/// kinds.
	/// </summary>
	public enum ContextItemHitTest { None, Item, Glyph, GlyphMiddle, Thumb, TrackLine, ZoomInButton, ZoomOutButton }
	/// <summary>
	/// Only Auto items are animated; Visible and Hidden items are drawn without fading or sliding.
	/// </summary>
	public enum ContextItemVisibility { Auto, Visible, Hidden }
	public enum ContextButtonMode { Glyph, Caption, CaptionGlyph }
	public delegate void ContextItemClickEventHandler(object sender, ContextItemClickEventArgs e);
	public delegate void ContextButtonToolTipEventHandler(object sender, ContextButtonToolTipEventArgs e);
	public delegate void ItemCollectionChangedEventHandler(object sender, ItemCollectionChangedEventArgs e);
	public interface IContextItemChanged { void OnItemChanged(string propertyName, object oldValue, object newValue); }
	public interface IContextItemCollectionOwner {
		int ChangeIndex { get; set; }
		bool IsDesignMode { get; }
		void OnItemChanged(ContextItem item, string propertyName, object oldValue, object newValue);
		void OnCollectionChanged();
	}
	public interface IContextItemCollectionOptionsOwner {
		int ChangeIndex { get; set; }
		ContextAnimationType AnimationType { get; }
		void OnOptionsChanged(string propertyName, object oldValue, object newValue);
	}
	/// <summary>
	/// A control that shows context items: where they are laid out (DisplayBounds), where the
	/// pointer shows the automatic ones (ActivationBounds) and what is repainted (DrawBounds).
	/// </summary>
	public interface ISupportContextItems {
		Control Control { get; }
		Rectangle DisplayBounds { get; }
		Rectangle DrawBounds { get; }
		Rectangle ActivationBounds { get; }
		bool DesignMode { get; }
		void Redraw();
		void Redraw(Rectangle rect);
		void Update();
	}
}

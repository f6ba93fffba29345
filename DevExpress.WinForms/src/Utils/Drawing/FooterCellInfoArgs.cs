/*
 * Holds the per-cell drawing state for a footer cell: display text, raw value, visibility and
 * flags that let a painter skip the background or HTML formatting. New instances start visible,
 * with empty text and both drawing flags on.
 */
using System.Drawing.Imaging;
namespace DevExpress.Utils.Drawing {
	public class FooterCellInfoArgs : StyleObjectInfoArgs {
		bool visible;
		string displayText;
		object _value;
		/// <summary>
		/// Chains to the cache constructor with a null cache.
		/// </summary>
		public FooterCellInfoArgs() : this(null) {
		}
		public FooterCellInfoArgs(GraphicsCache cache) : base(cache) {
			visible = true;
			displayText = "";
			AllowHtmlDraw = true;
			AllowDrawBackground = true;
		}
		public bool AllowDrawBackground { get; set; }
		public bool AllowHtmlDraw { get; set; }
		public string DisplayText {
			get { return displayText; }
			set { displayText = value; }
		}
		public object Value {
			get { return _value; }
			set { _value = value; }
		}
		public bool Visible {
			get { return visible; }
			set { visible = value; }
		}
		public bool Loading { get; set; }
		public bool IsMultiRowFooter { get; set; }
	}
}

/*
 * Defines the settings of a trackbar context item: a value kept within a minimum and a maximum, an
 * optional middle value that must lie strictly between them, a track width, a step size and a
 * zoom-button switch. Each setter returns early when nothing changes; otherwise it reports the old
 * and new values through OnItemChanged. Minimum and Maximum clamp against each other, and after
 * either one changes, a middle that is no longer valid is recomputed. CreateViewInfo hands layout
 * and input to TrackBarContextButtonViewInfo, and AssignProperties copies the settings from
 * another trackbar button.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils {
	public class TrackBarContextButton : ContextItem {
		/// <summary>
		/// The defaults are a range of 0 to 500, a value of 100, a middle of 100, a track width of
		/// -1, a step of 1 and the middle value disabled. The fields are set directly, so no change
		/// notifications fire.
		/// </summary>
		public TrackBarContextButton()
			: base() {
			this.minimum = defaultMinimum;
			this.maximum = defaultMaximum;
			this.value = defaultValue;
			this.showZoomButtons = true;
			this.trackWidth = defaultTrackWidth;
			this.smallChange = defaultSmallChange;
			this.allowUseMiddleValue = false;
			this.middle = defaultMiddle;
		}
		protected override void AssignProperties(ContextItem item) {
			base.AssignProperties(item);
			TrackBarContextButton button = item as TrackBarContextButton;
			// Any other item type gets only the base properties copied.
			if(button == null) return;
			// Minimum is set again after Maximum, since the first set is clamped to the old Maximum.
			this.Minimum = button.Minimum;
			this.Maximum = button.Maximum;
			this.Minimum = button.Minimum;
			// Value is copied after the range, so it is clamped against the new limits.
			this.Value = button.Value;
			this.ShowZoomButtons = button.ShowZoomButtons;
			this.TrackWidth = button.TrackWidth;
			this.SmallChange = button.SmallChange;
			// AllowUseMiddleValue comes before Middle because the Middle setter ignores writes
			// while the middle value is disabled.
			this.AllowUseMiddleValue = button.AllowUseMiddleValue;
			this.Middle = button.Middle;
		}
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new TrackBarContextButtonViewInfo(this, collectionViewInfo);
		}  
		private int minimum;
		private int maximum;
		private int value;
		private int middle;
		private int trackWidth;
		private int smallChange;
		private bool showZoomButtons;
		private bool allowUseMiddleValue;
		/// <summary>
		/// A TrackWidth of -1 means no explicit width; the view info then uses 80 pixels.
		/// </summary>
		private const int defaultMinimum = 0,
						defaultMaximum = 500,
						defaultValue = 100,
						defaultMiddle = 100,
						defaultTrackWidth = -1,
						defaultSmallChange = 1;
		[DXCategory("Behavior")]
		[DefaultValue(defaultMinimum), Description("")]
		public int Minimum {
			get { return this.minimum; }
			// A minimum above Maximum is clamped to it, e.g. with Maximum 500, setting 600 stores
			// 500. RefreshMiddleCore runs when the middle no longer lies strictly inside the new
			// range.
			set {
				if(this.Minimum == value) return;
				int oldValue = this.minimum;
				if(value > Maximum) value = Maximum;
				this.minimum = value;
				this.OnItemChanged("Minimum", oldValue, this.minimum);
				if(!IsMiddleValidCore(this.Middle)) RefreshMiddleCore();
			}
		}
		[DXCategory("Behavior")]
		[DefaultValue(defaultMaximum), Description("")]
		public int Maximum {
			get { return this.maximum; }
			set {
				if(this.Maximum == value) return;
				int oldValue = this.maximum;
				// A maximum below Minimum is raised to Minimum, so the range never inverts.
				if(value < Minimum) { value = Minimum; }
				this.maximum = value;
				this.OnItemChanged("Maximum", oldValue, this.maximum);
				if(!IsMiddleValidCore(this.Middle)) RefreshMiddleCore();
			}
		}
		[DXCategory("Behavior")]
		[DefaultValue(defaultValue), Description("")]
		public int Value {
			// The getter clamps as well, so a stored value left outside the range by a later
			// Minimum or Maximum change still reads as inside it, e.g. stored 100 with Minimum
			// raised to 200 reads as 200.
			get { return CheckValue(value); }
			set {
				// The early-out compares against the clamped getter, so in that example setting
				// 200 changes nothing; the notification reports the raw field as the old value.
				if(this.Value == value) return;
				int oldValue = this.value;
				if(value < Minimum) value = Minimum;
				if(value > Maximum) value = Maximum;
				this.value = value;
				this.OnItemChanged("Value", oldValue, value);
			}
		}
		protected internal virtual int CheckValue(int val) {
			if(val < Minimum) return Minimum;
			if(val > Maximum) return Maximum;
			return val;
		}
		[DXCategory("Appearance")]
		[DefaultValue(true), Description("")]
		public bool ShowZoomButtons {
			get { return this.showZoomButtons; }
			set {
				if(this.ShowZoomButtons == value) return;
				this.showZoomButtons = value;
				// The flag has just flipped, so the negation of the new value is the old one.
				this.OnItemChanged("ShowZoomButtons", !this.showZoomButtons, this.showZoomButtons);
			}
		}
		[DXCategory("Layout")]
		[DefaultValue(defaultTrackWidth), Description("")]
		public int TrackWidth {
			get { return this.trackWidth; }
			set {
				// There is no range check here; any value other than -1 is used as the pixel width
				// by the view info.
				if(this.TrackWidth == value) return;
				int oldValue = this.trackWidth;
				this.trackWidth = value;
				this.OnItemChanged("TrackWidth", oldValue, this.trackWidth);
			}
		}
		[DXCategory("Behavior")]
		[DefaultValue(defaultSmallChange), Description("")]
		public int SmallChange {
			get { return this.smallChange; }
			set {
				if(this.SmallChange == value) return;
				int oldValue = this.smallChange;
				this.smallChange = value;
				this.OnItemChanged("SmallChange", oldValue, this.smallChange);
			}
		}
		[DXCategory("Behavior")]
		[DefaultValue(defaultMiddle), Description("")]
		public int Middle {
			get { return middle; }
			set {
				// Writes are dropped silently when the value is unchanged, when the middle value
				// is disabled, or when the value is not strictly between Minimum and Maximum, e.g.
				// with a range of 0 to 500, 0 and 500 are rejected while 1 and 499 are accepted.
				if(this.Middle == value) return;
				if(!AllowUseMiddleValue) return;
				if(!IsMiddleValidCore(value)) return;
				int oldValue = middle;
				middle = value;
				this.OnItemChanged("Middle", oldValue, this.middle);
			}
		}
		[DXCategory("Appearance")]
		[DefaultValue(false), Description("")]
		public bool AllowUseMiddleValue {
			get { return allowUseMiddleValue; }
			set {
				if(AllowUseMiddleValue == value) return;
				bool oldValue = this.allowUseMiddleValue;
				this.allowUseMiddleValue = value;
				// Enabling the middle value while the middle is out of range moves the middle
				// first, so this notification follows a valid state.
				if(value == true && !IsMiddleValidCore(Middle))
					RefreshMiddleCore();
				this.OnItemChanged("AllowUseMiddleValue", oldValue, this.allowUseMiddleValue);
			}
		}
		/// <summary>
		/// The bounds are strict: the middle may not equal either end.
		/// </summary>
		protected virtual bool IsMiddleValidCore(int value) {
			return (value < Maximum && value > Minimum);
		}
		/// <summary>
		/// A range of width 1 or less has no integer strictly inside it, so the middle value is
		/// switched off instead. Otherwise the midpoint is used, e.g. 0 and 500 give 250, 0 and 2
		/// give 1. While the middle value is disabled, the Middle setter ignores this write.
		/// </summary>
		protected virtual void RefreshMiddleCore() {
			if(AllowUseMiddleValue && ((Maximum - Minimum) <= 1)) {
				this.AllowUseMiddleValue = false;
				return;
			}
			Middle = (Maximum + Minimum) / 2;
		}
		/// <summary>
		/// Hidden from the designer, from serialization and from code completion; the base
		/// collection is returned unchanged, as are the glyph properties below.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new ContextItemImageOptionsCollection ImageOptionsCollection {
			get { return base.ImageOptionsCollection; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Image Glyph {
			get {
				return base.Glyph;
			}
			set {
				base.Glyph = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Image HoverGlyph {
			get {
				return base.HoverGlyph;
			}
			set {
				base.HoverGlyph = value;
			}
		}
	}
}

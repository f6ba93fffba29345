/*
 * Defines a context button whose view info and painter are created as a matched set: the button
 * builds its view info, and the view info builds a painter that clips drawing to the item's
 * bounds. The button defaults to the far end of the centre panel and hides its alignment settings
 * from the property browser.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils {
	public class SimpleContextButtonPainter : ContextButtonPainter {
		public SimpleContextButtonPainter(SimpleContextButtonViewInfo viewInfo) : base(viewInfo) {
		}
		protected override void DrawItemCore(ContextItemCollectionInfoArgs info) {
			// The clip is restored in finally, so a failed draw cannot leave later painting
			// clipped to this button.
			GraphicsClipState clip = info.Cache.ClipInfo.SaveClip();
			info.Cache.ClipInfo.SetClip(info.Bounds);
			try {
				base.DrawItemCore(info);
			}
			finally {
				info.Cache.ClipInfo.RestoreClipRelease(clip);
			}
		}
	}
	public class SimpleContextButtonViewInfo : ContextButtonViewInfo {
		public SimpleContextButtonViewInfo(ContextButton button, ContextItemCollectionViewInfo collectionViewInfo)
			: base(button, collectionViewInfo) {
		}
		public override bool IsNotFittedHeight {
			get {
				// The getter always reports false, but the setter still stores the value in the
				// base.
				return false;
			}
			set {
				base.IsNotFittedHeight = value;
			}
		}
		protected override ContextItemPainter CreatePainter() {
			return new SimpleContextButtonPainter(this);
		}
	}
	public class SimpleContextButton : ContextButton {
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new SimpleContextButtonViewInfo(this, collectionViewInfo);
		}
		protected override ContextItemAlignmentOptions CreateAlignmentOptions() {
			return new ContextItemAlignmentOptions(this, ContextItemPanel.Center, ContextItemPosition.Far);
		}
		[Browsable(false)]
		public override ContextItemAlignment Alignment {
			get { return base.Alignment; }
			set {
				base.Alignment = value;
			}
		}
		[Browsable(false)]
		public new ContextItemAlignmentOptions AlignmentOptions {
			get { return base.AlignmentOptions; }
		}
	}
}

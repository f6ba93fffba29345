/*
 * Lays out and paints one resource tab header. CalcLayout narrows the tab to the width its text,
 * borders, separator and content padding need, capped at the current bounds width.
 * CalculateIntermediateParameters then overrides the height and image settings from the resource
 * header options. Tabs without an image use the tab content calculator, which gives the text and
 * the image the whole content area. IsFirst chooses the skin element, while IsSelected and hot
 * tracking choose the image index.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing.Headers.Native;
using DevExpress.XtraScheduler.Native;
using System;
using System.Drawing;

namespace DevExpress.XtraScheduler.Drawing {
	public class SchedulerHeaderTab : SchedulerHeader {
		SchedulerResourceHeaderOptions options;
		/// <summary>
		/// IsVisible, IsFirst and IsSelected are set by code outside this class.
		/// </summary>
		internal bool IsVisible { get; set; } = true;
		public SchedulerHeaderTab(BaseHeaderAppearance appearance, SchedulerResourceHeaderOptions options) : base(appearance) {
			this.options = options;
		}
		SchedulerResourceHeaderOptions Options { get { return options; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.TabHeader; } }
		internal bool IsFirst { get; set; }
		internal bool IsSelected { get; set; }
		/// <summary>
		/// A null cache or preliminaryResult is rejected through Exceptions.ThrowArgumentException.
		/// </summary>
		public override void CalcLayout(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			Point originalOuterBoundsLocation = Bounds.Location;
			// For example, text width 80, borders 1 and 1, separator 2 and padding 4 and 4 give
			// 92. A 120-wide bounds becomes 92, while a 60-wide bounds stays 60. The location is
			// kept, and base.CalcLayout then works on the narrowed bounds.
			int preferedHeaderWidth = preliminaryResult.TextSize.Width + GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) +
				GetFullSeparatorWidth(painter) + preliminaryResult.ContentLeftPadding + preliminaryResult.ContentRightPadding;
			preferedHeaderWidth = Math.Min(preferedHeaderWidth, Bounds.Width);
			Bounds = new Rectangle(originalOuterBoundsLocation, new Size(preferedHeaderWidth, Bounds.Height));
			base.CalcLayout(cache, preliminaryResult);
		}
		protected override void InitializeHeaderImage() { }
		public override void AssignAppearance(BaseHeaderAppearance appearance) {
			Appearance = appearance;
		}
		/// <summary>
		/// This is the desired width without the text, the smallest width that still fits the
		/// chrome.
		/// </summary>
		internal int CalcMinimumWidth(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			return GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) + GetFullSeparatorWidth(painter) + preliminaryResult.ContentLeftPadding + preliminaryResult.ContentRightPadding;
		}
		/// <summary>
		/// This matches the preferred width in CalcLayout before it is capped by Bounds.Width.
		/// </summary>
		internal int CalcDesiredWidth(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			return preliminaryResult.TextSize.Width + GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) + GetFullSeparatorWidth(painter) + preliminaryResult.ContentLeftPadding + preliminaryResult.ContentRightPadding;
		}
		protected internal override SchedulerHeaderContentLayoutCalculator CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (Image == null)
				return new SchedulerHeaderTabContentLayoutCalculator(this, preliminaryResult);
			else
				return base.CreateContentLayoutCalculator(preliminaryResult);
		}
		/// <summary>
		/// hideSelection is ignored. Only the first tab uses the first-tab skin element.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			if (IsFirst)
				return SchedulerSkins.SkinTabHeaderFirst;
			return SchedulerSkins.SkinTabHeader;
		}
		/// <summary>
		/// These options are written after the base values, so they override them. A
		/// FixedHeaderHeight of 0 makes the tab calculator size the height from the text.
		/// </summary>
		protected internal override void CalculateIntermediateParameters(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			base.CalculateIntermediateParameters(preliminaryResult);
			preliminaryResult.FixedHeaderHeight = Options.Height;
			preliminaryResult.FixedImageSize = Options.ImageSize;
			preliminaryResult.ImageAlign = Options.ImageAlign;
			preliminaryResult.ImageSizeMode = Options.ImageSizeMode;
			preliminaryResult.RotateCaption = Options.RotateCaption;
		}
		/// <summary>
		/// Cache is exposed only while the event runs and is cleared in finally, even if a handler
		/// throws. Without a provider, args.Handled is returned without raising the event.
		/// </summary>
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			Cache = cache;
			try {
				CustomDrawObjectEventArgs args = new CustomDrawObjectEventArgs(this, Bounds, defaultDrawDelegate);
				if (customDrawProvider != null)
					customDrawProvider.RaiseCustomDrawTabHeader(args);
				return args.Handled;
			} finally {
				Cache = null;
			}
		}
		/// <summary>
		/// The tab skin element is used here even for the first tab.
		/// </summary>
		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			SetAppearanceParameters(painter, Appearance.HeaderCaption, SchedulerSkins.SkinTabHeader);
		}
		/// <summary>
		/// The clone shares the same Appearance and Options instances.
		/// </summary>
		protected override SchedulerHeader CreateCloneInstance() {
			return new SchedulerHeaderTab(Appearance, Options);
		}
		protected internal override bool AllowHotTrack {
			get {
				return true;
			}
		}
		/// <summary>
		/// Selected outranks hot-tracked: 2 for selected, 1 for hot-tracked, otherwise 0.
		/// </summary>
		protected internal virtual int CalculateImageIndex() {
			if (IsSelected)
				return 2;
			else if (HotTrackedInternal)
				return 1;
			return 0;
		}
	}
}

/*
 * Holds a text editor's context image, either as a plain Image or as an SvgBitmap with an optional
 * target size, together with an optional format-rule animation. GetImage prefers the SVG when one
 * is set. It renders the SVG at a size scaled by the given or default DPI factor, using a palette
 * resolved from the skin provider and object state; otherwise it returns the raster image
 * unchanged.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Svg;
namespace DevExpress.XtraEditors.ViewInfo {
	public class TextEditViewInfoContextImageContainer {
		private Image image;
		private SvgBitmap svgBitmap;
		private Size svgImageSize;
		private FormatRuleAnimationInfo animationInfo;
		public TextEditViewInfoContextImageContainer(Image image, SvgBitmap svgBitmap, Size svgImageSize, FormatRuleAnimationInfo animationInfo = null) {
			this.image = image;
			this.svgBitmap = svgBitmap;
			this.svgImageSize = svgImageSize;
			this.animationInfo = animationInfo;
		}
		public FormatRuleAnimationInfo AnimationInfo { get => animationInfo; set => animationInfo = value; }
		public Image Image { get => image; set => image = value; }
		public Size SvgImageSize { get => svgImageSize; set => svgImageSize = value; }
		public SvgBitmap SvgBitmap { get => svgBitmap; set => svgBitmap = value; }
		/// <summary>
		/// Copies all four fields from container, including its animation info, as references.
		/// </summary>
		public void Assign(TextEditViewInfoContextImageContainer container, bool assignAnimation = false) {
			this.image = container.image;
			this.svgBitmap = container.svgBitmap;
			this.svgImageSize = container.svgImageSize;
			this.animationInfo = container.animationInfo;
		}
		/// <summary>
		/// A palette is looked up only when an SVG is present; for a raster image the provider and
		/// state are not used.
		/// </summary>
		public Image GetImage(ISkinProvider provider, ObjectState state, float? scaleFactor) {
			return GetImage(HasSvgBitmap ? SvgPaletteHelper.GetSvgPalette(provider, state) : null, scaleFactor);
		}
		/// <summary>
		/// True when either form of image is set, so an SVG alone counts.
		/// </summary>
		[Browsable(false)]
		public virtual bool HasImage { get { return Image != null || SvgBitmap != null; } }
		[Browsable(false)]
		public virtual bool HasSvgBitmap { get { return SvgBitmap != null; } }
		/// <summary>
		/// When both are set, the SVG takes precedence over Image.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Image GetImage(ISvgPaletteProvider palette, float? scaleFactor) {
			if(HasSvgBitmap)
				return GetImageFromSvg(scaleFactor, palette);
			return Image;
		}
		/// <summary>
		/// Reached only through GetImage after HasSvgBitmap is checked, so svgBitmap is non-null
		/// here.
		/// </summary>
		protected virtual Image GetImageFromSvg(float? scaleFactor, ISvgPaletteProvider palette) {
			return svgBitmap.Render(GetSvgImageSize(scaleFactor, svgBitmap, SvgImageSize), palette, DefaultBoolean.Default, DefaultBoolean.Default);
		}
		/// <summary>
		/// Picks the explicit svgImageSize when it is non-empty, else the SVG's intrinsic width and
		/// height truncated to int, else an empty size, and then scales the result through
		/// ScaleUtils.ScaleSize.
		/// </summary>
		protected static Size GetSvgImageSize(float? scaleFactor, SvgBitmap svgBitmap, Size svgImageSize) {
			// A null factor falls back to the default DPI provider's scale factor.
			float scaleFactorCore = scaleFactor ?? DpiProvider.Default.DpiScaleFactor;
			Size checkedSvgImageSize = Size.Empty;
			if(svgImageSize != Size.Empty) checkedSvgImageSize = svgImageSize;
			if(checkedSvgImageSize == Size.Empty && svgBitmap != null)
				checkedSvgImageSize = new Size((int)svgBitmap.SvgImage.Width, (int)svgBitmap.SvgImage.Height);
			return ScaleUtils.ScaleSize(new Size(checkedSvgImageSize.Width, checkedSvgImageSize.Height), false, scaleFactorCore, 2d);
		}
	}
}

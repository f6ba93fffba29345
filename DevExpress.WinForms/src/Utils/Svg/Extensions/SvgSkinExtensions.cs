/*
 * Extension helpers that tell whether a skin has SVG palettes and render a skin element's SVG
 * frame into a new bitmap of a given size.
 */
using System.Drawing;
using DevExpress.Skins;

namespace DevExpress.Utils.Svg.Extensions {
	public static class SvgSkinExtensions {
		public static bool IsSvgSkin(this ISkinProvider skinProvider) {
			Guard.ArgumentNotNull(skinProvider, "@skinProvider");

			var skin = CommonSkins.GetSkin(skinProvider);
			if(skin == null)
				return false;
			// A skin counts as SVG-based when its palette dictionary holds an entry under the
			// default palette name.
			return skin.SvgPalettes[Skin.DefaultSkinPaletteName] != null;
		}
		public static Bitmap RenderSvgToBitmap(this SkinElement @this, Size size) {
			return RenderSvgToBitmap(@this, size, 0);
		}

		public static Bitmap RenderSvgToBitmap(this SkinElement @this, Size size, int frameIndex) {
			Guard.ArgumentNotNull(@this, "@this");
			// frameIndex must lie in 0..ImageCount-1. The two-argument overload always passes
			// frame 0.
			Guard.ArgumentIsInRange(0, @this.Image.ImageCount - 1, frameIndex, nameof(frameIndex));
			// The SVG images are loaded before GetBitmapCore is asked for a bitmap at the
			// requested size.
			@this.Image.LoadSvgImages();
			Bitmap image = new Bitmap(size.Width, size.Height);
			using (Graphics graph = Graphics.FromImage(image)) {
				Image scaledSvg = @this.Image.GetBitmapCore(size, frameIndex);
				// The bitmap is drawn unscaled at the origin onto a fresh bitmap, which the caller
				// receives and must dispose.
				graph.DrawImageUnscaled(scaledSvg, Point.Empty);
			}
			return image;
		}
	}
}

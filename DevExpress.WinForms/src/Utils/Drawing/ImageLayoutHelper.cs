/*
 * Works out where an image of a given size should be drawn inside a bounding rectangle, from a
 * scale mode and an alignment. The scale-and-alignment entry point maps both enums onto the shared
 * ImageLayoutMode and runs the core float layout twice: once to find the scaled size, then again
 * to place that size by alignment. Integer overloads convert to floats, call the float version and
 * round outward with Rectangle.Ceiling. Nothing is stored between calls.
 */
namespace DevExpress.Utils.Drawing {
    using System.Drawing;
    
    public static class ImageLayoutHelper {
        public static RectangleF GetImageBounds(RectangleF bounds, SizeF imageSize, ImageScaleMode sizeMode, ImageAlignmentMode alignment) {
            // The first pass only supplies a size; NoneCrop keeps the natural size. For example,
            // bounds 100x50, image 200x100 and Squeeze shrink by 0.5 to 100x50, and the second
            // pass then places that 100x50 by alignment.
            RectangleF scaleBounds = sizeMode == ImageScaleMode.NoneCrop ? new RectangleF(PointF.Empty, imageSize) : GetImageBounds(bounds, imageSize, GetImageLayoutMode(sizeMode));
            return GetImageBounds(bounds, scaleBounds.Size, GetImageLayoutMode(alignment));
        }
        /// <summary>
        /// Any alignment value not listed falls back to MiddleCenter.
        /// </summary>
        static ImageLayoutMode GetImageLayoutMode(ImageAlignmentMode alignment) {
            switch (alignment) {
                case ImageAlignmentMode.BottomCenter:
                    return ImageLayoutMode.BottomCenter;
                case ImageAlignmentMode.BottomLeft:
                    return ImageLayoutMode.BottomLeft;
                case ImageAlignmentMode.BottomRight:
                    return ImageLayoutMode.BottomRight;
                case ImageAlignmentMode.MiddleCenter:
                    return ImageLayoutMode.MiddleCenter;
                case ImageAlignmentMode.MiddleLeft:
                    return ImageLayoutMode.MiddleLeft;
                case ImageAlignmentMode.MiddleRight:
                    return ImageLayoutMode.MiddleRight;
                case ImageAlignmentMode.TopCenter:
                    return ImageLayoutMode.TopCenter;
                case ImageAlignmentMode.TopLeft:
                    return ImageLayoutMode.TopLeft;
                case ImageAlignmentMode.TopRight:
                    return ImageLayoutMode.TopRight;
                default:
                    return ImageLayoutMode.MiddleCenter;
            }
        }
        /// <summary>
        /// Any other scale value, including NoneCrop, falls back to Squeeze.
        /// </summary>
        static ImageLayoutMode GetImageLayoutMode(ImageScaleMode sizeMode) {
            switch (sizeMode) {
                case ImageScaleMode.Squeeze:
                    return ImageLayoutMode.Squeeze;
                case ImageScaleMode.Stretch:
                    return ImageLayoutMode.Stretch;
                case ImageScaleMode.StretchHorizontal:
                    return ImageLayoutMode.StretchHorizontal;
                case ImageScaleMode.StretchVertical:
                    return ImageLayoutMode.StretchVertical;
                case ImageScaleMode.ZoomInside:
                    return ImageLayoutMode.ZoomInside;
                case ImageScaleMode.ZoomOutside:
                    return ImageLayoutMode.ZoomOutside;
                default:
                    return ImageLayoutMode.Squeeze;
            }
        }
        
        public static Rectangle GetImageBounds(Rectangle bounds, Size imageSize, ImageScaleMode scaleMode, ImageAlignmentMode layoutMode) {
            RectangleF boundsF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            SizeF imageSizeF = new SizeF(imageSize.Width, imageSize.Height);
            RectangleF imageBoundsF = GetImageBounds(boundsF, imageSizeF, scaleMode, layoutMode);
            // Ceiling rounds X, Y, Width and Height up, so a fractional centering offset such as
            // 12.5 becomes 13.
            return Rectangle.Ceiling(imageBoundsF);
        }
        public static RectangleF GetImageBounds(RectangleF bounds, SizeF imageSize, ImageLayoutMode imageLayout) {
            // Starting from a copy of bounds means layouts that never set X or Y, such as TopLeft
            // or MiddleLeft, keep the bounds origin.
            RectangleF rect = bounds;
            if(imageLayout == ImageLayoutMode.Stretch) {
                return bounds;
            }
            // Squeeze never enlarges: an image that fits is centered at natural size, and one too
            // big in either direction is shrunk as ZoomInside.
            if(imageLayout == ImageLayoutMode.Squeeze) {
                if(bounds.Width >= imageSize.Width && bounds.Height >= imageSize.Height) {
                    imageLayout = ImageLayoutMode.MiddleCenter;
                }
                else {
                    imageLayout = ImageLayoutMode.ZoomInside;
                }
            }
            if(imageLayout == ImageLayoutMode.ZoomInside || imageLayout == ImageLayoutMode.ZoomOutside) {
                // A zero image dimension uses factor 1, which avoids dividing by zero.
                float widthZoom = (imageSize.Width == 0 ? 1f : (bounds.Width / imageSize.Width));
                float heightZoom = (imageSize.Height == 0 ? 1f : (bounds.Height / imageSize.Height));
                // ZoomInside takes the smaller factor so the whole image fits; ZoomOutside takes
                // the larger so the bounds are covered and the image may overflow. For bounds
                // 100x50 and image 50x50, widthZoom is 2 and heightZoom is 1. Inside gives 50x50
                // at X+25, while outside gives 100x100 at Y-25.
                float zoom = imageLayout == ImageLayoutMode.ZoomInside ?
                    (widthZoom > heightZoom ? heightZoom : widthZoom) :
                    (widthZoom > heightZoom ? widthZoom : heightZoom);
                rect.Width = imageSize.Width * zoom;
                rect.Height = imageSize.Height * zoom;
                return CenterRectangle(bounds, rect);
            }
            rect.Width = imageSize.Width;
            rect.Height = imageSize.Height;
            // Original returns the natural size at the bounds origin, without alignment.
            if(imageLayout == ImageLayoutMode.Original)
                return rect;
            // Horizontal and vertical placement are set independently, and offsets go negative
            // when the image is larger than the bounds.
            if(imageLayout == ImageLayoutMode.TopCenter || imageLayout == ImageLayoutMode.MiddleCenter || imageLayout == ImageLayoutMode.BottomCenter)
                rect.X = AlignCenter(bounds.X, bounds.Width, rect.Width);
            if(imageLayout == ImageLayoutMode.TopRight || imageLayout == ImageLayoutMode.MiddleRight || imageLayout == ImageLayoutMode.BottomRight)
                rect.X = AlignRightBottom(bounds.X, bounds.Width, rect.Width);
            if(imageLayout == ImageLayoutMode.MiddleCenter || imageLayout == ImageLayoutMode.MiddleLeft || imageLayout == ImageLayoutMode.MiddleRight)
                rect.Y = AlignCenter(bounds.Y, bounds.Height, rect.Height);
            if(imageLayout == ImageLayoutMode.BottomLeft || imageLayout == ImageLayoutMode.BottomCenter || imageLayout == ImageLayoutMode.BottomRight)
                rect.Y = AlignRightBottom(bounds.Y, bounds.Height, rect.Height);
            // StretchHorizontal fills the bounds width, keeps the image height and centers
            // vertically.
            if(imageLayout == ImageLayoutMode.StretchHorizontal) {
                rect.Width = bounds.Width;
                rect.X = bounds.X;
                rect.Y = AlignCenter(bounds.Y, bounds.Height, rect.Height);
            }
            // StretchVertical fills the bounds height, keeps the image width and centers
            // horizontally.
            if(imageLayout == ImageLayoutMode.StretchVertical) {
                rect.Height = bounds.Height;
                rect.Y = bounds.Y;
                rect.X = AlignCenter(bounds.X, bounds.Width, rect.Width);
            }
            return rect;
        }

        public static Rectangle GetImageBounds(Rectangle bounds, Size imageSize, ImageLayoutMode imageLayout) {
            RectangleF boundsF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            SizeF imageSizeF = new SizeF(imageSize.Width, imageSize.Height);
            RectangleF imageBoundsF = GetImageBounds(boundsF, imageSizeF, imageLayout);
            return Rectangle.Ceiling(imageBoundsF);
        }
        /// <summary>
        /// For example, start 10, extent 100 and size 40 give 10 + 30 = 40.
        /// </summary>
        static float AlignCenter(float boundStartValue, float boundValue, float val) { return boundStartValue + ((boundValue - val) / 2); }
        /// <summary>
        /// Puts the far edge of the image on the far edge of the bounds: start 10, extent 100 and
        /// size 40 give 70.
        /// </summary>
        static float AlignRightBottom(float boundStartValue, float boundValue, float val) { return boundStartValue + (boundValue - val); }
        static RectangleF CenterRectangle(RectangleF bounds, RectangleF rect) {
            RectangleF result = rect;
            result.X = bounds.X + (bounds.Width - rect.Width) / 2;
            result.Y = bounds.Y + (bounds.Height - rect.Height) / 2;
            return result;
        }
        /// <summary>
        /// Integer division truncates toward zero, so an odd leftover of 5 gives an offset of 2.
        /// </summary>
        static int AlignCenter(int boundStartValue, int boundValue, int val) { return boundStartValue + ((boundValue - val) / 2); }
        static int AlignRightBottom(int boundStartValue, int boundValue, int val) { return boundStartValue + (boundValue - val); }
        /// <summary>
        /// Uses the same integer truncation as the int AlignCenter, so a leftover of 5 in either
        /// direction shifts by 2.
        /// </summary>
        static Rectangle CenterRectangle(Rectangle bounds, Rectangle rect) {
            Rectangle result = rect;
            result.X = bounds.X + (bounds.Width - rect.Width) / 2;
            result.Y = bounds.Y + (bounds.Height - rect.Height) / 2;
            return result;
        }
    }
}

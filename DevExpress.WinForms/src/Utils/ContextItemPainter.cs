/*
 * Paints one context item from the view info given at construction, with Collection and Options
 * read through that view info's owner. DrawItem is the entry point: it skips items that do not fit
 * or have empty bounds, refreshes the view info when the owner asks, updates opacity, calls
 * DrawItemCore and may add a dashed selection frame. DrawItemCore does nothing here, so subclasses
 * draw the content with the glyph helpers. Those helpers choose between a plain image draw and a
 * color-matrix draw based on animation state, colorization and opacity. Skin elements are drawn
 * through ObjectPainter instead.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils {
    public class ContextItemPainter {
        /// <summary>
        /// Item whose bounds, opacity and animation state drive every drawing decision; it is set
        /// once and never replaced.
        /// </summary>
        readonly ContextItemViewInfo itemInfo;
        public ContextItemPainter(ContextItemViewInfo viewInfo) {
            itemInfo = viewInfo;
        }
        public ContextItemViewInfo ItemInfo { get { return itemInfo; } }
        public ContextItemCollection Collection { get { return ItemInfo.ViewInfo.Collection; } }
        public ContextItemCollectionOptions Options { get { return ItemInfo.ViewInfo.Options; } }
        /// <summary>
        /// Animation coefficient times the hover or normal opacity, scaled to a byte and truncated;
        /// for example 0.5 × 0.8 = 0.4, and 0.4 × 255 gives 102.
        /// </summary>
        protected int GetItemOpacity() {
            float opacity = ItemInfo.ViewInfo.GetCurrentAnimationCoeff();
            opacity *= ItemInfo.IsHovered ? ItemInfo.ViewInfo.HoverItemOpacity : ItemInfo.ViewInfo.NormalItemOpacity;
            return (int)(opacity * 255.0f);
        }
        protected virtual void DrawGlyphCore(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph, System.Drawing.Rectangle rect) {
            // Static items that allow colorization always use the item's color matrix. Otherwise
            // only an opacity of exactly 1.0f takes the plain draw, and any other value goes
            // through the matrix.
            if(!ItemInfo.IsAnimated) {
                if(ItemInfo.AllowGlyphColorize) {
                    info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, rect, 
                        new System.Drawing.Rectangle(0, 0, glyph.Width, glyph.Height), ItemInfo.GetImageColorMatrix());
                }
                else {
                    if(ItemInfo.Opacity == 1.0f) {
                        info.Cache.Paint.DrawImage(info.Graphics, glyph, rect);
                    }
                    else {
                        info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, rect, 
                            new System.Drawing.Rectangle(0, 0, glyph.Width, glyph.Height), ItemInfo.GetImageColorMatrix());
                    }
                }
            }
            else
                DrawAnimatedGlyph(info, glyph, rect);
        }
        /// <summary>
        /// Fractional-bounds overload: it ignores animation and colorization and checks only
        /// opacity. The three points are the upper-left, upper-right and lower-left corners of the
        /// destination parallelogram.
        /// </summary>
        protected virtual void DrawGlyphCore(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph, System.Drawing.RectangleF rect) {
            if(ItemInfo.Opacity == 1.0f) {
                info.Cache.Paint.DrawImage(info.Graphics, glyph, rect);
            }
            else {
                info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, new System.Drawing.PointF[] {
                    new System.Drawing.PointF(rect.X, rect.Y),
                    new System.Drawing.PointF(rect.Right, rect.Y),
                    new System.Drawing.PointF(rect.X, rect.Bottom),
                }, new System.Drawing.Rectangle(System.Drawing.Point.Empty, glyph.Size), ItemInfo.GetImageColorMatrix());
            }
        }
        protected virtual void DrawGlyphCore(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph) {
            DrawGlyphCore(info, glyph, ItemInfo.GlyphBounds);
        }
        /// <summary>
        /// Bounds are assigned only to a non-null element. An animated item with a null element
        /// draws nothing, while a static one passes the element to ObjectPainter as is.
        /// </summary>
        protected virtual void DrawGlyphCore(ContextItemCollectionInfoArgs info, SkinElementInfo skinInfo, System.Drawing.Rectangle bounds) {
            if(skinInfo != null) {
                skinInfo.Bounds = bounds;
            }
            if(!ItemInfo.IsAnimated) {
                ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, skinInfo);
            }
            else if(skinInfo != null)
                DrawAnimatedGlyph(info, null, bounds, skinInfo);
        }
        /// <summary>
        /// Rounds each coordinate to the nearest integer before delegating to the integer-bounds
        /// overload.
        /// </summary>
        protected virtual void DrawGlyphCore(ContextItemCollectionInfoArgs info, SkinElementInfo skinInfo, System.Drawing.RectangleF bounds) {
            DrawGlyphCore(info, skinInfo, System.Drawing.Rectangle.Round(bounds));
        }
        protected virtual void DrawAnimatedGlyph(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph, System.Drawing.Rectangle rect) {
            DrawAnimatedGlyph(info, glyph, rect, null);
        }
        protected virtual void DrawAnimatedGlyph(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph) {
            DrawAnimatedGlyph(info, glyph, ItemInfo.GlyphBounds);
        }
        /// <summary>
        /// An item with zero opacity draws nothing at all. A skin element is drawn unchanged and
        /// returns early, so the image branches below run only for plain glyphs.
        /// </summary>
        protected virtual void DrawAnimatedGlyph(ContextItemCollectionInfoArgs info, System.Drawing.Image glyph, System.Drawing.Rectangle rect, SkinElementInfo skinInfo) {
            if(ItemInfo.Opacity == 0.0f) return;
            if(skinInfo != null) {
                ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, skinInfo);
                return;
            }
            // Opacity animation keeps the original rectangle and relies on the color matrix alone.
            if(ItemInfo.GetAnimationType() == ContextAnimationType.OpacityAnimation) {
                info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, rect, 
                    new System.Drawing.Rectangle(0, 0, glyph.Width, glyph.Height), 
                    ItemInfo.GetImageColorMatrix());
            } 
            // Out animation draws into the rectangle that the item computes for the current frame,
            // which may differ from rect. Any other animation type draws nothing.
            if(ItemInfo.GetAnimationType() == ContextAnimationType.OutAnimation) {
                System.Drawing.RectangleF rectOut = ItemInfo.GetAnimatedGlyphRect();
                System.Drawing.PointF[] ptsDest = new System.Drawing.PointF[] { 
                    new System.Drawing.PointF(rectOut.X, rectOut.Y),
                    new System.Drawing.PointF(rectOut.Right, rectOut.Y),
                    new System.Drawing.PointF(rectOut.X, rectOut.Bottom) 
                };
                if(skinInfo != null) {
                    ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, skinInfo);
                }
                info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, ptsDest,
                    new System.Drawing.Rectangle(0, 0, glyph.Width, glyph.Height),
                    ItemInfo.GetImageColorMatrix());
            }
        }
        /// <summary>
        /// Items marked as not fitted, or with empty bounds, are skipped before any view-info check
        /// or opacity update.
        /// </summary>
        protected internal void DrawItem(ContextItemCollectionInfoArgs info) {
            if(ItemInfo.IsNotFittedWidth || ItemInfo.IsNotFittedHeight || 
                ItemInfo.Bounds.IsEmpty || ItemInfo.Bounds.Size.IsEmpty) return;
            if(ItemInfo.ViewInfo.ShouldCheckItemsInfoBeforeDraw()) {
                ItemInfo.CheckViewInfo(ItemInfo.Bounds);
            }
            // Runs before DrawItemCore, so the glyph helpers that read ItemInfo.Opacity see the
            // refreshed value.
            ItemInfo.UpdateOpacity();
            DrawItemCore(info);
            if(ItemInfo.ShouldDrawSelection()) DrawSelection(info);
        }
        /// <summary>
        /// Draws a dashed red frame with alpha 180. For bounds (10,10,20,20) it draws (9,9,21,21),
        /// which covers pixels 9 to 30 and so sits one pixel outside the item on every side.
        /// </summary>
        protected internal virtual void DrawSelection(ContextItemCollectionInfoArgs info) {
            System.Drawing.Rectangle rect = ItemInfo.Bounds;
            using(System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(180, System.Drawing.Color.Red)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash }) {
                info.Cache.Paint.DrawRectangle(info.Graphics, pen, new System.Drawing.Rectangle(rect.X - 1, rect.Y - 1, rect.Size.Width + 1, rect.Size.Height + 1));
            }
        }
        /// <summary>
        /// Empty by default; subclasses override it to paint the item's content.
        /// </summary>
        protected virtual void DrawItemCore(ContextItemCollectionInfoArgs info) { }
    }
}

/*
 * Paints skinned editor buttons under a paint style that can suppress the skin image. In Light
 * style, the image is drawn only for states other than Normal, Selected and Disabled; when it is
 * suppressed, the text falls back to a system or transparent fore color. Each DrawButton call is
 * bracketed by BeginDrawButton and EndDrawButton. These push a DrawButtonContext that sets
 * info.AllowDrawImage, and disposing it restores the previous flag and context, so internal
 * callers must pair the two calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Skins;
using DevExpress.XtraEditors.ButtonsPanelControl;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.Design;

namespace DevExpress.XtraEditors.Drawing {
    public class StyledSkinEditorButtonPainter : SkinEditorButtonPainter {
        /// <summary>
        /// Current nesting depth of Begin/End pairs, and also the Id given to the newest context.
        /// </summary>
        int drawButtonInProcess;
        public StyledSkinEditorButtonPainter(ISkinProvider provider) : this(provider, PaintStyles.Default) { }
        public StyledSkinEditorButtonPainter(ISkinProvider provider, PaintStyles style) : base(provider) {
            Style = style;
        }
        protected internal PaintStyles Style { get; private set; }
        DrawButtonContext DrawContext { get; set; }
        protected override void DrawButton(ObjectInfoArgs e) {
            BeginDrawButton(CanDrawButtonSkinImage(e), true);
            base.DrawButton(e);
            EndDrawButton();
        }
        internal void BeginDrawButton(bool allowDrawButtonSkinImage, bool canOverride = true) {
            drawButtonInProcess++;
            // The constructor installs the context on the painter itself, so DrawContext holds the
            // only reference to it.
            new DrawButtonContext(drawButtonInProcess, this, allowDrawButtonSkinImage, canOverride);
        }
        internal void EndDrawButton() {
            // If the new context did not install because an outer one forbids overriding,
            // DrawContext carries a different Id and stays in place, but the depth still drops.
            if(DrawContext != null && DrawContext.Id == drawButtonInProcess) {
                DrawContext.Dispose();
            }
            drawButtonInProcess--;
        }
        protected override Color GetSkinForeColor(EditorButtonObjectInfoArgs e, bool isEnabled = true) {
            // Light paint applies when neither the style nor the active context allows the skin
            // image; for example, Light style with state Normal and no context gives light paint,
            // while state Hot does not.
            if(IsUseLightPaint) {
                if(!isEnabled) {
                    Color textColor = LookAndFeelHelper.GetSystemColorEx(Provider, SystemColors.GrayText);
                    // An empty color from the helper falls through to the base skin color.
                    if(textColor != Color.Empty) return textColor;
                } else {
                    Control parent = (Provider as UserLookAndFeel)?.OwnerControl as Control;
                    if(parent != null) {
                        Color textColor = LookAndFeelHelper.GetTransparentForeColor(Provider, parent);
                        if(textColor != Color.Empty) return textColor;
                    }
                }
            }
            return base.GetSkinForeColor(e, isEnabled);
        }
        protected virtual bool CanDrawButtonSkinImage(ObjectInfoArgs e) { return CanDrawButtonSkinImage(e.State); }
        protected bool IsUseLightPaint { get { return !CanDrawButtonSkinImage(info.State) && (DrawContext == null || !DrawContext.AllowDrawButtonSkinImage); } }
        protected bool CanDrawButtonSkinImage(ObjectState state) {
            return
                Style == PaintStyles.Default ||
                (Style == PaintStyles.Light && state != ObjectState.Normal && state != ObjectState.Selected && state != ObjectState.Disabled);
        }
        class DrawButtonContext : IDisposable {
            StyledSkinEditorButtonPainter painter;
            bool? savedAllowDrawButtonSkinImage;
            DrawButtonContext savedDrawContext;
            public DrawButtonContext(int id, StyledSkinEditorButtonPainter painter, bool allowDrawButtonSkinImage, bool canOverride) {
                Id = id;
                this.painter = painter;
                CanOverride = canOverride;
                AllowDrawButtonSkinImage = allowDrawButtonSkinImage;
                // A non-overridable context already in place keeps control; nothing is saved here,
                // so Dispose restores nothing.
                if(painter.DrawContext != null && !painter.DrawContext.CanOverride) return;
                savedAllowDrawButtonSkinImage = painter.info.AllowDrawImage;
                savedDrawContext = painter.DrawContext;
                painter.info.AllowDrawImage = allowDrawButtonSkinImage;
                painter.DrawContext = this;
            }
            public int Id { get; private set; }
            public bool AllowDrawButtonSkinImage { get; private set; }
            public bool CanOverride { get; private set; }
            public void Dispose() {
                // A null saved flag marks a context that never installed itself.
                if(savedAllowDrawButtonSkinImage != null) {
                    painter.info.AllowDrawImage = savedAllowDrawButtonSkinImage.Value;
                    painter.DrawContext = savedDrawContext;
                }
                painter = null;
            }
        }
    }
}

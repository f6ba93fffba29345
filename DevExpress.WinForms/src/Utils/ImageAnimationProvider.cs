/*
 * Plays a multi-frame image inside a control supplied by an IImageAnimationProviderListener, which
 * provides the image, its bounds, the control to repaint and the design-mode and can-animate
 * flags. StartAnimation registers an editor animation with XtraAnimator that calls
 * OnImageAnimation on each tick. That callback sets the helper's active frame on the listener's
 * image and repaints only the image bounds. On the final frame the animation is removed and
 * registered again so playback loops, unless the loop mode says the image's own loop count is used
 * up; in that case it stays on the last frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils {
	public class ImageAnimationProvider : ISupportXtraAnimation, IAnimatedItem, IDisposable {
		IImageAnimationProviderListener listener;
		AnimatedImageHelper animatedImageHelper;
		public ImageAnimationProvider(IImageAnimationProviderListener listener) {
			this.listener = listener;
		}
		#region IDisposable Members
		public void Dispose() {
			listener = null;
			StopAnimation();
			if(animatedImageHelper != null) {
				this.animatedImageHelper.Image = null;
			}
			GC.SuppressFinalize(this);
		}
		#endregion
		public AnimatedImageHelper AnimatedImageHelper {
			get {
				if(animatedImageHelper == null) {
					// Created lazily from the listener's image on first use, and SetImage later
					// swaps the image on this same helper.
					animatedImageHelper = new AnimatedImageHelper(listener.Image);
				}
				return animatedImageHelper;
			}
		}
		public AnimatedImageLoopMode AnimatedImageLoopMode { get; set; }
		/// <summary>
		/// Static and shared by every instance, but XtraAnimator looks entries up by owner object
		/// as well, so each provider still gets its own animation.
		/// </summary>
		static object PictureAnimationId = new object();
		#region ISupportXtraAnimation Members
		bool ISupportXtraAnimation.CanAnimate { get { return listener.CanAnimate; } }
		Control ISupportXtraAnimation.OwnerControl { get { return listener.OwnerControl; } }
		#endregion
		#region IAnimatedItem Members
		Rectangle IAnimatedItem.AnimationBounds { get { return listener.ImageBounds; } }
		int IAnimatedItem.AnimationInterval { get { return AnimatedImageHelper.AnimationInterval; } }
		int[] IAnimatedItem.AnimationIntervals { get { return AnimatedImageHelper.AnimationIntervals; } }
		AnimationType IAnimatedItem.AnimationType { get { return AnimatedImageHelper.AnimationType; } }
		int IAnimatedItem.FramesCount { get { return AnimatedImageHelper.FramesCount; } }
		int IAnimatedItem.GetAnimationInterval(int frameIndex) {
			return AnimatedImageHelper.GetAnimationInterval(frameIndex);
		}
		bool IAnimatedItem.IsAnimated { get { return AnimatedImageHelper.IsAnimated; } }
		void IAnimatedItem.OnStart() { }
		void IAnimatedItem.OnStop() { }
		object IAnimatedItem.Owner { get { return listener.AnimatedControl; } }
		void IAnimatedItem.UpdateAnimation(BaseAnimationInfo info) {
			AnimatedImageHelper.UpdateAnimation(info);
		}
		#endregion
		public void SetImage(Image image) {
			AnimatedImageHelper.Image = image;
		}
		public virtual void StopAnimation() {
			XtraAnimator.RemoveObject(this);
		}
		public virtual void StartAnimation() {
			IAnimatedItem item = this;
			// A single-frame image has nothing to animate, and in design mode the image stays
			// static.
			if(listener.IsDesignMode || item.FramesCount < 2) return;
			XtraAnimator.Current.AddEditorAnimation(null, this, PictureAnimationId,
				item, new CustomAnimationInvoker(OnImageAnimation));
			EditorAnimationInfo animInfo = XtraAnimator.Current.Get(this, PictureAnimationId) as EditorAnimationInfo;
			if(animInfo != null) {
				animInfo.UseAlternateCurrentFrame = true;
			}
		}
		protected virtual void OnImageAnimation(BaseAnimationInfo animInfo) {
			IAnimatedItem item = this;
			EditorAnimationInfo editorInfo = animInfo as EditorAnimationInfo;
			if(listener.Image == null || listener.AnimatedControl == null || editorInfo == null) return;
			// For example, with a source loop count of 3 this is true once animInfo.LoopCount
			// reaches 3, because 3 - 3 is below 1; a source loop count of 0 never stops here.
			if(ShouldStopImageLoop(animInfo)) {
				this.SetActiveFrame(item, AnimatedImageHelper.FramesCountCore - 1);
				StopAnimation();
				AnimatedImageHelper.FinishLoopAnimation();
				return;
			}
			if(!editorInfo.IsFinalFrame) {
				SetActiveFrame(item, editorInfo.CurrentFrame);
				return;
			}
			// Removing and re-adding the animation restarts the sequence from the first frame for
			// the next loop.
			StopAnimation();
			StartAnimation();
		}
		private bool ShouldStopImageLoop(BaseAnimationInfo animInfo) {
			return this.AnimatedImageLoopMode == Utils.AnimatedImageLoopMode.UseSourceImageLoopCount && 
				AnimatedImageHelper.LoopCount > 0 && AnimatedImageHelper.LoopCount - animInfo.LoopCount < 1;
		}
		private void SetActiveFrame(IAnimatedItem animItem, int activeFrame) {
			AnimatedImageHelper.SetActiveFrame(listener.Image, activeFrame);
			listener.AnimatedControl.Invalidate(animItem.AnimationBounds);
			// Update paints the invalidated area at once instead of waiting for the next paint
			// message.
			listener.AnimatedControl.Update();
		}
	}
}

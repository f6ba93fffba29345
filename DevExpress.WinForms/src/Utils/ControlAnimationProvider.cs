/*
 * Drives a single 0-to-1 spline animation for a control and repaints the control on every step.
 * StartAnimation resets the frame and registers a DoubleSplineAnimationInfo with XtraAnimator,
 * keyed by this instance and its AnimationId. The animator then calls OnFrameStep on each tick and
 * OnEndAnimation at the end, and each of these invalidates the control so its paint code can read
 * CurrentFrame and IsInAnimation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Animation;
namespace DevExpress.Utils {
	public class ControlAnimationProvider : ISupportXtraAnimationEx, IDisposable {
		Control control;
		bool isInAnimation;
		float currentFrame = 0.0f;
		public ControlAnimationProvider(Control control) : this(control, 300) {  }
		/// <summary>
		/// Per-instance key, so StopAnimation finds and removes only this provider's entry in the
		/// shared animator.
		/// </summary>
		readonly object AnimationId = new object();
		public ControlAnimationProvider(Control control, int animationTime) {
			this.control = control;
			AnimationTime = animationTime;
			}
		public int AnimationTime { get; set; }
		public void Dispose() {
			// Cleared before StopAnimation so Invalidate becomes a no-op and a disposed provider
			// no longer repaints the control.
			control = null;
			StopAnimation();
			GC.SuppressFinalize(this);
		}
		#region ISupportXtraAnimation Members
		bool ISupportXtraAnimation.CanAnimate { get { return true; } }
		Control ISupportXtraAnimation.OwnerControl { get { return null; } }
		#endregion
		public bool IsInAnimation { get { return isInAnimation; } }
		public float CurrentFrame { get { return currentFrame; } }
		public void StopAnimation() {
			this.isInAnimation = false;
			object info = XtraAnimator.Current.Get(this, AnimationId);
			if(info is DoubleSplineAnimationInfo) XtraAnimator.Current.Animations.Remove((DoubleSplineAnimationInfo)info);
		}
		public void StartAnimation() {
			this.currentFrame = 0.0f;
			this.isInAnimation = true;
			XtraAnimator.Current.AddAnimation(new DoubleSplineAnimationInfo(this, AnimationId, 0.0, 1.0, AnimationTime));
		}
		protected void Invalidate() {
			if(control != null) control.Invalidate();	
		}
		#region IXtraAnimation Members
		void ISupportXtraAnimationEx.OnEndAnimation(BaseAnimationInfo info) {
			isInAnimation = false;
			Invalidate();
		}
		void ISupportXtraAnimationEx.OnFrameStep(BaseAnimationInfo info) {
			// Turns the step into a fraction of the whole run: for example, frame 15 of 30 gives
			// 0.5.
			currentFrame = (float)info.CurrentFrame / (float)info.FrameCount;
			Invalidate();
		}
		#endregion
	}
}

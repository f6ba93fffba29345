/*
 * Wraps one image and answers a frame animator's questions about it: how many frames it has, how
 * long each frame lasts, how many loops it plays and which frame is shown. An image whose Tag
 * holds SkinAnimatedImageParameters keeps its delays and current frame in that object. Any other
 * image is queried through XtraAnimator and switched by GDI+ frame selection on the time
 * dimension. The frame count and loop count are cached, and both caches are cleared whenever Image
 * receives a different image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
namespace DevExpress.Utils.Drawing.Animation {
	public class AnimatedImageHelper {
		private Image imageCore;
		private int? loopCount;
		public AnimatedImageHelper(Image img) { imageCore = img; }
		/// <summary>
		/// A skin-animated image gets the frame written into its Tag parameters and returns early,
		/// without GDI+ frame selection; a null image is ignored.
		/// </summary>
		public static void SetActiveFrame(Image image, int frame) {
			if(image != null) {
				if(IsSkinAnimatedImageCore(image)) {
					((SkinAnimatedImageParameters)image.Tag).CurrentFrame = frame;
					return;
				}
				image.SelectActiveFrame(FrameDimension.Time, frame);
			}
		}
		public void SetActiveFrame(BaseAnimationInfo info) {
			SetActiveFrame(Image, info.CurrentFrame);
		}
		public Image Image {
			get { return imageCore; }
			set {
				// Assigning the same reference stops here, so the image that stays assigned is not
				// passed to DestroyImageListImage.
				if(imageCore == value) return;
				ImageCollection.DestroyImageListImage(imageCore);
				imageCore = value;
				OnImageChanged();
			}
		}
		internal static bool IsSkinAnimatedImageCore(Image image) {
			return image != null && image.Tag is SkinAnimatedImageParameters;
		}
		public bool IsSkinAnimatedImage { get { return IsSkinAnimatedImageCore(Image); } }
		private static SkinAnimatedImageParameters SkinAnimatedParametersCore(Image image) {
			if(image == null) return null;
			return image.Tag as SkinAnimatedImageParameters;
		}
		public SkinAnimatedImageParameters SkinAnimatedParameters { get { return SkinAnimatedParametersCore(Image); } }
		/// <summary>
		/// -1 means not yet computed; OnImageChanged puts it back to -1.
		/// </summary>
		int framesCountCore = -1;
		void OnImageChanged() {
			framesCountCore = -1;
			loopCount = null;
		}
		public int AnimationInterval {
			get {
				int[] intervals = AnimationIntervals;
				if(intervals == null) return 0;
				return intervals[0];
			}
		}
		public int[] AnimationIntervals {
			get {
				if(Image == null) return null;
				if(IsSkinAnimatedImage)
					return SkinAnimatedParameters.FrameDelay;
				int[] intervals = XtraAnimator.GetImageFrameDelay(Image);
				if(intervals == null) return null;
				// Each delay is multiplied by 100000 and written back into the same array, so 10
				// becomes 1000000.
				for(int i = 0; i < intervals.Length; i++) {
					intervals[i] = (int)(100000 * intervals[i]);
				}
				return intervals;
			}
		}
		public AnimationType AnimationType { get { return AnimationType.Cycle; } }
		public int FramesCount {
			get {
				int count = FramesCountCore;
				// One is added only above one frame: 8 frames report 9, while 0 and 1 come back
				// unchanged, so IsAnimated holds just when FramesCountCore exceeds 1.
				if(count > 1) count++;
				return count;
			}
		}
		internal int FramesCountCore {
			get {
				if(Image == null) return 0;
				if(framesCountCore > -1) return framesCountCore;
				if(IsSkinAnimatedImage)
					framesCountCore = SkinAnimatedParameters.FrameCount;
				else {
					// An ordinary image is counted through XtraAnimator only when the first entry
					// of FrameDimensionsList is the time dimension; otherwise the cache stays -1
					// and is turned into 0 below.
					for(int i = 0; i < Image.FrameDimensionsList.Length; i++) {
						if(Image.FrameDimensionsList[0] == FrameDimension.Time.Guid) {
							framesCountCore = XtraAnimator.GetImageFrameCount(Image);
							break;
						}
					}
				}
				if(framesCountCore == -1) framesCountCore = 0;
				return framesCountCore;
			}
		}
		internal int LoopCount {
			get {
				// Read on first use and kept until FinishLoopAnimation sets it to 0 or a new image
				// clears it.
				if(loopCount == null) loopCount = XtraAnimator.GetImageLoopCount(Image);
				return (int)loopCount;
			}
		}
		internal void FinishLoopAnimation() {
			loopCount = 0;
		}
		public int GetAnimationInterval(int frameIndex) {
			int[] intervals = AnimationIntervals;
			if(intervals == null || intervals.Length <= frameIndex) return 0;
			return intervals[frameIndex];
		}
		public bool IsAnimated { get { return FramesCount > 1; } }
		public void UpdateAnimation(BaseAnimationInfo info) {
			// Frame indexes at or past FramesCountCore are not selected, so the extra step that
			// FramesCount adds never reaches SetActiveFrame.
			if(info.IsFinalFrame) return;
			if(Image != null) {
				if(info.CurrentFrame < FramesCountCore)
					this.SetActiveFrame(info);
			}
		}
	}
	public class SkinAnimatedImageParameters : ICloneable {
		int frameCount, frameInterval, currentFrame;
		int[] frameDelay;
		public SkinAnimatedImageParameters(int frameCount, int frameInterval) {
			this.frameCount = frameCount;
			this.frameInterval = frameInterval;
			this.CurrentFrame = 0;
			UpdateFrameDelay();
		}
		public virtual int FrameCount {
			get { return frameCount; }
			set { 
				if(frameCount == value) return;
				this.frameCount = value;
				UpdateFrameDelay();
			}
		}
		public virtual int FrameInterval {
			get { return frameInterval; }
			set {
				if(frameInterval == value) return;
				this.frameInterval = value;
				UpdateFrameDelay();
			}
		}
		public virtual int[] FrameDelay { get { return frameDelay; } }
		/// <summary>
		/// The step uses integer division: 12 frames give 30 degrees each, so frame 3 is at 90.
		/// </summary>
		public virtual float Angle { get { return (360 / FrameCount) * CurrentFrame; } }
		public virtual int CurrentFrame { get { return currentFrame; } set { currentFrame = value; } }
		public object Clone() {
			SkinAnimatedImageParameters p = new SkinAnimatedImageParameters(frameCount, frameInterval);
			p.CurrentFrame = currentFrame;
			return p;
		}
		void UpdateFrameDelay() {
			this.frameDelay = new int[FrameCount];
			for(int i = 0; i < frameDelay.Length; i++) {
				// Every entry gets the same value; for example, FrameInterval 5 gives 50000 for
				// each frame.
				frameDelay[i] = (int)(10000 * frameInterval);
			}
		}
	}
}

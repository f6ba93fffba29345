/*
 * Fades a row of items in one after another as a wave. The constructor fixes the start time of
 * each item, and every frame maps the frame's progress to CurrentTime, recomputes the opacity of
 * each item and redraws the owner.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
namespace DevExpress.Utils {
	public class WaveAnimationInfo : BaseAnimationInfo {
		private const int framesCount = 100;
		int itemCount;
		int animationTime;
		List<float> starts;
		float start, end;
		/// <summary>
		/// The constructor must set itemCount and animationTime before CalcStarts, which reads
		/// both.
		/// </summary>
		public WaveAnimationInfo(ISupportXtraAnimation obj, int itemCount, object animationId, int animationTime, float start, float end) : base(obj, animationId, CalcTicksCount(animationTime), framesCount) {
			this.itemCount = itemCount;
			this.animationTime = animationTime;
			CalcStarts();
			this.start = start;
			this.end = end;
			this.IsStarted = false;
		}
		List<float> opacities;
		public List<float> Opacities {
			get {
				if(opacities == null) opacities = new List<float>();
				return opacities;
			}
		}
		public float CurrentTime { get; private set; }
		static int CalcTicksCount(int ms) {
			// Gives the ticks per frame: 1000 ms is 10,000,000 ticks, split over 100 frames into
			// 100,000 ticks, which is 10 ms per frame.
			return (int)((ms * TimeSpan.TicksPerMillisecond) / (framesCount));
		}
		public override void FrameStep() {
			IsStarted = true;
			// IsStarted stays false until the first frame runs.
			FrameStepCore((float)CurrentFrame / (float)FrameCount);
			Invalidate();
		}
		protected virtual void FrameStepCore(float k) {
			CurrentTime = start + k * (end - start);
			CalcOpacities();
		}
		void CalcStarts() {
			starts = new List<float>();
			// Item starts are spread evenly over the first 40% of animationTime: with 1000 ms and
			// 4 items they are 0, 100, 200 and 300.
			float itemInterval = 0.4f * animationTime / itemCount;
			for(int i = 0; i < itemCount; i++) {
				float start = i * itemInterval;
				starts.Add(start);
			}
		}
		void CalcOpacities() {
			Opacities.Clear();
			for(int i = 0; i < itemCount; i++) {
				float op = CalcItemOpacity(i);
				Opacities.Add(op);
			}
		}
		float CalcItemOpacity(int i) {
			// Each item takes 60% of animationTime to rise linearly from 0 to 1. With starts 0 and
			// 300 and a 600 fade, at CurrentTime 400 item 0 is about 0.67 and item 3 is about
			// 0.17.
			float appearTime = 0.6f * animationTime;
			if(CurrentTime < starts[i]) return 0;
			if(CurrentTime > starts[i] + appearTime) return 1;
			float op = (CurrentTime - starts[i]) / appearTime;
			return op;
		}
		public bool IsStarted { get; private set; }
		protected virtual void Invalidate() {
			ContextItemCollectionViewInfo vi = AnimatedObject as ContextItemCollectionViewInfo;
			ISupportContextItems owner = vi.Owner;
			owner.Redraw(owner.DrawBounds);
		}
	}
}

/*
 * Keeps the timing state of one animation and turns the current tick into a frame number, which
 * subclasses read in FrameStep to update and repaint the animated object. Frames either share one
 * DeltaTick length or take their own lengths from DeltaTicks. In the DeltaTicks mode, each
 * CurrentTick assignment recomputes and stores a frame, while the uniform mode computes the frame
 * on every read. Cycle animations wrap elapsed ticks by the total length. Frames are measured from
 * BeginTick, so it must be set before CurrentTick advances. The static extensions forward events
 * to the animated object when it listens for them.
 */
namespace DevExpress.Utils.Drawing.Animation {
    using System;
    using System.Windows.Forms;
    public abstract class BaseAnimationInfo : IDisposable {
        int deltaTick, frameCount, prevFrame;
        int[] deltaTicks;
        long beginTick, currentTick;
        object animationId;
        ISupportXtraAnimation animObject;
        AnimationType animationType;
        bool finalFrameDrawn;
        bool forceLastFrame;
        public abstract void FrameStep();
        /// <summary>
        /// BeginTick, CurrentTick and PrevFrame all start at -1 until ticks are assigned.
        /// </summary>
        public BaseAnimationInfo(ISupportXtraAnimation obj, object animationId, int deltaTick, int frameCount) {
            this.animObject = obj;
            this.deltaTick = deltaTick;
            this.frameCount = frameCount;
            this.animationId = animationId;
            this.beginTick = -1;
            this.currentTick = -1;
            this.prevFrame = -1;
            this.animationType = AnimationType.Default;                
        }
        /// <summary>
        /// Per-frame durations mode: the uniform DeltaTick is set to -1, and DeltaTicks takes over
        /// frame calculation in CurrentFrame and OnCurrentTickChanged.
        /// </summary>
        public BaseAnimationInfo(ISupportXtraAnimation obj, object animationId, int[] deltaTicks, int frameCount) : this(obj, animationId, -1, frameCount) { 
            this.deltaTicks = deltaTicks;
        }
        public BaseAnimationInfo(ISupportXtraAnimation obj, object animationId, int[] deltaTicks, int frameCount, AnimationType type) : this(obj, animationId, deltaTicks, frameCount) { 
            this.animationType = type;
        }
        public BaseAnimationInfo(ISupportXtraAnimation obj, object animationId, int deltaTick, int frameCount, AnimationType type) : this(obj, animationId, deltaTick, frameCount) {
            this.animationType = type;
        }
        public virtual void Dispose() {
            IsDisposed = true;
        }
        /// <summary>
        /// Sets a flag that makes CurrentFrame report FrameCount - 1 from now on, so this step and
        /// every later one show the last frame; nothing in this class clears the flag.
        /// </summary>
        public virtual void ForceLastFrameStep() {
            forceLastFrame = true;
            FrameStep();
        }
        public bool RunThread { get; set; }
        /// <summary>
        /// True on the last frame or past it, since CurrentFrame can reach FrameCount.
        /// </summary>
        public bool IsFinalFrame { get { return CurrentFrame >= FrameCount - 1; } }
        public bool IsFinalFrameDrawn { get { return finalFrameDrawn; } set { finalFrameDrawn = value; } } 
        public int DeltaTick { get { return deltaTick; } set { deltaTick = value; } }
        public int[] DeltaTicks { get { return deltaTicks; } set { deltaTicks = value; } }
        public int FrameCount { get { return frameCount; } set { frameCount = value; } }
        public long BeginTick { get { return beginTick; } set { beginTick = value; } }
        public AnimationType AnimationType { get { return animationType; } set { animationType = value; } }
        public long CurrentTick {
            get { return currentTick; }
            set {
                // PrevFrame is read from CurrentFrame before the tick changes, so it holds the
                // frame of the previous tick; moving this after the assignment would make it equal
                // the new frame.
                prevFrame = CurrentFrame;
                currentTick = value;
                OnCurrentTickChanged();
            }
        }
        /// <summary>
        /// Only the DeltaTicks mode stores a frame here; the uniform mode derives CurrentFrame on
        /// each read.
        /// </summary>
        protected virtual void OnCurrentTickChanged() {
            if(DeltaTicks != null ) {
                CurrentFrameCore = GetFrameByTicks();
            }
        }
        public ISupportXtraAnimation AnimatedObject { get { return animObject; } set { animObject = value; } }
        public object AnimationId { get { return animationId; } protected internal set { animationId = value; } }
        public virtual int PrevFrame { get { return prevFrame; } }
        /// <summary>
        /// Total length in ticks: the sum of DeltaTicks, or DeltaTick times FrameCount, e.g. 100 ×
        /// 10 = 1000.
        /// </summary>
        public int AnimationLength { 
            get { 
                if(DeltaTicks != null) {
                    int result = 0;
                    for(int i = 0; i < DeltaTicks.Length; i++)
                        result += DeltaTicks[i];
                    return result;
                }
                return DeltaTick * FrameCount; 
            } 
        }
        public bool UseAlternateCurrentFrame { get; set; }
        internal int LoopCount { get; set; }
        int GetFrameByTicks() {
            long ticks = CurrentTick - BeginTick;
            // Alternate mode advances at most one frame per call, once the current frame's
            // duration has passed, then restarts timing from this tick; stepping past the last
            // duration wraps to frame 0 and counts a loop.
            if(UseAlternateCurrentFrame) {
                if(DeltaTicks[CurrentFrameCore] <= ticks) {
                    int result = CurrentFrameCore + 1;
                    if(result >= DeltaTicks.Length) {
                        LoopCount++;
                        result = 0;
                    }
                    BeginTick = CurrentTick;
                    return result;
                }
                return CurrentFrameCore;
            }
            if(this.AnimationType == AnimationType.Cycle) {
                int l = AnimationLength;
                if(l != 0) ticks %= l;
            }
            // Subtracts durations until the remainder goes negative: with {100, 200, 300} and 250
            // elapsed, 250-100=150 and 150-200=-50, giving frame 1. Elapsed time beyond the total
            // yields FrameCount - 1.
            for(int i = 0; i < DeltaTicks.Length; i++) {
                ticks -= DeltaTicks[i];
                if(ticks < 0) return i;
            }
            return FrameCount - 1;
        }
        protected internal int CurrentFrameCore { get; set; }
        /// <summary>
        /// Precedence: a forced last frame, then the stored DeltaTicks frame, then elapsed ticks
        /// divided by DeltaTick; both computed branches are capped at FrameCount, not FrameCount -
        /// 1.
        /// </summary>
        public virtual int CurrentFrame {
            get {
                if(forceLastFrame) return FrameCount - 1;
                if (DeltaTicks != null) return Math.Min(FrameCount, CurrentFrameCore);
                if(DeltaTick == 0) return 0;
                // With DeltaTick 100 and 350 ticks elapsed the frame is 3; a Cycle run of 10 such
                // frames wraps 1250 elapsed to 250, giving frame 2.
                long ticks = CurrentTick - BeginTick;
                if(this.AnimationType == AnimationType.Cycle && AnimationLength != 0) ticks %= AnimationLength;
                return Math.Min(FrameCount, (int)(ticks / DeltaTick));
            }
            set { CurrentFrameCore = value; }
        }
        public int RemainFrameCount { get { return FrameCount - CurrentFrame; } }
        /// <summary>
        /// RemainTicks and Ticks use the uniform DeltaTick only, not DeltaTicks.
        /// </summary>
        public long RemainTicks { get { return DeltaTick * RemainFrameCount; } }
        public long ElapsedTicks { get { return CurrentTick - BeginTick; } }
        public long Ticks { get { return DeltaTick * FrameCount; } }
        public bool IsDisposed { get; set; }
    }
    static class BaseAnimationInfoExtensions {
        /// <summary>
        /// Both extensions do nothing when the animated object is not an IXtraAnimationListener.
        /// </summary>
        public static void RaiseOnAnimation(this BaseAnimationInfo info) {
            IXtraAnimationListener listener = info.AnimatedObject as IXtraAnimationListener;
            if (listener != null)
                listener.OnAnimation(info);
        }
        public static void RaiseOnEndAnimation(this BaseAnimationInfo info) {
            IXtraAnimationListener listener = info.AnimatedObject as IXtraAnimationListener;
            if (listener != null)
                listener.OnEndAnimation(info);
        }
    }
}

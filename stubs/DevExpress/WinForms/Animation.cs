// Stand-in for the DevExpress WinForms animation engine (XtraAnimator) and the few animation classes of it that 001 names
// (editor image animation, spline and fade animations). Not the real engine: one window timer steps every running
// animation by the clock, notifies its object, and drops it after its last frame. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum AnimatedImageLoopMode { Default, UseSourceImageLoopCount }
    /// <summary>The control and image that an image animation provider plays.</summary>
    public interface IImageAnimationProviderListener
    {
        Image Image { get; }
        Rectangle ImageBounds { get; }
        Control AnimatedControl { get; }
        Control OwnerControl { get; }
        bool CanAnimate { get; }
        bool IsDesignMode { get; }
    }
}
namespace DevExpress.Utils.Drawing.Animation
{
    /// <summary>An item whose frames an editor animation steps through.</summary>
    public interface IAnimatedItem
    {
        Rectangle AnimationBounds { get; }
        int AnimationInterval { get; }
        int[] AnimationIntervals { get; }
        AnimationType AnimationType { get; }
        int FramesCount { get; }
        int GetAnimationInterval(int frameIndex);
        bool IsAnimated { get; }
        void OnStart();
        void OnStop();
        object Owner { get; }
        void UpdateAnimation(BaseAnimationInfo info);
    }

    /// <summary>Steps an animated item by its frame delays and calls the invoker on each step.</summary>
    public class EditorAnimationInfo : BaseAnimationInfo
    {
        readonly IAnimatedItem item;
        readonly CustomAnimationInvoker invoker;
        public EditorAnimationInfo(ISupportXtraAnimation obj, object animationId, IAnimatedItem item, CustomAnimationInvoker invoker)
            : base(obj, animationId, item.AnimationIntervals, item.FramesCount, item.AnimationType)
        {
            this.item = item;
            this.invoker = invoker;
        }
        public override void FrameStep()
        {
            if (invoker != null) invoker(this);
            else item.UpdateAnimation(this);
        }
    }

    /// <summary>A spline animation from start to end over lengthMSec; its object reads the progress from CurrentFrame.</summary>
    public class DoubleSplineAnimationInfo : BaseAnimationInfo
    {
        const int FrameTicks = 100000;
        public DoubleSplineAnimationInfo(ISupportXtraAnimation obj, object animationId, double start, double end, int lengthMSec)
            : base(obj, animationId, FrameTicks, Math.Max(2, lengthMSec / 10)) { }
        public override void FrameStep() { }
    }

    /// <summary>Fades a bitmap in or out over its bounds.</summary>
    public class BitmapFadeAnimationInfo : BitmapBaseAnimationInfo
    {
        public BitmapFadeAnimationInfo(ISupportXtraAnimation obj, object animationId, Bitmap image, Rectangle bounds, int lengthMSec, bool fadeIn)
            : base(obj, animationId, image, image, bounds, lengthMSec)
        {
            FadeIn = fadeIn;
        }
        public bool FadeIn { get; private set; }
        protected override bool PrepareDraw() { return true; }
        protected override void DrawFrame(GraphicsCache cache)
        {
            Bitmap image = SourceCore as Bitmap;
            if (IsFinalFrame) IsFinalFrameDrawn = true;
            if (image == null) return;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = FadeIn ? Opacity : 1f - Opacity });
                cache.Graphics.DrawImage(image, Bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>Runs the animations: a window timer sets each one's clock, steps it and ends it after its last frame.</summary>
    public class XtraAnimator
    {
        public const int MaxAnimationCount = 100;
        const int PropertyTagFrameDelay = 0x5100, PropertyTagLoopCount = 0x5101;
        static XtraAnimator current;
        readonly AnimationInfoCollection animations = new AnimationInfoCollection();
        readonly Timer timer = new Timer { Interval = 15 };
        XtraAnimator() { timer.Tick += (s, e) => Step(DateTime.Now.Ticks); }
        public static XtraAnimator Current { get { return current ?? (current = new XtraAnimator()); } }
        public AnimationInfoCollection Animations { get { return animations; } }
        public BaseAnimationInfo Get(ISupportXtraAnimation obj, object animationId) { return animations[obj, animationId]; }
        public void AddAnimation(BaseAnimationInfo info)
        {
            if (info.AnimatedObject != null && !info.AnimatedObject.CanAnimate) return;
            animations.Remove(info.AnimatedObject, info.AnimationId);
            info.BeginTick = DateTime.Now.Ticks;
            info.CurrentTick = info.BeginTick;
            animations.Add(info);
            timer.Start();
        }
        public void AddEditorAnimation(object editor, ISupportXtraAnimation obj, object animationId, IAnimatedItem item, CustomAnimationInvoker invoker)
        {
            AddAnimation(new EditorAnimationInfo(obj, animationId, item, invoker));
        }
        /// <summary>Sets every animation's clock to now and steps it; one whose last frame is reached ends.</summary>
        internal void Step(long now)
        {
            for (int i = animations.Count - 1; i >= 0; i--)
            {
                if (i >= animations.Count) continue;
                BaseAnimationInfo info = animations[i];
                info.CurrentTick = now;
                info.FrameStep();
                info.RaiseOnAnimation();
                ISupportXtraAnimationEx ex = info.AnimatedObject as ISupportXtraAnimationEx;
                if (ex != null) ex.OnFrameStep(info);
                if (!info.IsFinalFrame || info.AnimationType == AnimationType.Cycle || info.DeltaTicks != null && info.UseAlternateCurrentFrame) continue;
                animations.Remove(info);
                info.RaiseOnEndAnimation();
                if (ex != null) ex.OnEndAnimation(info);
            }
            if (animations.Count == 0) timer.Stop();
        }
        public bool DrawFrame(GraphicsCache cache, BaseAnimationInfo info)
        {
            BitmapBaseAnimationInfo bitmapInfo = info as BitmapBaseAnimationInfo;
            return bitmapInfo != null && bitmapInfo.Draw(cache);
        }
        public void Invalidate(Control control, Rectangle bounds)
        {
            if (control != null && !control.IsDisposed) control.Invalidate(bounds);
        }
        public static void RemoveObject(ISupportXtraAnimation obj)
        {
            if (current != null && obj != null) current.animations.Remove(obj);
        }
        public static int GetImageFrameCount(Image image)
        {
            // Mono refuses the time dimension of an image that has none (a still bitmap): that is one frame.
            if (Array.IndexOf(image.FrameDimensionsList, FrameDimension.Time.Guid) < 0) return 1;
            return image.GetFrameCount(FrameDimension.Time);
        }
        /// <summary>The delay of each frame of an animated image, in hundredths of a second; null when it has none.</summary>
        public static int[] GetImageFrameDelay(Image image)
        {
            byte[] data = GetProperty(image, PropertyTagFrameDelay);
            if (data == null) return null;
            int[] delays = new int[data.Length / 4];
            for (int i = 0; i < delays.Length; i++) delays[i] = BitConverter.ToInt32(data, i * 4);
            return delays;
        }
        /// <summary>How many times an animated image asks to be played (0: for ever).</summary>
        public static int GetImageLoopCount(Image image)
        {
            byte[] data = GetProperty(image, PropertyTagLoopCount);
            return data == null || data.Length < 2 ? 0 : BitConverter.ToInt16(data, 0);
        }
        static byte[] GetProperty(Image image, int id)
        {
            if (image == null || Array.IndexOf(image.PropertyIdList, id) < 0) return null;
            return image.GetPropertyItem(id).Value;
        }
    }
}

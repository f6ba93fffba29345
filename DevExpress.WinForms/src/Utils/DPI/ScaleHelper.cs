/*
 * Converts pixel values between 96-DPI units and scaled units, using separate horizontal and
 * vertical factors. The factory methods return the shared NoScale helper for identity or zero
 * factors, and the shared DefaultDpiScale helper for exactly 96 DPI. Otherwise they build a helper
 * from dpi/96, optionally chained onto a previous helper's multiply factor. Each scaling call
 * rounds through Round, which is biased so exact halves go toward zero. The static AllowScale
 * switch disables all scaling. DpiProviderWrapper hands out either a fixed helper built from the
 * skin DPI provider or the helper of a per-monitor provider.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils.DpiAware;
namespace DevExpress.Utils.DPI {
    [
    DebuggerDisplay("ScaleDpi = {ScaleDpi} ScaleFactor = {ScaleFactor}"),
    ]
    public class ScaleHelper {
        #region static
        /// <summary>
        /// When false, every Scale and DeScale method returns its input unchanged.
        /// </summary>
        internal static bool AllowScale = true; 
        /// <summary>
        /// This is subtracted from the 0.5 offset in Round, so a fraction of exactly .5 truncates
        /// down: 12.5 becomes 12.99 and then 12, while 12.52 becomes 13.01 and then 13.
        /// </summary>
        internal static float RoundingConstant = 0.01f;
        /// <summary>
        /// Created lazily on first access by NoScale and DefaultDpiScale, with no locking.
        /// </summary>
        static ScaleHelper noScale, defaultDPIScale;
        static readonly SizeF NoScaleFactor = new SizeF(1.0f, 1.0f);
        /// <summary>
        /// A zero width or height in scale also yields NoScale. For example, (1.5, 1.5) with no
        /// multiply factor gives a new helper whose ScaleDpi is 144.
        /// </summary>
        public static ScaleHelper CreateScaleHelper(SizeF scale, SizeF? multiplyScaleFactor = null) {
            if(scale == NoScaleFactor && (multiplyScaleFactor ?? NoScaleFactor) == NoScaleFactor) {
                return NoScale;
            }
            if(scale.Width == 0 || scale.Height == 0) {
                return NoScale;
            }
            return new ScaleHelper(scale, multiplyScaleFactor);
        }
        /// <summary>
        /// The new multiply factor is the previous helper's multiply factor (or its scale factor if
        /// it has none) times scale. For example, a previous scale of 1.25 with a new scale of 2
        /// gives ScaleFactor 2 and MultiplyScaleFactor 2.5. prevScaleHelper is dereferenced, so it
        /// must not be null.
        /// </summary>
        public static ScaleHelper CreateScaleHelper(SizeF scale, ScaleHelper prevScaleHelper) {
            if(scale.Width == 0 || scale.Height == 0) {
                return NoScale;
            }
            SizeF prevMultiplyScaleFactor = prevScaleHelper.MultiplyScaleFactor ?? prevScaleHelper.ScaleFactor;
            if(scale == NoScaleFactor && prevMultiplyScaleFactor == NoScaleFactor) {
                return NoScale;
            }
            return new ScaleHelper(scale, new SizeF(prevMultiplyScaleFactor.Width * scale.Width, prevMultiplyScaleFactor.Height * scale.Height));
        }
        public static ScaleHelper CreateScaleHelperByDPI(Control control) {
            int currentDPI = DpiUtilities.Default.GetDpi(control);
            return CreateScaleHelperByDPI(currentDPI);
        }
        public static ScaleHelper CreateScaleHelperByDPI(int dpi) {
            return CreateScaleHelperByDPI(new SizeF(dpi, dpi));
        }
        /// <summary>
        /// Exactly 96 returns DefaultDpiScale, whose factor is 1 but whose ScaleDpi is 96, unlike
        /// NoScale's -1. 144 DPI gives a factor of 1.5.
        /// </summary>
        public static ScaleHelper CreateScaleHelperByDPI(SizeF currentDpi) {
            if(currentDpi.Width == 96.0f && currentDpi.Height == 96.0f) return DefaultDpiScale;
            return CreateScaleHelper(new SizeF(currentDpi.Width / 96.0f, currentDpi.Height / 96.0f));
        }
        public static ScaleHelper NoScale {
            get {
                if(noScale == null)
                    noScale = new EmptyScaleHelper();
                return noScale;
            }
        }
        public static ScaleHelper DefaultDpiScale {
            get {
                if(defaultDPIScale == null)
                    defaultDPIScale = new ScaleHelper(new SizeF(1.0f, 1.0f));
                return defaultDPIScale;
            }
        }
        #endregion
        SizeF scale = new SizeF(1.0f, 1.0f);
        readonly SizeF? multiplyScaleFactor;
        /// <summary>
        /// The multiply factor is stored as given, but scale goes through SetScale, so zero
        /// components become 1.
        /// </summary>
        protected internal ScaleHelper(SizeF scale, SizeF? multiplyScaleFactor = null) {
            this.multiplyScaleFactor = multiplyScaleFactor;
            SetScale(scale);
        }
        public SizeF? MultiplyScaleFactor { get { return multiplyScaleFactor; } }
        public virtual void SetScale(SizeF newScale) {
            if(newScale.Width == 0) newScale.Width = 1;
            if(newScale.Height == 0) newScale.Height = 1;
            this.scale = newScale;
        }
        public bool IsEmpty { get { return scale.IsEmpty || scale.Width == 1 && scale.Height == 1; } }
        public SizeF ScaleFactor { get { return scale; } }
        public float ScaleFactorHorz { get { return scale.Width; } }
        public float ScaleFactorVert { get { return scale.Height; } }
        /// <summary>
        /// The horizontal factor times 96, rounded, so 1.25 gives 120.
        /// </summary>
        public virtual int ScaleDpi { get { return Round(ScaleFactorHorz * 96.0f); } }
        public int ScaleHorizontal(int width) { return ScaleHorizontal(width, ScaleFactorHorz); }
        public int ScaleVertical(int height) { return ScaleVertical(height, ScaleFactorVert); }
        public int ScaleHLine(int width) { return ScaleHorizontal(width, ScaleFactorHorz); }
        public int ScaleVLine(int height) { return ScaleVertical(height, ScaleFactorVert); }
        public Rectangle ScaleRectangle(Rectangle bounds) { return ScaleRectangle(bounds, ScaleFactor); }
        public Size ScaleSize(Size size) { return ScaleSize(size, ScaleFactor); }
        /// <summary>
        /// Left and right use the horizontal factor, and top and bottom use the vertical one.
        /// </summary>
        public System.Windows.Forms.Padding ScalePadding(System.Windows.Forms.Padding padding) { return new System.Windows.Forms.Padding(ScaleHorizontal(padding.Left), ScaleVertical(padding.Top), ScaleHorizontal(padding.Right), ScaleVertical(padding.Bottom)); }
        public int DeScaleHorizontal(int width) { return DeScaleHorizontal(width, ScaleFactorHorz); }
        public int DeScaleVertical(int height) { return DeScaleVertical(height, ScaleFactorVert); }
        /// <summary>
        /// 0 and int.MaxValue pass through unchanged, as does a factor of 1. For example, 10 at
        /// 1.25 gives 12.5, which Round turns into 12.
        /// </summary>
        int ScaleHorizontal(int width, float scaleFactor) {
            if(width == 0 || width == int.MaxValue || scaleFactor == 1) return width;
            if(!AllowScale) return width;
            return Round(scaleFactor * width);
        }
        int ScaleVertical(int height, float scaleFactor) {
            if(height == 0 || height == int.MaxValue || scaleFactor == 1) return height;
            if(!AllowScale) return height;
            return Round(scaleFactor * height);
        }
        /// <summary>
        /// Divides instead of multiplying, and a zero factor returns the input rather than dividing
        /// by zero. For example, 15 at 1.25 gives 12.
        /// </summary>
        int DeScaleVertical(int height, float scaleFactor) {
            if(height == 0 || height == int.MaxValue || scaleFactor == 1 || scaleFactor == 0) return height;
            if(!AllowScale) return height;
            return Round(height / scaleFactor);
        }
        int DeScaleHorizontal(int width, float scaleFactor) {
            if(width == 0 || width == int.MaxValue || scaleFactor == 1 || scaleFactor == 0) return width;
            if(!AllowScale) return width;
            return Round(width / scaleFactor);
        }
        Size ScaleSize(Size size, SizeF scaleFactor) {
            if(!AllowScale) return size;
            return new Size(ScaleHorizontal(size.Width, scaleFactor.Width), ScaleVertical(size.Height, scaleFactor.Height));
        }
        /// <summary>
        /// Only the size is scaled, and the location is kept as is.
        /// </summary>
        Rectangle ScaleRectangle(Rectangle bounds, SizeF scaleFactor) {
            if(!AllowScale) return bounds;
            return new Rectangle(bounds.Location, ScaleSize(bounds.Size, scaleFactor));
        }
        /// <summary>
        /// The cast truncates toward zero, and the offset is mirrored for negatives, so -2.5
        /// becomes -2.99 and then -2, matching the positive case.
        /// </summary>
        public static int Round(float val) {
            if(val >= 0) return (int)(val + 0.5f - RoundingConstant);
            else return (int)(val - 0.5f + RoundingConstant);
        }
        public static int Round(double val) {
            if(val >= 0) return (int)(val + 0.5 - RoundingConstant);
            else return (int)(val - 0.5 + RoundingConstant);
        }
        /// <summary>
        /// Backs NoScale. Any SetScale call is forced back to (1,1), and ScaleDpi reports -1 to
        /// mark the absence of scaling.
        /// </summary>
        class EmptyScaleHelper : ScaleHelper {
            internal EmptyScaleHelper() : base(NoScaleFactor) { }
            public override void SetScale(SizeF newScale) {
                base.SetScale(new SizeF(1.0f, 1.0f));
            }
            public override int ScaleDpi { get { return -1; } }
        }
    }
}
namespace DevExpress.Utils.DPI.Internal {
    /// <summary>
    /// ScaleDPI and ScaleFactor ask the active strategy each time, and DpiProvider returns the
    /// wrapper itself.
    /// </summary>
    public class DpiProviderWrapper : IScaleDpiProvider {
        interface IScaleHelperStrategy {
            ScaleHelper GetHelper();
        }
        IScaleHelperStrategy activeStrategy;
        public DpiProviderWrapper() { 
            this.activeStrategy = new DefaultStrategy();
        }
        public DpiProviderWrapper(IScaleDpiProvider dpiProvider) : this() { 
            SetRealDpiProvider(dpiProvider);
        }
        public ScaleHelper ScaleDPI { get { return activeStrategy.GetHelper();  } }
        public float ScaleFactor { get { return activeStrategy.GetHelper().ScaleFactorHorz; } }
        
        public IScaleDpiProvider DpiProvider { get { return this; } }
        /// <summary>
        /// Does nothing unless the process is per-monitor DPI aware. A null provider falls back to
        /// a new default strategy, which reads the skin DPI factor again.
        /// </summary>
        public void SetRealDpiProvider(IScaleDpiProvider dpiProvider) { 
            if (!DpiAwarenessHelper.Default.IsPerMonitor())
                return;
            if (dpiProvider == null) { 
                this.activeStrategy = new DefaultStrategy();
                return;
            }
            this.activeStrategy = new DpiProviderStrategy(dpiProvider);
        }
        class DefaultStrategy : IScaleHelperStrategy {
            readonly ScaleHelper scaleHelper;
            public DefaultStrategy() {
                // The factor is read once here, so later changes to the skin DPI provider don't
                // reach this helper.
                SizeF factor = new SizeF(Skins.DpiProvider.Default.DpiScaleFactor, Skins.DpiProvider.Default.DpiScaleFactor);
                this.scaleHelper = new ScaleHelper(factor);
            }
            public ScaleHelper GetHelper() {
                return scaleHelper;
            }
        }
        class DpiProviderStrategy : IScaleHelperStrategy {
            readonly IScaleDpiProvider provider;
            public DpiProviderStrategy(IScaleDpiProvider provider) {
                this.provider = provider;
            }
            /// <summary>
            /// The provider is queried on every call, so this follows whatever helper the provider
            /// currently returns.
            /// </summary>
            public ScaleHelper GetHelper() { 
                return provider.ScaleDPI;
            }
        }
    }
}

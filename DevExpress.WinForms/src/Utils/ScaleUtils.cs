/*
 * Converts pixel sizes between design values at 96 DPI and the current screen or touch-UI scale.
 * Scale methods multiply by a factor and DeScale methods divide by one, both rounding through
 * Round, and the SizeF forms use separate factors for width and height. The Horizontal and
 * Vertical paths honor the global AllowScale switch, but ScaleValueCore and ScaleValue(float) do
 * not check it. The default factor is system DPI divided by 96, read through a replaceable DPI
 * settings provider, and whether touch UI adds extra scaling comes from a look and feel supplied
 * by a replaceable provider.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Utils.Design;
using DevExpress.LookAndFeel;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
namespace DevExpress.Utils {
	[TypeConverter(typeof(UniversalTypeConverterEx))]
	public class SerializableAppearanceObject : AppearanceObject {
		public SerializableAppearanceObject() { }
	}
}
namespace DevExpress.Utils {
	public static class ScaleUtils {
		/// <summary>
		/// Default multiplier used by the ScaleValue and ScaleSize overloads that take isTouchUI.
		/// </summary>
		const int DefaultTouchUIFactor = 2;
		#region public static methods
		public static bool AllowScale { get { return WindowsFormsSettings.GetAllowAutoScale(); } }
		public static Size ScaleSize(Size size, SizeF scaleFactor) {
			if(!AllowScale) return size;
			return new Size(ScaleHorizontal(size.Width, scaleFactor.Width), ScaleVertical(size.Height, scaleFactor.Height));
		}
		public static Rectangle ScaleRectangle(Rectangle bounds, SizeF scaleFactor) {
			if(!AllowScale) return bounds;
			return new Rectangle(bounds.Location, ScaleSize(bounds.Size, scaleFactor));
		}
		public static int ScaleVertical(int height, float scaleFactor) {
			// 0 and int.MaxValue are never changed by scaling, so int.MaxValue cannot overflow
			// when it is multiplied.
			if(height == 0 || height == int.MaxValue) return height;
			if(!AllowScale) return height;
			return Round(scaleFactor * height);
		}
		public static int ScaleHorizontal(int width, float scaleFactor) {
			if(width == 0 || width == int.MaxValue) return width;
			if(!AllowScale) return width;
			return Round(scaleFactor * width);
		}
		public static Size DeScaleSize(Size size, SizeF scaleFactor) {
			if(!AllowScale) return size;
			return new Size(DeScaleHorizontal(size.Width, scaleFactor.Width), DeScaleVertical(size.Height, scaleFactor.Height));
		}
		public static Rectangle DeScaleRectangle(Rectangle bounds, SizeF scaleFactor) {
			if(!AllowScale) return bounds;
			return new Rectangle(bounds.Location, DeScaleSize(bounds.Size, scaleFactor));
		}
		public static int DeScaleVertical(int height, float scaleFactor) {
			// A zero factor returns the input instead of dividing by zero; otherwise 30 at factor
			// 1.5 gives Round(20) = 20.
			if(height == 0 || height == int.MaxValue || scaleFactor == 0F) return height;
			if(!AllowScale) return height;
			return Round(height / scaleFactor);
		}
		public static int DeScaleHorizontal(int width, float scaleFactor) {
			if(width == 0 || width == int.MaxValue || scaleFactor == 0F) return width;
			if(!AllowScale) return width;
			return Round(width / scaleFactor);
		}
		public static int ScaleValue(int value, bool isTouchUI, float dpiScaleFactor, double touchUIFactor = DefaultTouchUIFactor) {
			// Touch scaling comes first, then DPI: 10 with touch factor 2 and DPI factor 1.5 gives
			// 20, then 30. With AllowScale off, both steps return the value unchanged.
			int touchUIScaledWidth = isTouchUI ? ScaleHorizontal(value, (float)touchUIFactor) : value;
			return ScaleHorizontal(touchUIScaledWidth, dpiScaleFactor);
		}
		public static Size ScaleSize(Size size, bool isTouchUI, float dpiScaleFactor, double touchUIFactor = DefaultTouchUIFactor) {
			return new Size(ScaleValue(size.Width, isTouchUI, dpiScaleFactor, touchUIFactor),
				ScaleValue(size.Height, isTouchUI, dpiScaleFactor, touchUIFactor));
		}
		/// <summary>
		/// Left and right take the horizontal path, and top and bottom take the vertical one.
		/// </summary>
		public static Padding ScalePadding(Padding padding, float scaleFactor) {
			return new Padding(
				ScaleHorizontal(padding.Left, scaleFactor),
				ScaleVertical(padding.Top, scaleFactor),
				ScaleHorizontal(padding.Right, scaleFactor),
				ScaleVertical(padding.Bottom, scaleFactor));
		}
		public static Padding ScalePadding(Padding padding, SizeF scaleFactor) {
			return new Padding(
				ScaleHorizontal(padding.Left, scaleFactor.Width),
				ScaleVertical(padding.Top, scaleFactor.Height),
				ScaleHorizontal(padding.Right, scaleFactor.Width),
				ScaleVertical(padding.Bottom, scaleFactor.Height));
		}
		public static Padding DeScalePadding(Padding padding, float scaleFactor) {
			return new Padding(
				DeScaleHorizontal(padding.Left, scaleFactor),
				DeScaleVertical(padding.Top, scaleFactor),
				DeScaleHorizontal(padding.Right, scaleFactor),
				DeScaleVertical(padding.Bottom, scaleFactor));
		}
		public static Padding DeScalePadding(Padding padding, SizeF scaleFactor) {
			return new Padding(
				DeScaleHorizontal(padding.Left, scaleFactor.Width),
				DeScaleVertical(padding.Top, scaleFactor.Height),
				DeScaleHorizontal(padding.Right, scaleFactor.Width),
				DeScaleVertical(padding.Bottom, scaleFactor.Height));
		}
		/// <summary>
		/// Subtracted before truncation so exact halves round toward zero: 4.5 becomes (int)4.99 =
		/// 4, 4.6 becomes (int)5.09 = 5, and -4.5 becomes (int)-4.99 = -4.
		/// </summary>
		internal static float RoundingConstant = 0.01f;
		public static int Round(float val) {
			if(val >= 0) {
				return (int)(val + 0.5f - RoundingConstant);
			}
			return (int)(val - 0.5f + RoundingConstant);
		}
		public static int Round(double val) {
			if(val >= 0) {
				return (int)(val + 0.5 - RoundingConstant);
			}
			return (int)(val - 0.5 + RoundingConstant);
		}
		static SizeF scaleFactor = SizeF.Empty;
		public static SizeF ScaleFactor {
			get {
				// Computed lazily on first read, and a value with zero width assigned through the
				// setter makes the next read recompute it from system DPI.
				if(scaleFactor.Width == 0) {
					scaleFactor = GetScaleFactor();
				}
				return scaleFactor;
			}
			set {
				scaleFactor = value;
			}
		}
		/// <summary>
		/// Reads GetScaleFactor directly, so this overload and the ScaleValue overloads that take
		/// no factor ignore any value assigned to ScaleFactor and never check AllowScale.
		/// </summary>
		public static float ScaleValue(float value) {
			return value * GetScaleFactor().Width;
		}
		public static int ScaleValue(int value, bool scaleByTouch = false) {
			int result = ScaleValueCore(value, GetScaleFactor().Width);
			if(!scaleByTouch) return result;
			return ScaleValueByTouch(result);
		}
		public static int ScaleValue(int value, float scaleFactor) {
			return ScaleValueCore(value, scaleFactor);
		}
		public static int ScaleHorizontalWithTouchScale(int value, ScaleHelper scaleHelper) {
			// A null helper returns the value with neither DPI nor touch scaling.
			if(scaleHelper == null) return value;
			int result = scaleHelper.ScaleHorizontal(value);
			return ScaleValueByTouch(result);
		}
		public static int ScaleVerticalWithTouchScale(int value, ScaleHelper scaleHelper) {
			if(scaleHelper == null) return value;
			int result = scaleHelper.ScaleVertical(value);
			return ScaleValueByTouch(result);
		}
		private static int ScaleValueByTouch(int result) {
			// The look and feel's own touch factor is applied only when touch UI is on there;
			// otherwise the DPI result is returned as given.
			if(!ActiveLookAndFeel.GetTouchUI()) return result;
			return ScaleValueCore(result, ActiveLookAndFeel.GetTouchScaleFactor());
		}
		public static Size ScaleValue(Size sz, bool scaleByTouch = false) {
			return new Size(ScaleValue(sz.Width, scaleByTouch), ScaleValue(sz.Height, scaleByTouch));
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Size ScaleContentWithTouchScale(Size size) {
			return new Size(ScaleContentWithTouchScale(size.Width), ScaleContentWithTouchScale(size.Height));
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Size ScaleContentWithTouchScale(Size size, SizeF scaleFactor) {
			return new Size(ScaleContentWithTouchScale(size.Width, scaleFactor.Width), ScaleContentWithTouchScale(size.Height, scaleFactor.Height));
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Size ScaleContentWithTouchScale(Size size, ScaleHelper scaleHelper) {
			if(scaleHelper == null) return size;
			return ScaleContentWithTouchScale(size, scaleHelper.ScaleFactor);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int ScaleContentWithTouchScale(int value) {
			return ScaleContentWithTouchScale(value, GetScaleFactor().Width);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int ScaleContentWithTouchScale(int value, ScaleHelper scaleHelper) {
			if(scaleHelper == null) return value;
			return ScaleContentWithTouchScale(value, scaleHelper.ScaleFactor.Width);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int ScaleContentWithTouchScale(int value, float scaleFactor) {
			if(!ActiveLookAndFeel.GetTouchUI()) {
				return ScaleValue(value, isTouchUI: false, dpiScaleFactor: scaleFactor);
			}
			else {
				// With touch UI on, 40 percent of the value also gets the default touch factor of
				// 2 and the rest gets only DPI scaling: 50 at factor 1 splits into 20 and 30, the
				// 20 becomes 40, and the result is 70.
				int dpiScaledValue = Round(value * 0.4);
				return ScaleValue(value - dpiScaledValue, isTouchUI: false, dpiScaleFactor: scaleFactor) + ScaleValue(dpiScaledValue, isTouchUI: true, dpiScaleFactor: scaleFactor);
			}
		}
		public static Padding ScalePadding(Padding padding) {
			return new Padding(ScaleValue(padding.Left), ScaleValue(padding.Top), ScaleValue(padding.Right), ScaleValue(padding.Bottom));
		}
		static int ScaleValueCore(int value, float scaleFactor) {
			return Round(value * scaleFactor);
		}
		static UserLookAndFeel ActiveLookAndFeel { get { return LookAndFeelProvider.LookAndFeel; } }
		#endregion
		public static Rectangle Inflate(Rectangle rect) {
			// Half of the growth goes to each side, with integer division: a 20 x 10 rectangle at
			// factor 1.5 scales to 30 x 15, so w is 5 and h is 2, and the result is 30 x 14 around
			// the same center.
			int w = (ScaleValue(rect.Width) - rect.Width) / 2;
			int h = (ScaleValue(rect.Height) - rect.Height) / 2;
			return Rectangle.Inflate(rect, w, h);
		}
		#region GetScaleFactor
		public static SizeF GetScaleFactor() {
			return GetScaleFactor(GetSystemDPI());
		}
		public static SizeF GetScaleFactor(Size sz) {
			// 96 DPI gives a factor of 1, and 144 gives 1.5.
			return new SizeF(sz.Width / 96f, sz.Height / 96f);
		}
		public static Size GetSystemDPI() {
			return DPISettingsProvider.GetSystemDPI();
		}
		public static Size GetScaleSize(Size size) {
			Size result = Size.Empty;
			// The HDC is released before the shared Graphics because a GDI+ Graphics cannot be
			// used while its HDC is held; the finally block keeps that order even if a lookup
			// throws.
			Drawing.GraphicsInfo.Default.AddGraphics(null);
			IntPtr hdc = Drawing.GraphicsInfo.Default.Graphics.GetHdc();
			try {
				// Convert.ToInt32 rounds halves to even, so 10 at 120 logical pixels per inch
				// gives 12.5 and then 12.
				result = new Size(
				   Convert.ToInt32(size.Width * HdcPixelUtils.GetLogicPixelPerInchX(hdc) / 96d), Convert.ToInt32(size.Height * HdcPixelUtils.GetLogicPixelPerInchY(hdc) / 96d));
			}
			finally {
				Drawing.GraphicsInfo.Default.Graphics.ReleaseHdc(hdc);
				Drawing.GraphicsInfo.Default.ReleaseGraphics();
			}
			return result;
		}
		/// <summary>
		/// True when 10 pixels scale to 12 or more, meaning 120 DPI or above.
		/// </summary>
		public static bool IsLargeFonts { get { return GetScaleSize(new Size(10, 10)).Width >= 12; } }
		#endregion
		public static ILookAndFeelProvider LookAndFeelProviderCore { get; set; }
		/// <summary>
		/// Created on first access when none is assigned. Assigning LookAndFeelProviderCore swaps
		/// in another source for the touch-UI settings, and setting it back to null restores the
		/// default on the next read.
		/// </summary>
		public static ILookAndFeelProvider LookAndFeelProvider { get { return LookAndFeelProviderCore ?? (LookAndFeelProviderCore = new DefaultLookAndFeelProvider()); } }
		public static IDPISettingsProvider DPISettingsProviderCore { get; set; }
		/// <summary>
		/// Same pattern, for the DPI source used by GetSystemDPI and GetScaleFactor.
		/// </summary>
		public static IDPISettingsProvider DPISettingsProvider { get { return DPISettingsProviderCore ?? (DPISettingsProviderCore = new DefaultDPISettingsProvider()); } }
		public interface ILookAndFeelProvider {
			UserLookAndFeel LookAndFeel { get; }
		}
		public abstract class LookAndFeelProviderBase : ILookAndFeelProvider {
			public UserLookAndFeel LookAndFeel { get { return ActiveLookAndFeel; } }
			protected abstract UserLookAndFeel ActiveLookAndFeel { get; }
		}
		public class DefaultLookAndFeelProvider : LookAndFeelProviderBase {
			protected override UserLookAndFeel ActiveLookAndFeel { get { return UserLookAndFeel.Default; } }
		}
		public interface IDPISettingsProvider {
			Size GetSystemDPI();
		}
		public abstract class DPISettingsProviderBase : IDPISettingsProvider {
			public Size GetSystemDPI() {
				return GetSystemDPICore();
			}
			protected abstract Size GetSystemDPICore();
		}
		public class DefaultDPISettingsProvider : DPISettingsProviderBase {
			const int LogPixelsX = 88;
			const int LogPixelsY = 90;
			/// <summary>
			/// Filled on the first call and reused after that, so this provider keeps reporting the
			/// DPI it read then.
			/// </summary>
			Size cachedSize = Size.Empty;
			protected override Size GetSystemDPICore() {
				if(cachedSize.IsEmpty) {
					// A zero window handle gives the screen DC, which the finally block releases
					// even if a query throws.
					IntPtr hdc = (IntPtr)NativeMethods.GetDC(IntPtr.Zero);
					try {
						int dpiX = NativeMethods.GetDeviceCaps(hdc, LogPixelsX);
						int dpiY = NativeMethods.GetDeviceCaps(hdc, LogPixelsY);
						cachedSize = new Size(dpiX, dpiY);
					}
					finally {
						NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
					}
				}
				return cachedSize;
			}
		}
	}
}

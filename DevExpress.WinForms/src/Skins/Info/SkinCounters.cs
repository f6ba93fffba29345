/*
 * Collects diagnostic counts of skin-engine activity in static fields that other code increments;
 * for example, CommonColors increments CreateHashtable when it builds its color map. GetCounters
 * turns the current values into named Counter rows, each tagged as memory traffic, performance or
 * any. Some rows carry a memory size, given either as a total or as count times a per-instance
 * size. Reset zeroes the counters it lists, so values read afterwards cover only activity since
 * that call.
 */
using DevExpress.Data;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
namespace DevExpress.Skins.Info {
	/// <summary>
	/// Static class, so the counters live for the whole process and are shared by every caller and
	/// thread.
	/// </summary>
	public static class SkinCounters {
		/// <summary>
		/// Internal fields, so only this assembly, or one granted internal access, can increment
		/// them; outside readers go through GetCounters.
		/// </summary>
		internal static int LoadBlobCounter;
		internal static int LoadBlobBackgroundThreadCounter;
		internal static int ReadByteCounter;
		internal static int ReadStringCounter;
		internal static int ReadIntCounter;
		/// <summary>
		/// Bitmap counts. CreateBitmap pairs with CreateBitmapMemSize in one "Bitmap" row, while
		/// Dispose, Clone, Colored, Draw, DrawUnscaled and SetPixel each get a row of their own.
		/// </summary>
		internal static int CreateBitmap;
		internal static int CloneBitmapCounter;
		internal static int DrawBitmapCounter;
		internal static int DrawBitmapUnscaledCounter;
		internal static int DisposeBitmapCounter;
		internal static int ColoredBitmapCounter;
		internal static int SetPixelCounter;
		/// <summary>
		/// Passed to Counter as a ready total memory size. Because it is declared long, it binds to
		/// the long overload and is reported unchanged.
		/// </summary>
		internal static long CreateBitmapMemSize;
		internal static int CreateHashtable;
		internal static int CreateMemoryStream;
		internal static int SkinContainerCounter;
		internal static int SkinImageStreamCounter;
		internal static int SkinImageStreamCopyCounter;
		/// <summary>
		/// Like CreateBitmapMemSize and SkinImageImageMemSize, this is a long total passed straight
		/// through as MemSize.
		/// </summary>
		internal static long SkinImageStreamMemCounter;
		/// <summary>
		/// Most creation counters pair a plain count with a Clone or Copy count. The plain counts
		/// for SkinOffset, SkinSize, their Touch variants, SkinColor, SkinBorder,
		/// SkinBuilderElementInfo and SkinPaddingEdges are reported with that type's MemSize as the
		/// third argument.
		/// </summary>
		internal static int SkinOffsetCounter;
		internal static int SkinOffsetCloneCounter;
		internal static int SkinSizeCounter;
		internal static int SkinSizeCloneCounter;
		internal static int SkinSizeTouchCounter;
		internal static int SkinSizeTouchCloneCounter;
		internal static int SkinOffsetTouchCounter;
		internal static int SkinOffsetTouchCloneCounter;
		internal static int SkinImageCounter;
		internal static int SkinImage_ImgMgnClr_Counter;
		internal static int SkinImage_ImgName_Counter;
		internal static int SkinImageCloneCounter;
		internal static int SkinImageCreateImageCount;
		internal static long SkinImageImageMemSize;
		internal static int SkinColorCounter;
		internal static int SkinColorCloneCounter;
		internal static int SkinBorderCounter;
		internal static int SkinBorderCloneCounter;
		internal static int SkinElementCounter;
		internal static int SkinElementCopyCounter;
		internal static int SkinBuilderElementInfoCounter;
		internal static int SkinPaddingEdgesCounter;
		internal static int SkinPaddingEdgesEmpty;
		internal static int SkinPaddingEdgesChangedCounter;
		internal static int SkinPaddingEdgesCloneCounter;
		internal static int SkinInfoCounter;
		internal static int SkinCustomPropertiesCounter;
		internal static int SkinCustomPropertiesSetPropertyCounter;
		internal static int SkinCustomPropertiesCloneCounter;
		internal static int SkinColorsCounter;
		internal static int SkinColorsCloneCounter;
		internal static int SkinRestrictedColorsCounter;
		internal static int SkinRestrictedColorsCloneCounter;
		internal static int SkinPropertiesCounter;
		internal static int SkinPropertiesCloneCounter;
		internal static int SvgPaletteCounter;
		internal static int SvgColorCounter;
		internal static int SvgPaletteDictionaryCounter;
		internal static int SvgPaletteDictionaryCloneCounter;
		internal static int ScaledInfoDictionaryCounter;
		internal static int ScaledInfoDictionaryCopyCounter;
		/// <summary>
		/// GetSkin and the StyleChanged counters are reported as Performance rather than as memory
		/// traffic.
		/// </summary>
		internal static int GetSkinCounter;
		internal static int StyleChangedSubscriptionAddCounter;
		internal static int StyleChangedSubscriptionRemoveCounter;
		internal static int StyleChangedSubscriptionCounter;
		internal static int StyleChangedRaiseCounter;
		/// <summary>
		/// Reported under the label "StyleChanged(Time, ms)" as a Performance row, so it holds a
		/// duration in that unit rather than a count.
		/// </summary>
		internal static int StyleChangedTime;
		/// <summary>
		/// These two split images by bit depth and are reported as "32bpp" and "24bpp".
		/// </summary>
		internal static int SkinImage32Counter;
		internal static int SkinImage24Counter;
		/// <summary>
		/// Four draw-path counters, split by whether the image is scaled and whether it is
		/// transparent, as their report labels show.
		/// </summary>
		internal static int SkinDrawNonScaleNonTransparentCounter;
		internal static int SkinDrawNonScaleTransparentCount;
		internal static int SkinDrawScaleNonTransparentCounter;
		internal static int SkinDrawScaleTransparentCounter;
		internal static int SkinDrawImageSolidColorCounter;
		internal static int SkinGenerateImageFromSolidColor;
		/// <summary>
		/// Zeroes the counters assigned below, using grouped chained assignments. Only the fields
		/// named here are cleared, so a new counter needs a line here as well as a yield in
		/// GetCounters to be both reset and reported.
		/// </summary>
		public static void Reset() {
			LoadBlobCounter = LoadBlobBackgroundThreadCounter = 0;
			SkinContainerCounter = 0;
			ReadByteCounter = 0;
			ReadIntCounter = 0;
			ReadStringCounter = 0;
			GetSkinCounter = 0;
			StyleChangedSubscriptionRemoveCounter = StyleChangedSubscriptionAddCounter = StyleChangedSubscriptionCounter = StyleChangedRaiseCounter = StyleChangedTime = 0;
			DisposeBitmapCounter = CloneBitmapCounter = CreateBitmap = 0;
			DrawBitmapUnscaledCounter = DrawBitmapCounter = SetPixelCounter = 0;
			CreateBitmapMemSize = 0;
			CreateHashtable = CreateMemoryStream = 0;
			SkinImageStreamCounter = SkinImageStreamCopyCounter = 0;
			SkinOffsetCounter = SkinOffsetCloneCounter = 0;
			SkinOffsetTouchCounter = SkinOffsetTouchCloneCounter = 0;
			SkinSizeCounter = SkinSizeCloneCounter = 0;
			SkinSizeTouchCounter = SkinSizeTouchCloneCounter = 0;
			SkinImageCloneCounter = SkinImage_ImgName_Counter = SkinImage_ImgMgnClr_Counter = SkinImageCounter = 0;
			SkinImageCreateImageCount = 0;
			SkinImageImageMemSize = 0;
			SkinColorCounter = SkinColorCloneCounter = 0;
			SkinBorderCounter = SkinBorderCloneCounter = 0;
			SkinElementCounter = SkinElementCopyCounter = 0;
			SkinInfoCounter = 0;
			SkinBuilderElementInfoCounter = 0;
			SkinPaddingEdgesChangedCounter = SkinPaddingEdgesCloneCounter = SkinPaddingEdgesEmpty = SkinPaddingEdgesCounter = 0;
			SkinCustomPropertiesSetPropertyCounter = SkinCustomPropertiesCloneCounter = SkinCustomPropertiesCounter = 0;
			SkinColorsCounter = SkinColorsCloneCounter = 0;
			SkinRestrictedColorsCounter = SkinRestrictedColorsCloneCounter = 0;
			SkinPropertiesCounter = SkinPropertiesCloneCounter = 0;
			SvgPaletteCounter = 0;
			SvgColorCounter = 0;
			SvgPaletteDictionaryCounter = SvgPaletteDictionaryCloneCounter = 0;
			ScaledInfoDictionaryCounter = ScaledInfoDictionaryCopyCounter = 0;
			SkinImage32Counter = SkinImage24Counter = 0;
			SkinDrawScaleTransparentCounter = SkinDrawScaleNonTransparentCounter = SkinDrawNonScaleTransparentCount = SkinDrawNonScaleNonTransparentCounter = 0;
			SkinDrawImageSolidColorCounter = 0;
			SkinGenerateImageFromSolidColor = 0;
		}
		/// <summary>
		/// An iterator: nothing is read until enumeration, and each Counter captures its field's
		/// value at the moment it is yielded, so counts that change mid-enumeration give a mixed
		/// snapshot. Rows given no CounterType fall to the constructors' default, MemoryTraffic.
		/// </summary>
		public static IEnumerable<Counter> GetCounters() {
			// LoadBlob rows, reported as Performance counters; the second counts loads off the GUI
			// thread, as its label says.
			yield return new Counter("LoadBlob", CounterType.Performance, LoadBlobCounter);
			yield return new Counter("LoadBlob(Non-GUI Thread)", CounterType.Performance, LoadBlobBackgroundThreadCounter);
			yield return new Counter("SkinContainer", CounterType.MemoryTraffic, SkinContainerCounter);
			yield return new Counter("ReadByte", CounterType.Performance, ReadByteCounter);
			yield return new Counter("ReadInt", CounterType.Performance, ReadIntCounter);
			yield return new Counter("ReadString", CounterType.Performance, ReadStringCounter);
			yield return new Counter("GetSkin", CounterType.Performance, GetSkinCounter);
			yield return new Counter("StyleChanged(Add)", CounterType.Performance, StyleChangedSubscriptionAddCounter);
			yield return new Counter("StyleChanged(Remove)", CounterType.Performance, StyleChangedSubscriptionRemoveCounter);
			yield return new Counter("StyleChanged(Total)", CounterType.Performance, StyleChangedSubscriptionCounter);
			yield return new Counter("StyleChanged(Time, ms)", CounterType.Performance, StyleChangedTime);
			yield return new Counter("OnStyleChanged", CounterType.Performance, StyleChangedRaiseCounter);
			// CreateBitmapMemSize is long, so this call picks the overload that stores the total
			// as given rather than multiplying it by the count.
			yield return new Counter("Bitmap", CreateBitmap, CreateBitmapMemSize);
			yield return new Counter("Bitmap(Dispose)", DisposeBitmapCounter);
			yield return new Counter("Bitmap(Clone)", CloneBitmapCounter);
			yield return new Counter("Bitmap(Colored)", ColoredBitmapCounter);
			yield return new Counter("Bitmap(Draw)", CounterType.Performance, DrawBitmapCounter);
			yield return new Counter("Bitmap(DrawUnscaled)", CounterType.Performance, DrawBitmapUnscaledCounter);
			yield return new Counter("Bitmap(SetPixel)", CounterType.Performance, SetPixelCounter);
			yield return new Counter("Hashtable", CreateHashtable);
			yield return new Counter("MemoryStream", CreateMemoryStream);
			yield return new Counter("SkinImageStream", SkinImageStreamCounter);
			yield return new Counter("SkinImageStream(Copy)", SkinImageStreamCopyCounter, SkinImageStreamMemCounter);
			// The third argument is a per-instance size. When it is an int, MemSize becomes count
			// times size; for example, 10 instances at 16 bytes give 160.
			yield return new Counter("SkinOffset", SkinOffsetCounter, SkinOffset.MemSize);
			yield return new Counter("SkinOffsetClone", SkinOffsetCloneCounter);
			yield return new Counter("SkinOffsetTouch", SkinOffsetTouchCounter, SkinOffsetTouch.MemSize);
			yield return new Counter("SkinOffsetTouchClone", SkinOffsetTouchCloneCounter);
			yield return new Counter("SkinSize", SkinSizeCounter, SkinSize.MemSize);
			yield return new Counter("SkinSizeClone", SkinSizeCloneCounter);
			yield return new Counter("SkinSizeTouch", SkinSizeTouchCounter, SkinSizeTouch.MemSize);
			yield return new Counter("SkinSizeTouchClone", SkinSizeTouchCloneCounter);
			yield return new Counter("SkinImage", SkinImageCounter);
			yield return new Counter("SkinImage_Image", SkinImage_ImgMgnClr_Counter);
			yield return new Counter("SkinImage_ImageName", SkinImage_ImgName_Counter);
			yield return new Counter("SkinImageClone", SkinImageCloneCounter);
			yield return new Counter("SkinImageCreate", SkinImageCreateImageCount, SkinImageImageMemSize);
			yield return new Counter("SkinColor", SkinColorCounter, SkinColor.MemSize);
			yield return new Counter("SkinColorClone", SkinColorCloneCounter);
			yield return new Counter("SkinBorder", SkinBorderCounter, SkinBorder.MemSize);
			yield return new Counter("SkinBorderClone", SkinBorderCloneCounter);
			yield return new Counter("SkinElement", SkinElementCounter);
			yield return new Counter("SkinElementCopy", SkinElementCopyCounter);
			yield return new Counter("SkinBuilderElementInfo", SkinBuilderElementInfoCounter, SkinBuilderElementInfo.MemSize);
			yield return new Counter("ScaledInfoDictionary", ScaledInfoDictionaryCounter);
			yield return new Counter("ScaledInfoDictionaryCopy", ScaledInfoDictionaryCopyCounter);
			yield return new Counter("SkinPaddingEdges", SkinPaddingEdgesCounter, SkinPaddingEdges.MemSize);
			yield return new Counter("SkinPaddingEdges(Empty)", SkinPaddingEdgesEmpty);
			yield return new Counter("SkinPaddingEdgesClone", SkinPaddingEdgesCloneCounter);
			// CounterType.Any is used only for the two change counters, padding-edge changes and
			// custom-property sets.
			yield return new Counter("SkinPaddingEdgesChanged", CounterType.Any, SkinPaddingEdgesChangedCounter);
			yield return new Counter("SkinInfo", SkinInfoCounter);
			yield return new Counter("SkinCustomProperties", SkinCustomPropertiesCounter);
			yield return new Counter("SkinProperties_SetProperty", CounterType.Any, SkinCustomPropertiesSetPropertyCounter);
			yield return new Counter("SkinCustomPropertiesClone", SkinCustomPropertiesCloneCounter);
			yield return new Counter("SkinColors", SkinColorsCounter);
			yield return new Counter("SkinColorsClone", SkinColorsCloneCounter);
			yield return new Counter("SkinRestrictedColors", SkinRestrictedColorsCounter);
			yield return new Counter("SkinRestrictedColorsClone", SkinRestrictedColorsCloneCounter);
			yield return new Counter("SkinProperties", SkinPropertiesCounter);
			yield return new Counter("SkinPropertiesClone", SkinPropertiesCloneCounter);
			yield return new Counter("SvgColor", SvgColorCounter);
			yield return new Counter("SvgPalette", SvgPaletteCounter);
			yield return new Counter("SvgPaletteDictionary", SvgPaletteDictionaryCounter);
			yield return new Counter("SvgPaletteDictionaryClone", SvgPaletteDictionaryCloneCounter);
			yield return new Counter("SkinImage32bpp", SkinImage32Counter);
			yield return new Counter("SkinImage24bpp", SkinImage24Counter);
			yield return new Counter("SkinDrawNonScaleNonTransparent", SkinDrawNonScaleNonTransparentCounter);
			yield return new Counter("SkinDrawNonScaleTransparent", SkinDrawNonScaleTransparentCount);
			yield return new Counter("SkinDrawScaleNonTransparent", SkinDrawScaleNonTransparentCounter);
			yield return new Counter("SkinDrawScaleTransparent", SkinDrawScaleTransparentCounter);
			yield return new Counter("SkinDrawImageSolidColor", SkinDrawImageSolidColorCounter);
			yield return new Counter("SkinGenerateImageFromSolidColor", SkinGenerateImageFromSolidColor);
		}
		/// <summary>
		/// One report row holding a name, a count, an optional memory size and a category. The
		/// properties have private setters, so values are fixed once the row is constructed.
		/// </summary>
		public class Counter {
			/// <summary>
			/// Count-only row tagged MemoryTraffic; MemSize stays 0.
			/// </summary>
			public Counter(string name, int value) : this(name, CounterType.MemoryTraffic, value) {
			}
			/// <summary>
			/// Sets the category explicitly and leaves MemSize at 0.
			/// </summary>
			public Counter(string name, CounterType type, int value) {
				Type = type;
				Name = name;
				Value = value;
			}
			/// <summary>
			/// Treats memSize as the size of one instance and multiplies it by value. Type is not
			/// set, so it keeps default(CounterType), the first member, MemoryTraffic. For example,
			/// value 25 and memSize 8 give a MemSize of 200.
			/// </summary>
			public Counter(string name, int value, int memSize) {
				Name = name;
				Value = value;
				MemSize = value * memSize;
			}
			/// <summary>
			/// Takes memSize as an already-summed total and does not scale it by value; Type also
			/// defaults to MemoryTraffic.
			/// </summary>
			public Counter(string name, int value, long memSize) {
				Name = name;
				Value = value;
				MemSize = memSize;
			}
			public string Name { get; private set; }
			public int Value { get; private set; }
			public long MemSize { get; private set; }
			/// <summary>
			/// Browsable(false) hides the category from property grids and similar browsers.
			/// </summary>
			[Browsable(false)]
			public CounterType Type { get; private set; }
		}
		/// <summary>
		/// The Display attributes supply user-facing category names. MemoryTraffic is the zero
		/// value, which is why constructors that skip Type still produce MemoryTraffic.
		/// </summary>
		public enum CounterType {
			[Display(Name = "Memory Traffic")]
			MemoryTraffic,
			[Display(Name = "Performance")]
			Performance,
			[Display(Name = "Any")]
			Any
		}
	}
}

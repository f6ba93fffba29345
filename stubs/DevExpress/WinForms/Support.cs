// Stand-in for DevExpress WinForms utility helpers that 001's Utils, Skins and editor files call (hash combining, image
// checks and loading, control placement, object text, small LINQ-style extensions). Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Combines hash codes the FNV way.</summary>
    public static class HashCodeHelper
    {
        public static int StartGeneric(string seed) { return Combine(unchecked((int)2166136261), seed == null ? 0 : seed.GetHashCode()); }
        public static int FinishGeneric<T1, T2>(int seed, T1 value1, T2 value2)
        {
            return Combine(Combine(seed, value1 == null ? 0 : value1.GetHashCode()), value2 == null ? 0 : value2.GetHashCode());
        }
        public static int CalcHashCode2(int seed, params int[] hashes)
        {
            int result = seed;
            foreach (int hash in hashes) result = Combine(result, hash);
            return result;
        }
        private static int Combine(int seed, int hash) { return unchecked((seed ^ hash) * 16777619); }
    }

    /// <summary>Checks on GDI+ images.</summary>
    public static class ImageGuard
    {
        /// <summary>True for a null image and for one that was disposed (GDI+ then throws on reading its size).</summary>
        public static bool IsDisposedOrInvalid(Image image)
        {
            if (image == null) return true;
            try { return image.Width <= 0; }
            catch (ArgumentException) { return true; }
        }
    }

    public static class ImageTool
    {
        public static Image ImageFromStream(Stream stream) { return stream == null ? null : Image.FromStream(stream); }
    }

    public static class ImageHelper
    {
        /// <summary>A copy of the image whose bottom-left pixel color is made transparent.</summary>
        public static Image MakeTransparent(Image source, bool dispose)
        {
            Bitmap bitmap = source as Bitmap;
            if (bitmap == null) return source;
            Bitmap result = new Bitmap(bitmap);
            result.MakeTransparent(result.GetPixel(0, result.Height - 1));
            if (dispose) source.Dispose();
            return result;
        }
        /// <summary>An image collection cut from a strip image kept as a manifest resource; empty when the resource is not there.</summary>
        public static ImageCollection CreateImageCollectionFromResources(string resourceName, Assembly assembly, Size imageSize, Color transparentColor)
        {
            var collection = new ImageCollection { ImageSize = imageSize, TransparentColor = transparentColor };
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null) return collection;
                using (var strip = new Bitmap(stream))
                    for (int x = 0; x + imageSize.Width <= strip.Width; x += imageSize.Width)
                    {
                        Bitmap image = strip.Clone(new Rectangle(x, 0, imageSize.Width, Math.Min(imageSize.Height, strip.Height)), strip.PixelFormat);
                        if (!transparentColor.IsEmpty) image.MakeTransparent(transparentColor);
                        collection.Images.InnerImages.Add(new ImageInfo(string.Empty, image));
                    }
            }
            return collection;
        }
    }

    public static class OptionsHelper
    {
        /// <summary>The object's browsable properties that differ from their default, as "Name = value" pairs.</summary>
        public static string GetObjectText(object obj)
        {
            if (obj == null) return string.Empty;
            var parts = new List<string>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
                if (property.IsBrowsable && property.ShouldSerializeValue(obj)) parts.Add(property.Name + " = " + property.GetValue(obj));
            return string.Join(", ", parts);
        }
    }

    /// <summary>Finds the image provider an images assembly declares; without the DevExpress images assembly there is none.</summary>
    public static class AssemblyServiceClassAttribute
    {
        public static IDXImagesProvider CreateDXImagesProvider(Assembly assembly)
        {
            if (assembly == null) return null;
            foreach (Type type in assembly.GetExportedTypes())
                if (typeof(IDXImagesProvider).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    return (IDXImagesProvider)Activator.CreateInstance(type);
            return null;
        }
    }

    /// <summary>The halves of a Windows message parameter.</summary>
    public static class Win32
    {
        public static int LoWord(IntPtr value) { return unchecked((short)(long)value); }
        public static int HiWord(IntPtr value) { return unchecked((short)((long)value >> 16)); }
    }

    public static class ControlUtils
    {
        /// <summary>Keeps a popup of the given size at the location on the screen that holds the owner.</summary>
        public static Point CalcLocation(Point location, Point ownerLocation, Size size)
        {
            Rectangle area = Screen.FromPoint(ownerLocation).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(location.X, area.Right - size.Width));
            int y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - size.Height));
            return new Point(x, y);
        }
    }
}

namespace DevExpress.Utils
{
    /// <summary>The framing of images streamed one after another: a 4-byte little-endian length before each image.</summary>
    public static class ImageStreamerTools
    {
        public static int GetSize(byte[] data, int offset) { return BitConverter.ToInt32(data, offset); }
        public static byte[] GetSize(int size) { return BitConverter.GetBytes(size); }
        /// <summary>The encoder of the image's own format, PNG when the format has none.</summary>
        public static ImageCodecInfo GetCodec(Image image)
        {
            ImageCodecInfo png = null;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == image.RawFormat.Guid) return codec;
                if (codec.FormatID == ImageFormat.Png.Guid) png = codec;
            }
            return png;
        }
    }

    public static class AssemblyHelper
    {
        public static string GetPartialName(Assembly assembly) { return assembly.GetName().Name; }
        /// <summary>The DevExpress assembly of that name, or null when it cannot be loaded.</summary>
        public static Assembly LoadDXAssembly(string partialName)
        {
            try { return Assembly.Load(partialName); }
            catch (IOException) { return null; }
            catch (BadImageFormatException) { return null; }
        }
        /// <summary>The manifest resource whose name ends with the path (dots for slashes), optionally ignoring case.</summary>
        public static Stream GetResourceStream(Assembly assembly, string path, bool ignoreCase)
        {
            string suffix = path.Replace('/', '.').Replace('\\', '.').TrimStart('.');
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (string name in assembly.GetManifestResourceNames())
                if (name.EndsWith(suffix, comparison)) return assembly.GetManifestResourceStream(name);
            return null;
        }
    }

    public static class FontGuard
    {
        /// <summary>A key that tells fonts apart: the GDI handle on Windows, the font's identity elsewhere.</summary>
        public static IntPtr GetHandle(Font font) { return font == null ? IntPtr.Zero : new IntPtr(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(font)); }
    }

    public static class EnumerableExtensions
    {
        /// <summary>The items and, after each, the flattened children it has.</summary>
        public static IEnumerable<T> Flatten<T>(IEnumerable<T> source, Func<T, IEnumerable<T>> children)
        {
            foreach (T item in source)
            {
                yield return item;
                IEnumerable<T> inner = children(item);
                if (inner != null) foreach (T child in Flatten(inner, children)) yield return child;
            }
        }
    }
}

namespace DevExpress.Utils.Design
{
    /// <summary>Resolves the design-time assemblies a designer asks for; at run time there are none to resolve.</summary>
    public static class DXAssemblyResolverEx
    {
        public static void Init() { }
    }
}

namespace DevExpress.Utils.Diagnostics
{
    public static class MemoryControllerHelper
    {
        /// <summary>The part of the process's user-mode address space that is neither reserved nor committed, in bytes.</summary>
        public static long GetAvailableVirtualMemory()
        {
            long userSpace = Environment.Is64BitProcess ? 128L << 40 : 2L << 30;
            using (var process = System.Diagnostics.Process.GetCurrentProcess())
                return Math.Max(0, userSpace - process.VirtualMemorySize64);
        }
    }
}

namespace DevExpress.Utils.Extensions
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in new List<T>(source)) action(item);
        }
        public static T CastTo<T>(this object obj) { return (T)obj; }
        public static void Fill<T>(this Queue<T> queue, System.Collections.IEnumerable items) { foreach (T item in items) queue.Enqueue(item); }
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> match)
        {
            for (int i = 0; i < list.Count; i++) if (match(list[i])) return i;
            return -1;
        }
        /// <summary>The selected value of the first matching item, or the default when none matches.</summary>
        public static TResult Find<T, TResult>(this IEnumerable<T> source, Func<T, bool> match, Func<T, TResult> selector)
        {
            foreach (T item in source) if (match(item)) return selector(item);
            return default(TResult);
        }
        public static Size Scale(this Size size, double factor) { return new Size((int)Math.Round(size.Width * factor), (int)Math.Round(size.Height * factor)); }
        public static Size Scale(this Size size, float factor) { return Scale(size, (double)factor); }
    }
}

namespace DevExpress.Data.Helpers
{
    public static class SyncHelper
    {
        /// <summary>The current thread's synchronization context, or null when it has none.</summary>
        public static System.Threading.SynchronizationContext TryCaptureSynchronizationContext() { return System.Threading.SynchronizationContext.Current; }
    }
}

namespace DevExpress.Data
{
    public static class ListDataControllerHelper
    {
        /// <summary>
        /// The type of a data source's rows: the element type of an array or a generic list/enumerable, else the type of
        /// its integer indexer. isTypedList tells that the source describes its own rows (ITypedList).
        /// </summary>
        public static Type GetRowType(Type dataSourceType, out bool isTypedList)
        {
            isTypedList = typeof(ITypedList).IsAssignableFrom(dataSourceType);
            if (dataSourceType.IsArray) return dataSourceType.GetElementType();
            foreach (Type type in new[] { dataSourceType }.Concat(dataSourceType.GetInterfaces()))
                if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IList<>) || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
                    return type.GetGenericArguments()[0];
            PropertyInfo indexer = dataSourceType.GetProperty("Item", new[] { typeof(int) });
            return indexer != null && indexer.PropertyType != typeof(object) ? indexer.PropertyType : null;
        }
    }
}

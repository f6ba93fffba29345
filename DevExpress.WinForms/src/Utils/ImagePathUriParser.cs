/*
 * Loads an image described by a URI from the embedded resources of the assembly that defines a
 * given type. ParseUri splits the URI into a resource path and a query string. FillFromString
 * decodes the query into the shared parameters table, and GetLocalPath, GetStream and IsSvgImage
 * then read the name, format and size from that table. SVG images are rendered at several
 * DPI-scaled sizes, and other formats are loaded as a bitmap. The table is cleared on each parse,
 * so each call's lookups see only that call's query.
 */
namespace DevExpress.Utils {
    using System;
    using System.Linq;
    using System.IO;
    using System.Reflection;
    using System.Drawing;
    using System.Text;
    using System.Collections;
    using DevExpress.Utils.Svg;
    using DevExpress.Skins;
    using DevExpress.Utils.Design;
    public class ImagePathUriParser {
        const string NameKey = "name";
        const string SizeKey = "size";
        const string FormatKey = "format";
        const string SvgExt = "svg";
        Hashtable parameters = new Hashtable();
        public DxImageUriData ParseUri(Uri sourceUri, Type resourceType, ISvgPaletteProvider paletteProvider = null) {
            DxImageUriData result = new DxImageUriData();
            string path = sourceUri.Host;
            string q = sourceUri.Query;
            string localPath = sourceUri.LocalPath;
            // For file URIs the query can end up inside LocalPath, so it is split off at the first
            // '?'. Without one, the path is made absolute.
            if (sourceUri.IsFile) {
                var queryIndex = localPath.IndexOf('?');
                if(queryIndex < 0) {
					path = Path.GetFullPath(localPath);
				} else {
                    path = localPath.Substring(0, queryIndex);
					q = localPath.Substring(queryIndex);
                }
            }            
            else if (localPath.Contains("/") && localPath.Length > 1) {
                // For other URIs the host is the first part of the path, and the local path is
                // appended when it is more than a lone '/'.
                path += localPath;
            }
            FillFromString(q);
            path = path.Replace(" ", "%20");
            Stream stream = GetStream(path, sourceUri.IsFile, resourceType);
            // When no resource matches, or resourceType is null, an empty result is returned.
            if(stream == null) return result;
            if(IsSvgImage(path)) {
                SvgBitmap svgBitmap = SvgBitmap.FromStream(stream);
                Size size = GetImageSize(parameters[SizeKey] as string, svgBitmap.SvgImage);
                float scaleFactor = DpiProvider.Default.DpiScaleFactor;
                // Example: size=24x24 at scale factor 1.5 gives a 36x36 default image, a 48x48
                // large image and a 24x24 small image.
                result.DefaultImage = svgBitmap.Render(new Size((int)(size.Width * scaleFactor), (int)(size.Height * scaleFactor)), paletteProvider);                
                result.LargeImage = svgBitmap.Render(new Size((int)(32 * scaleFactor), (int)(32 * scaleFactor)), paletteProvider);                
                result.Image = svgBitmap.Render(new Size((int)(16 * scaleFactor), (int)(16 * scaleFactor)), paletteProvider);
                // ImageSize is set only for a requested size of 16x16; other sizes leave it
                // unchanged.
                if (size.Width == 16 && size.Height == 16) {
                    result.ImageSize = ImageSize.Size16;
                }
                result.SvgBitmap = svgBitmap;
                result.SvgImageSize = size;
                result.HasSvgImage = true;
            }
            else {
                result.DefaultImage = Image.FromStream(stream);
            }
            if (stream != null) {
                stream.Close();
            }  
            return result;
        }
        protected bool IsSvgImage(string path) {
            var name = parameters[NameKey] as string ?? string.Empty;
            var format = parameters[FormatKey] as string ?? string.Empty;
            // An image counts as SVG when the format parameter is exactly "svg" or the name or
            // path ends with "svg", compared case-sensitively.
            return format.Equals(SvgExt) || name.EndsWith(SvgExt) || path.EndsWith(SvgExt);
        }
        protected virtual string GetLocalPath(string path, bool isFile) {
            string name = parameters[NameKey] as string;
            string format = parameters[FormatKey] as string;
            string result = path;
            // Example: path "Images", name "Add" and format "svg" give "Images.Add.svg" for a
            // resource and "Images\Add.svg" for a file.
            string dot = isFile ? "\\" : ".";
            if(!string.IsNullOrEmpty(name)) {
                result = result + dot + name;
            }
            if(!string.IsNullOrEmpty(format)) {
                result = result + "." + format;
            }
            return result;
        }
        Stream GetStream(string path, bool isFile, Type resourceType) {
            string localPath = GetLocalPath(path, isFile);
            Stream stream = null;
            if(resourceType == null) return stream;
            Assembly asm = Assembly.GetAssembly(resourceType);
            string[] names = asm.GetManifestResourceNames();
            // Lookup order is an exact case-insensitive name match, then
            // AssemblyHelper.GetResourceStream, then the first resource name contained anywhere in
            // the local path.
            string resourceName = names.FirstOrDefault(x => string.Equals(x, localPath, StringComparison.CurrentCultureIgnoreCase));
            if(resourceName != null)
                stream = asm.GetManifestResourceStream(resourceName);
            if (stream == null)
                stream = AssemblyHelper.GetResourceStream(asm, localPath, true);
            if(stream == null)
                resourceName = names.FirstOrDefault(x => localPath.IndexOf(x, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if(resourceName != null)
                stream = asm.GetManifestResourceStream(resourceName);
            return stream;
        }
        Size GetImageSize(string sizeString, SvgImage svgImage) {
            if(!string.IsNullOrEmpty(sizeString)) {
                // A value like "24x16" yields 24 by 16. Any other shape, or no size parameter,
                // uses the SVG's own width and height truncated to int.
                string[] str = sizeString.Split(new char[] { 'x' });
                if(str.Count() == 2) {
                    int width = int.Parse(str[0]);
                    int height = int.Parse(str[1]);
                    return new Size(width, height);
                }
            }
            return new Size((int)svgImage.Width, (int)svgImage.Height);
        }
        void FillFromString(string query) {
            parameters.Clear();
            if(query.Length > 0 && query[0] == '?') {
                query = query.Substring(1);
            }
            int length = query == null ? 0 : query.Length;
            // Each pass reads one '&'-separated pair, and the first '=' splits the name from the
            // value; later '=' signs stay in the value. Pairs without '=' are dropped because
            // their name stays null. Example: "?name=Add&format=svg" fills name with "Add" and
            // format with "svg".
            for(int pos = 0; pos < length; pos++) {
                int namePos = pos;
                int valuePos = -1;
                for(; pos < length; pos++) {
                    char ch = query[pos];
                    if(ch == '=') {
                        if(valuePos < 0) valuePos = pos;
                    }
                    else if(ch == '&') {
                        break;
                    }
                }
                string name = null;
                string value = null;
                if(valuePos >= 0) {
                    name = UrlDecode(query.Substring(namePos, valuePos - namePos));
                    value = UrlDecode(query.Substring(valuePos + 1, pos - valuePos - 1));
                }
                else {
                    value = UrlDecode(query.Substring(namePos, pos - namePos));
                }
               
                if(name != null) {
                    // Names are lowercased and trimmed so lookups with the lowercase key constants
                    // match. A repeated name makes Hashtable.Add throw.
                    name = name.ToLower().Trim();
                    value = value.Trim();
                    parameters.Add(name, value);
                }
                // A trailing '&' is recorded as an empty key with an empty value.
                if(pos == length - 1 && query[pos] == '&') {
                    parameters[string.Empty] = string.Empty;
                }
            }
        }
        /// <summary>
        /// A '+' becomes a space and %XX becomes one byte. Consecutive bytes are collected and
        /// decoded together with Encoding.Default, so a multibyte sequence spread over several %XX
        /// groups comes out as one character.
        /// </summary>
        string UrlDecode(string value) {
            Encoding encoding = Encoding.Default;
            if(value == null) return null;
            int count = value.Length;
            UrlDecoder helper = new UrlDecoder(count, encoding);
            for(int i = 0; i < count; i++) {
                char ch = value[i];
                if(ch == '+') {
                    ch = ' ';
                }
                else if(ch == '%' && i < count - 2) {
                    // A '%' that is not followed by two hex digits, or that sits within the last
                    // two characters, is kept as a literal '%'.
                    int high = HexToInt(value[i + 1]);
                    int low = HexToInt(value[i + 2]);
                    if(high >= 0 && low >= 0) {
                        byte b = (byte)((high << 4) | low);
                        i += 2;
                        helper.AddByte(b);
                        continue;
                    }
                }
                // The mask keeps only the bits above the lowest seven. Characters below 128 are
                // therefore buffered as bytes alongside decoded ones, and all other characters are
                // added directly.
                if((ch & 65408) == 0) {
                    helper.AddByte((byte)ch);
                }
                else {
                    helper.AddChar(ch);
                }
            }
            return helper.GetString();
        }
        /// <summary>
        /// Returns the value 0 to 15 of a hex digit in either case, or -1 for anything else.
        /// </summary>
        int HexToInt(char h) {
            if(h >= '0' && h <= '9') {
                return h - 48;
            }
            if(h >= 'a' && h <= 'f') {
                return ((h - 97) + 10);
            }
            if(h >= 'A' && h <= 'F') {
                return ((h - 65) + 10);
            }
            return -1;
        }
        /// <summary>
        /// Both buffers are sized to the input length. Bytes wait in byteBuffer until a char is
        /// added or the string is requested, and are then decoded into charBuffer, which keeps the
        /// original order.
        /// </summary>
        class UrlDecoder {
            int bufferSize;
            int numChars;
            char[] charBuffer;
            int numBytes;
            byte[] byteBuffer;
            Encoding encoding;
            void FlushBytes() {
                if(numBytes > 0) {
                    numChars += encoding.GetChars(byteBuffer, 0, numBytes, charBuffer, numChars);
                    numBytes = 0;
                }
            }
            internal UrlDecoder(int bufferSize, Encoding encoding) {
                this.bufferSize = bufferSize;
                this.encoding = encoding;
                this.charBuffer = new char[bufferSize];
            }
            internal void AddChar(char ch) {
                if(numBytes > 0)
                    FlushBytes();
                charBuffer[numChars++] = ch;
            }
            internal void AddByte(byte b) {
                if(byteBuffer == null)
                    byteBuffer = new byte[bufferSize];
                byteBuffer[numBytes++] = b;
            }
            internal string GetString() {
                if(numBytes > 0)
                    FlushBytes();
                if(numChars > 0)
                    return new String(charBuffer, 0, numChars);
                else
                    return String.Empty;
            }
        }
    }
}

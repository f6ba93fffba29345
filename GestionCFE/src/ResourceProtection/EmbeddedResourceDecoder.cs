/*
 * Turns a resource stream into plain bytes. Unpack reads a small header whose flag bits say
 * whether the payload is DES-encrypted, deflate-compressed, both or neither, then decrypts and
 * inflates into two shared static buffers. ReadLocked wraps Unpack in a monitor on SyncRoot
 * because those buffers are reused across calls, and ReadResource falls back to an unlocked Unpack
 * when locking raises HostProtectionException.
 */
namespace ResourceProtection {
    using System.Runtime.CompilerServices;
    using System.Diagnostics.CodeAnalysis;

    internal class EmbeddedResourceDecoder {
        
        /// <summary>
        /// Monitor object that serialises use of the shared DecryptBuffer and InflateBuffer.
        /// </summary>
        static readonly object SyncRoot;
        
        static readonly int DecryptBufferCapacity;
        
        static readonly int InflateBufferCapacity;
        
        static readonly global::System.IO.MemoryStream DecryptBuffer;
        
        static readonly global::System.IO.MemoryStream InflateBuffer;
        
        static readonly byte Reserved;


        /// <summary>
        /// Both buffers are created empty here, so they exist before the first Unpack call writes
        /// to them.
        /// </summary>
        static EmbeddedResourceDecoder() {
            EmbeddedResourceDecoder.DecryptBuffer = null;
            EmbeddedResourceDecoder.InflateBuffer = null;
            EmbeddedResourceDecoder.DecryptBufferCapacity = int.MaxValue;
            EmbeddedResourceDecoder.InflateBufferCapacity = int.MinValue;
            EmbeddedResourceDecoder.DecryptBuffer = new global::System.IO.MemoryStream(0);
            EmbeddedResourceDecoder.InflateBuffer = new global::System.IO.MemoryStream(0);
            EmbeddedResourceDecoder.SyncRoot = new object();
        }
        
        private static string GetSimpleName(global::System.Reflection.Assembly assembly) {
            string fullName = assembly.FullName;
            int index = fullName.IndexOf(',');
            if ((index >= 0)) {
                fullName = fullName.Substring(0, index);
            }
            return fullName;
        }
        
        /// <summary>
        /// Returns null when the token is absent, is "null" (detected by its first letter), or
        /// cannot be parsed, because the catch swallows every failure.
        /// </summary>
        private static byte[] GetPublicKeyToken(global::System.Reflection.Assembly assembly) {
            try {
                string fullName = assembly.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if ((index < 0)) {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if ((index < 0)) {
                    return null;
                }
                // 15 is the length of "PublicKeyToken=", so index now points at the first hex
                // digit.
                index = (index + 15);
                if (((fullName[index] == 'n') 
                            || (fullName[index] == 'N'))) {
                    return null;
                }
                string hex = fullName.Substring(index, 16);
                long token = long.Parse(hex, global::System.Globalization.NumberStyles.HexNumber);
                // The hex digits become a long, and reversing its bytes on a little-endian machine
                // restores the written order, e.g. "0123456789abcdef" gives 01 23 45 67 89 AB CD
                // EF.
                byte[] bytes = global::System.BitConverter.GetBytes(token);
                global::System.Array.Reverse(bytes);
                return bytes;
            }
            catch {
            }
            return null;
        }
        
        /// <summary>
        /// The finally block releases the monitor even if Unpack throws.
        /// </summary>
        internal static byte[] ReadLocked(global::System.IO.Stream stream) {
            object syncRoot = EmbeddedResourceDecoder.SyncRoot;
            global::System.Threading.Monitor.Enter(syncRoot);
            try {
                return EmbeddedResourceDecoder.Unpack(97L, stream);
            }
            finally {
                global::System.Threading.Monitor.Exit(syncRoot);
            }
        }
        
        internal static byte[] ReadResource(long seed, global::System.IO.Stream stream) {
            try {
                return EmbeddedResourceDecoder.ReadLocked(stream);
            }
            catch (global::System.Security.HostProtectionException ) {
                return EmbeddedResourceDecoder.Unpack(97L, stream);
            }
        }
        
        internal static byte[] Unpack(long seed, global::System.IO.Stream stream) {
            global::System.IO.Stream source = stream;
            global::System.IO.MemoryStream result = null;
            // Skips the first three header bytes; only the fourth is used.
            for (int i = 1; (i < 4); i = (i + 1)) {
                stream.ReadByte();
            }
            ushort flags = ((ushort)(stream.ReadByte()));
            // The flag byte is stored complemented, so it is inverted before testing bit 2
            // (decrypt) and bit 8 (inflate).
            flags = ((ushort)(~flags));
            if (((flags & 2) 
                        != 0)) {
                global::System.Security.Cryptography.DESCryptoServiceProvider des = new global::System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // The IV and key follow the flag byte as eight bytes each, so decryption starts at
                // the byte after them.
                stream.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                stream.Read(key, 0, 8);
                bool keyIsEmpty = true;
                foreach (byte b in key) {
                    if ((b != 0)) {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When all eight stored key bytes are zero, the executing assembly's public key
                // token is used as the key instead.
                if (keyIsEmpty) {
                    key = EmbeddedResourceDecoder.GetPublicKeyToken(global::System.Reflection.Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                if ((EmbeddedResourceDecoder.DecryptBuffer == null)) {
                    if ((EmbeddedResourceDecoder.DecryptBufferCapacity == int.MaxValue)) {
                        EmbeddedResourceDecoder.DecryptBuffer.Capacity = ((int)(stream.Length));
                    }
                    else {
                        EmbeddedResourceDecoder.DecryptBuffer.Capacity = EmbeddedResourceDecoder.DecryptBufferCapacity;
                    }
                }
                // Writing restarts at position zero because the buffer is shared with earlier
                // calls.
                EmbeddedResourceDecoder.DecryptBuffer.Position = 0L;
                global::System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                byte[] inputBlock = new byte[decryptor.InputBlockSize];
                int offset = ((int)(stream.Position));
                int written;
                // Only full blocks with at least one more byte after them are handled here, so the
                // last one to eight bytes always reach TransformFinalBlock, which removes the
                // padding. Example: position 20 and length 44 give blocks at 20 and 28, then a
                // final block of 8 bytes at 36.
                while (((offset + inputBlockSize) 
                            < stream.Length)) {
                    stream.Read(inputBlock, 0, inputBlockSize);
                    written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    EmbeddedResourceDecoder.DecryptBuffer.Write(outputBlock, 0, written);
                    offset = (offset + inputBlockSize);
                }
                stream.Read(inputBlock, 0, ((int)((stream.Length - offset))));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, ((int)((stream.Length - offset))));
                EmbeddedResourceDecoder.DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                // Inflation, if flagged, then reads the decrypted bytes from the start rather than
                // the raw stream.
                source = EmbeddedResourceDecoder.DecryptBuffer;
                source.Position = 0L;
                result = EmbeddedResourceDecoder.DecryptBuffer;
            }
            if (((flags & 8) 
                        != 0)) {
                if ((EmbeddedResourceDecoder.InflateBuffer == null)) {
                    if ((EmbeddedResourceDecoder.InflateBufferCapacity == int.MinValue)) {
                        EmbeddedResourceDecoder.InflateBuffer.Capacity = (((int)(source.Length)) * 2);
                    }
                    else {
                        EmbeddedResourceDecoder.InflateBuffer.Capacity = EmbeddedResourceDecoder.InflateBufferCapacity;
                    }
                }
                EmbeddedResourceDecoder.InflateBuffer.Position = 0L;
                // source is either the decrypted buffer or the original stream positioned just
                // after the flag byte.
                global::System.IO.Compression.DeflateStream inflater = new global::System.IO.Compression.DeflateStream(source, global::System.IO.Compression.CompressionMode.Decompress);
                int chunkSize = 1000;
                byte[] chunk = new byte[chunkSize];
                int read;
                do {
                    read = inflater.Read(chunk, 0, chunkSize);
                    if ((read > 0)) {
                        EmbeddedResourceDecoder.InflateBuffer.Write(chunk, 0, read);
                    }
                }
                while ((read >= chunkSize));
                // When inflation runs, its buffer replaces the decrypted bytes as the returned
                // result.
                result = EmbeddedResourceDecoder.InflateBuffer;
            }
            // result stays null only when neither flag is set, in which case the remaining raw
            // bytes are returned as they are.
            if ((result != null)) {
                return result.ToArray();
            }
            byte[] rest = new byte[stream.Length - stream.Position];
            stream.Read(rest, 0, rest.Length);
            return rest;
        }
    }
}

/*
 * Holds four kinds of code: a string lookup that throws for every id, a shared element counter, a
 * payload decoder, and thin XML collection wrappers. The decoder discards three header bytes and
 * then reads a flag byte. Depending on that byte, it DES-decrypts and/or inflates the remaining
 * stream, holding each stage in static memory streams that every call reuses. The collection
 * classes and the common base only pass their constructor arguments through to LiquidTechnologies
 * runtime base classes.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Schema;

namespace CaeRanges
{
   /// <summary>The table of the strings the code hides. Its data is not in the source: it decodes nothing.</summary>
   public static class StringTable
   {
      /// <summary>
      /// Every call throws InvalidOperationException whatever the id, so any caller that reaches
      /// this fails at run time; the id is used only in the message.
      /// </summary>
      public static string GetString(int id)
      {
         throw new InvalidOperationException("Hidden string " + id + " is not available: the string table is not part of the source.");
      }

      /// <summary>
      /// Gives the same result as GetString, including the exception.
      /// </summary>
      public static string Get(int id)
      {
         return GetString(id);
      }
   }

   /// <summary>State shared while model objects are built; each model constructor resets the counter.</summary>
   internal static class ParseState
   {
      internal static int ElementCounter;
   }

   /// <summary>
   /// Its buffers are static and shared by all calls, so DecodeSynchronized locks syncRoot around
   /// decoding.
   /// </summary>
   internal class PayloadDecoder
   {
      static readonly object syncRoot;
      static readonly int decryptCapacity;
      static readonly int decompressCapacity;
      static readonly MemoryStream decryptBuffer, decompressBuffer;
      static readonly byte formatByte;

      /// <summary>
      /// The capacity fields hold the sentinels Int32.MaxValue and Int32.MinValue, which the sizing
      /// branches in DecodeStream compare against.
      /// </summary>
      static PayloadDecoder()
      {
         decryptBuffer = null; decompressBuffer = null;
         decryptCapacity = Int32.MaxValue; decompressCapacity = Int32.MinValue;
         decryptBuffer = new MemoryStream(0); decompressBuffer = new MemoryStream(0);
         syncRoot = new object();
      }

      private static string GetAssemblyName(System.Reflection.Assembly assembly)
      {
         string name = assembly.FullName;
         Int32 comma = name.IndexOf(',');
         if (comma >= 0) name = name.Substring(0, comma);
         return name;
      }

      /// <summary>
      /// Parses the 16 hex digits after the token label into an Int64 and returns its bytes
      /// reversed; on a little-endian machine "0123456789abcdef" becomes 01 23 45 67 89 AB CD EF.
      /// It returns null if the label is missing or the token reads "null", and also if parsing
      /// throws.
      /// </summary>
      private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
      {
         try
         {
            string name = assembly.FullName;
            Int32 index = name.IndexOf("PublicKeyToken=");

            if ( index < 0 )
               index = name.IndexOf("publickeytoken=");

            if ( index < 0 ) 
            {
               return null;
            }

            // Fifteen is the length of "PublicKeyToken=", so index now points at the first
            // character of the token value.
            index += 15;

            if (name[index] == 'n' || name[index] == 'N')
            {
               return null;
            }

            string token = name.Substring(index, 16);

            Int64 value = Int64.Parse(token, System.Globalization.NumberStyles.HexNumber);
            byte[] bytes = System.BitConverter.GetBytes(value);

            System.Array.Reverse(bytes);
            return bytes;
         }
         catch 
         {
         }
            
         return null;
      }

      internal static byte[] DecodeSynchronized(System.IO.Stream input) 
      { 
         lock (syncRoot) 
         { 
            return DecodeStream(0x61, input); 
         } 
      }

      internal static byte[] DecodeWithFallback(long format, System.IO.Stream input) 
      { 
         try 
         { 
            return DecodeSynchronized(input); 
         } 
         catch (System.Security.HostProtectionException) 
         {
            return DecodeStream(0x61, input); 
         }
      } 

      /// <summary>
      /// Returns the decrypted and/or inflated bytes, or the raw remainder of the input when
      /// neither flag is set.
      /// </summary>
      internal static byte[] DecodeStream(long format, System.IO.Stream input)
      { 
         System.IO.Stream source = input; 
         System.IO.MemoryStream output = null;
         // The loop runs for i = 1, 2 and 3, discarding three header bytes before the flag byte.
         for (int i = 0x1; i < 0x4; i++)
         {
            var skipped = input.ReadByte();
         }
         ushort flags = (ushort)(input.ReadByte());
         // The flags are stored inverted. For example, a stored 0xF5 becomes 0xFF0A, which has
         // both 0x2 and 0x8 set, so the data is decrypted and then inflated.
         flags = (ushort)(~flags);
         if ((flags & 0x2) != 0)                    // decrypt
         {
            // Use a temporary memory stream to hold the decrypted data
            var des = new System.Security.Cryptography.DESCryptoServiceProvider { };
            // The eight IV bytes come first, followed by the eight key bytes.
            byte[] iv = new byte[0x8];
            var ivRead = input.Read(iv, 0x0, 0x8);
            des.IV = iv; byte[] key = new byte[0x8];
            var keyRead = input.Read(key, 0x0, 0x8); bool keyIsEmpty = true;
            foreach (byte b in key)
               if (b != 0)  { keyIsEmpty = false; break; }
            // When all eight key bytes read are zero, the key comes from the executing assembly's
            // public key token instead.
            if (keyIsEmpty) key = GetPublicKeyToken 
               (System.Reflection.Assembly.GetExecutingAssembly());
            des.Key = key; if (decryptBuffer == null) if (decryptCapacity == Int32.MaxValue) 
            decryptBuffer.Capacity = (int)input.Length; else decryptBuffer.Capacity = decryptCapacity; 
               decryptBuffer.SetLength(0L);
               decryptBuffer.Position = 0L; 
            var decryptor = des.CreateDecryptor(); int inputBlockSize = decryptor.InputBlockSize; var outputBlockSize = decryptor.OutputBlockSize; 
            byte[] outputBlock = new byte[decryptor.OutputBlockSize]; byte[] inputBlock = new byte[decryptor.InputBlockSize]; 
            int position = (int)input.Position; 
            // Whole blocks are transformed only while more than one block's worth remains, so
            // TransformFinalBlock always receives the last bytes. With 8-byte blocks and 20 bytes
            // left, two blocks are transformed here and the final call gets 4 bytes.
            while (position + inputBlockSize < input.Length) 
            { 
               input.Read(inputBlock, 0, inputBlockSize); 
               int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0); decryptBuffer.Write(outputBlock, 0, written); position += inputBlockSize; } 
               int lastRead = input.Read(inputBlock, 0, (int)(input.Length - position)); 
               byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position)); 
               // Rewinding the decrypt buffer lets the inflate step read the plaintext from its
               // start.
               decryptBuffer.Write(finalBlock, 0, finalBlock.Length); source = decryptBuffer; 
               source.Position = 0L; output = decryptBuffer; 
         }
         if ((flags & 0x8) != 0)  // decompress
         {
            // Use a temporary memory stream to hold the decompressed data

            if (decompressBuffer == null) 
               if (decompressCapacity == Int32.MinValue) 
               decompressBuffer.Capacity = (int)source.Length * 0x2; 
               else decompressBuffer.Capacity = decompressCapacity;
            decompressBuffer.SetLength(0L);
            decompressBuffer.Position = 0L; 
            // Source is the decrypt buffer when decryption ran; otherwise it is the raw input at
            // its current position.
            var deflate = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress); 
            // Reading stops at the first call that returns fewer than 1000 bytes.
            int chunkSize = 1000; byte[] chunk = new byte[chunkSize]; int read; do 
            { 
               read = deflate.Read(chunk, 0x0, chunkSize); 
               if (read > 0) decompressBuffer.Write(chunk, 0x0, read); 
            } 
            while (read >= chunkSize);output = decompressBuffer;
         }
         // When a stage ran, ToArray copies the last buffer written; otherwise the bytes after the
         // header are read and returned as they are.
         if (output != null) return output.ToArray(); byte[] remaining = new byte[input.Length - input.Position];
         input.Read(remaining, 0x0, remaining.Length);
         return remaining;
      }
   }
}
namespace Cylarix.LibUcfe
{
   /// <summary>
   /// An abstract root for generated model classes, adding nothing to XmlGeneratedClass.
   /// </summary>
   public abstract class XmlCommonBase : LiquidTechnologies.Runtime.Net40.XmlGeneratedClass
   {
      protected XmlCommonBase()
      {
      }
   }

   //  ###################### Collections Base Classes ######################  //
   
   // Object Collections
   //
   public class XmlObjectCollection<T> : LiquidTechnologies.Runtime.Net40.XmlCollection<T> where T : LiquidTechnologies.Runtime.Net40.XmlObjectBase, new()
   {
      /// <summary>
      /// The constructor is internal, so only this assembly creates these collections; all
      /// arguments pass unchanged to XmlCollection.
      /// </summary>
      internal XmlObjectCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs, bool isEncodingArray) : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs, isEncodingArray)
      {}
   }


   // Object Type Collections
   //
   public class XmlAbstractObjectCollection<T> : LiquidTechnologies.Runtime.Net40.XmlAbstractCollection<T> where T : LiquidTechnologies.Runtime.Net40.XmlObjectInterface
   {
      /// <summary>
      /// The implementingType and serializedTypeName arguments are passed to the base collection
      /// unchanged.
      /// </summary>
      internal XmlAbstractObjectCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs, Type implementingType, string serializedTypeName) : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs, implementingType, serializedTypeName)
      {}
   }


   // Simple Type Enum Collections
   //
   public class XmlEnumTypeCollection<T> : LiquidTechnologies.Runtime.Net40.XmlEnumCollection<T>
   {
      /// <summary>
      /// The two exception strings are passed to XmlEnumCollection along with the occurrence
      /// bounds.
      /// </summary>
      internal XmlEnumTypeCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs, Type implementingType, string invalidValueException, string facetInvalidValueException) : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs, implementingType, invalidValueException, facetInvalidValueException)
      {}
   }

   // Simple Type Collections
   //
   public class XmlSimpleTypeCollection<T> : LiquidTechnologies.Runtime.Net40.XmlTypeCollection<T>
   {
      /// <summary>
      /// The conversion type, whitespace rule and primitive restrictions go straight to
      /// XmlTypeCollection, which applies them to the values.
      /// </summary>
      internal XmlSimpleTypeCollection(string serializedName, string serializedNamespaceUri, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType conversionType, int minOccurs, int maxOccurs, string facetInvalidValueException, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule whitespaceRule, LiquidTechnologies.Runtime.Net40.PrimitiveRestrictions primitiveRestrictions) : base(serializedName, serializedNamespaceUri, conversionType, minOccurs, maxOccurs, facetInvalidValueException, whitespaceRule, primitiveRestrictions) 
      {}
   }
}

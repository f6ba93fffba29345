/*
 * Compresses a string field with zlib when formatting and decompresses it when parsing. When
 * formatting, the text is turned into bytes using the buffer's character encoding and then
 * compressed. The compressed length, the compressed data and any length trailer are then written,
 * in that order, through the inherited length manager and encoder. When parsing, the encoder
 * returns the field's bytes, which are decompressed and turned back into text with the parser
 * buffer's encoding. The constructors only pass their arguments on to the base string formatter.
 */
using System.IO;
using Ionic.Zlib;
using Trx.Messaging;
using Trx.Utilities;

namespace BelreVex.Cfe.Common.Messaging
{
	public class ZlibStringFieldFormatter : StringFieldFormatter
	{
		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder)
			: base(fieldNumber, lengthManager, encoder)
		{
		}

		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, string description)
			: base(fieldNumber, lengthManager, encoder, description)
		{
		}

		// With padding
		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding)
			: base(fieldNumber, lengthManager, encoder, padding)
		{
		}

		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, string description)
			: base(fieldNumber, lengthManager, encoder, padding, description)
		{
		}

		// With validator
		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringValidator validator)
			: base(fieldNumber, lengthManager, encoder, validator)
		{
		}

		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringValidator validator, string description)
			: base(fieldNumber, lengthManager, encoder, validator, description)
		{
		}

		// With padding and validator
		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator)
			: base(fieldNumber, lengthManager, encoder, padding, validator)
		{
		}

		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator, IStringFieldValueFormatter valueFormatter)
			: base(fieldNumber, lengthManager, encoder, padding, validator, valueFormatter)
		{
		}

		public ZlibStringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator, IStringFieldValueFormatter valueFormatter, string description)
			: base(fieldNumber, lengthManager, encoder, padding, validator, valueFormatter, description)
		{
		}

		protected override void InternalFormat(Field field, ref FormatterContext formatterContext, string fieldValue)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZlibStream zs = new ZlibStream(ms, CompressionMode.Compress))
				{
					// Compress the string
					byte[] currentBytes = formatterContext.Buffer.Encoding.GetBytes(fieldValue);
					zs.Write(currentBytes, 0, currentBytes.Length);
					// Close must run before ToArray, because it flushes the last compressed block
					// and the zlib checksum; reading the array earlier would give cut-off data
					// that fails to decompress.
					zs.Close();
					// MemoryStream.ToArray still returns its contents after the stream is closed.
					// This array's length, not the text's, becomes the field length, so any length
					// limits apply to the compressed size.
					currentBytes = ms.ToArray();

					// At this point we have a compressed string on currentBytes

					// First, length
					base.LengthManager.WriteLength(field, currentBytes.Length, base.Encoder.GetEncodedLength(currentBytes.Length), ref formatterContext);

					// Now, actual compressed value
					base.Encoder.Encode(currentBytes, ref formatterContext);

					// Last, trailer length
					base.LengthManager.WriteLengthTrailer(field, currentBytes.Length, base.Encoder.GetEncodedLength(currentBytes.Length), ref formatterContext);
				}
			}
		}

		protected override string InternalParse(ref ParserContext parserContext)
		{
			// DecodedLength matches the compressed byte count, since that is the length written
			// when formatting.
			using (MemoryStream ms = new MemoryStream(base.Encoder.DecodeBytes(ref parserContext, parserContext.DecodedLength)))
			{
				using (ZlibStream zs = new ZlibStream(ms, CompressionMode.Decompress))
				{
					using (MemoryStream decompressedStream = new MemoryStream())
					{
						// Decompression reads to the end of the compressed bytes; bytes that are
						// not valid zlib data make this throw instead of returning text.
						zs.CopyTo(decompressedStream);
						// Both buffers must use the same character encoding, or the text comes
						// back altered.
						return parserContext.Buffer.Encoding.GetString(decompressedStream.ToArray());
					}
				}
			}
		}
	}
}

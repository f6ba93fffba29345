using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zlib;

namespace BelreVex.Cfe.Common.Utils
{
	/// <summary>
	/// Helpers that compress and decompress UTF-8 text. Each method holds the whole payload in
	/// memory.
	/// </summary>
	public static class ZlibUtils
	{
		/// <summary>
		/// Comprime un texto utilizando ZlibCodec con compresión máxima.
		/// </summary>
		/// <param name="textToCompress">Texto a comprimir</param>
		/// <returns>Texto comprimido</returns>
		public static byte[] ZlibCodecCompress(this string textToCompress)
		{
			// This is a fixed 2048-byte output window. Each Deflate call fills at most this much,
			// and that output is then copied into the MemoryStream.
			byte[] buffer = new byte[2048];
			byte[] input = Encoding.UTF8.GetBytes(textToCompress);
			int inputSize = input.Length;

			using (MemoryStream ms = new MemoryStream())
			{
				var codec = new ZlibCodec();
				// The second argument asks for a zlib header, so the output starts with two header
				// bytes ahead of the deflate data.
				int rc = codec.InitializeDeflate(Ionic.Zlib.CompressionLevel.BestCompression, true);
				codec.InputBuffer = input;
				codec.AvailableBytesIn = inputSize;
				codec.NextIn = 0;
				codec.OutputBuffer = buffer;

				// The first pass feeds all input without flushing. The second pass drains what the
				// codec still holds and writes the end of the stream.
				foreach (var flush in new[] { FlushType.None, FlushType.Finish })
				{
					do
					{
						// The None pass repeats while input remains or the window came back full.
						// The Finish pass stops once a call leaves AvailableBytesOut at 2048,
						// meaning no output was produced.
						codec.AvailableBytesOut = 2048;

						codec.NextOut = 0;
						int rc2 = codec.Deflate(flush);
						int have = 2048 - codec.AvailableBytesOut;
						if (have > 0)
							ms.Write(buffer, 0, have);
					} while ((flush == FlushType.None && (codec.AvailableBytesIn != 0 || codec.AvailableBytesOut == 0))
						|| (flush == FlushType.Finish && codec.AvailableBytesOut != 2048));
				}

				int rc3 = codec.EndDeflate();

				ms.Flush();
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Descomprime el XML "comprimido" que publica la DNIC con la lista de RUCs de los emisors electrónicos.
		/// </summary>
		public static string DescomprimirXmlRucEmisores(string xmlComprimido)
		{
			string patron = @"<\?xml-multiple charset=\x22(.+)\x22\?>([a-zA-Z0-9+/\r\n]+={0,2})";
			Match match = Regex.Match(xmlComprimido, patron);
			if (match.Success)
			{
				// En principio la codificación utilizada en el bloque comprimido es UTF-8 de acuerdo 
				// a lo que declara el atributo "charset". En caso de que en un futuro se generen emisores 
				// con nombres o razones sociales que no sean ASCII o itf8, se deberá hacer uso del encoding 
				// entregado en el charset.

				byte[] compressed = Convert.FromBase64String(match.Groups[2].Value);
				// Only group 2 is decoded. Its bytes must be gzip data, and the result is read
				// back as UTF-8.
				return GzipDecompress(compressed);
			}

			// Text without a matching block throws instead of returning null or an empty string.
			throw new ApplicationException("No se encontró un mensaje XML \"comprimido\" en el texto entregado.");
		}

		/// <summary>
		/// Descomprime un arreglo de bytes que se ha comprimido con el algoritmor Gzip/Gunzip.
		/// </summary>
		/// <param name="compressed">Datos a descomprimir</param>
		/// <returns>Datos sin compresión</returns>
		public static string GzipDecompress(byte[] compressed)
		{
			using (var ms = new MemoryStream(compressed))
			{
				using (var gzip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
				using (var sr = new StreamReader(gzip, Encoding.UTF8))
					return sr.ReadToEnd();
			}
		}

		/// <summary>
		/// Descomprime un mensaje XML comprimido con el algoritmo de compresión de DotNetZip.
		/// </summary>
		/// <param name="compressed">Datos comprimidos</param>
		/// <returns>Datos descomprimidos</returns>
		public static string ZlibCodecDecompress(this byte[] compressed)
		{
			// Los datos vienen precedidos por un encabezado que no aplica a los nuevos ensamblados de DotNetZip.
			// Por tal motivo, se genera un nuevo arreglo y se omiten los dos primeros bytes.
			var dataStripped = compressed.Skip(2).ToArray();

			// DeflateStream reads raw deflate data, so the two zlib header bytes written by
			// ZlibCodecCompress must be removed before this point.
			using (var ms = new MemoryStream(dataStripped))
			{
				using (var deflateStream = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress))
				using (var sr = new StreamReader(deflateStream, Encoding.UTF8))
					return sr.ReadToEnd();
			}
		}
	}
}

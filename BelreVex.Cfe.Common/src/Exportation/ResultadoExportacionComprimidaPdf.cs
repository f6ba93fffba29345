using System.Runtime.Serialization;
using System;
using System.IO;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Common.Exportation
{
	/// <summary>
	/// Export result that stores PDF output, with its footer added, as zlib-compressed base64 text.
	/// </summary>
	[DataContract()]
	public class ResultadoExportacionComprimidaPdf : ResultadoExportacionFinalizada
	{
		internal MemoryStream _innerStream;

		public ResultadoExportacionComprimidaPdf()
		{
		}

		[DataMember()]
		public byte[] Datos { get; set; }

		/// <summary>
		/// The stream the caller writes the PDF into, open after PrepararEstructurasDeArchivoVolatil.
		/// </summary>
		public MemoryStream StreamDatosPdf { get { return _innerStream; } }

		/// <summary>
		/// The finished PDF with its footer already stamped by the caller; when set, it is stored
		/// instead of stamping the generic footer on the written stream.
		/// </summary>
		public MemoryStream PdfFooter { get; set; }

		public byte[] Descomprimir()
		{
			return Convert.FromBase64String(ZlibUtils.ZlibCodecDecompress(Datos));
		}

		public override void PrepararEstructurasDeArchivoVolatil()
		{
			_innerStream = new MemoryStream();
		}

		public override void FinalizarEscrituraDeArchivoVolatil()
		{
			// The footer step may return a different stream, which replaces the inner one.
			_innerStream = PdfFooter ?? Exportacion.CreateFooterPdf(_innerStream);

			//Convierte de Stream a byte[]
			var buffer = new byte[_innerStream.Position];
			// Rewinds so the read starts at the beginning.
			_innerStream.Position = 0;
			int cantidad = _innerStream.Read(buffer, 0, buffer.Length);

			Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(buffer));

			// The stream is released, so this can run only once per PrepararEstructurasDeArchivoVolatil.
			_innerStream.Dispose();
			_innerStream = null;
		}
	}
}

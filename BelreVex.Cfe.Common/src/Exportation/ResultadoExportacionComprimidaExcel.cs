using System.Runtime.Serialization;
using System;
using System.IO;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Common.Exportation
{
	/// <summary>
	/// Export result that stores Excel output as zlib-compressed base64 text.
	/// </summary>
	[DataContract()]
	public class ResultadoExportacionComprimidaExcel : ResultadoExportacionFinalizada
	{
		internal MemoryStream _innerStream;

		public ResultadoExportacionComprimidaExcel()
		{
		}

		[DataMember()]
		public byte[] Datos { get; set; }

		/// <summary>
		/// The stream the caller writes the workbook into, open after PrepararEstructurasDeArchivoVolatil.
		/// </summary>
		public MemoryStream StreamDatos { get { return _innerStream; } }

		/// <summary>
		/// Undoes both steps: decompress to base64, then decode. It needs
		/// FinalizarEscrituraDeArchivoVolatil to have run first, so that Datos is set.
		/// </summary>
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
			// Whole stream contents, whatever the stream position.
			Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(_innerStream.ToArray()));

			// The stream is released, so this can run only once per PrepararEstructurasDeArchivoVolatil.
			_innerStream.Dispose();
			_innerStream = null;
		}
	}
}

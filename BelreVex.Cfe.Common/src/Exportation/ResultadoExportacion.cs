/*
 * Models what an export returns: either a deferred result with an identifier and state, or a
 * finished result holding plain text, zlib-compressed bytes or a URL. File-producing results need
 * a fixed call order. PrepararEstructurasDeArchivoVolatil creates the in-memory target and Writer,
 * the exporter writes through Writer, and then FinalizarEscrituraDeArchivoVolatil closes Writer
 * and copies the output into Datos. The KnownType attributes let a data contract serializer carry
 * any derived type where the base type is declared.
 */
#region Usings

using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Ionic.Zlib;

#endregion

namespace BelreVex.Cfe.Common.Exportation
{
    [KnownType(typeof(ResultadoExportacionFinalizada))]
    [KnownType(typeof(ResultadoExportacionFlat))]
    [KnownType(typeof(ResultadoExportacionComprimida))]
    [DataContract]
    [KnownType(typeof(ResultadoExportacionFileTransfer))]
    [KnownType(typeof(ResultadoExportacionDiferida))]
    public abstract class ResultadoExportacion
    {
        protected ResultadoExportacion()
        {
        }
    }

    [DataContract]
    public class ResultadoExportacionComprimida : ResultadoExportacionFinalizada
    {
        private MemoryStream _memoryStream;
        private ZlibStream _zlibStream;

        public ResultadoExportacionComprimida()
        {
        }

        [DataMember]
        public byte[] Datos { get; set; }

        /// <summary>
        /// Reads 1024-byte chunks until Read returns 0, then flushes output so buffered data
        /// reaches the stream beneath it.
        /// </summary>
        private static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[1024];
            int bytesRead = input.Read(buffer, 0, buffer.Length);

            while (bytesRead > 0)
            {
                output.Write(buffer, 0, bytesRead);
                bytesRead = input.Read(buffer, 0, buffer.Length);
            }

            output.Flush();
        }

        /// <summary>
        /// Writes the compressed Datos into a ZlibStream in decompress mode whose target is
        /// outMemoryStream, then decodes the result with Encoding.Default, matching the writer's
        /// encoding; a null Datos makes the MemoryStream constructor throw.
        /// </summary>
        public string Descomprimir()
        {
            using (var memoryStream = new MemoryStream(Datos))
            using (var outMemoryStream = new MemoryStream())
            {
                memoryStream.Seek(0, SeekOrigin.Begin);
                var zlibStream = new ZlibStream(outMemoryStream, CompressionMode.Decompress, true);
                CopyStream(memoryStream, zlibStream);
                return Encoding.Default.GetString(outMemoryStream.ToArray());
            }
        }

        /// <summary>
        /// leaveOpen is true, so when the base finalization closes Writer and the ZlibStream with
        /// it, the remaining compressed data is flushed while _memoryStream stays usable.
        /// </summary>
        public override void PrepararEstructurasDeArchivoVolatil()
        {
            _memoryStream = new MemoryStream();
            _zlibStream = new ZlibStream(_memoryStream, CompressionMode.Compress, CompressionLevel.BestCompression,
                                         true);
            Writer = new StreamWriter(_zlibStream, Encoding.Default);
        }

        /// <summary>
        /// The base must close Writer first so every compressed byte is in _memoryStream before
        /// ToArray copies it; without a prior prepare call _memoryStream is null and this throws.
        /// </summary>
        public override void FinalizarEscrituraDeArchivoVolatil()
        {
            base.FinalizarEscrituraDeArchivoVolatil();
            _memoryStream.Seek(0, SeekOrigin.Begin);
            Datos = _memoryStream.ToArray();
            _zlibStream.Dispose();
            _zlibStream = null;
            _memoryStream.Dispose();
            _memoryStream = null;
        }
    }

    [DataContract]
    public sealed class ResultadoExportacionDiferida : ResultadoExportacion
    {
        public ResultadoExportacionDiferida()
        {
        }

        [DataMember]
        public string Identificador { get; set; }

        [DataMember]
        public EstadoExportacionDiferida Estado { get; set; }

        /// <summary>
        /// Not a DataMember, so it is never serialized: only Identificador and Estado are sent, and
        /// only this assembly can read it.
        /// </summary>
        internal ResultadoExportacionFinalizada ResultadoExportacion { get; set; }
    }

    [KnownType(typeof(ResultadoExportacionFileTransfer))]
    [KnownType(typeof(ResultadoExportacionComprimidaExcel))]
    [KnownType(typeof(ResultadoExportacionComprimidaPdf))]
    [KnownType(typeof(ResultadoExportacionComprimida))]
    [DataContract]
    [KnownType(typeof(ResultadoExportacionFinalizada))]
    [KnownType(typeof(ResultadoExportacionFlat))]
    public abstract class ResultadoExportacionFinalizada : ResultadoExportacion
    {
        protected ResultadoExportacionFinalizada()
        {
        }

        [DataMember]
        public bool ExportacionExitosa { get; set; }

        [DataMember]
        public string Mensaje { get; set; }

        [DataMember]
        public int CntRegistrosExportados { get; set; }

        public TextWriter Writer { get; internal set; }

        public virtual void PrepararEstructurasDeArchivoVolatil()
        {
        }

        /// <summary>
        /// Writer may be null, for example on ResultadoExportacionFileTransfer, which does not
        /// override the prepare step.
        /// </summary>
        public virtual void FinalizarEscrituraDeArchivoVolatil()
        {
            if (Writer != null)
            {
                Writer.Flush();
                Writer.Close();
            }
        }
    }

    [DataContract]
    public class ResultadoExportacionFlat : ResultadoExportacionFinalizada
    {
        private StringBuilder _textStringBuilder;

        public ResultadoExportacionFlat()
        {
        }

        [DataMember]
        public string Datos { get; set; }

        public override void PrepararEstructurasDeArchivoVolatil()
        {
            _textStringBuilder = new StringBuilder();
            Writer = new StringWriter(_textStringBuilder);
        }

        /// <summary>
        /// Runs the base close first, then copies the builder's text into Datos; it throws if the
        /// prepare step was skipped, since _textStringBuilder is then null.
        /// </summary>
        public override void FinalizarEscrituraDeArchivoVolatil()
        {
            base.FinalizarEscrituraDeArchivoVolatil();
            Datos = _textStringBuilder.ToString();
            _textStringBuilder = null;
        }
    }

    [DataContract]
    public class ResultadoExportacionFileTransfer : ResultadoExportacionFinalizada
    {
        public ResultadoExportacionFileTransfer()
        {
        }

        [DataMember]
        public string Url { get; set; }
    }
}

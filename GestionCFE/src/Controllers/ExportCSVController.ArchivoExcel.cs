/*
 * Turns export results into downloadable file responses. A stored export arrives as
 * zlib-compressed Base64 text and is unpacked into an .xlsx file; a live export is first waited on
 * until it finishes, then its concrete result type picks the content: compressed Excel bytes
 * become .xlsx, while compressed or flat text is encoded with Encoding.Default and served as .csv.
 * CrearFileExcel also lets the caller name the file and derives the MIME type from that name. A
 * result of any other type yields null rather than a file.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Utils;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController
    {
        /// <summary>
        /// The standard MIME type of an Office Open XML workbook (.xlsx).
        /// </summary>
        private const string MimeTypeExcel = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        /// <summary>
        /// Spreadsheet of an export record, as ObtenerArchivoExportacionCfe hands it out (Base64 text, zlib-compressed).
        /// </summary>
        private FileStreamResult GetArchivoExcel(byte[] archivo, string nombreArchivo)
        {
            // Order matters: the zlib step must run first because it yields the Base64 text that
            // FromBase64String turns into the workbook bytes.
            byte[] datos = Convert.FromBase64String(ZlibUtils.ZlibCodecDecompress(archivo));
            return File(new MemoryStream(datos), MimeTypeExcel, nombreArchivo + ".xlsx");
        }

        /// <summary>
        /// Spreadsheet of a report made by the services, once its export has finished.
        /// </summary>
        private FileStreamResult GetArchivoExcel(ResultadoExportacion resultado, string nombreArchivo)
        {
            // Blocks until the export finishes; the type checks run from most to least specific.
            ResultadoExportacionFinalizada resultadoFinal = Exportacion.EsperarPorExportacionFinalizada(resultado);
            if (resultadoFinal is ResultadoExportacionComprimidaExcel)
                return File(new MemoryStream(((ResultadoExportacionComprimidaExcel)resultadoFinal).Descomprimir()), MimeTypeExcel, nombreArchivo + ".xlsx");
            if (resultadoFinal is ResultadoExportacionComprimida)
                return File(new MemoryStream(Encoding.Default.GetBytes(((ResultadoExportacionComprimida)resultadoFinal).Descomprimir())), "application/vnd.ms-excel", nombreArchivo + ".csv");
            if (resultadoFinal is ResultadoExportacionFlat)
                return File(new MemoryStream(Encoding.Default.GetBytes(((ResultadoExportacionFlat)resultadoFinal).Datos)), "application/vnd.ms-excel", nombreArchivo + ".csv");
            // No known result type: the caller gets null, not a file.
            return null;
        }

        /// <summary>
        /// Pass-through that picks the GetArchivoExcel overload by argument type.
        /// </summary>
        private FileStreamResult FileStreamResultFromResult(ResultadoExportacion resultado, string nombreArchivo)
        {
            return GetArchivoExcel(resultado, nombreArchivo);
        }

        private FileStreamResult FileStreamResultFromResult(byte[] archivo, string nombreArchivo)
        {
            return GetArchivoExcel(archivo, nombreArchivo);
        }

        /// <summary>
        /// The file of a finished export under the given name; a name without extension gets the one of its content.
        /// </summary>
        private FileStreamResult CrearFileExcel(ResultadoExportacion resultado, string nombreArchivo)
        {
            ResultadoExportacionFinalizada resultadoFinal = Exportacion.EsperarPorExportacionFinalizada(resultado);
            byte[] datos;
            if (resultadoFinal is ResultadoExportacionComprimidaExcel)
                datos = ((ResultadoExportacionComprimidaExcel)resultadoFinal).Descomprimir();
            else if (resultadoFinal is ResultadoExportacionComprimida)
                datos = Encoding.Default.GetBytes(((ResultadoExportacionComprimida)resultadoFinal).Descomprimir());
            else if (resultadoFinal is ResultadoExportacionFlat)
                datos = Encoding.Default.GetBytes(((ResultadoExportacionFlat)resultadoFinal).Datos);
            else
                return null;
            // A bare name such as "informe" becomes "informe.xlsx" for Excel content, otherwise
            // "informe.csv".
            if (Path.GetExtension(nombreArchivo) == "")
                nombreArchivo += resultadoFinal is ResultadoExportacionComprimidaExcel ? ".xlsx" : ".csv";
            string extension = Path.GetExtension(nombreArchivo).ToLowerInvariant();
            // The comparison ignores case ("A.CSV" counts as .csv); .zip gets the zip MIME type,
            // and every other extension, ".txt" included, gets the .xlsx type.
            string tipo = extension == ".zip" ? MimeTypes.app_zip : extension == ".csv" ? "application/vnd.ms-excel" : MimeTypeExcel;
            return File(new MemoryStream(datos), tipo, nombreArchivo);
        }

        private FileStreamResult MostrarMensajeYLogearErrorFaultException(Exception ex)
        {
            // Delegates to CargarErrorControlado and returns its result unchanged.
            return CargarErrorControlado(ex);
        }

        /// <summary>
        /// Same as FileStreamResultFromResult for a live export.
        /// </summary>
        private FileStreamResult MandarArchivoDeExportacion(ResultadoExportacion resultado, string nombreArchivo)
        {
            return GetArchivoExcel(resultado, nombreArchivo);
        }
    }
}

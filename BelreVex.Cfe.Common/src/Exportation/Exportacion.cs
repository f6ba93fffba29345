/*
 * Helpers for finished exports: a type check on an export result, and a pass that stamps a
 * print-time and page-number footer on every page of an in-memory PDF, returned in a new stream.
 */
using System;
using System.Linq;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace BelreVex.Cfe.Common.Exportation
{
    public static class Exportacion
    {
        public static ResultadoExportacionFinalizada EsperarPorExportacionFinalizada(ResultadoExportacion exportacion)
        {
            // Does not wait: the as cast returns null when the result is not a
            // ResultadoExportacionFinalizada.
            ResultadoExportacionFinalizada resultadoExportacionFinalizada = exportacion as ResultadoExportacionFinalizada;
            return (resultadoExportacionFinalizada);
        }

        public static ResultadoExportacion ConsultarExportacionDiferida(string identificador)
        {
            return null;
        }

        public static bool CancelarExportacionDiferida(string identificador)
        {
            return false;
        }

        public static MemoryStream CreateFooterPdf(MemoryStream pdfTemp)
        {
            // Disposes the caller's stream up front; MemoryStream.ToArray still returns its bytes
            // after disposal.
            pdfTemp.Dispose();
            PdfReader reader = new PdfReader(pdfTemp.ToArray());
            MemoryStream pdfFinal = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, pdfFinal);
            // Keeps pdfFinal open when stamper.Close runs, so it can be returned.
            stamper.Writer.CloseStream = false;
            Int32 n = reader.NumberOfPages;
            var rotation = reader.GetPageRotation(1);
            // Page 1's rotation picks the footer x for all pages: 710 if rotated, else 460; y is
            // 15.
            var linePosition = rotation > 0 ? 710 : 460;
            for (int i = 1; i <= n; i++)
            {
                ColumnText.ShowTextAligned(stamper.GetUnderContent(i), Element.ALIGN_CENTER,
                    new Phrase(string.Format("Impreso: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "     Página {0} de {1}", i, n), new Font(BaseFont.CreateFont(BaseFont.TIMES_ROMAN, BaseFont.CP1252, BaseFont.NOT_EMBEDDED), 9)),
                    linePosition, 15, 0);
            }
            stamper.Close();
            reader.Close();

            return (pdfFinal);
        }
    }
}

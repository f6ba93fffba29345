/*
 * Helvetica fonts in the Windows-1252 encoding, not embedded in the PDF, kept as instance fields
 * so the generator's other partial-class code can share them.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;
using BelreVex.Cfe.Common;
using Gma.QrCodeNet.Encoding;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    partial class DailyReportGenerator
    {
        /// <summary>
        /// Bold 12-point in white; the other fonts set no color.
        /// </summary>
        Font helveticaBlanca = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 12, Font.BOLD, iTextSharp.text.BaseColor.White);
        Font helvetica10bold = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 10, Font.BOLD);
        /// <summary>
        /// Regular weight at sizes 10 and 9.
        /// </summary>
        Font helvetica10 = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 10);
        Font helvetica9 = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 9);
    }
}

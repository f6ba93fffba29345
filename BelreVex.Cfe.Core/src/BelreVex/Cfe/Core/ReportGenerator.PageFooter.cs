/*
 * Stamps fixed DGI authorization lines onto every page of an already generated PDF and returns the
 * result in a new stream. The flags are checked in a fixed order: f2181, emitidos, ventaArticulos,
 * retenciones. The first true flag alone picks the text; with none set a default pair of lines is
 * used, and stock alone adds no text.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.Core;

public static partial class ReportGenerator
{
	/// <summary>
	/// The returned stream is left open and positioned at the end of the stamped PDF, so callers
	/// must rewind it or use its position as the length.
	/// </summary>
	public static MemoryStream CreateFooterBoletaYOtros(
		MemoryStream pdfTemp,
		bool emitidos = false,
		bool f2181 = false,
		bool ventaArticulos = false,
		bool stock = false,
		bool retenciones = false)
	{
		// MemoryStream.ToArray still returns the buffer after disposal, so disposing first does
		// not lose the content.
		pdfTemp.Dispose();
		// Objetos para generar el nuevo PDF
		PdfReader reader = new(pdfTemp.ToArray());
		MemoryStream pdfConPie = new();
		PdfStamper stamper = new(reader, pdfConPie);
		// Keeps pdfConPie open after stamper.Close() so it can be returned.
		stamper.Writer.CloseStream = false;

		// Text is drawn on the under content, beneath the existing page content, at x = 25 points
		// with baselines 35, 25 and 15 points above the page bottom.
		if (f2181)
		{

			// Pages are numbered from 1 to NumberOfPages inclusive, so every page is stamped.
			for (int i = reader.NumberOfPages, j = 1; j <= i; j++)
			{
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase(@"Reproducción autorizada por DGI con la condición de que no se oponga a disposiciones vigentes.", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 35, 0);
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Autorizado por Resolución DGI. 3805/2008 de 5/12/2008 Autorización CAEI SERIE/N°", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 25, 0);
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Imprenta autorizada por DGI N°", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 15, 0);
			}
		}
		else if (emitidos)
		{

			for (int i = reader.NumberOfPages, j = 1; j <= i; j++)
			{
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Autorizado por Resolución DGI. 3805/2008 de 5/12/2008 Autorización CAEI SERIE/N°", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 25, 0);
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Imprenta autorizada por DGI N°", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 15, 0);
			}
		}
		else if (ventaArticulos)
		{
			for (int i = reader.NumberOfPages, j = 1; j <= i; j++)
			{
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Imprenta con Resolución DGI Nº 1482/986 Trámite Nº 97/5/5869", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 25, 0);
			}
		}
		else if (retenciones)
		{
			for (int i = reader.NumberOfPages, j = 1; j <= i; j++)
			{
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase(@"Imprenta con autorización DGI Resolución Nº 3117/2013 de 05/09/2013 y Nº 2749/2014 de 14/11/2014", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 25, 0);
			}
		}
		else if (!stock && !retenciones)
		{
			for (int i = reader.NumberOfPages, j = 1; j <= i; j++)
			{
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Reproducción autorizada por DGI con la condición de que no se oponga a disposiciones vigentes.", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 25, 0);
				ColumnText.ShowTextAligned(stamper.GetUnderContent(j), Element.ALIGN_LEFT, new Phrase("Imprenta autorizada por DGI N°", new Font(BaseFont.CreateFont(ResourcesTrx.App_GlobalResources_Trx_signarTtf, ResourcesTrx.ENCODING_MAC_ROMAN_WINLATIN1, false), 9)), 25, 15, 0);
			}
		}
		// stamper.Close() writes the stamped PDF into pdfConPie, so it must come before
		// reader.Close(), which releases the source being read.
		stamper.Close();
		reader.Close();

		return pdfConPie;
	}
}

/*
 * Builds one voucher block of a PDF report with iTextSharp: a title from the report's Comprobante,
 * a row of IVA totals, then a table with one column per amount kind named in montosUtilizables and
 * one row per entry of Resumen.Items. The report arrives as dynamic, so a member the runtime
 * object lacks only fails when it is read; the catch blocks turn such failures into a smaller
 * totals table or an empty cell, and the report goes on. Each table is added to the open Document
 * as soon as it is built, so the order of calls is the order on the page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports
{
	internal partial class CfeReportBuilder
	{
	/// <summary>
	/// A null report adds nothing. montosUtilizables must not be null, because its Count sizes the
	/// amounts table.
	/// </summary>
	public void CargarComprobanteReporte(dynamic dynamicReporte, Document doc, List<string> montosUtilizables)
	{
		if(dynamicReporte != null){
			PdfPTable table = new PdfPTable(1);
			table.HorizontalAlignment = Element.ALIGN_LEFT;
			table.SpacingBefore = 20f;
			// The widths are relative, and iText measures their sum against the A4 page width of
			// 595 points, so 400 makes a table about 67% of the page wide.
			table.SetWidthPercentage(new float[]{400}, PageSize.A4);
			// The title has its accents removed and is then upper-cased, so "Crédito" prints as
			// "CREDITO".
			table.AddCell(new PdfPCell(new Phrase(NormalizarTexto(dynamicReporte.Comprobante.ToString()).ToUpper(), LabelFont)) { Border = Rectangle.NO_BORDER, FixedHeight = 20f });
			doc.Add(table);
			// If reading any of the three IVA members fails, the partly filled six-column table is
			// dropped and the catch builds a two-column one from Resumen.MontoTotal.
			try{
				table = new PdfPTable(6);
				table.HorizontalAlignment = Element.ALIGN_LEFT;
				// Labels get 120 and values 50; the sum of 510 comes to about 86% of the A4 width.
				table.SetWidthPercentage(new float[]{120,50,120,50,120,50}, PageSize.A4);
				table.AddCell(new PdfPCell(new Phrase("IVA BASICO:", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase(dynamicReporte.Resumen.MontoIvaBasico ?? "", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase("IVA MINIMO:", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase(dynamicReporte.Resumen.MontoIvaMinimo ?? "", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase("IMPORTE TOTAL:", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase(dynamicReporte.Resumen.ImporteTotal ?? "", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.SpacingAfter = 10f;
			}catch{
				table = new PdfPTable(2);
				table.HorizontalAlignment = Element.ALIGN_LEFT;
				table.SetWidthPercentage(new float[]{110,50}, PageSize.A4);
				table.AddCell(new PdfPCell(new Phrase("TOTALES", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.AddCell(new PdfPCell(new Phrase(dynamicReporte.Resumen.MontoTotal ?? "", CellFont))
					{ Border = Rectangle.NO_BORDER });
				table.SpacingAfter = 10f;
			}
			doc.Add(table);
			
			// The first column holds the item label, and each further column holds one amount
			// kind.
			table = new PdfPTable((montosUtilizables.Count + 1));
			table.HorizontalAlignment = Element.ALIGN_LEFT;
			table.KeepTogether = true;
			// The header row is repeated on every page the table spans, and KeepTogether keeps the
			// table from being split if it fits on one page.
			table.HeaderRows = 1;
			// The label column gets 70, and the other columns share 530 by integer division. With
			// 4 amounts each gets 132 (70 + 528 = 598), and with 3 each gets 176. With an empty
			// list the loop never runs, so nothing is divided by zero and the table has one
			// column.
			float[] columnWidthsPropor = new float[(montosUtilizables.Count + 1)];
				columnWidthsPropor[0] = 70;
			for (int i = 1; i < (montosUtilizables.Count + 1); i++){
					columnWidthsPropor[i] = 530 / (montosUtilizables.Count);
			}
			table.SetWidthPercentage(columnWidthsPropor, PageSize.A4);
			// This is the empty top-left header cell, and its 30-point height sets the height of
			// the header row.
			table.AddCell(new PdfPCell(new Phrase("", CellFont)) { FixedHeight = 30f });
			// Headers come in this fixed order, and the item cells below follow the same order.
			// Every entry of montosUtilizables must be one of these thirteen names and appear only
			// once; otherwise the header and the rows hold a different number of cells than Count
			// + 1, and the cells slide into the wrong columns.
			if (montosUtilizables.Contains("MontoBasico"))
			{
				table.AddCell(new PdfPCell(new Phrase("BASICA", CellFont)));
			}
			if (montosUtilizables.Contains("MontoMinimo"))
			{
				table.AddCell(new PdfPCell(new Phrase("MINIMA", CellFont)));
			}
			if (montosUtilizables.Contains("MontoNoGravado"))
			{
				table.AddCell(new PdfPCell(new Phrase("NO GRAVADO", CellFont)));
			}
			if (montosUtilizables.Contains("MontoExpAsimilados"))
			{
				table.AddCell(new PdfPCell(new Phrase("EXP. Y ASIM.", CellFont)));
			}
			if (montosUtilizables.Contains("MontoImpuestoPercibido"))
			{
				table.AddCell(new PdfPCell(new Phrase("IMP. PERCIBIDO", CellFont)));
			}
			if (montosUtilizables.Contains("MontoIvaSuspenso"))
			{
				table.AddCell(new PdfPCell(new Phrase("IVA EN SUSPENSO", CellFont)));
			}
			if (montosUtilizables.Contains("MontoNoFacturable"))
			{
				table.AddCell(new PdfPCell(new Phrase("NO FACTURABLE", CellFont)));
			}
			if (montosUtilizables.Contains("TotalVentaConImpIntxMayor"))
			{
				table.AddCell(new PdfPCell(new Phrase("VENTA POR MAYOR", CellFont)));
			}
			if (montosUtilizables.Contains("TotalOperacionNoExtravenor"))
			{
				table.AddCell(new PdfPCell(new Phrase("NO EXTRAVENOR", CellFont)));
			}
			if (montosUtilizables.Contains("TotalOperacionBienesInmuebles"))
			{
				table.AddCell(new PdfPCell(new Phrase("BIENES INMUEBLES", CellFont)));
			}
			if (montosUtilizables.Contains("TotalOperacionViajesAgencias"))
			{
				table.AddCell(new PdfPCell(new Phrase("AGENCIAS VIAJES", CellFont)));
			}
			if (montosUtilizables.Contains("TotalOperacionCombustibleSectorPrivado"))
			{
				table.AddCell(new PdfPCell(new Phrase("SECTOR PRIVADO", CellFont)));
			}
			if (montosUtilizables.Contains("TotalTributoLocal"))
			{
				table.AddCell(new PdfPCell(new Phrase("TRIB. LOCAL", CellFont)));
			}
			// Each item adds one row: a label cell, then one cell per selected amount.
			foreach (var item in dynamicReporte.Resumen.Items) {
				// The label is "Item", the item's Nombre and its Fecha printed as
				// day/month/four-digit year.
				table.AddCell(new PdfPCell(new Phrase("Item " + item.Nombre + " - " + item.Fecha.ToString("dd/MM/yyyy"), CellFont)) { FixedHeight = 15f });
				if (montosUtilizables.Contains("MontoBasico"))
				{
					try
					{
						// With es-UY, "." groups thousands and "," marks decimals, so 1234.5
						// prints as "1.234,50" and 0 as "0,00". If the member is missing or cannot
						// be formatted, the catch adds an empty cell so that the row keeps its
						// column count.
						table.AddCell(new PdfPCell(new Phrase(item.MontoBasico.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoMinimo"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoMinimo.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoNoGravado"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoNoGravado.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoExpAsimilados"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoExpAsimilados.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoImpuestoPercibido"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoImpuestoPercibido.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoIvaSuspenso"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoIvaSuspenso.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("MontoNoFacturable"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.MontoNoFacturable.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalVentaConImpIntxMayor"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.TotalVentaConImpIntxMayor.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalOperacionNoExtravenor"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.TotalOperacionNoExtravenor.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalOperacionBienesInmuebles"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.TotalOperacionBienesInmuebles.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalOperacionViajesAgencias"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.TotalOperacionViajesAgencias.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalOperacionCombustibleSectorPrivado"))
				{
					try
					{
						table.AddCell(new PdfPCell(new Phrase(item.TotalOperacionCombustibleSectorPrivado.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
				if (montosUtilizables.Contains("TotalTributoLocal"))
				{
					try
					{
						// This is the last amount kind. A new kind needs a header cell and an item
						// cell at the same place in both sequences.
						table.AddCell(new PdfPCell(new Phrase(item.TotalTributoLocal.ToString("##,###0.00", new CultureInfo("es-UY")), CellFont)) { HorizontalAlignment = Element.ALIGN_RIGHT });
					}
					catch
					{
						table.AddCell(new PdfPCell(new Phrase("", CellFont)));
					}
				}
			}
			// The table is added only after all item rows are in it.
			doc.Add(table);
		}
	}
		/// <summary>The text without accents (é -> e), as the report prints its labels.</summary>
		private static string NormalizarTexto(string texto)
		{
			var sb = new System.Text.StringBuilder();
			// FormD splits an accented letter into its base letter and a combining mark. The
			// mark's category is NonSpacingMark, so it is dropped.
			foreach (char c in texto.Normalize(System.Text.NormalizationForm.FormD))
				if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
					sb.Append(c);
			// Recomposing to FormC joins any characters that are still decomposed, such as ñ,
			// whose tilde is also dropped as a mark.
			return sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
		}

	}
}

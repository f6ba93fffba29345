using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Dal;
using iTextSharp.text.pdf;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The spreadsheet export of the reports (ReportGenerator.GenerarExportacionExcelXL): the
    /// format of each column is chosen by comparing its name with the report's column names,
    /// which the code hides (StringTable), so the export stops there. The PDF totals export sets
    /// the services and DAL factories, so it runs alone.
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class ReportGeneratorTests
    {
        [Fact]
        public void ADaysTotalSubtractsItsCreditNotesAndCountsEveryDocument()
        {
            var factura = new ComprobanteTotalesFechaComprobante { TipoMoneda = "UYU", Year = 2026, Mes = 3, Dia = 2, TipoCfe = CfeTypes.EFactura, Cantidad = 1, MontoNoGravado = 1000m };
            var notaCredito = new ComprobanteTotalesFechaComprobante { TipoMoneda = "UYU", Year = 2026, Mes = 3, Dia = 2, TipoCfe = CfeTypes.NotaCreditoEFactura, Cantidad = 1, MontoNoGravado = 200m };

            // A credit note on the same day reduces the total: 1000 non-taxed from the invoice
            // minus 200 from the note gives 800 in the first row.
            var tabla = ReportGenerator.GenerarExportacionTotalesExcel(new List<ComprobanteTotalesFechaComprobante> { factura, notaCredito },
                new ComprobanteFiltroTotalesFechaComprobante())[0];

            Assert.Contains(800m, tabla.Rows[0].ItemArray);
            // The first column is expected to end with the day, 2.
            Assert.EndsWith("2", (string)tabla.Rows[0][0]);
        }

        /// <summary>
        /// The PDF totals of received documents, of one issuer or of all, as the server's entity
        /// service exports them (the stand-in database holds no totals, so the PDF is its cover).
        /// </summary>
        [Theory]
        [InlineData("210000000017")]
        [InlineData(null)]
        public void TheCoverOfReceivedTotalsSaysReceived(string emisor)
        {
            // The factories are process-wide; the previous ones are kept here and restored in
            // finally.
            var servicios = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = new InProcServicesFactory();
            DalFactoryProvider.Factory = new DalStandIn.BaseDeDatosAlDia();
            try
            {
                // Emitidos = false selects received documents. Doc filters by issuer and is null
                // for all issuers.
                var pdf = ComprobanteTotalesFechaComprobante.ExportarReportePdfDeTotalesPorFechaComprobante(new ComprobanteFiltroTotalesFechaComprobante
                {
                    IdEmpresa = 1, Emitidos = false, Doc = emisor, TipoDoc = 2,
                    FechaComprobanteDesde = new DateTime(2026, 3, 1), FechaComprobanteHasta = new DateTime(2026, 3, 31)
                }, TipoMonedaReporte.Pesos);

                // Page content streams are read raw and decoded as Windows-1252, so accented text
                // in the report can be matched.
                var reader = new PdfReader(pdf);
                var texto = new StringBuilder();
                for (var i = 1; i <= reader.NumberOfPages; i++)
                    texto.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(i)));
                // The cover must name received documents and must not mention issued ones.
                Assert.Contains(" - Recibidos", texto.ToString());
                Assert.DoesNotContain("Emitidos", texto.ToString());
            }
            finally
            {
                ServicesFactoryProvider.Factory = servicios;
                DalFactoryProvider.Factory = dal;
            }
        }

        [Fact]
        public void TheSubtitleOfAllReceivedTotalsEndsAtItsFilter()
        {
            var servicios = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = new InProcServicesFactory();
            DalFactoryProvider.Factory = new DalStandIn.BaseDeDatosAlDia();
            try
            {
                var pdf = ComprobanteTotalesFechaComprobante.ExportarReportePdfDeTotalesPorFechaComprobante(new ComprobanteFiltroTotalesFechaComprobante
                {
                    IdEmpresa = 1, Emitidos = false,
                    FechaComprobanteDesde = new DateTime(2026, 3, 1), FechaComprobanteHasta = new DateTime(2026, 3, 31)
                }, TipoMonedaReporte.Pesos);

                // Only the first page is checked, since the subtitle is there. The closing
                // parenthesis in the expected text shows nothing follows the filter name when no
                // issuer is given.
                var texto = Encoding.GetEncoding(1252).GetString(new PdfReader(pdf).GetPageContent(1));
                Assert.Contains("según filtro: CFE Totales x Fecha del CFE)", texto);
            }
            finally
            {
                ServicesFactoryProvider.Factory = servicios;
                DalFactoryProvider.Factory = dal;
            }
        }

        [Fact]
        public void ExportStopsAtTheHiddenColumnNames()
        {
            // One text column and one decimal column, so the export has to choose a format for
            // each, which is where it compares column names.
            var tabla = new DataTable();
            tabla.Columns.Add("Serie");
            tabla.Columns.Add("Monto", typeof(decimal));
            tabla.Rows.Add("A", 122.5m);
            // A unique temporary path keeps runs apart. File.Delete in finally does nothing when
            // the file was never created.
            string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // ThrowsAny accepts the exception however it is wrapped. The widths list has one
                // entry per column, and there is one title for the one list of tables.
                var error = Assert.ThrowsAny<Exception>(() => ReportGenerator.GenerarExportacionExcelXL(
                    new List<List<DataTable>> { new List<DataTable> { tabla } }, archivo,
                    new List<List<int>> { new List<int> { 80, 120 } }, new List<string> { "Emitidos" }));

                // GetBaseException unwraps to the innermost exception, which must be the
                // NotSupportedException about the hidden string.
                Assert.IsType<NotSupportedException>(error.GetBaseException());
                Assert.Contains("Hidden string", error.GetBaseException().Message);
            }
            finally
            {
                File.Delete(archivo);
            }
        }
    }
}

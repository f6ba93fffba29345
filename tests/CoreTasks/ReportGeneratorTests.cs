using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The spreadsheet export of the reports (ReportGenerator.GenerarExportacionExcelXL): the
    /// format of each column is chosen by comparing its name with the report's column names,
    /// which the code hides (StringTable), so the export stops there.
    /// </summary>
    public class ReportGeneratorTests
    {
        [Fact]
        public void ADaysTotalSubtractsItsCreditNotesAndCountsEveryDocument()
        {
            // One invoice of 1000 and one credit note of 200 on the same day make a single row
            // whose total is 1000 - 200 = 800.
            var factura = new ComprobanteTotalesFechaComprobante { TipoMoneda = "UYU", Year = 2026, Mes = 3, Dia = 2, TipoCfe = CfeTypes.EFactura, Cantidad = 1, MontoNoGravado = 1000m };
            var notaCredito = new ComprobanteTotalesFechaComprobante { TipoMoneda = "UYU", Year = 2026, Mes = 3, Dia = 2, TipoCfe = CfeTypes.NotaCreditoEFactura, Cantidad = 1, MontoNoGravado = 200m };

            var tabla = ReportGenerator.GenerarExportacionTotalesExcel(new List<ComprobanteTotalesFechaComprobante> { factura, notaCredito },
                new ComprobanteFiltroTotalesFechaComprobante())[0];

            Assert.Contains(800m, tabla.Rows[0].ItemArray);
            // The row's first column ends with the day, 2.
            Assert.EndsWith("2", (string)tabla.Rows[0][0]);
        }

        [Fact]
        public void ExportStopsAtTheHiddenColumnNames()
        {
            var tabla = new DataTable();
            tabla.Columns.Add("Serie");
            tabla.Columns.Add("Monto", typeof(decimal));
            tabla.Rows.Add("A", 122.5m);
            string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // ThrowsAny accepts a wrapping exception. GetBaseException then reaches the
                // innermost one, the NotSupportedException.
                var error = Assert.ThrowsAny<Exception>(() => ReportGenerator.GenerarExportacionExcelXL(
                    new List<List<DataTable>> { new List<DataTable> { tabla } }, archivo,
                    new List<List<int>> { new List<int> { 80, 120 } }, new List<string> { "Emitidos" }));

                Assert.IsType<NotSupportedException>(error.GetBaseException());
                Assert.Contains("Hidden string", error.GetBaseException().Message);
            }
            finally
            {
                // File.Delete does not throw when the file was never created.
                File.Delete(archivo);
            }
        }
    }
}

using System.Diagnostics;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Totales del reporte de «Totales por fecha comprobante»
    /// </summary>
    [DataContractAttribute]
    public class ComprobanteTotalesFechaComprobante : EntityBase
    {
        /// <summary>
        /// Parameterless constructor for data contract deserialization; every total starts at zero
        /// and the nullable keys start as null.
        /// </summary>
        public ComprobanteTotalesFechaComprobante() { }


        /// <summary>
        /// Each row is keyed by currency and calendar date split into Year, Mes and Dia, so one day
        /// with two currencies yields two rows.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string TipoMoneda { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Year { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Mes { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Dia { get; set; }

        /// <summary>
        /// Tipo del CFE
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CfeTypes? TipoCfe { get; set; }

        /// <summary>
        /// Código de sucursal de acuerdo a los códigos de las casas DGI.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int? CodigoCasaDgi { get; set; }

        /// <summary>
        /// Number of documents aggregated into this row's totals.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Cantidad { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoNoGravado { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoExportacionYAsimilados { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoImpuestoPercibido { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoIvaEnSuspenso { get; set; }
        /// <summary>
        /// Net amounts and IVA totals are kept per rate (minimum, basic, other) so each rate's tax
        /// can be shown beside its taxed base.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoNetoIvaTasaMinima { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoNetoIvaTasaBasica { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoNetoIvaOtraTasa { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal TotalIvaTasaMinima { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal TotalIvaTasaBasica { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal TotalIvaOtraTasa { get; set; }
        /// <summary>
        /// Totals are decimal, so sums of currency amounts keep exact cents without binary
        /// rounding.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoTotal { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal TotalMontoRetenido { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoNoFacturable { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal MontoTotalAPagar { get; set; }
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public decimal TotalCreditosFiscales { get; set; }
        /// <summary>
        /// Flags rows built from CFNE documents rather than regular CFE ones.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool EsCfne { get; set; }

        /// <summary>
        /// Exporta el reporte de «Totales por fecha comprobante» a Excel
        /// </summary>
        /// <param name="filtro">Filtro con el que se realizará la consulta</param>
        /// <param name="tipoMonedaReporte">Tipo de moneda del reporte</param>
        public static ResultadoExportacion ExportarReporteExcelDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
        {
            // Only forwards to EntityServices; building the Excel file and choosing the currency
            // presentation happen there.
            return EntityServices.ExportarReporteExcelDeTotalesPorFechaComprobante(filtro, tipoMonedaReporte);
        }

        /// <summary>
        /// Exporta el informe de «Totales por fecha comprobante» en PDF
        /// </summary>
        /// <param name="filtro">Filtro con el que se realiza la consulta</param>
        /// <param name="tipoMonedaReporte">Tipo de moneda del reporte</param>
        /// <returns>Archivo del informe</returns>
        public static byte[] ExportarReportePdfDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
        {
            // Returns the PDF as raw bytes, unlike the Excel export, which returns a
            // ResultadoExportacion.
            return EntityServices.ExportarReportePdfDeTotalesPorFechaComprobante(filtro, tipoMonedaReporte);
        }
        /// <summary>
        /// Obtiene el reporte de «Totales por fecha comprobante»
        /// </summary>
        /// <param name="filtro">Filtro con el que se realiza la consulta</param>
        public static System.Collections.Generic.List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            // Same filter as the exports; rows keep their own currency in TipoMoneda.
            return EntityServices.ReporteDeTotalesPorFechaComprobante(filtro);
        }

        /// <summary>
        /// Obtiene el reporte de «Totales por fecha comprobante en pesos»
        /// </summary>
        /// <param name="filtro">Filtro con el que se realiza la consulta</param>
        public static System.Collections.Generic.List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            // Variant of the report with totals expressed in pesos, produced by EntityServices
            // from the same filter.
            return EntityServices.ReporteDeTotalesPesosPorFechaComprobante(filtro);
        }
    }
}

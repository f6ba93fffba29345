/*
 * Collapses per-comprobante totals into one row per mandante and CFE type, summing the count and
 * every amount column. The caller passes the ungrouped rows to GroupComprobantesTotalesPorMandante
 * and gets back a new list. The input list is not modified.
 */
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Rentabilidad Comprobantes por Mandante

        private List<ComprobanteTotalesPorMandante> GroupComprobantesTotalesPorMandante(List<ComprobanteTotalesPorMandante> fullList)
        {
            // Rows are grouped only when document type, document, RazonSocial and TipoCfe all
            // match, so the same document under two RazonSocial spellings stays as two rows.
            // Example: Cantidad 3 and 2 in one group gives Cantidad 5. Groups keep the order in
            // which each key first appears. An empty input gives an empty list, and a null input
            // throws ArgumentNullException. CodigoCasaDgi and TipoMoneda are not taken from the
            // input rows. Every group gets 1 and the I18nTl(9025, "es") result instead.
            var finalList = fullList.GroupBy(c => new
            {
                c.TipoDocMandante,
                c.DocMandante,
                c.RazonSocial,
                c.TipoCfe,
            }).Select(cl => new ComprobanteTotalesPorMandante
            {
                TipoDocMandante = cl.Key.TipoDocMandante,
                DocMandante = cl.Key.DocMandante,
                TipoCfe = cl.Key.TipoCfe,
                RazonSocial = cl.Key.RazonSocial,
                Cantidad = cl.Sum(c => c.Cantidad),
                CodigoCasaDgi = 1,
                MontoNoGravado = cl.Sum(c => c.MontoNoGravado),
                MontoExportacionYAsimilados = cl.Sum(c => c.MontoExportacionYAsimilados),
                MontoImpuestoPercibido = cl.Sum(c => c.MontoImpuestoPercibido),
                MontoIvaEnSuspenso = cl.Sum(c => c.MontoIvaEnSuspenso),
                MontoNetoIvaTasaMinima = cl.Sum(c => c.MontoNetoIvaTasaMinima),
                MontoNetoIvaTasaBasica = cl.Sum(c => c.MontoNetoIvaTasaBasica),
                MontoNetoIvaOtraTasa = cl.Sum(c => c.MontoNetoIvaOtraTasa),
                TotalIvaTasaMinima = cl.Sum(c => c.TotalIvaTasaMinima),
                TotalIvaTasaBasica = cl.Sum(c => c.TotalIvaTasaBasica),
                TotalIvaOtraTasa = cl.Sum(c => c.TotalIvaOtraTasa),
                MontoTotal = cl.Sum(c => c.MontoTotal),
                TotalMontoRetenido = cl.Sum(c => c.TotalMontoRetenido),
                MontoNoFacturable = cl.Sum(c => c.MontoNoFacturable),
                MontoTotalAPagar = cl.Sum(c => c.MontoTotalAPagar),
                TotalCreditosFiscales = cl.Sum(c => c.TotalCreditosFiscales),
                TipoMoneda = Dravafen.Lib.Data.DataMapperHelpper.I18nTl(9025, "es")
            }).ToList();

            // The result is a new list built with ToList.
            return finalList;
        }
        #endregion
    }
}

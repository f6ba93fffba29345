/*
 * Combines per-document totals from a date-filtered query into one row per currency, mandante,
 * business name and CFE type. The query result is first loaded into memory with ToList, so the
 * grouping and sums then run over that list rather than in the database. Every output row is
 * stamped with CodigoCasaDgi 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Both dates are passed unchanged to the query method, so any meaning of a null bound
        /// depends on that method.
        /// </summary>
        public List<ComprobanteTotalesPorMandante> RC_QryComprobanteTotalesPorMandante_ByFilter_Async(DateTime? fechaDesde, DateTime? fechaHasta)
        {
            // The grouping key is anonymous and compares its five fields by value. Two rows that
            // match on all five merge into one, with each amount field and Cantidad added up; for
            // example, Cantidad 2 and 3 give 5. Rows that differ only in TipoCfe stay separate.
            // CodigoCasaDgi is never taken from the source rows.
            return this.QryComprobanteTotalesPorMandante_ByFilter_Async(fechaDesde, fechaHasta).ToList().GroupBy(comprobante=>(new { comprobante.TipoMoneda, comprobante.TipoDocMandante, comprobante.DocMandante, comprobante.RazonSocial, comprobante.TipoCfe })).Select(grupo=>(new ComprobanteTotalesPorMandante { TipoMoneda = grupo.Key.TipoMoneda, TipoDocMandante = grupo.Key.TipoDocMandante, DocMandante = grupo.Key.DocMandante, RazonSocial = grupo.Key.RazonSocial, TipoCfe = grupo.Key.TipoCfe, Cantidad = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.Cantidad), MontoNoGravado = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoNoGravado), MontoExportacionYAsimilados = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoExportacionYAsimilados), MontoImpuestoPercibido = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoImpuestoPercibido), MontoIvaEnSuspenso = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoIvaEnSuspenso), MontoNetoIvaTasaMinima = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoNetoIvaTasaMinima), MontoNetoIvaTasaBasica = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoNetoIvaTasaBasica), MontoNetoIvaOtraTasa = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoNetoIvaOtraTasa), TotalIvaTasaMinima = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.TotalIvaTasaMinima), TotalIvaTasaBasica = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.TotalIvaTasaBasica), TotalIvaOtraTasa = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.TotalIvaOtraTasa), MontoTotal = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoTotal), TotalMontoRetenido = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.TotalMontoRetenido), MontoNoFacturable = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoNoFacturable), MontoTotalAPagar = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.MontoTotalAPagar), TotalCreditosFiscales = grupo.Sum(ComprobanteTotalesPorMandante=>ComprobanteTotalesPorMandante.TotalCreditosFiscales), CodigoCasaDgi = 1 })).ToList();
        }
    }
}

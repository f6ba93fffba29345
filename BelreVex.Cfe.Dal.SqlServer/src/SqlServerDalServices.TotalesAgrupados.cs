/*
 * Collapses date-grouped totals into one row per group. BuildTotals copies the group key's year,
 * month, day and CFE type into a new ComprobanteTotalesFechaComprobante and sums each amount
 * column across the group's items. Each sum uses a selector delegate kept on the CachedDelegates
 * instance. That delegate is created from the matching Get method the first time it is needed and
 * reused on later calls. The other accessors read an item's date parts and type, and
 * CreateMandanteKey builds a composite key from a per-mandante total.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Invoicing;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Implementación de metodos de acceso a datos desde sql server
    /// </summary>
    public partial class SqlServerDalServices : IDalServices 
    {

        #region Comprobante Recibido

        #endregion

        #region Tasas

        #endregion

        #region Servers

        #endregion

        private sealed partial class CachedDelegates
        {
            /// <summary>
            /// The group is enumerated once for each of the 16 Sum calls. Cantidad is the only int
            /// sum, and the other 15 are decimal. Each selector is filled by `??` on first use and
            /// reused afterwards, so later calls skip converting the method group to a new
            /// delegate.
            /// </summary>
            internal ComprobanteTotalesFechaComprobante BuildTotals(IGrouping<DateCfeKey<int, int, int, CfeTypes?>, ComprobanteTotalesFechaComprobante> grupo)
            {
                // TipoMoneda and CodigoCasaDgi are fixed here rather than taken from the items, so
                // every row built gets the same two values whatever the grouped items held.
                // Example: items with Cantidad 3 and 4 and MontoTotal 100.50 and 20 give Cantidad
                // 7 and MontoTotal 120.50. An empty sequence sums to 0. Enumerable.Sum throws
                // OverflowException if an int or decimal total exceeds its type's range.
                return new ComprobanteTotalesFechaComprobante
                {
                    TipoMoneda = StringTable.Get(9025),
                    Year = grupo.Key.Year,
                    Mes = grupo.Key.Mes,
                    Dia = grupo.Key.Dia,
                    TipoCfe = grupo.Key.TipoCfe,
                    Cantidad = grupo.Sum(CantidadSelector ?? (CantidadSelector = GetCantidad)),
                    CodigoCasaDgi = 1,
                    MontoNoGravado = grupo.Sum(MontoNoGravadoSelector ?? (MontoNoGravadoSelector = GetMontoNoGravado)),
                    MontoExportacionYAsimilados = grupo.Sum(MontoExportacionYAsimiladosSelector ?? (MontoExportacionYAsimiladosSelector = GetMontoExportacionYAsimilados)),
                    MontoImpuestoPercibido = grupo.Sum(MontoImpuestoPercibidoSelector ?? (MontoImpuestoPercibidoSelector = GetMontoImpuestoPercibido)),
                    MontoIvaEnSuspenso = grupo.Sum(MontoIvaEnSuspensoSelector ?? (MontoIvaEnSuspensoSelector = GetMontoIvaEnSuspenso)),
                    MontoNetoIvaTasaMinima = grupo.Sum(MontoNetoIvaTasaMinimaSelector ?? (MontoNetoIvaTasaMinimaSelector = GetMontoNetoIvaTasaMinima)),
                    MontoNetoIvaTasaBasica = grupo.Sum(MontoNetoIvaTasaBasicaSelector ?? (MontoNetoIvaTasaBasicaSelector = GetMontoNetoIvaTasaBasica)),
                    MontoNetoIvaOtraTasa = grupo.Sum(MontoNetoIvaOtraTasaSelector ?? (MontoNetoIvaOtraTasaSelector = GetMontoNetoIvaOtraTasa)),
                    TotalIvaTasaMinima = grupo.Sum(TotalIvaTasaMinimaSelector ?? (TotalIvaTasaMinimaSelector = GetTotalIvaTasaMinima)),
                    TotalIvaTasaBasica = grupo.Sum(TotalIvaTasaBasicaSelector ?? (TotalIvaTasaBasicaSelector = GetTotalIvaTasaBasica)),
                    TotalIvaOtraTasa = grupo.Sum(TotalIvaOtraTasaSelector ?? (TotalIvaOtraTasaSelector = GetTotalIvaOtraTasa)),
                    MontoTotal = grupo.Sum(MontoTotalSelector ?? (MontoTotalSelector = GetMontoTotal)),
                    TotalMontoRetenido = grupo.Sum(TotalMontoRetenidoSelector ?? (TotalMontoRetenidoSelector = GetTotalMontoRetenido)),
                    MontoNoFacturable = grupo.Sum(MontoNoFacturableSelector ?? (MontoNoFacturableSelector = GetMontoNoFacturable)),
                    MontoTotalAPagar = grupo.Sum(MontoTotalAPagarSelector ?? (MontoTotalAPagarSelector = GetMontoTotalAPagar)),
                    TotalCreditosFiscales = grupo.Sum(TotalCreditosFiscalesSelector ?? (TotalCreditosFiscalesSelector = GetTotalCreditosFiscales))
                };
            }

            /// <summary>
            /// These getters only read one column each and serve as the sources for the cached
            /// selectors in BuildTotals. Adding a summed column needs a getter here plus its lazy
            /// assignment there.
            /// </summary>
            internal int GetCantidad(ComprobanteTotalesFechaComprobante item) => item.Cantidad;

            internal decimal GetMontoNoGravado(ComprobanteTotalesFechaComprobante item) => item.MontoNoGravado;

            internal decimal GetMontoExportacionYAsimilados(ComprobanteTotalesFechaComprobante item) => item.MontoExportacionYAsimilados;

            internal decimal GetMontoImpuestoPercibido(ComprobanteTotalesFechaComprobante item) => item.MontoImpuestoPercibido;

            internal decimal GetMontoIvaEnSuspenso(ComprobanteTotalesFechaComprobante item) => item.MontoIvaEnSuspenso;

            internal decimal GetMontoNetoIvaTasaMinima(ComprobanteTotalesFechaComprobante item) => item.MontoNetoIvaTasaMinima;

            internal decimal GetMontoNetoIvaTasaBasica(ComprobanteTotalesFechaComprobante item) => item.MontoNetoIvaTasaBasica;

            internal decimal GetMontoNetoIvaOtraTasa(ComprobanteTotalesFechaComprobante item) => item.MontoNetoIvaOtraTasa;

            internal decimal GetTotalIvaTasaMinima(ComprobanteTotalesFechaComprobante item) => item.TotalIvaTasaMinima;

            internal decimal GetTotalIvaTasaBasica(ComprobanteTotalesFechaComprobante item) => item.TotalIvaTasaBasica;

            internal decimal GetTotalIvaOtraTasa(ComprobanteTotalesFechaComprobante item) => item.TotalIvaOtraTasa;

            internal decimal GetMontoTotal(ComprobanteTotalesFechaComprobante item) => item.MontoTotal;

            internal decimal GetTotalMontoRetenido(ComprobanteTotalesFechaComprobante item) => item.TotalMontoRetenido;

            internal decimal GetMontoNoFacturable(ComprobanteTotalesFechaComprobante item) => item.MontoNoFacturable;

            internal decimal GetMontoTotalAPagar(ComprobanteTotalesFechaComprobante item) => item.MontoTotalAPagar;

            internal decimal GetTotalCreditosFiscales(ComprobanteTotalesFechaComprobante item) => item.TotalCreditosFiscales;

            /// <summary>
            /// Year, month and day are the same parts that make up the DateCfeKey read in
            /// BuildTotals. They do not feed any sum.
            /// </summary>
            internal int GetYear(ComprobanteTotalesFechaComprobante item) => item.Year;

            internal int GetMes(ComprobanteTotalesFechaComprobante item) => item.Mes;

            internal int GetDia(ComprobanteTotalesFechaComprobante item) => item.Dia;

            /// <summary>
            /// The result is nullable, matching the last type argument of the group key.
            /// </summary>
            internal CfeTypes? GetTipoCfe(ComprobanteTotalesFechaComprobante item) => item.TipoCfe;

            /// <summary>
            /// The constructor's argument order decides which generic slot each field fills:
            /// currency, document type, document, RazonSocial, then CFE type. Swapping the two
            /// string-typed fields would still compile but would produce a different key.
            /// </summary>
            internal ReceiverCfeKey<string, int?, string, string, CfeTypes?> CreateMandanteKey(ComprobanteTotalesPorMandante item)
            {
                return new ReceiverCfeKey<string, int?, string, string, CfeTypes?>(item.TipoMoneda, item.TipoDocMandante, item.DocMandante, item.RazonSocial, item.TipoCfe);
            }
        }
    }
}

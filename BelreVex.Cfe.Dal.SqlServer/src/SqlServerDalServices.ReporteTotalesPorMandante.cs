/*
 * Builds tax totals reports by running SQL Server stored procedures on the caller's connection and
 * transaction. Both totals-per-mandante methods follow the same steps: they filter by company, by
 * a whole-day date range, and optionally by the mandante's document type and number. They then map
 * each row with MapTotalesPorMandante and regroup the rows in memory, summing every amount. One
 * report keeps currency in its grouping key; the pesos variant merges all currencies under "UYU".
 * The taxes-by-date method picks one of three procedures from the filter flags and maps rows with
 * MapImpuestosFechaComprobante. It returns null rather than an empty list when no row comes back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

// ReSharper disable ConditionIsAlwaysTrueOrFalse

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Reads one result row by column ordinal, so the procedure's column order must match these
        /// indexes. A NULL currency in column 0 becomes "UYU", and NULL amounts in columns 4 to 18
        /// become 0. Columns 3, 19, 20 and 21 are read with no null check, so a NULL there throws.
        /// The cfeNoElectronico argument goes straight into EsCfne, and both callers in this file
        /// pass false.
        /// </summary>
        private ComprobanteTotalesPorMandante MapTotalesPorMandante(SqlDataReader reader, bool cfeNoElectronico)
        {
            var totalesMandante = new ComprobanteTotalesPorMandante
                                  {
                                      TipoMoneda = reader.IsDBNull(0) ? "UYU" : reader.GetString(0),
                                      Cantidad = reader.GetInt32(3),
                                      MontoNoGravado = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4),
                                      MontoExportacionYAsimilados = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                                      MontoImpuestoPercibido = reader.IsDBNull(6) ? 0 : reader.GetDecimal(6),
                                      MontoIvaEnSuspenso = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                                      MontoNetoIvaTasaMinima = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                                      MontoNetoIvaTasaBasica = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
                                      MontoNetoIvaOtraTasa = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10),
                                      TotalIvaTasaMinima = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                                      TotalIvaTasaBasica = reader.IsDBNull(12) ? 0 : reader.GetDecimal(12),
                                      TotalIvaOtraTasa = reader.IsDBNull(13) ? 0 : reader.GetDecimal(13),
                                      MontoTotal = reader.IsDBNull(14) ? 0 : reader.GetDecimal(14),
                                      TotalMontoRetenido = reader.IsDBNull(15) ? 0 : reader.GetDecimal(15),
                                      MontoNoFacturable = reader.IsDBNull(16) ? 0 : reader.GetDecimal(16),
                                      MontoTotalAPagar = reader.IsDBNull(17) ? 0 : reader.GetDecimal(17),
                                      TotalCreditosFiscales = reader.IsDBNull(18) ? 0 : reader.GetDecimal(18),
                                      TipoDocMandante = reader.GetInt32(19),
                                      DocMandante = reader.GetString(20),
                                      RazonSocial = reader.GetString(21),
                                      EsCfne = cfeNoElectronico
                                  };

            // TipoCfe is assigned only when column 1 has a value; otherwise the entity keeps its
            // initial value. The cast does not check that the integer is a defined CfeTypes
            // member.
            if (!reader.IsDBNull(1))
                totalesMandante.TipoCfe = (CfeTypes)reader.GetInt32(1);

            // CodigoCasaDgi is also set only when present, but both totals reports later reset it
            // to null when they group rows.
            if (!reader.IsDBNull(2))
                totalesMandante.CodigoCasaDgi = reader.GetInt32(2);

            return totalesMandante;
        }

        /// <summary>
        /// Returns one summed row per mandante document, document type, currency, business name and
        /// CFE type. Rows are sorted by those same fields. An empty list is returned when the
        /// procedure yields no rows.
        /// </summary>
        public List<ComprobanteTotalesPorMandante> ReporteDeTotalesPorMandante(ITransactionDescriptor td, ComprobanteFiltroTotalesPorMandante filtro)
        {
            var lstTotales = new List<ComprobanteTotalesPorMandante>();
            // The command runs on the connection and transaction taken from this descriptor, so
            // the report sees uncommitted changes made earlier in the same transaction.
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            var hasCfe = false;
            using (SqlCommand cmd = transactionDescriptor.SqlConnection.CreateCommand())
            {
                // SqlCommand refuses to execute on a connection that has a pending local
                // transaction unless the command is enlisted in it.
                cmd.Transaction = transactionDescriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "dbo.cfe_ReporteTotalesPorMandante";

                var ereIdParam = AddParameter(cmd, "@EreId", System.Data.DbType.Int32, filtro.IdEmpresa);
                // The start date is cut to midnight, so a time-of-day in the filter cannot drop
                // comprobantes from earlier that same day.
                var fecComprobanteDesdeParam = AddParameter(cmd, "@FecDesde", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteDesde.Year, filtro.FechaComprobanteDesde.Month, filtro.FechaComprobanteDesde.Day));
                // The end bound is midnight at the start of the day after FechaComprobanteHasta.
                // For example, a Hasta of day H at 10:00 becomes H+1 at 00:00, so every time
                // during day H falls before the bound.
                var fecComprobanteHastaParam = AddParameter(cmd, "@FecHasta", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteHasta.Year, filtro.FechaComprobanteHasta.Month, filtro.FechaComprobanteHasta.Day).AddDays(1));

                // The optional filters are left off the command entirely when unset, instead of
                // being sent as NULL parameters.
                if (filtro.TipoDocMandante.HasValue)
                {
                    var tipoDocMandanteParam = AddParameter(cmd, "@TipoDocMandante", System.Data.DbType.Int32, filtro.TipoDocMandante.Value);
                }

                // An empty string is treated the same as null, so no document-number filter is
                // sent.
                if (!string.IsNullOrEmpty(filtro.DocMandante))
                    AddParameter(cmd, "@DocMandante", System.Data.DbType.String, filtro.DocMandante);

                using (var reader = ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    // The null-conditional call treats a null reader from ExecuteReader as an
                    // empty result instead of throwing.
                    while (reader?.Read() == true)
                    {
                        // The flag records that at least one row was read; without rows, the raw
                        // empty list is returned unchanged.
                        hasCfe = true;
                        lstTotales.Add(MapTotalesPorMandante(reader, false));
                    }

                }
            }

            var retorno = lstTotales;
            if (hasCfe)
            {
                // CodigoCasaDgi is not part of the key, so rows that differ only by it are merged.
                // For example, two rows with Cantidad 3 and 2 under house codes 1 and 2 become one
                // row with Cantidad 5 and a null code. EsCfne is forced to false on every grouped
                // row.
                retorno = lstTotales.GroupBy(s => new { s.DocMandante, s.TipoDocMandante, s.TipoMoneda, s.RazonSocial, s.TipoCfe })
                                    .Select(
                                        m => new ComprobanteTotalesPorMandante
                                        {
                                            TipoMoneda = m.Key.TipoMoneda,
                                            Cantidad = m.Sum(s => s.Cantidad),
                                            CodigoCasaDgi  = null,
                                            DocMandante = m.Key.DocMandante,
                                            EsCfne = false,
                                            MontoExportacionYAsimilados = m.Sum(s => s.MontoExportacionYAsimilados),
                                            MontoImpuestoPercibido = m.Sum(s => s.MontoImpuestoPercibido),
                                            MontoIvaEnSuspenso = m.Sum(s => s.MontoIvaEnSuspenso),
                                            MontoNetoIvaOtraTasa = m.Sum(s => s.MontoNetoIvaOtraTasa),
                                            MontoNetoIvaTasaBasica = m.Sum(s => s.MontoNetoIvaTasaBasica),
                                            MontoNetoIvaTasaMinima = m.Sum(s => s.MontoNetoIvaTasaMinima),
                                            MontoNoFacturable = m.Sum(s => s.MontoNoFacturable),
                                            MontoNoGravado = m.Sum(s => s.MontoNoGravado),
                                            MontoTotal = m.Sum(s => s.MontoTotal),
                                            MontoTotalAPagar = m.Sum(s => s.MontoTotalAPagar),
                                            RazonSocial = m.Key.RazonSocial,
                                            TipoCfe = m.Key.TipoCfe,
                                            TipoDocMandante = m.Key.TipoDocMandante,
                                            TotalCreditosFiscales = m.Sum(s => s.TotalCreditosFiscales),
                                            TotalIvaOtraTasa = m.Sum(s => s.TotalIvaOtraTasa),
                                            TotalIvaTasaBasica = m.Sum(s => s.TotalIvaTasaBasica),
                                            TotalIvaTasaMinima = m.Sum(s => s.TotalIvaTasaMinima),
                                            TotalMontoRetenido = m.Sum(s => s.TotalMontoRetenido)
                                        }).OrderBy(x => x.TipoMoneda).ThenBy(x => x.TipoDocMandante).ThenBy(x => x.DocMandante).ThenBy(x => x.RazonSocial).ThenBy(x => x.TipoCfe).ToList();

            }

            return retorno;
        }

        /// <summary>
        /// Runs a different procedure with the same filters and parameter handling as
        /// ReporteDeTotalesPorMandante. Its grouping leaves currency out of the key, so a
        /// mandante's rows in different currencies are summed together as received. The result is
        /// labelled "UYU".
        /// </summary>
        public List<ComprobanteTotalesPorMandante> ReporteDeTotalesPesosPorMandante(ITransactionDescriptor td, ComprobanteFiltroTotalesPorMandante filtro)
        {
            var lstTotales = new List<ComprobanteTotalesPorMandante>();
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            var hasCfe = false;
            using (SqlCommand cmd = transactionDescriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transactionDescriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Only the procedure name differs from the per-currency report; the row mapping is
                // the same, so this procedure must return the same column layout.
                cmd.CommandText = "dbo.cfe_ReporteTotalesPesosPorMandante";

                var ereIdParam = AddParameter(cmd, "@EreId", System.Data.DbType.Int32, filtro.IdEmpresa);
                var fecComprobanteDesdeParam = AddParameter(cmd, "@FecDesde", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteDesde.Year, filtro.FechaComprobanteDesde.Month, filtro.FechaComprobanteDesde.Day));
                var fecComprobanteHastaParam = AddParameter(cmd, "@FecHasta", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteHasta.Year, filtro.FechaComprobanteHasta.Month, filtro.FechaComprobanteHasta.Day).AddDays(1));

                if (filtro.TipoDocMandante.HasValue)
                {
                    var tipoDocMandanteParam = AddParameter(cmd, "@TipoDocMandante", System.Data.DbType.Int32, filtro.TipoDocMandante.Value);
                }

                if (!string.IsNullOrEmpty(filtro.DocMandante))
                    AddParameter(cmd, "@DocMandante", System.Data.DbType.String, filtro.DocMandante);

                using (var reader = ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {

                    while (reader?.Read() == true)
                    {
                        hasCfe = true;
                        lstTotales.Add(MapTotalesPorMandante(reader, false));
                    }

                }
            }

            // With no rows read, the empty list is returned as-is.
            var retorno = lstTotales;
            if (hasCfe)
            {
                // Without TipoMoneda in the key, a USD row and a UYU row for the same mandante,
                // CFE type and business name collapse into one total. Every output gets TipoMoneda
                // "UYU", so the first OrderBy has no effect. The real order comes from document
                // type, document, business name and CFE type.
                retorno = lstTotales.GroupBy(s => new { s.DocMandante, s.TipoDocMandante, s.RazonSocial, s.TipoCfe })
                                    .Select(
                                        m => new ComprobanteTotalesPorMandante
                                        {
                                            TipoMoneda = "UYU",
                                            Cantidad = m.Sum(s => s.Cantidad),
                                            CodigoCasaDgi = null,
                                            DocMandante = m.Key.DocMandante,
                                            EsCfne = false,
                                            MontoExportacionYAsimilados = m.Sum(s => s.MontoExportacionYAsimilados),
                                            MontoImpuestoPercibido = m.Sum(s => s.MontoImpuestoPercibido),
                                            MontoIvaEnSuspenso = m.Sum(s => s.MontoIvaEnSuspenso),
                                            MontoNetoIvaOtraTasa = m.Sum(s => s.MontoNetoIvaOtraTasa),
                                            MontoNetoIvaTasaBasica = m.Sum(s => s.MontoNetoIvaTasaBasica),
                                            MontoNetoIvaTasaMinima = m.Sum(s => s.MontoNetoIvaTasaMinima),
                                            MontoNoFacturable = m.Sum(s => s.MontoNoFacturable),
                                            MontoNoGravado = m.Sum(s => s.MontoNoGravado),
                                            MontoTotal = m.Sum(s => s.MontoTotal),
                                            MontoTotalAPagar = m.Sum(s => s.MontoTotalAPagar),
                                            RazonSocial = m.Key.RazonSocial,
                                            TipoCfe = m.Key.TipoCfe,
                                            TipoDocMandante = m.Key.TipoDocMandante,
                                            TotalCreditosFiscales = m.Sum(s => s.TotalCreditosFiscales),
                                            TotalIvaOtraTasa = m.Sum(s => s.TotalIvaOtraTasa),
                                            TotalIvaTasaBasica = m.Sum(s => s.TotalIvaTasaBasica),
                                            TotalIvaTasaMinima = m.Sum(s => s.TotalIvaTasaMinima),
                                            TotalMontoRetenido = m.Sum(s => s.TotalMontoRetenido)
                                        }).OrderBy(x => x.TipoMoneda).ThenBy(x => x.TipoDocMandante).ThenBy(x => x.DocMandante).ThenBy(x => x.RazonSocial).ThenBy(x => x.TipoCfe).ToList();

            }

            return retorno;
        }


        /// <summary>
        /// Maps the seven columns of the taxes-by-date procedures by ordinal. Each decimal column
        /// that GetDecimalOrDefault returns as null becomes 0. The emitted-totals and
        /// received-totals properties are filled from whichever procedure ran, so the caller must
        /// know which set of columns is meaningful.
        /// </summary>
        private ComprobanteImpuestosFechaComprobante MapImpuestosFechaComprobante(SqlDataReader reader)
        {

            var result = new ComprobanteImpuestosFechaComprobante
            {
                Documento = reader.GetStringOrDefault(0),
                RazonSocial = reader.GetStringOrDefault(1),
                TotalIvaTasaMinimaEmitido = reader.GetDecimalOrDefault(2) ?? 0,
                TotalIvaTasaBasicaEmitido = reader.GetDecimalOrDefault(3) ?? 0,
                MontoNoGravadoRecibido = reader.GetDecimalOrDefault(4) ?? 0,
                TotalIvaTasaMinimaRecibido = reader.GetDecimalOrDefault(5) ?? 0,
                TotalIvaTasaBasicaRecibido = reader.GetDecimalOrDefault(6) ?? 0,
            };

            return result;
        }

        /// <summary>
        /// Uses the same company and whole-day date parameters as the totals reports. The procedure
        /// it runs and the rows it returns depend on the Emitidos and Cfne flags.
        /// </summary>
        public List<ComprobanteImpuestosFechaComprobante> ReporteDeImpuestosPorFechaComprobante(ITransactionDescriptor td, ComprobanteFiltroImpuestosFechaComprobante filtro)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = transactionDescriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transactionDescriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Emitidos takes precedence: when it is true, Cfne is ignored. The
                // received-comprobantes procedure runs only when both flags are false.
                cmd.CommandText = filtro.Emitidos ? "dbo.cfe_ReporteImpuestosPorFechaComprobanteEmitidos" : filtro.Cfne ? "dbo.cfe_ReporteImpuestosPorFechaCfne" : "dbo.cfe_ReporteImpuestosPorFechaComprobanteRecibidos";

                var ereIdParam = AddParameter(cmd, "@EreId", System.Data.DbType.Int32, filtro.IdEmpresa);
                var fecComprobanteDesdeParam = AddParameter(cmd, "@FecDesde", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteDesde.Year, filtro.FechaComprobanteDesde.Month, filtro.FechaComprobanteDesde.Day));
                // As in the totals reports, one day is added after truncation so the whole last
                // day is included.
                var fecComprobanteHastaParam = AddParameter(cmd, "@FecHasta", System.Data.DbType.DateTime, new DateTime(filtro.FechaComprobanteHasta.Year, filtro.FechaComprobanteHasta.Month, filtro.FechaComprobanteHasta.Day).AddDays(1));

                // The document-type filter is sent only to the emitted-comprobantes procedure; for
                // the other two procedures, TipoDoc is ignored even when set.
                if (filtro.Emitidos && filtro.TipoDoc.HasValue)
                {
                    var tipoDocMandanteParam = AddParameter(cmd, "@TipoDoc", System.Data.DbType.Int32, filtro.TipoDoc.Value);
                }
                using (var reader = ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {

                    // The list is created lazily on the first row. An empty result or a null
                    // reader therefore returns null, unlike the two totals reports, which return
                    // an empty list.
                    List<ComprobanteImpuestosFechaComprobante> result = null;

                    while (reader?.Read() == true)
                    {
                        if (result == null)
                            result = new List<ComprobanteImpuestosFechaComprobante>();

                        result.Add(MapImpuestosFechaComprobante(reader));

                    }

                    // Returning inside both using blocks disposes the reader and then the command
                    // as control leaves, after all rows have been copied into the list.
                    return result;
                }
            }
        }
    }
}

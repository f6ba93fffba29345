/*
 * Runs the stored procedure that returns the first page of issued CFEs for a terminal filter,
 * together with the total count of matching rows. Each optional filter field becomes a parameter
 * only when it is set, and the date bounds are widened to whole days. Rows are turned into
 * CfeEmitido objects while the reader is open, and the Total output parameter is read after the
 * reader closes. When datosAdicionales is true, extra data is then loaded for each item. The list
 * is null, not empty, when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Recupera los comprobantes emitidos por terminal que cumplen con las condiciones especificadas
        /// Recupera la primer página y el total de filas que cumplen con el filtro
        /// </summary>
        /// <param name="td">Transaction Descriptor</param>
        /// <param name="filter">Filtro</param>
        /// <param name="pageSize">Tamaño de la página de resultados</param>
        /// <param name="totalRows">Total de filas que cumplen con el filtro</param>
        /// <param name="datosAdicionales">Si lo especifico en true se recupera informacion asociada al cfe como ser los items
        ///                                y las etiquetas</param>
        /// <returns>Lista de comprobantes dentro de la **página** de resultados</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalFirst(
            ITransactionDescriptor td, CfeEmitidoFilterByTerminal filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);

            List<CfeEmitido> resultado = null;

            using (SqlCommand cmd = tds.SqlConnection.CreateCommand())
            {
                cmd.Transaction = tds.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_GET_CFEEMITIDO_WITH_FILTER_BY_TERMINAL_FIRST";

                // An out parameter must be assigned on every path, and this one stays 0 when the
                // procedure returns no rows.
                totalRows = 0;
                // This parameter is added first so it sits at index 0, which is where totalRows is
                // read from later; reordering the parameters breaks that read.
                AddParameterWithDirection(cmd, "Total", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);

                //CfeEmitidoFilter
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                if (filter.FechaComprobanteFrom.HasValue)
                {
                    // Dropping the time of day makes the lower bound midnight at the start of the
                    // chosen day.
                    var fechaComprobanteFrom = new DateTime(
                        filter.FechaComprobanteFrom.Value.Year,
                        filter.FechaComprobanteFrom.Value.Month,
                        filter.FechaComprobanteFrom.Value.Day);

                    AddParameter(cmd, "FechaComprobanteFrom", DbType.DateTime2, fechaComprobanteFrom);
                }

                if (filter.FechaComprobanteTo.HasValue)
                {
                    // Moving to the following midnight includes the whole chosen day: a To value
                    // of day D at 14:30 becomes day D+1 at 00:00.
                    var fechaComprobanteTo = new DateTime(
                        filter.FechaComprobanteTo.Value.Year,
                        filter.FechaComprobanteTo.Value.Month,
                        filter.FechaComprobanteTo.Value.Day)
                        .AddDays(1);

                    AddParameter(cmd, "FechaComprobanteTo", DbType.DateTime2, fechaComprobanteTo);
                }

                if (filter.FechaFirmaFrom.HasValue)
                {
                    var fechaFirmaFrom = new DateTime(
                        filter.FechaFirmaFrom.Value.Year,
                        filter.FechaFirmaFrom.Value.Month,
                        filter.FechaFirmaFrom.Value.Day);

                    // With a start hour the bound is that day plus the hour, so HoraFrom 08:15
                    // gives day D at 08:15; without one the bound is midnight.
                    if (filter.HoraFrom.HasValue)
                    {
                        fechaFirmaFrom = fechaFirmaFrom.Add(filter.HoraFrom.Value);

                        AddParameter(cmd, "FechaFirmaFrom", DbType.DateTime2, fechaFirmaFrom);
                    }
                    else
                    {
                        AddParameter(cmd, "FechaFirmaFrom", DbType.DateTime2, fechaFirmaFrom);
                    }
                }

                if (filter.FechaFirmaTo.HasValue)
                {
                    var fechaFirmaTo = new DateTime(
                        filter.FechaFirmaTo.Value.Year,
                        filter.FechaFirmaTo.Value.Month,
                        filter.FechaFirmaTo.Value.Day);

                    // A given end hour is an exact time on that day; without one the bound moves
                    // to the next midnight, as for FechaComprobanteTo.
                    if (filter.HoraTo.HasValue)
                    {
                        fechaFirmaTo = fechaFirmaTo.Add(filter.HoraTo.Value);
                    }
                    else
                    {
                        fechaFirmaTo = fechaFirmaTo.AddDays(1);
                    }

                    AddParameter(cmd, "FechaFirmaTo", DbType.DateTime2, fechaFirmaTo);
                }

                if (filter.IdCaja.HasValue)
                {
                    AddParameter(cmd, "IdCaja", DbType.Int32, filter.IdCaja.Value);
                }

                if (filter.IdSucursal.HasValue)
                    AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal.Value);

                if (filter.IdEtiqueta.HasValue)
                {
                    AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
                }

                if (filter.Order.HasValue)
                {
                    AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
                }

                // The same configuracionDetalle array, which may be null, is also passed to
                // CreateCfeEmitido for each row.
                AddDetailParameters(cmd, configuracionDetalle);

                if (!string.IsNullOrEmpty(login))
                    AddParameter(cmd, "Login", DbType.String, login);

                bool hayResultados = false;

                using (SqlDataReader dr = ExecuteReader(cmd))
                {
                    // A null reader skips the loop, so resultado stays null.
                    while (dr != null && dr.Read())
                    {
                        if (resultado == null)
                            resultado = new List<CfeEmitido>();

                        // Column 0 of each row is read as a 64-bit value and passed to
                        // CreateCfeEmitido along with the reader.
                        resultado.Add(CreateCfeEmitido(dr, dr.GetInt64(0), false, datosAdicionales, false, configuracionDetalle, isStorageEnabled: false));

                        hayResultados = true;
                    }
                }

                // SqlClient fills output parameters only once the reader is closed, so this read
                // must come after the using block; with no rows, totalRows keeps 0.
                if (hayResultados)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                if ((resultado != null) && datosAdicionales)
                {
                    // Informacion Adicional
                    LicenciaUcfe licencia = null;
                    foreach (var o in resultado)
                        AgregarDatosAdicionalesCfeEmitido(o, filter.CargarEtiquetasCfe, td, ref licencia, setXmlEmpresaExtra: false);
                }
            }

            return resultado;
        }
    }
}

/*
 * Runs SQL Server stored procedures for received envelopes, annulled-CFE reports, annulled
 * received CFEs and the audit-log entries of received CFEs and envelopes, all inside a transaction
 * the caller supplies. Each public method turns the ITransactionDescriptor into a
 * SqlTransactionDescriptor, creates a command on its connection, enlists it in that transaction,
 * names the procedure and adds parameters, then runs either a reader or ExecuteCommand. Rows are
 * turned into entities by static Map helpers that read fixed column positions, with position 0
 * holding the row id. Insert methods add the output id parameter first so the generated id can be
 * read back as Parameters[0]. Commit and rollback are left to the owner of the transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region SobreRecibidoFilterByRutEmisor

        /// <summary>
        /// Prepares a command for the envelope-by-issuer procedure. The output parameter for the
        /// total row count is added first, then the column list, company id, issuer RUT and a date
        /// range. Both dates lose their time of day, and the upper bound moves to the midnight
        /// after the To day. For example, From 5 Mar 14:30 and To 7 Mar 09:00 are sent as 5 Mar
        /// 00:00 and 8 Mar 00:00.
        /// </summary>
        private void SetSobreRecibidoFilterParameters(
            SqlCommand cmd,
            SobreRecibidoFilterByRutEmisor filter,
            string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.CommandText = PaSobreRecibidoPorRutEmisor.NAME;

            SqlParameter parTotalRowsOutput = AddParameterWithDirection(cmd, PaSobreRecibidoPorRutEmisor.PAR_total_rows_output, DbType.Int32, ParameterDirection.Output, 0);
            AddParameter(cmd, PaSobreRecibidoPorRutEmisor.PAR_columns, DbType.String, columns);
            AddParameter(cmd, PaSobreRecibidoPorRutEmisor.PAR_idEmpresa, DbType.Int32, filter.IdEmpresa);
            SqlParameter parRutEmisor = AddParameter(cmd, PaSobreRecibidoPorRutEmisor.PAR_rut_emisor, DbType.String, filter.RutEmisor);
            // Rebuilding the DateTime from year, month and day drops the time of day, so any hour
            // given in the filter has no effect on the lower bound.
            SqlParameter parFechaSobreFrom = AddParameter(cmd, PaSobreRecibidoPorRutEmisor.PAR_fecha_sobre_from, DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
            // AddDays(1) makes the bound the start of the next day, so rows timestamped at any
            // time on the To day fall below it.
            SqlParameter parFechaSobreTo = AddParameter(cmd, PaSobreRecibidoPorRutEmisor.PAR_fecha_sobre_to, DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));

        }

        /// <summary>
        /// Streams the filtered envelopes as delimited text into the caller's writer, using the
        /// given separator. The writer is neither flushed nor disposed here, so the caller still
        /// owns it. totalRows is filled in by WriteSobreRecibidoCsv, which runs the command
        /// prepared by SetSobreRecibidoFilterParameters.
        /// </summary>
        public void ExportarSobreRecibidoPorRutEmisor(ITransactionDescriptor td, SobreRecibidoFilterByRutEmisor filter, string columns, char separator, out int totalRows, TextWriter writer)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                // SqlClient rejects a command on a connection with a pending local transaction
                // unless the command's Transaction is set, so every method here assigns it before
                // execution.
                cmd.Transaction = sqlTd.SqlTransaction;
                SetSobreRecibidoFilterParameters(cmd, filter, columns);
                WriteSobreRecibidoCsv(cmd, separator, out totalRows, writer);
            }
        }

        #endregion

        #region ReporteCfeAnulado

        /// <summary>
        /// Builds a report from a row whose columns 1 to 8 hold the scalar fields in fixed order.
        /// The id comes from the caller rather than from column 0. GetString and the other typed
        /// getters throw on a database null, so those columns must be filled. Column 9 is read only
        /// when getXml is true; the same flag is passed to the procedure that produced the row.
        /// </summary>
        private static ReporteCfeAnulado MapReporteCfeAnulado(IDataRecord rec, long id, bool getXml)
        {
            ReporteCfeAnulado ret = new ReporteCfeAnulado(id)
            {
                ModoDeRecepcion = rec.GetString(1),
                IdEmpresa = rec.GetInt32(2),
                RutReceptor = rec.GetString(3),
                RucEmisor = rec.GetString(4),
                IdComunicacion = rec.GetInt64(5),
                CantidadComprobantes = rec.GetInt32(6),
                FechaHoraAlta = rec.GetDateTime(7),
                Tmst = rec.GetDateTime(8),
            };
            if (getXml)
            {
                // Calling GetBytes with a null buffer returns the field's total length without
                // copying, which sizes the array for the second call that copies the whole value.
                long bytesBuffSize = rec.GetBytes(9, 0, null, 0, 0);
                byte[] compressedXml = new byte[bytesBuffSize];
                // The int cast means a single stored value must stay below 2 GB. The stored bytes
                // are zlib-compressed, matching the compression applied in
                // InsertReporteCfeAnuladoIfNotExists.
                long bytesCount = rec.GetBytes(9, 0, compressedXml, 0, (int)bytesBuffSize);
                ret.Xml = ZlibUtils.ZlibCodecDecompress(compressedXml);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the procedure yields no row. CommandBehavior.SingleRow tells the
        /// provider only the first row is wanted.
        /// </summary>
        public ReporteCfeAnulado GetReporteCfeAnulado(ITransactionDescriptor td, long id, bool getXml)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaReporteCfeAnuladoSelect.NAME;
                AddParameter(cmd, PaReporteCfeAnuladoSelect.PAR_id, DbType.Int64, id);
                AddParameter(cmd, PaReporteCfeAnuladoSelect.PAR_get_xml, DbType.Boolean, getXml);
                ReporteCfeAnulado ret = null;
                using (SqlDataReader rec = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    // The null-conditional Read covers ExecuteReader returning no reader as well
                    // as an empty result; either way ret stays null.
                    if (rec?.Read() == true) ret = MapReporteCfeAnulado(rec, id, getXml);
                }
                return ret;
            }
        }

        /// <summary>
        /// Inserts a report through a procedure that reports the new id in its output parameter.
        /// When that value is -1, entity.Id is left untouched and -1 is returned to the caller; any
        /// other value is written to entity.Id and returned. Xml is compressed before it is sent.
        /// Tmst goes as DateTime2, which keeps more sub-second precision than the DateTime used for
        /// FechaHoraAlta.
        /// </summary>
        public long InsertReporteCfeAnuladoIfNotExists(ITransactionDescriptor td, ReporteCfeAnulado entity)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            long ret;
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaReporteCfeAnuladoInsert.NAME;
                SqlParameter p_id = AddParameterWithDirection(cmd, PaReporteCfeAnuladoInsert.PAR_id, DbType.Int64, ParameterDirection.Output, 0);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_modo_de_recepcion, DbType.String, entity.ModoDeRecepcion);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_id_empresa, DbType.Int32, entity.IdEmpresa);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_rut_receptor, DbType.String, entity.RutReceptor);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_ruc_emisor, DbType.String, entity.RucEmisor);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_id_comunicacion, DbType.Int64, entity.IdComunicacion);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_cantidad_comprobantes, DbType.Int32, entity.CantidadComprobantes);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_fecha_hora_alta, DbType.DateTime, entity.FechaHoraAlta);
                AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_xml, DbType.Binary, ZlibUtils.ZlibCodecCompress(entity.Xml));
                SqlParameter parTmst = AddParameter(cmd, PaReporteCfeAnuladoInsert.PAR_tmst, DbType.DateTime2, entity.Tmst);

                int rowsAffected = ExecuteCommand(cmd);

                // Convert.ToInt64 throws if the output value is DBNull, so the procedure must
                // always set the id parameter.
                ret = Convert.ToInt64(cmd.Parameters[0].Value);
                if (ret != -1L) entity.Id = ret;
            }
            return ret;
        }

        #endregion

        #region CfeRecibidoAnulado

        /// <summary>
        /// Maps columns 1 to 6 of an annulled received CFE. The integer type code is cast to
        /// CfeTypes without a range check, so an undefined code still produces an enum value. Serie
        /// is trimmed, so a padded value such as "A  " becomes "A".
        /// </summary>
        private static CfeRecibidoAnulado MapCfeRecibidoAnulado(IDataRecord rec, long id)
        {
            return new CfeRecibidoAnulado(id)
            {
                RucEmisor = rec.GetString(1),
                TipoCfe = (CfeTypes)rec.GetInt32(2),
                Serie = rec.GetString(3).Trim(),
                Numero = rec.GetInt32(4),
                FechaComprobante = rec.GetDateTime(5),
                IdReporteCfeAnulado = rec.GetInt64(6),
            };
        }

        /// <summary>
        /// Looks up one annulled CFE by id and returns null if no row comes back.
        /// </summary>
        public CfeRecibidoAnulado GetCfeRecibidoAnulado(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaCfeRecibidoAnuladoSelect.NAME;
                AddParameter(cmd, PaCfeRecibidoAnuladoSelect.PAR_id, DbType.Int64, id);
                CfeRecibidoAnulado ret = null;
                using (SqlDataReader rec = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (rec?.Read() == true) ret = MapCfeRecibidoAnulado(rec, id);
                }
                return ret;
            }
        }

        /// <summary>
        /// Finds an annulled CFE by issuer RUC, type, series, number and document date. Because the
        /// id is not known in advance here, it is taken from column 0 of the row. Null is returned
        /// when nothing matches.
        /// </summary>
        public CfeRecibidoAnulado GetCfeRecibidoAnuladoByNumero(ITransactionDescriptor td, string rucEmisor, CfeTypes tipoCfe, string serie, int numero, DateTime fechaComprobante)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaCfeRecibidoAnuladoSelectByNumero.NAME;
                AddParameter(cmd, PaCfeRecibidoAnuladoSelectByNumero.PAR_ruc_emisor, DbType.String, rucEmisor);
                AddParameter(cmd, PaCfeRecibidoAnuladoSelectByNumero.PAR_tipo_cfe, DbType.Int32, tipoCfe);
                AddParameter(cmd, PaCfeRecibidoAnuladoSelectByNumero.PAR_serie, DbType.String, serie);
                AddParameter(cmd, PaCfeRecibidoAnuladoSelectByNumero.PAR_numero, DbType.Int32, numero);
                AddParameter(cmd, PaCfeRecibidoAnuladoSelectByNumero.PAR_fecha_comprobante, DbType.DateTime, fechaComprobante);
                CfeRecibidoAnulado ret = null;
                using (SqlDataReader rec = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (rec?.Read() == true) ret = MapCfeRecibidoAnulado(rec, rec.GetInt64(0));
                }
                return ret;
            }
        }

        /// <summary>
        /// Inserts an annulled CFE and returns the id from the output parameter. Unlike the report
        /// insert, this method does not write the id back into entity.
        /// </summary>
        public long InsertCfeRecibidoAnulado(ITransactionDescriptor td, CfeRecibidoAnulado entity)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaCfeRecibidoAnuladoInsert.NAME;
                SqlParameter p_id = AddParameterWithDirection(cmd, PaCfeRecibidoAnuladoInsert.PAR_id, DbType.Int64, ParameterDirection.Output, 0);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_ruc_emisor, DbType.String, entity.RucEmisor);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_tipo_cfe, DbType.Int32, entity.TipoCfe);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_serie, DbType.String, entity.Serie);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_numero, DbType.Int32, entity.Numero);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_fecha_comprobante, DbType.DateTime, entity.FechaComprobante);
                AddParameter(cmd, PaCfeRecibidoAnuladoInsert.PAR_id_reporte_cfe_anulado, DbType.Int64, entity.IdReporteCfeAnulado);

                int rowsAffected = ExecuteCommand(cmd);

                return Convert.ToInt64(cmd.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Deletes by id. The affected-row count is not checked, so an id with no matching row
        /// completes without error.
        /// </summary>
        public void DeleteCfeRecibidoAnulado(ITransactionDescriptor td, long idCfeRecibidoAnulado)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaCfeRecibidoAnuladoDelete.NAME;
                AddParameter(cmd, PaCfeRecibidoAnuladoDelete.PAR_id, DbType.Int64, idCfeRecibidoAnulado);
                int rowsAffected = ExecuteCommand(cmd);
            }
        }

        #endregion

        #region BitacoraCfeRecibido

        /// <summary>
        /// Maps an audit entry of a received CFE from columns 1 to 4; the id comes from the caller.
        /// </summary>
        private static BitacoraCfeRecibido MapBitacoraCfeRecibido(IDataRecord rec, long id)
        {
            return new BitacoraCfeRecibido(id)
            {
                IdCfeRecibido = rec.GetInt64(1),
                FechaEntrada = rec.GetDateTime(2),
                Usuario = rec.GetString(3),
                Comentario = rec.GetString(4),
            };
        }

        /// <summary>
        /// Returns all audit entries of one received CFE, or null rather than an empty list when
        /// there are none, so callers must check for null before iterating.
        /// </summary>
        public List<BitacoraCfeRecibido> GetBitacoraParaCfeRecibido(ITransactionDescriptor td, long idCfeRecibido)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            List<BitacoraCfeRecibido> ret = null;
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaBitacoraCfeRecibidoParaCfeRecibidoSelect.NAME;
                AddParameter(cmd, PaBitacoraCfeRecibidoParaCfeRecibidoSelect.PAR_id_cfe_recibido, DbType.Int64, idCfeRecibido);
                using (SqlDataReader rec = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (rec?.Read() == true)
                    {
                        // The list is created only when the first row is read, which is why an
                        // empty result leaves ret null.
                        if (ret == null) ret = new List<BitacoraCfeRecibido>();
                        ret.Add(MapBitacoraCfeRecibido(rec, rec.GetInt64(0)));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Inserts an audit entry, stores the generated id in entidad.Id and returns that same id.
        /// </summary>
        public long InsertBitacoraCfeRecibido(ITransactionDescriptor td, BitacoraCfeRecibido entidad)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaBitacoraCfeRecibidoInsert.NAME;
                SqlParameter parId_Output = AddParameterWithDirection(cmd, PaBitacoraCfeRecibidoInsert.PAR_id, DbType.Int64, ParameterDirection.Output, 0);
                AddParameter(cmd, PaBitacoraCfeRecibidoInsert.PAR_id_cfe_recibido, DbType.Int64, entidad.IdCfeRecibido);
                AddParameter(cmd, PaBitacoraCfeRecibidoInsert.PAR_fecha_entrada, DbType.DateTime, entidad.FechaEntrada);
                AddParameter(cmd, PaBitacoraCfeRecibidoInsert.PAR_usuario, DbType.String, entidad.Usuario);
                AddParameter(cmd, PaBitacoraCfeRecibidoInsert.PAR_comentario, DbType.String, entidad.Comentario);

                int rowsAffected = ExecuteCommand(cmd);

                entidad.Id = Convert.ToInt64(cmd.Parameters[0].Value);
                return entidad.Id;
            }
        }

        #endregion

        #region BitacoraSobreRecibido

        /// <summary>
        /// Same column layout as MapBitacoraCfeRecibido, with column 1 holding the received
        /// envelope's id instead of the CFE's.
        /// </summary>
        private static BitacoraSobreRecibido MapBitacoraSobreRecibido(IDataRecord rec, long id)
        {
            return new BitacoraSobreRecibido(id)
            {
                IdSobreRecibido = rec.GetInt64(1),
                FechaEntrada = rec.GetDateTime(2),
                Usuario = rec.GetString(3),
                Comentario = rec.GetString(4),
            };
        }

        /// <summary>
        /// Returns the audit entries of one received envelope. As with the CFE version, the list is
        /// built lazily, so no rows means a null result.
        /// </summary>
        public List<BitacoraSobreRecibido> GetBitacoraParaSobreRecibido(ITransactionDescriptor td, long idSobreRecibido)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            List<BitacoraSobreRecibido> ret = null;
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaBitacoraSobreRecibidoParaSobreRecibidoSelect.NAME;
                AddParameter(cmd, PaBitacoraSobreRecibidoParaSobreRecibidoSelect.PAR_id_sobre_recibido, DbType.Int64, idSobreRecibido);
                using (SqlDataReader rec = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (rec?.Read() == true)
                    {
                        if (ret == null) ret = new List<BitacoraSobreRecibido>();
                        ret.Add(MapBitacoraSobreRecibido(rec, rec.GetInt64(0)));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Inserts an envelope audit entry, copies the output id into entidad.Id and returns it,
        /// mirroring InsertBitacoraCfeRecibido.
        /// </summary>
        public long InsertBitacoraSobreRecibido(ITransactionDescriptor td, BitacoraSobreRecibido entidad)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PaBitacoraSobreRecibidoInsert.NAME;
                SqlParameter parId_Output = AddParameterWithDirection(cmd, PaBitacoraSobreRecibidoInsert.PAR_id, DbType.Int64, ParameterDirection.Output, 0);
                AddParameter(cmd, PaBitacoraSobreRecibidoInsert.PAR_id_sobre_recibido, DbType.Int64, entidad.IdSobreRecibido);
                AddParameter(cmd, PaBitacoraSobreRecibidoInsert.PAR_fecha_entrada, DbType.DateTime, entidad.FechaEntrada);
                AddParameter(cmd, PaBitacoraSobreRecibidoInsert.PAR_usuario, DbType.String, entidad.Usuario);
                AddParameter(cmd, PaBitacoraSobreRecibidoInsert.PAR_comentario, DbType.String, entidad.Comentario);

                int rowsAffected = ExecuteCommand(cmd);

                entidad.Id = Convert.ToInt64(cmd.Parameters[0].Value);
                return entidad.Id;
            }
        }

        #endregion
    }
}

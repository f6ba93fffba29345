/*
 * Reads a received CFE from SQL Server, either by company and uuid or as the first queued record,
 * and writes rejection reasons for rejected records. All work runs through stored procedures on
 * the caller's connection and transaction. Each read method fetches at most one row and builds the
 * entity, using the row's first column as its Int64 id. After the reader is closed, the read
 * methods load the XML and extended properties when the flags ask for them. Only the by-uuid
 * lookup also loads motives.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

#endregion

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Métodos para CfeRecibido

        public CfeRecibido GetCfeRecibidoByUuid(ITransactionDescriptor td, int idEmpresa, string uuid, bool getAdenda, bool getXml,
                                                bool cargarPropiedadesExtendidas = false)
        {
            // Converts the generic descriptor so that commands can use its underlying
            // SqlConnection and SqlTransaction.
            SqlTransactionDescriptor SqlTd = ToSqlTransactionDescriptor(td);
            CfeRecibido result = null;

            using (SqlCommand sqlCmd = SqlTd.SqlConnection.CreateCommand())
            {
                // SqlClient rejects a command on a connection with a pending transaction unless
                // the command's Transaction is set to that transaction.
                sqlCmd.Transaction = SqlTd.SqlTransaction;
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.CommandText = "Cfe_SelectCfeRecibidoByRutEmisorDoctoId";

                SqlParameter parIdEmpresa = AddParameter(sqlCmd, "@idEmpresa", DbType.Int32, idEmpresa);
                SqlParameter parAdenda = AddParameter(sqlCmd, "@adenda", DbType.Boolean, getAdenda);
                SqlParameter parXml = AddParameter(sqlCmd, "@xml", DbType.Boolean, getXml);
                SqlParameter parUuid = AddParameter(sqlCmd, "@uuid", DbType.String, uuid);

                // SingleRow is enough because only the first row is read. If no row comes back,
                // result stays null and is still passed on to the loaders below.
                using (SqlDataReader reader = ExecuteReader(sqlCmd, CommandBehavior.SingleRow))
                {
                    // Guards against a null reader as well as an empty result set.
                    if (reader != null && reader.Read())
                        result = ReadCfeRecibido(reader, reader.GetInt64(0), getAdenda, getXml, cargarPropiedadesExtendidas,
                                                 false, false, false, false, false);
                }
            }

            // These follow-up loads run after the reader has been disposed, so their commands
            // never share the connection with an open reader.
            if (getXml)
                CargarXmlCfeRecibido(td, result);

            LoadMotivos(result, SqlTd);

            if (cargarPropiedadesExtendidas)
                LoadCfeRecibidoExtendedProperties(td, result, false);

            return result;
        }

        public CfeRecibido GetPrimerCfeRecibidoEncolado(ITransactionDescriptor td, long? id, bool getAdenda, bool getXml,
                                                        bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor SqlTd = ToSqlTransactionDescriptor(td);
            CfeRecibido result = null;

            using (SqlCommand sqlCmd = SqlTd.SqlConnection.CreateCommand())
            {
                sqlCmd.Transaction = SqlTd.SqlTransaction;
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.CommandText = "Cfe_SelectPrimerCfeRecibidoEncolado";

                // @id is added only when a value is given. Without it, the procedure runs without
                // that argument.
                if (id.HasValue)
                    AddParameter(sqlCmd, "@id", DbType.Int64, id.Value);
                AddParameter(sqlCmd, "@adenda", DbType.Boolean, getAdenda);
                AddParameter(sqlCmd, "@xml", DbType.Boolean, getXml);
                // Uses the local clock of the process, not UTC, as the lower signing-date bound.
                AddParameter(sqlCmd, "@FechaFirmaDesde", DbType.DateTime, DateTime.Now);

                using (SqlDataReader reader = ExecuteReader(sqlCmd, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                        result = ReadCfeRecibido(reader, reader.GetInt64(0), getAdenda, getXml, cargarPropiedadesExtendidas,
                                                 false, false, false, false, false);
                }
            }

            if (getXml)
                CargarXmlCfeRecibido(td, result);

            if (cargarPropiedadesExtendidas)
                LoadCfeRecibidoExtendedProperties(td, result, false);

            return result;
        }

        private void InsertMotivosRechazo(SqlTransactionDescriptor SqlTd, CfeRecibido entity)
        {
            // Nothing is written unless the state is Rechazado and the reason list is non-null and
            // non-empty.
            if (entity.Estado == EstadoCfeRecibido.Rechazado && entity.MotivosRechazo != null && entity.MotivosRechazo.Count > 0)
            {
                using (SqlCommand sqlCmd = SqlTd.SqlConnection.CreateCommand())
                {
                    sqlCmd.Transaction = SqlTd.SqlTransaction;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.CommandText = "Cfe_InsertMotivosRechazoCfeRecibido";

                    AddParameter(sqlCmd, "@idCfeRecibido", DbType.Int64, entity.Id);
                    // The parameters are created once with a placeholder value and overwritten for
                    // each reason, so one command is executed once per item. For example, three
                    // reasons give three executions, all in the same transaction.
                    SqlParameter parOrdinal = AddParameter(sqlCmd, "@ordinal", DbType.Int32, 0);
                    SqlParameter parMotivo = AddParameter(sqlCmd, "@motivo", DbType.String, 0);
                    SqlParameter parGlosa = AddParameter(sqlCmd, "@glosa", DbType.String, 0);
                    SqlParameter parDetalle = AddParameter(sqlCmd, "@detalle", DbType.String, 0);

                    foreach (MotivoRechazoCfeRecibido motivoRechazoCfeRecibido in entity.MotivosRechazo)
                    {
                        parOrdinal.Value = motivoRechazoCfeRecibido.Ordinal;
                        parMotivo.Value = motivoRechazoCfeRecibido.Motivo;
                        parGlosa.Value = motivoRechazoCfeRecibido.Glosa;
                        // Both null and empty Detalle values are stored as SQL NULL.
                        if (string.IsNullOrEmpty(motivoRechazoCfeRecibido.Detalle))
                            parDetalle.Value = DBNull.Value;
                        else
                            parDetalle.Value = motivoRechazoCfeRecibido.Detalle;
                        ExecuteCommand(sqlCmd);
                    }
                }
            }
        }

        public void InsertMotRechazoCfeRecibido(ITransactionDescriptor td, CfeRecibido entity)
        {
            SqlTransactionDescriptor SqlTd = ToSqlTransactionDescriptor(td);
            // No checks are made here. The entity must be non-null because InsertMotivosRechazo
            // reads its properties directly.
            InsertMotivosRechazo(SqlTd, entity);
        }

        #endregion
    }
}

/*
 * Reads and writes validator configurations (totals, tax per rate, and header amount versus detail
 * amounts) and pending notifications by calling SQL Server stored procedures. Every method turns
 * the caller's ITransactionDescriptor into a SqlTransactionDescriptor and runs its command on that
 * connection and transaction, so the work commits or rolls back with the caller's unit of work.
 * Saves go through one private Save method per configuration type, which builds the insert or
 * update call and copies the generated key back onto the entity on insert. Reads map a fixed
 * column order into entities through a static Read helper. Single-row queries return null when no
 * row comes back, and list queries return null when there are no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// DAL Implementation for SQL Server
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {
        #region Validador Totales

        private void SaveConfiguracionValidadorTotales(ITransactionDescriptor td, ConfiguracionValidadorTotales entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                // With SqlClient, a command on a connection that has a pending local transaction
                // must be bound to that transaction or execution throws InvalidOperationException.
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = (isInsert ? "InsertConfiguracionValidadorTotales" : "UpdateConfiguracionValidadorTotales");
                // @Id is added before any other parameter because the insert branch below reads
                // the generated key back as Parameters[0].
                if (isInsert)
                    AddParameterWithDirection(command, "@Id", DbType.Int32, ParameterDirection.Output, 0);
                else
                    AddParameter(command, "@Id", DbType.Int32, entity.Id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(command, "@Nombre", DbType.String, entity.Nombre);
                AddParameter(command, "@Habilitado", DbType.Boolean, entity.Habilitado);
                AddParameter(command, "@Rechazar", DbType.Boolean, entity.Rechazar);
                AddParameter(command, "@MaximaDesviacionEsImporte", DbType.Boolean, entity.MaximaDesviacionEsImporte);
                AddParameter(command, "@MaximaDesviacion", DbType.Decimal, entity.MaximaDesviacion);
                // A null ImporteSignificativo leaves the parameter out of the call entirely rather
                // than sending DBNull.
                if (entity.ImporteSignificativo.HasValue)
                    AddParameter(command, "@ImporteSignificativo", DbType.Decimal, entity.ImporteSignificativo);

                ExecuteCommand(command);

                // Copies the procedure's output key onto the entity, so a procedure that sets @Id
                // to 42 leaves entity.Id == 42. If the output comes back as DBNull,
                // Convert.ToInt32 throws InvalidCastException.
                if (isInsert)
                    entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Insert new ConfiguracionValidadorTotales object
        /// </summary>
        public int InsertConfiguracionValidadorTotales(ITransactionDescriptor td, ConfiguracionValidadorTotales entity)
        {
            // The entity is changed in place by the save, so its Id and the returned value are the
            // same.
            this.SaveConfiguracionValidadorTotales(td, entity, true);
            return entity.Id;
        }

        /// <summary>
        /// Update ConfiguracionValidadorTotales object
        /// </summary>
        public void UpdateConfiguracionValidadorTotales(ITransactionDescriptor td, ConfiguracionValidadorTotales entity)
        {
            // entity.Id is sent as an input and nothing is read back after the procedure runs.
            this.SaveConfiguracionValidadorTotales(td, entity, false);
        }
        #endregion Validador Totales

        #region Validador de Impuestos por Tasa

        /// <summary>
        /// Maps the result columns 2 to 7 in this order: Nombre, Habilitado, Rechazar,
        /// MaximaDesviacionEsImporte, MaximaDesviacion and the nullable ImporteSignificativo. Id
        /// and IdEmpresa come from the caller, because the two callers already hold different ones
        /// of these values.
        /// </summary>
        private static ConfiguracionValidadorImpuestos ReadConfiguracionValidadorImpuestos(IDataRecord dr, int idConfiguracion, int idEmpresa)
        {
            var configuracion =
                new ConfiguracionValidadorImpuestos
                    {
                        Id = idConfiguracion,
                        IdEmpresa = idEmpresa,
                        Nombre = dr.GetString(2),
                        Habilitado = dr.GetBoolean(3),
                        Rechazar = dr.GetBoolean(4),
                        MaximaDesviacionEsImporte = dr.GetBoolean(5),
                        MaximaDesviacion = dr.GetDecimal(6)
                    };
            // Column 7 may be NULL. Calling GetDecimal on a NULL column throws, so the property is
            // only set when a value is present.
            if (!dr.IsDBNull(7))
                configuracion.ImporteSignificativo = dr.GetDecimal(7);

            return configuracion;
        }

        /// <summary>
        /// Fetches one tax-per-rate configuration by key and returns null when no row matches.
        /// </summary>
        public ConfiguracionValidadorImpuestos GetConfiguracionValidadorImpuestos(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetConfiguracionValidadorImpuestos";
                AddParameter(cmd, "@Id", DbType.Int32, id);
                // SingleRow lets the provider stop after the first row, and only that row is read.
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ConfiguracionValidadorImpuestos result = null;
                    // The null check on the reader means a null from ExecuteReader is treated the
                    // same as an empty result. Column 1 supplies IdEmpresa, and the requested id
                    // is reused as the key.
                    if (dr != null && dr.Read())
                        result = ReadConfiguracionValidadorImpuestos(dr, id, dr.GetInt32(1));
                    return result;
                }
            }
        }

        public List<ConfiguracionValidadorImpuestos> GetConfiguracionValidadorImpuestosParaEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetConfiguracionValidadorImpuestos";
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The list is created on the first row. With zero rows the method returns
                    // null, not an empty list, so callers must check for null.
                    List<ConfiguracionValidadorImpuestos> result = null;
                    while (dr != null && dr.Read())
                    {
                        if (result == null)
                            result = new List<ConfiguracionValidadorImpuestos>();
                        // Column 0 supplies each row's key, and the company id is the one
                        // requested.
                        result.Add(ReadConfiguracionValidadorImpuestos(dr, dr.GetInt32(0), idEmpresa));
                    }
                    return result;
                }
            }
        }

        private void SaveConfiguracionValidadorImpuestos(ITransactionDescriptor td, ConfiguracionValidadorImpuestos entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = (isInsert ? "InsertConfiguracionValidadorImpuestos" : "UpdateConfiguracionValidadorImpuestos");
                if (isInsert)
                    AddParameterWithDirection(command, "@Id", DbType.Int32, ParameterDirection.Output, 0);
                else
                    AddParameter(command, "@Id", DbType.Int32, entity.Id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(command, "@Nombre", DbType.String, entity.Nombre);
                AddParameter(command, "@Habilitado", DbType.Boolean, entity.Habilitado);
                AddParameter(command, "@Rechazar", DbType.Boolean, entity.Rechazar);
                AddParameter(command, "@MaximaDesviacionEsImporte", DbType.Boolean, entity.MaximaDesviacionEsImporte);
                AddParameter(command, "@MaximaDesviacion", DbType.Decimal, entity.MaximaDesviacion);
                if (entity.ImporteSignificativo.HasValue)
                    AddParameter(command, "@ImporteSignificativo", DbType.Decimal, entity.ImporteSignificativo);

                ExecuteCommand(command);

                // Reads the generated key from Parameters[0], the @Id output added first. A DBNull
                // value would make Convert.ToInt32 throw.
                if (isInsert)
                    entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Insert new ConfiguracionValidadorImpuestos object
        /// </summary>
        public int InsertConfiguracionValidadorImpuestos(ITransactionDescriptor td, ConfiguracionValidadorImpuestos entity)
        {
            // Returns the Id that the save just wrote onto the entity.
            SaveConfiguracionValidadorImpuestos(td, entity, true);
            return entity.Id;
        }

        /// <summary>
        /// Update ConfiguracionValidadorImpuestos object
        /// </summary>
        public void UpdateConfiguracionValidadorImpuestos(ITransactionDescriptor td, ConfiguracionValidadorImpuestos entity)
        {
            SaveConfiguracionValidadorImpuestos(td, entity, false);
        }
        #endregion Validador de Impuestos por Tasa

        #region Validador de monto cabezal vs monto desgloses

        /// <summary>
        /// Uses the same column layout as the tax reader. Columns 2 to 6 are required, and column 7
        /// may be NULL.
        /// </summary>
        private static ConfiguracionValidadorCabVsDet ReadConfiguracionValidadorCabVsDet(IDataRecord dr, int idConfiguracion, int idEmpresa)
        {
            var configuracion =
                new ConfiguracionValidadorCabVsDet
                    {
                        Id = idConfiguracion,
                        IdEmpresa = idEmpresa,
                        Nombre = dr.GetString(2),
                        Habilitado = dr.GetBoolean(3),
                        Rechazar = dr.GetBoolean(4),
                        MaximaDesviacionEsImporte = dr.GetBoolean(5),
                        MaximaDesviacion = dr.GetDecimal(6)
                    };
            if (!dr.IsDBNull(7))
                configuracion.ImporteSignificativo = dr.GetDecimal(7);

            return configuracion;
        }

        /// <summary>
        /// Fetches one header-versus-detail configuration by key. Returns null when the reader is
        /// null or yields no row.
        /// </summary>
        public ConfiguracionValidadorCabVsDet GetConfiguracionValidadorCabVsDet(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetConfiguracionValidadorCabVsDet";
                AddParameter(cmd, "@Id", DbType.Int32, id);
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ConfiguracionValidadorCabVsDet result = null;
                    // Column 1 is read as IdEmpresa, and the key is the id that was passed in.
                    if (dr != null && dr.Read())
                        result = ReadConfiguracionValidadorCabVsDet(dr, id, dr.GetInt32(1));
                    return result;
                }
            }
        }

        public List<ConfiguracionValidadorCabVsDet> GetConfiguracionValidadorCabVsDetParaEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetConfiguracionValidadorCabVsDet";
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // Stays null until a first row arrives, so a company with no configurations
                    // yields null.
                    List<ConfiguracionValidadorCabVsDet> result = null;
                    while (dr != null && dr.Read())
                    {
                        if (result == null)
                            result = new List<ConfiguracionValidadorCabVsDet>();
                        result.Add(ReadConfiguracionValidadorCabVsDet(dr, dr.GetInt32(0), idEmpresa));
                    }
                    return result;
                }
            }
        }

        private void SaveConfiguracionValidadorCabVsDet(ITransactionDescriptor td, ConfiguracionValidadorCabVsDet entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = (isInsert ? "InsertConfiguracionValidadorCabVsDet" : "UpdateConfiguracionValidadorCabVsDet");
                if (isInsert)
                    AddParameterWithDirection(command, "@Id", DbType.Int32, ParameterDirection.Output, 0);
                else
                    AddParameter(command, "@Id", DbType.Int32, entity.Id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(command, "@Nombre", DbType.String, entity.Nombre);
                AddParameter(command, "@Habilitado", DbType.Boolean, entity.Habilitado);
                AddParameter(command, "@Rechazar", DbType.Boolean, entity.Rechazar);
                AddParameter(command, "@MaximaDesviacionEsImporte", DbType.Boolean, entity.MaximaDesviacionEsImporte);
                AddParameter(command, "@MaximaDesviacion", DbType.Decimal, entity.MaximaDesviacion);
                if (entity.ImporteSignificativo.HasValue)
                    AddParameter(command, "@ImporteSignificativo", DbType.Decimal, entity.ImporteSignificativo);

                ExecuteCommand(command);

                // Only the insert call has an output @Id, so only then is the key copied back onto
                // the entity.
                if (isInsert)
                    entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Insert new ConfiguracionValidadorCabVsDet object
        /// </summary>
        public int InsertConfiguracionValidadorCabVsDet(ITransactionDescriptor td, ConfiguracionValidadorCabVsDet entity)
        {
            // The key that gets returned was placed on the entity by the save.
            this.SaveConfiguracionValidadorCabVsDet(td, entity, true);
            return entity.Id;
        }

        /// <summary>
        /// Update ConfiguracionValidadorCabVsDet object
        /// </summary>
        public void UpdateConfiguracionValidadorCabVsDet(ITransactionDescriptor td, ConfiguracionValidadorCabVsDet entity)
        {
            this.SaveConfiguracionValidadorCabVsDet(td, entity, false);
        }
        #endregion Validador de monto cabezal vs monto desgloses

        #region Notificacion

        /// <summary>
        /// Maps one notification row. Columns 0, 1, 2, 5, 6, 7 and 9 are required, and GetInt64 is
        /// used only for IdRegistro. Columns 3, 4, 8 and 10 may be NULL and are read only when
        /// present.
        /// </summary>
        private static Notificacion ReadNotificacion(IDataRecord dr)
        {
            var notificacion =
                new Notificacion
                    {
                        Id = dr.GetInt32(0),
                        IdEmpresa = dr.GetInt32(1),
                        Estado = (EstadoNotificacion)dr.GetInt32(2),
                        CantidadIntentos = dr.GetInt32(5),
                        TipoNotificacion = (TipoNotificacion)dr.GetInt32(6),
                        FechaAlta = dr.GetDateTime(7),
                        IdRegistro = dr.GetInt64(9)
                    };
            // FechaUltimoEnvio and FechaSiguienteEnvio stay unset when their columns are NULL.
            if (!dr.IsDBNull(3))
                notificacion.FechaUltimoEnvio = dr.GetDateTime(3);
            if (!dr.IsDBNull(4))
                notificacion.FechaSiguienteEnvio = dr.GetDateTime(4);
            if (!dr.IsDBNull(8))
                notificacion.Comentarios = dr.GetString(8);
            if (!dr.IsDBNull(10))
                notificacion.IdAccion = dr.GetInt32(10);

            return notificacion;
        }

        /// <summary>
        /// Obtiene la primer notificación con estado pendiente que este en condiciones de intentar un reenvío
        /// </summary>
        public Notificacion GetFirstNotificacionToSend(ITransactionDescriptor td)
        {
            // Returns the first notification that the procedure selects for the current moment, or
            // null when nothing is ready.
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetFirstNotificacionPendienteToSend";
                // DateTime.Now is local server time, so the procedure compares against the local
                // clock, not UTC.
                AddParameter(cmd, "@FechaHoy", DbType.DateTime, DateTime.Now);
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    Notificacion result = null;
                    // Only the first row is mapped, and a null reader or empty result yields null.
                    if (dr != null && dr.Read())
                        result = ReadNotificacion(dr);
                    return result;
                }
            }
        }

        /// <summary>
        /// Obtiene la primer notificación con estado pendiente que este en condiciones de intentar un reenvío
        /// para el tipo de notificación dado
        /// </summary>
        public Notificacion GetFirstNotificacionToSendForType(ITransactionDescriptor td, TipoNotificacion tipoNotificacion)
        {
            // Like GetFirstNotificacionToSend, with the selection narrowed to one notification
            // type.
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (var cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetFirstNotificacionPendienteToSendForType";
                AddParameter(cmd, "@FechaHoy", DbType.DateTime, DateTime.Now);
                // The enum value is passed with DbType.Int32, which matches how ReadNotificacion
                // turns column 6 back into TipoNotificacion.
                AddParameter(cmd, "@TipoNotificacion", DbType.Int32, tipoNotificacion);
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    Notificacion result = null;
                    if (dr != null && dr.Read())
                        result = ReadNotificacion(dr);
                    return result;
                }
            }
        }
        #endregion Notificacion
    }
}

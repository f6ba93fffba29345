/*
 * Reads and writes Accion records and XML export records through stored procedures. Each public
 * method converts the caller's transaction descriptor into its SQL connection and transaction. It
 * then builds a stored-procedure command with typed parameters and runs it through the partial
 * class's shared AddParameter, ExecuteCommand and ExecuteReader helpers. Rows are mapped by column
 * position, and list queries return null rather than an empty list when no row is read. Where the
 * database assigns a value, the output parameter is added first so it can be read back as
 * Parameters[0], and date-range and enablement dates are cut to midnight before being sent.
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
    public partial class SqlServerDalServices : IDalServices
    {
        #region Acciones

        #region InsertAccion / UpdateAccion

        private void SaveAccion(ITransactionDescriptor td, Accion entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                // A SqlCommand on a connection with an open transaction must have its Transaction
                // set, or ADO.NET throws when it executes.
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;

                if (isInsert)
                    cmd.CommandText = "uspInsertAccion";
                else
                    cmd.CommandText = "uspUpdateAccion";

                // @Id is added before every other parameter in both branches, because the
                // read-back after execution takes the id from Parameters[0].
                if (isInsert)
                {
                    AddParameterWithDirection(cmd, "@Id", DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    AddParameter(cmd, "@Id", DbType.Int32, entity.Id);
                }

                AddParameter(cmd, "@idEmpresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(cmd, "@grupo", DbType.Int32, entity.Grupo);
                AddParameter(cmd, "@tipoDesencadenador", DbType.Int32, entity.TipoDesencadenador);
                AddParameter(cmd, "@orden", DbType.Int32, entity.Orden);
                AddParameter(cmd, "@nombre", DbType.String, entity.Nombre);
                AddParameter(cmd, "@habilitada", DbType.Boolean, entity.Habilitada);

                // A null TipoCondicion means the parameter is not sent at all.
                if (entity.TipoCondicion.HasValue)
                {
                    AddParameter(cmd, "@tipoCondicion", DbType.Int32, entity.TipoCondicion.Value);
                }

                // Null and empty strings are both treated as absent, so an empty condition string
                // is never passed to the procedure.
                if (!string.IsNullOrEmpty(entity.CondicionSerializada))
                {
                    AddParameter(cmd, "@condicionSerializada", DbType.String, entity.CondicionSerializada);
                }

                AddParameter(cmd, "@tipoAccion", DbType.Int32, entity.TipoAccion);
                // Unlike Descripcion and CondicionSerializada, this string is added without a null
                // or empty check.
                AddParameter(cmd, "@accionSerializada", DbType.String, entity.AccionSerializada);

                if (!string.IsNullOrEmpty(entity.Descripcion))
                {
                    AddParameter(cmd, "@descripcion", DbType.String, entity.Descripcion);
                }

                if (entity.DetenerCadenaAccionesAlEjecutar.HasValue)
                {
                    AddParameter(cmd, "@detenerCadenaAccionesAlEjecutar", DbType.Boolean, entity.DetenerCadenaAccionesAlEjecutar.Value);
                }

                int rows = ExecuteCommand(cmd);
                
                // The output value is read after execution. If the procedure sets @Id to 15,
                // entity.Id becomes 15.
                if (isInsert)
                    entity.Id = Convert.ToInt32(cmd.Parameters[0].Value);
            }
        }


        /// <summary>
        /// The new database id is written into entity.Id before this returns.
        /// </summary>
        public void InsertAccion(ITransactionDescriptor td, Accion entity)
        {
            this.SaveAccion(td, entity, true);
        }

        public void UpdateAccion(ITransactionDescriptor td, Accion entity)
        {
            this.SaveAccion(td, entity, false);
        }

        #endregion


        /// <summary>
        /// Fetches the first page of actions matching the filter and reports the total match count
        /// through totalRows. Returns null when nothing matches, and in that case totalRows stays 0
        /// because the output parameter is then never read.
        /// </summary>
        public List<Accion> GetAccionesWithFilterFirst(ITransactionDescriptor td, AccionesFilter filtro, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetAccionWithFilterFirst";
                totalRows = 0;

                // Added first so that the total count can later be read as Parameters[0].
                AddParameterWithDirection(cmd, "@totalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, "@pageSize", DbType.Int32, pageSize);


                // IdEmpresa and Grupo are always sent. The trigger type and name are filters only
                // when supplied.
                AddParameter(cmd, "@idEmpresa", DbType.Int32, filtro.IdEmpresa);
                AddParameter(cmd, "@grupo", DbType.Int32, filtro.Grupo);

                if (filtro.TipoDesencadenador.HasValue)
                {
                    AddParameter(cmd, "@tipoDesencadenador", DbType.Int32, filtro.TipoDesencadenador);
                }

                // An empty name is treated as no name filter.
                if (!string.IsNullOrEmpty(filtro.Nombre))
                    AddParameter(cmd, "@nombre", DbType.String, filtro.Nombre);

                // Stays null unless at least one row is read, so callers get null rather than an
                // empty list.
                List<Accion> acciones = null;

                bool wasLoaded = false;

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The null check on reader lets the loop end without rows, leaving the list
                    // null.
                    while (reader != null && reader.Read())
                    {
                        if (acciones == null)
                            acciones = new List<Accion>();

                        // Column 0 holds the id; ReadAccion receives it separately and maps the
                        // remaining columns itself.
                        acciones.Add(ReadAccion(reader, reader.GetInt32(0)));

                        wasLoaded = true;
                    }
                }

                // SqlCommand output parameters are only populated once the reader is closed, so
                // the count is read after the using block. wasLoaded skips the read when no row
                // came back.
                if (wasLoaded)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                return acciones;
            }
        }

        /// <summary>
        /// Fetches a later page with the same filter rules as GetAccionesWithFilterFirst but
        /// without a total count. An empty page returns null.
        /// </summary>
        public List<Accion> GetAccionesWithFilterPage(ITransactionDescriptor td, AccionesFilter filtro, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetAccionWithFilterPage";
                AddParameter(cmd, "@pageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "@pageNumber", DbType.Int32, pageNumber);

                AddParameter(cmd, "@idEmpresa", DbType.Int32, filtro.IdEmpresa);
                AddParameter(cmd, "@grupo", DbType.Int32, filtro.Grupo);

                if (filtro.TipoDesencadenador.HasValue)
                {
                    AddParameter(cmd, "@tipoDesencadenador", DbType.Int32, filtro.TipoDesencadenador);
                }

                if (!string.IsNullOrEmpty(filtro.Nombre))
                    AddParameter(cmd, "@nombre", DbType.String, filtro.Nombre);

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<Accion> acciones = null;

                    while (reader != null && reader.Read())
                    {
                        if (acciones == null)
                            acciones = new List<Accion>();

                        acciones.Add(ReadAccion(reader, reader.GetInt32(0)));
                    }
                    return acciones;
                }
            }
        }

        public List<Accion> ObtenerAccionesEnvioCorreo(ITransactionDescriptor td, int? idEmpresa)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetAccionesEnvioCorreo";

                if (idEmpresa.HasValue)
                     AddParameter(cmd, "@idEmpresa", DbType.Int32, idEmpresa.Value);

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<Accion> acciones = null;

                    while (reader != null && reader.Read())
                    {
                        if (acciones == null)
                            acciones = new List<Accion>();

                        acciones.Add(ReadAccion(reader, reader.GetInt32(0)));
                    }
                    return acciones;
                }
            }
        }

        #endregion

        #region ExportacionXml

        /// <summary>
        /// Maps one export row by fixed column order: 1 company, 2 and 3 range start and end, 4
        /// state, 5 type, 6 export date, and 7 to 9 the optional text fields. Columns 1 to 6 are
        /// read without null checks, so a DBNull there throws. A null in 7 to 9 leaves that
        /// property at its default.
        /// </summary>
        private static ExportacionXml ReadExportacionXml(IDataRecord reader, int id)
        {
            ExportacionXml exp = new ExportacionXml()
            {
                Id = id,
                IdEmpresa = reader.GetInt32(1),
                FechaFrom = reader.GetDateTime(2),
                FechaTo = reader.GetDateTime(3),
                Estado = (EstadoExportacionXml)reader.GetInt32(4),
                Tipo = (TipoExportacionXml)reader.GetInt32(5),
                FechaExportacion = reader.GetDateTime(6),
            };

            if (!reader.IsDBNull(7))
                exp.Informacion = reader.GetString(7);

            if (!reader.IsDBNull(8))
                exp.LinkDescarga = reader.GetString(8);

            if (!reader.IsDBNull(9))
                exp.NombreArchivo = reader.GetString(9);

            return exp;
        }

        /// <summary>
        /// Maps a planned-export row whose column 0 is the company id, not a row id, followed by
        /// type, periodicity, enabled flag and enablement date. No column is null-checked.
        /// </summary>
        private ExportacionXmlPlanificada ReadExportacionXmlPlanificada(SqlDataReader reader)
        {
            ExportacionXmlPlanificada planificada = new ExportacionXmlPlanificada()
            {
                Tipo = (TipoExportacionXml)reader.GetInt32(1),
                IdEmpresa = reader.GetInt32(0),
                Periodicidad = (PeriodicidadExportacionXml)reader.GetInt32(2),
                Habilitada = reader.GetBoolean(3),
                FechaHabilitacion = reader.GetDateTime(4)
            };

            return planificada;
        }

        /// <summary>
        /// Asks uspGetExportacionAGenerar for at most one export, optionally restricted to one id,
        /// and passes today's date. Returns null when no row is read.
        /// </summary>
        public ExportacionXml GetExportacionAGenerar(ITransactionDescriptor td, int? id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetExportacionAGenerar";

                if (id.HasValue)
                    AddParameter(cmd, "@id", DbType.Int32, id.Value);

                // Only the date part is kept, so a local time of 14:35:10 is sent as 00:00:00 of
                // the same day.
                DateTime dt = DateTime.Now;
                dt = new DateTime(dt.Year, dt.Month, dt.Day);

                AddParameter(cmd, "@fechaActual", DbType.DateTime, dt);


                // SingleRow lets the provider stop after the first row; only one row is read
                // either way.
                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ExportacionXml exp = null;

                    if (reader != null && reader.Read())
                        exp = ReadExportacionXml(reader, reader.GetInt32(0));

                    return exp;
                }
            }
        }

        /// <summary>
        /// Sends an export request for a company, date range and type to
        /// uspSetupExportacionXmlIfNotExists. Nothing is returned; whether a row is created is
        /// decided inside the procedure.
        /// </summary>
        public void SetupExportacionXmlIfNotExists(ITransactionDescriptor td, int idEmpresa, DateTime fechaFrom, DateTime fechaTo, TipoExportacionXml tipo)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;


                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspSetupExportacionXmlIfNotExists";


                AddParameter(cmd, "@idEmpresa", DbType.Int32, idEmpresa);

                // The range ends are cut to midnight, so a fechaTo of 23:59 is sent as 00:00 of
                // that same day. Requests for the same days made at different times of day
                // therefore send identical range values.
                AddParameter(cmd, "@fechaFrom", DbType.DateTime, new DateTime(fechaFrom.Year, fechaFrom.Month, fechaFrom.Day));
                AddParameter(cmd, "@fechaTo", DbType.DateTime, new DateTime(fechaTo.Year, fechaTo.Month, fechaTo.Day));
                // Unlike the range ends, the request timestamp keeps its full local time.
                AddParameter(cmd, "@fechaPedido", DbType.DateTime, DateTime.Now);

                AddParameter(cmd, "@tipo", DbType.Int32, tipo);


                int rows = ExecuteCommand(cmd);
            }
        }

        public List<ExportacionXmlPlanificada> GetExportacionesPlanificadasByEmpresa(ITransactionDescriptor td, int idEmpresa, bool? habilitada)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetExportacionesPlanificadasByEmpresa";
                AddParameter(cmd, "@idEmpresa", DbType.Int32, idEmpresa);

                if (habilitada.HasValue)
                {
                    AddParameter(cmd, "@habilitada", DbType.Boolean, habilitada.Value);
                }


                List<ExportacionXmlPlanificada> list = null;

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (list == null)
                            list = new List<ExportacionXmlPlanificada>();

                        list.Add(ReadExportacionXmlPlanificada(reader));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Sends a company, type, periodicity and enabled flag to
        /// uspHabilitarDeshabilitarExportacionXmlPlanificada. The enablement date is stamped with
        /// today's date in both cases, including when habilitada is false.
        /// </summary>
        public void HabilitarDeshabilitarExportacionXmlPlanificada(ITransactionDescriptor td, int idEmpresa, TipoExportacionXml tipo, PeriodicidadExportacionXml periodicidad, bool habilitada)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;


                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspHabilitarDeshabilitarExportacionXmlPlanificada";

                AddParameter(cmd, "@idEmpresa", DbType.Int32, idEmpresa);
                AddParameter(cmd, "@tipo", DbType.Int32, tipo);
                AddParameter(cmd, "@periodicidad", DbType.Int32, periodicidad);
                AddParameter(cmd, "@habilitada", DbType.Boolean, habilitada);

                DateTime dt = DateTime.Now;

                // For example, a call at 09:12 local time sends 00:00 of the same day.
                AddParameter(cmd, "@fechaHabilitacion", DbType.DateTime, new DateTime(dt.Year, dt.Month, dt.Day));

                int rows = ExecuteCommand(cmd);
            }
        }

        public int GenerarExportacionXml(ITransactionDescriptor td, int idEmpresa, DateTime fechaFrom, DateTime fechaTo, TipoExportacionXml tipo)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGenerarExportacionXml";

                // Added first so the assigned id can be read as Parameters[0] after execution.
                AddParameterWithDirection(cmd, "@id", DbType.Int32, ParameterDirection.Output, 0);


                AddParameter(cmd, "@idEmpresa", DbType.Int32, idEmpresa);
                AddParameter(cmd, "@tipo", DbType.Int32, tipo);

                AddParameter(cmd, "@fechaFrom", DbType.DateTime, new DateTime(fechaFrom.Year, fechaFrom.Month, fechaFrom.Day));
                AddParameter(cmd, "@fechaTo", DbType.DateTime, new DateTime(fechaTo.Year, fechaTo.Month, fechaTo.Day));
                AddParameter(cmd, "@fechaPedido", DbType.DateTime, DateTime.Now);

                int rows = ExecuteCommand(cmd);

                // If the procedure leaves @id as DBNull, Convert.ToInt32 throws
                // InvalidCastException instead of returning 0.
                return Convert.ToInt32(cmd.Parameters[0].Value);

            }
        }

        /// <summary>
        /// Loads one export by id with the same column mapping as GetExportacionAGenerar. Returns
        /// null when no row matches.
        /// </summary>
        public ExportacionXml GetExportacionXmlById(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "uspGetExportacionXmlById";
                AddParameter(cmd, "@id", DbType.Int32, id);

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ExportacionXml exp = null;

                    if (reader != null && reader.Read())
                    {
                        exp = ReadExportacionXml(reader, reader.GetInt32(0));
                    }

                    return exp;
                }
            }
        }

        #endregion
    }
}

/*
 * Reads notification summaries, system parameters and total-validator settings through stored
 * procedures, always on the connection and SqlTransaction carried by the transaction descriptor.
 * Each public method converts td with ToSqlTransactionDescriptor, builds a stored-procedure
 * command bound to that transaction, and maps rows through a private static mapper that reads
 * columns by position. The two panel queries share one pipeline: read the user's
 * NotificacionMailIdVistoHasta parameter when only unseen items are wanted, run the paged
 * procedure, map the rows, then set seen status and company names using a per-call cache. System
 * parameter inserts and updates share one save routine that picks the procedure by a flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;


using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region NotificacionMail

        /// <summary>
        /// Maps one row by column position, so the procedures feeding it must return Id, Tipo,
        /// Categoria, SubCategoria, Titulo, Cuerpo, FechaAlta and IdEmpresa in that order. After
        /// mapping, it tidies the title and, depending on Categoria, drops the body or cuts its
        /// first two lines.
        /// </summary>
        private static NotificacionMailResumidoInicioAdmin MapNotificacionMailResumidoInicioAdmin(IDataRecord reader)
        {
            // Titulo and Cuerpo are read with GetString and no null check, so a NULL in column 4
            // or 5 throws here instead of yielding null.
            NotificacionMailResumidoInicioAdmin entity = new NotificacionMailResumidoInicioAdmin
            {
                Id = reader.GetInt32(0),
                Tipo = (TipoNotificacionMail)reader.GetInt32(1),
                Titulo = reader.GetString(4),
                Cuerpo = reader.GetString(5),
                FechaAlta = reader.GetDateTime(6),
                IdEmpresa = reader.GetInt32OrDefault(7)
            };

            // Categoria and SubCategoria are optional; when their column is NULL the property
            // keeps its default.
            if (!reader.IsDBNull(2))
                entity.Categoria = reader.GetInt32(2);

            if (!reader.IsDBNull(3))
                entity.SubCategoria = reader.GetString(3);

            if (!string.IsNullOrEmpty(entity.Titulo))
            {
                // Replace removes every occurrence of the two tags, not only a leading one, and
                // Trim follows; for example "[ADR]: aviso de CAE " becomes "aviso de CAE".
                entity.Titulo = entity.Titulo.Replace("[ADR]: ", string.Empty).Replace("[RBS]: ", string.Empty).Trim();
                // The emptiness check is repeated because a title made only of a tag, such as
                // "[RBS]: ", is empty after the removal, and indexing [0] would throw. Otherwise
                // the first letter is raised, so "aviso de CAE" becomes "Aviso de CAE".
                if (!string.IsNullOrEmpty(entity.Titulo) && char.IsLower(entity.Titulo[0]))
                    entity.Titulo = string.Format("{0}{1}", char.ToUpper(entity.Titulo[0]), entity.Titulo.Length > 1 ? entity.Titulo.Substring(1) : string.Empty);
            }

            if (entity.Categoria.HasValue)
            {
                // Categoria holds a TipoEvento value stored as an int, so each case casts the enum
                // member for the comparison.
                switch (entity.Categoria.Value)
                {
                    // Estas notificaciones no tienen cuerpo
                    case (int)TipoEvento.CaratulaQrRecibida:
                    case (int)TipoEvento.CfeEmitido:
                    case (int)TipoEvento.CfeRecibido:
                    case (int)TipoEvento.CfeSobreEmitido:
                    case (int)TipoEvento.SobreRecibido:
                    case (int)TipoEvento.SolicitudCae:
                    case (int)TipoEvento.SolicitudCaeAnulacion:
                    case (int)TipoEvento.SolicitudSobre:
                        // For these event kinds the body is set to null, not to an empty string.
                        entity.Cuerpo = null;
                        break;

                    // En estas notificaciones se borran las dos primeras lineas del cuerpo
                    case (int)TipoEvento.AvisoVencimientoCAE:
                    case (int)TipoEvento.AvisoVencimientoCert:
                    case (int)TipoEvento.LlegoUltimoCAE:
                    case (int)TipoEvento.CAENoDisponible:
                        // The first two lines are skipped and the rest is rebuilt with AppendLine,
                        // so "A\nB\nC\nD" becomes "C" and "D", each ending in Environment.NewLine.
                        // A body of two lines or fewer ends up as an empty string, not null.
                        if (!string.IsNullOrEmpty(entity.Cuerpo))
                        {
                            StringReader sr = new StringReader(entity.Cuerpo);
                            sr.ReadLine();
                            sr.ReadLine();
                            string line = sr.ReadLine();
                            StringBuilder buffer = new StringBuilder();

                            while (line != null)
                            {
                                buffer.AppendLine(line);
                                line = sr.ReadLine();
                            }

                            entity.Cuerpo = buffer.ToString();
                        }
                        break;

                    // RangoNumeracionConfirmado, like any category not listed, keeps its body as
                    // read.
                    case (int)TipoEvento.RangoNumeracionConfirmado:
                        break;
                }
            }

            return entity;
        }

        /// <summary>
        /// Returns the first page plus the total match count through totalRows; the result is null,
        /// not an empty list, when no row comes back.
        /// </summary>
        public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(ITransactionDescriptor td, NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows, string listaCategorias)
        {
            // Stays -1 unless only unseen items are requested and the parameter exists. If the
            // parameter holds text that does not parse, TryParse sets the value to 0, not -1.
            int idVistoHasta = -1;
            if (filter.RecuperarSoloAquellasNoVistas)
            {
                ParametroNvDeUsuario parametro = GetParametroNvDeUsuario(td, filter.Login, NotificacionMail.NotificacionMailIdVistoHasta);
                if (parametro != null) int.TryParse(parametro.Valor, out idVistoHasta);
            }

            var context = ToSqlTransactionDescriptor(td);
            List<NotificacionMailResumidoInicioAdmin> result = null;
            // Like the page variant, this command runs on the connection of td within its
            // SqlTransaction.
            using (var command = context.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to run a command on a connection with an open transaction
                // unless the command is enlisted in it, so this assignment is required.
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Traer_Notificaciones_Admin_Paginado";

                // An out parameter must be assigned on every path; it stays 0 when the procedure
                // returns no rows.
                totalRows = 0;
                // TotalRows has to stay the first parameter added, because the count is later read
                // back through Parameters[0].
                AddParameterWithDirection(command, "TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(command, "PageSize", DbType.Int32, pageSize);
                AddParameter(command, "LoginOperador", DbType.String, filter.Login);
                AddParameter(command, "RecuperarSoloAquellasNoVistas", DbType.Boolean, filter.RecuperarSoloAquellasNoVistas);
                AddParameter(command, "IdVistoHasta", DbType.Int32, idVistoHasta);

                // Only the date part of FechaDesde is sent, so a value at 14:30 is passed as
                // midnight of the same day. When FechaDesde is absent the parameter is not added
                // at all.
                if (filter.FechaDesde.HasValue) AddParameter(command, "FechaAlta", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));

                AddParameter(command, "ListaCategorias", DbType.String, listaCategorias);

                // IdEmpresa is added only when the filter has one, so the company filter is simply
                // omitted otherwise.
                if (filter.IdEmpresa.HasValue) AddParameter(command, "IdEmpresa", DbType.Int32, filter.IdEmpresa.Value);

                bool hayRowsAfectadas = false;
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    // The null check allows ExecuteReader to return no reader, which leaves result
                    // null.
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<NotificacionMailResumidoInicioAdmin>();
                        result.Add(MapNotificacionMailResumidoInicioAdmin(reader));
                        hayRowsAfectadas = true;
                    }
                }

                // SqlClient fills output parameters only once the reader is closed, which is why
                // this read comes after the using block. When no rows were read, the count stays
                // 0.
                if (hayRowsAfectadas) totalRows = Convert.ToInt32(command.Parameters[0].Value);
            }

            // Post-processing runs after the command is disposed; seen lookups reuse the same
            // context and transaction.
            if (result != null && result.Count > 0)
            {
                if (!filter.RecuperarSoloAquellasNoVistas)
                {
                    foreach (NotificacionMailResumidoInicioAdmin entity in result)
                    {
                        // Rows at or below idVistoHasta count as seen without a query; each other
                        // row costs one HasUserViewedNotificacionMail call.
                        if (entity.Id <= idVistoHasta) entity.MarcadaComoVista = true;
                        else entity.MarcadaComoVista = HasUserViewedNotificacionMail(context, entity.Id, filter.Login);
                    }
                }

                // The cache lives only for this call and saves repeated Empresa.Get calls for rows
                // of the same company. A company that Get does not find is not cached, so it is
                // looked up again for each of its rows.
                Dictionary<int, Empresa> cacheEmpresas = new Dictionary<int, Empresa>();
                foreach (NotificacionMailResumidoInicioAdmin entity in result)
                {
                    Empresa empresaTemp = null;

                    if (entity.IdEmpresa.HasValue && cacheEmpresas.ContainsKey(entity.IdEmpresa.Value))
                        empresaTemp = cacheEmpresas[entity.IdEmpresa.Value];
                    else if (entity.IdEmpresa.HasValue)
                    {
                        empresaTemp = Empresa.Get(entity.IdEmpresa.Value);
                        if (empresaTemp != null) cacheEmpresas.Add(entity.IdEmpresa.Value, empresaTemp);
                    }
                    // NombreFantasia is used when it is not null, even if empty; RazonSocial is
                    // the fallback.
                    if (empresaTemp != null) entity.NombreEmpresa = empresaTemp.NombreFantasia ?? empresaTemp.RazonSocial;
                }
            }

            return result;
        }

        /// <summary>
        /// Apart from PageNumber and the missing total count, this is the same as
        /// the first-page method. Any change to the filters or to the marking and naming steps has
        /// to be made in both.
        /// </summary>
        public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(ITransactionDescriptor td, NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber, string listaCategorias)
        {
            int idVistoHasta = -1;
            if (filter.RecuperarSoloAquellasNoVistas)
            {
                ParametroNvDeUsuario parametro = GetParametroNvDeUsuario(td, filter.Login, NotificacionMail.NotificacionMailIdVistoHasta);
                if (parametro != null) int.TryParse(parametro.Valor, out idVistoHasta);
            }

            var context = ToSqlTransactionDescriptor(td);
            List<NotificacionMailResumidoInicioAdmin> result = null;
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                // This procedure takes PageNumber and has no TotalRows output, so this method
                // reports no count.
                command.CommandText = "Traer_Notificaciones_Admin_Paginado_Pagina";

                AddParameter(command, "PageSize", DbType.Int32, pageSize);
                AddParameter(command, "PageNumber", DbType.Int32, pageNumber);
                AddParameter(command, "LoginOperador", DbType.String, filter.Login);
                AddParameter(command, "RecuperarSoloAquellasNoVistas", DbType.Boolean, filter.RecuperarSoloAquellasNoVistas);
                AddParameter(command, "IdVistoHasta", DbType.Int32, idVistoHasta);

                if (filter.FechaDesde.HasValue) AddParameter(command, "FechaAlta", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));

                AddParameter(command, "ListaCategorias", DbType.String, listaCategorias);

                // As on the first page, the company filter is sent only when present, which keeps
                // both page queries consistent.
                if (filter.IdEmpresa.HasValue) AddParameter(command, "IdEmpresa", DbType.Int32, filter.IdEmpresa.Value);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<NotificacionMailResumidoInicioAdmin>();
                        result.Add(MapNotificacionMailResumidoInicioAdmin(reader));
                    }
                }
            }

            if (result != null && result.Count > 0)
            {
                if (!filter.RecuperarSoloAquellasNoVistas)
                {
                    foreach (NotificacionMailResumidoInicioAdmin entity in result)
                    {
                        if (entity.Id <= idVistoHasta) entity.MarcadaComoVista = true;
                        else entity.MarcadaComoVista = HasUserViewedNotificacionMail(context, entity.Id, filter.Login);
                    }
                }

                Dictionary<int, Empresa> cacheEmpresas = new Dictionary<int, Empresa>();
                foreach (NotificacionMailResumidoInicioAdmin entity in result)
                {
                    Empresa empresaTemp = null;

                    if (entity.IdEmpresa.HasValue && cacheEmpresas.ContainsKey(entity.IdEmpresa.Value))
                        empresaTemp = cacheEmpresas[entity.IdEmpresa.Value];
                    else if (entity.IdEmpresa.HasValue)
                    {
                        empresaTemp = Empresa.Get(entity.IdEmpresa.Value);
                        if (empresaTemp != null) cacheEmpresas.Add(entity.IdEmpresa.Value, empresaTemp);
                    }
                    if (empresaTemp != null) entity.NombreEmpresa = empresaTemp.NombreFantasia ?? empresaTemp.RazonSocial;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads at most the first row the procedure returns for the company and date range, and
        /// returns null when there is none.
        /// </summary>
        public NotificacionMailResumidoInicioAdmin GetNotificacionMailLastSentByIdEmpresa(ITransactionDescriptor td, int idEmpresa, DateTime dateFrom, DateTime dateTo)
        {
            var context = ToSqlTransactionDescriptor(td);
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Traer_LastNotificaciones_by_Empresa";

                AddParameter(command, "IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "DateFrom", DbType.DateTime, dateFrom);
                AddParameter(command, "DateTo", DbType.DateTime, dateTo);

                // SingleRow tells the provider only one row will be consumed; any further rows are
                // ignored.
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    NotificacionMailResumidoInicioAdmin result = null;
                    if (reader != null && reader.Read())
                        result = MapNotificacionMailResumidoInicioAdmin(reader);
                    return result;
                }
            }
        }

        #endregion

        #region ParametroNvDeSistema

        /// <summary>
        /// Only the value column is read; Nombre is copied from the caller's argument rather than
        /// from the row.
        /// </summary>
        private static ParametroNvDeSistema MapParametroNvDeSistema(IDataRecord reader, string nombre)
        {
            return new ParametroNvDeSistema
            {
                Nombre = nombre,
                Valor = reader.GetString(0)
            };
        }

        /// <summary>
        /// Returns null when the procedure yields no row for the given name.
        /// </summary>
        public ParametroNvDeSistema GetParametroNvDeSistema(ITransactionDescriptor td, string nombre)
        {
            var context = ToSqlTransactionDescriptor(td);
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Traer_ParametroNvDeSistema";

                AddParameter(command, "Nombre", DbType.String, nombre);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    ParametroNvDeSistema result = null;
                    if (reader != null && reader.Read())
                        result = MapParametroNvDeSistema(reader, nombre);
                    return result;
                }
            }
        }

        /// <summary>
        /// The flag only selects the insert or the update procedure; both receive the same Nombre
        /// and Valor parameters.
        /// </summary>
        private void SaveParametroNvDeSistema(ITransactionDescriptor td, ParametroNvDeSistema entity, bool isNew)
        {
            var context = ToSqlTransactionDescriptor(td);
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = isNew ? "Insertar_ParametroNvDeSistema" : "Actualizar_ParametroNvDeSistema";

                AddParameter(command, "Nombre", DbType.String, entity.Nombre);
                AddParameter(command, "Valor", DbType.String, entity.Valor);

                // The affected row count is not checked, so an update that matches nothing raises
                // no error here.
                int rowsAffected = ExecuteCommand(command);
            }
        }

        public void InsertParametroNvDeSistema(ITransactionDescriptor td, ParametroNvDeSistema entity) { SaveParametroNvDeSistema(td, entity, true); }

        public void UpdateParametroNvDeSistema(ITransactionDescriptor td, ParametroNvDeSistema entity) { SaveParametroNvDeSistema(td, entity, false); }

        #endregion

        #region ConfiguracionValidadorTotales

        /// <summary>
        /// Id and IdEmpresa come from the caller, which lets the single and per-company lookups
        /// each supply the key they already know. Columns 2 to 6 must be non-NULL; only column 7 is
        /// optional.
        /// </summary>
        private static ConfiguracionValidadorTotales MapConfiguracionValidadorTotales(IDataRecord reader, int id, int idEmpresa)
        {
            var obj = new ConfiguracionValidadorTotales
            {
                Id = id,
                IdEmpresa = idEmpresa,
                Nombre = reader.GetString(2),
                Habilitado = reader.GetBoolean(3),
                Rechazar = reader.GetBoolean(4),
                MaximaDesviacionEsImporte = reader.GetBoolean(5),
                MaximaDesviacion = reader.GetDecimal(6)
            };
            // ImporteSignificativo keeps its default when column 7 is NULL.
            if (!reader.IsDBNull(7)) obj.ImporteSignificativo = reader.GetDecimal(7);
            return obj;
        }

        public ConfiguracionValidadorTotales GetConfiguracionValidadorTotales(ITransactionDescriptor td, int id)
        {
            var context = ToSqlTransactionDescriptor(td);
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Traer_ConfiguracionValidadorTotales";

                AddParameter(command, "Id", DbType.Int32, id);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    ConfiguracionValidadorTotales entity = null;
                    // The id comes from the argument and IdEmpresa from column 1 of the row.
                    if (reader != null && reader.Read()) entity = MapConfiguracionValidadorTotales(reader, id, reader.GetInt32(1));
                    return entity;
                }
            }
        }

        /// <summary>
        /// This calls the same procedure as the single lookup but passes IdEmpresa instead of Id,
        /// so the procedure has to accept either parameter. It returns null, not an empty list,
        /// when the company has no settings.
        /// </summary>
        public List<ConfiguracionValidadorTotales> GetConfiguracionValidadorTotalesParaEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            var context = ToSqlTransactionDescriptor(td);
            using (var command = context.SqlConnection.CreateCommand())
            {
                command.Transaction = context.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Traer_ConfiguracionValidadorTotales";

                AddParameter(command, "IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    List<ConfiguracionValidadorTotales> result = null;
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<ConfiguracionValidadorTotales>();
                        // Here the opposite split applies: the id comes from column 0 of each row
                        // and IdEmpresa from the argument.
                        result.Add(MapConfiguracionValidadorTotales(reader, reader.GetInt32(0), idEmpresa));
                    }
                    return result;
                }
            }
        }

        #endregion
    }
}

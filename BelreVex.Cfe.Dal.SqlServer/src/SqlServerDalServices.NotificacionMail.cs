/*
 * Reads and updates mail notifications through stored procedures on the connection and transaction
 * of a caller-supplied descriptor. Every method converts the descriptor, builds a command bound to
 * its transaction, adds named parameters and then reads rows, a scalar or a row count. The panel
 * readers map rows with ReadNotificacionMailResumidoInicio, which also cleans up the title and
 * body. They also resolve each item's viewed flag from the user's stored "viewed up to" id plus a
 * per-item lookup. The counting and marking methods take that same id, or a caller-supplied one,
 * so that counts and bulk marks agree with the panel lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region NotificacionMail        

        /// <summary>
        /// Returns one page of notifications whose message type is selected by the filter's
        /// monitoring flag. Returns null rather than an empty list when no row comes back.
        /// </summary>
        public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaPage(ITransactionDescriptor td, NotificacionMailFilterByFechaAlta filter, int pageSize, int pageNumber)
        {
            var tdSql = ToSqlTransactionDescriptor(td);

            // The command must join the descriptor's transaction, otherwise it would run outside
            // the caller's unit of work on the same connection.
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "getNotificacionMailWithFilterByFechaAltaPage";

                var parPageSize = AddParameter(cmdSql, "@PageSize", DbType.Int32, pageSize);
                var parPageNumber = AddParameter(cmdSql, "@PageNumber", DbType.Int32, pageNumber);

                // When the filter has no company id, @IdEmpresa is left out of the call entirely
                // instead of being sent as NULL.
                if (filter.IdEmpresa.HasValue) AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, filter.IdEmpresa.Value);
                // EsMonitoreo chooses between exactly two types: true sends AlarmaMonitoreo, false
                // sends Informacion.
                AddParameter(cmdSql, "@Tipo", DbType.Int32, filter.EsMonitoreo ? TipoNotificacionMail.AlarmaMonitoreo : TipoNotificacionMail.Informacion);
                var parFechaAlta = AddParameter(cmdSql, "@FechaAlta", DbType.DateTime, filter.FechaAlta);

#pragma warning disable CC0053 // Avoid using
                using (var dataReader = ExecuteReader(cmdSql, CommandBehavior.Default))
                {
                    List<NotificacionMail> list = null;

                    // The null check covers ExecuteReader handing back no reader, which yields a
                    // null result.
                    while (dataReader != null && dataReader.Read())
                    {
                        // The list is created lazily, so a query with zero rows returns null;
                        // callers must test for null, not for Count == 0.
                        if (list == null)
                            list = new List<NotificacionMail>();

                        list.Add(CreateNotificacionMail(dataReader));
                    }

                    return list;
                }
#pragma warning restore CC0053 // Avoid using
            }
        }

        /// <summary>
        /// Maps a row by column position: 0 Id, 1 Tipo, 2 Categoria, 3 SubCategoria, 4 Titulo, 5
        /// Cuerpo, 6 FechaAlta. Only columns 2 and 3 are null-checked, so the stored procedures
        /// must return non-null values in the others or the getters throw.
        /// </summary>
        static NotificacionMailResumidoInicio ReadNotificacionMailResumidoInicio(IDataRecord dr)
        {
            var nm = new NotificacionMailResumidoInicio
            {
                Id = dr.GetInt32(0),
                Tipo = (TipoNotificacionMail)dr.GetInt32(1),
                Titulo = dr.GetString(4),
                Cuerpo = dr.GetString(5),
                FechaAlta = dr.GetDateTime(6)
            };

            if (!dr.IsDBNull(2)) nm.Categoria = dr.GetInt32(2);
            if (!dr.IsDBNull(3)) nm.SubCategoria = dr.GetString(3);

            //titulo
            if (!string.IsNullOrEmpty(nm.Titulo))
            {
                // Removes bold tags, trims, then capitalises the first letter. For example, "
                // <b>alerta</b> nueva" becomes "alerta nueva" and then "Alerta nueva".
                nm.Titulo = nm.Titulo.Replace("<b>", string.Empty).Replace("</b>", string.Empty).Trim();

                // The emptiness is tested again because a title made only of tags and spaces
                // becomes empty after stripping, and indexing [0] would then throw.
                if (!string.IsNullOrEmpty(nm.Titulo) && char.IsLower(nm.Titulo[0]))
                    nm.Titulo = string.Format("{0}{1}", char.ToUpper(nm.Titulo[0]), nm.Titulo.Length > 1 ? nm.Titulo.Substring(1) : string.Empty);
            }

            //cuerpo
            if (nm.Categoria.HasValue)
                switch (nm.Categoria.Value)
                {
                    // A leading zero does not make a C# literal octal, so 08 is simply the integer
                    // eight. Rows in this first group of categories lose their body entirely.
                    case 03:
                    case 05:
                    case 06:
                    case 08:
                    case 11:
                    case 13:
                    case 16:
                    case 17:
                        nm.Cuerpo = null;
                        break;
                    // For this group the first two lines of the body are dropped and the rest is
                    // kept. For example, "A\nB\nC\nD" becomes "C" and "D", each followed by
                    // Environment.NewLine.
                    case 07:
                    case 09:
                    case 10:
                    case 19:
                        if (!string.IsNullOrEmpty(nm.Cuerpo))
                        {
                            var cmdSqlReader = new System.IO.StringReader(nm.Cuerpo);

                            // These two reads only advance past the leading lines; their values
                            // are not used afterwards.
                            var linea_campo = cmdSqlReader.ReadLine();
                            var linea_vacia = cmdSqlReader.ReadLine();

                            var sb = new System.Text.StringBuilder();
                            var linea = cmdSqlReader.ReadLine();

                            while (linea != null)
                            {
                                // AppendLine normalises every kept line ending to
                                // Environment.NewLine and leaves a trailing newline, so the body
                                // is not returned byte for byte.
                                sb.AppendLine(linea);
                                linea = cmdSqlReader.ReadLine();
                            }

                            nm.Cuerpo = sb.ToString();
                        }
                        break;
                    // Category 21 listed explicitly has the same effect as any unlisted category:
                    // the body stays as read.
                    case 21:
                        break;

                }

            // A null Categoria skips the switch, so the body is returned unchanged.
            return nm;
        }

        /// <summary>
        /// Asks the database whether this login has already read this notification. Takes the
        /// already-converted descriptor so the loop callers can reuse it for every item.
        /// </summary>
        bool HasUserViewedNotificacionMail(SqlTransactionDescriptor tdSql, int idNotificacionMail, string login)
        {

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionMailExistsLeidoEnUsuario";

                var parIdNotificacionMail = AddParameter(cmdSql, "@IdNotificacionMail", DbType.Int32, idNotificacionMail);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, login);

                // Any positive scalar means viewed. Convert.ToInt32 turns a null scalar into 0,
                // which means not viewed.
                return Convert.ToInt32(cmdSql.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Reads the first panel page and also reports the total matching row count through
        /// totalRows.
        /// </summary>
        public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesFirst(ITransactionDescriptor td, NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows, string listaCategorias)
        {
            // -1 is the default cut-off when the user has no stored value. Note that int.TryParse
            // sets vistoHasta to 0, not -1, when the stored text is not a valid integer.
            int vistoHasta = -1;

            // The stored cut-off is loaded only when unviewed items are requested. Otherwise
            // vistoHasta stays -1 for the marking loop below.
            if (filter.RecuperarSoloAquellasNoVistas)
            {
                var parametroNvDeUsuario = GetParametroNvDeUsuario(td, filter.Login, NotificacionMail.NotificacionMailIdVistoHasta);
                if (parametroNvDeUsuario != null)
                    int.TryParse(parametroNvDeUsuario.Valor, out vistoHasta);
            }

            var tdSql = ToSqlTransactionDescriptor(td);
            List<NotificacionMailResumidoInicio> list = null;

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "getNotificacionMailWithFilterByPanelNotificacionesFirst";

                // totalRows is assigned before any database work because an out parameter must be
                // set on every path, including an empty result.
                totalRows = 0;
                // @TotalRows is added first, so Parameters[0] below refers to it.
                AddParameterWithDirection(cmdSql, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                var parPageSize = AddParameter(cmdSql, "@PageSize", DbType.Int32, pageSize);
                var parIdEmpresa = AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, filter.Login);
                var parRecuperarSoloAquellasNoVistas = AddParameter(cmdSql, "@RecuperarSoloAquellasNoVistas", DbType.Boolean, filter.RecuperarSoloAquellasNoVistas);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);

                if (filter.FechaDesde.HasValue)
                {
                    // Only the date part is sent; a FechaDesde at 15:40 becomes midnight of the
                    // same day.
                    var parFechaDesde = AddParameter(cmdSql, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));
                }

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);

                // The flag records whether at least one row was read. Without a row, totalRows
                // stays 0 instead of reading the output parameter.
                bool first = false;

#pragma warning disable CC0053 // Avoid using
                using (var dataReader = ExecuteReader(cmdSql, CommandBehavior.Default))
                {
                    while (dataReader != null && dataReader.Read())
                    {
                        if (list == null)
                            list = new List<NotificacionMailResumidoInicio>();

                        list.Add(ReadNotificacionMailResumidoInicio(dataReader));
                        first = true;
                    }
                }
#pragma warning restore CC0053 // Avoid using

                // With SqlClient, output parameter values are filled in only after the reader is
                // closed, so this read must come after the using block ends.
                if (first)
                    totalRows = Convert.ToInt32(cmdSql.Parameters[0].Value);
            }

            // When unviewed-only was requested, the procedure already received @VistoHasta and
            // MarcadaComoVista is not set here.
            if (!filter.RecuperarSoloAquellasNoVistas && list != null && list.Count > 0)
                foreach (var nm in list)
                {
                    // Ids at or below the cut-off count as viewed without a query. Every other
                    // item costs one HasUserViewedNotificacionMail round trip, so a page of N such
                    // items runs N extra commands.
                    if (nm.Id <= vistoHasta)
                        nm.MarcadaComoVista = true;
                    else
                        nm.MarcadaComoVista = HasUserViewedNotificacionMail(tdSql, nm.Id, filter.Login);
                }


            return list;
        }

        /// <summary>
        /// Same flow as the First variant, but it selects a page by number and does not report a
        /// total count.
        /// </summary>
        public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesPage(ITransactionDescriptor td, NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber, string listaCategorias)
        {
            // Same cut-off rules as the First variant: -1 by default, and 0 if the stored value
            // does not parse.
            int vistoHasta = -1;

            if (filter.RecuperarSoloAquellasNoVistas)
            {
                var parametroNvDeUsuario = GetParametroNvDeUsuario(td, filter.Login, NotificacionMail.NotificacionMailIdVistoHasta);
                if (parametroNvDeUsuario != null)
                    int.TryParse(parametroNvDeUsuario.Valor, out vistoHasta);
            }


            var tdSql = ToSqlTransactionDescriptor(td);
            List<NotificacionMailResumidoInicio> list = null;

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "getNotificacionMailWithFilterByPanelNotificacionesPage";


                var parPageSize = AddParameter(cmdSql, "@PageSize", DbType.Int32, pageSize);
                var parPageNumber = AddParameter(cmdSql, "@PageNumber", DbType.Int32, pageNumber);
                var parIdEmpresa = AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, filter.Login);
                var parRecuperarSoloAquellasNoVistas = AddParameter(cmdSql, "@RecuperarSoloAquellasNoVistas", DbType.Boolean, filter.RecuperarSoloAquellasNoVistas);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);

                if (filter.FechaDesde.HasValue)
                {
                    // The time of day is dropped here too, keeping the page consistent with the
                    // first-page query.
                    var parFechaDesde = AddParameter(cmdSql, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));
                }

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);


#pragma warning disable CC0053 // Avoid using
                using (var dataReader = ExecuteReader(cmdSql, CommandBehavior.Default))
                {
                    while (dataReader != null && dataReader.Read())
                    {
                        if (list == null)
                            list = new List<NotificacionMailResumidoInicio>();

                        list.Add(ReadNotificacionMailResumidoInicio(dataReader));
                    }
                }
#pragma warning restore CC0053 // Avoid using
            }

            // Per-item viewed flags are set here only when all items, not just unviewed ones, were
            // requested.
            if (!filter.RecuperarSoloAquellasNoVistas && list != null && list.Count > 0)
                foreach (var nm in list)
                {
                    if (nm.Id <= vistoHasta)
                        nm.MarcadaComoVista = true;
                    else
                        nm.MarcadaComoVista = HasUserViewedNotificacionMail(tdSql, nm.Id, filter.Login);
                }


            return list;
        }

        /// <summary>
        /// Counts the notifications pending for a user in one company. The user's cut-off is always
        /// loaded here, unlike the panel readers, which load it only for unviewed-only requests.
        /// </summary>
        public int CantidadDeNotificacionesMailPendientesParaUsuario(ITransactionDescriptor td, int idEmpresa, string login, string listaCategorias)
        {
            int vistoHasta = -1;

            var parametroNvDeUsuario = GetParametroNvDeUsuario(td, login, NotificacionMail.NotificacionMailIdVistoHasta);
            // A missing parameter leaves -1 and an unparsable one gives 0, and that value goes to
            // the procedure as @VistoHasta.
            if (parametroNvDeUsuario != null)
                int.TryParse(parametroNvDeUsuario.Valor, out vistoHasta);


            var tdSql = ToSqlTransactionDescriptor(td);


#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionMailGetCantidadPendientesForUser";


                var parIdEmpresa = AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, idEmpresa);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, login);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);

                // The scalar goes through the logging helper, unlike
                // HasUserViewedNotificacionMail, which calls ExecuteScalar directly.
                return Convert.ToInt32(ExecuteScalarWithLogging(cmdSql));
            }
        }

        /// <summary>
        /// Records that one login has viewed one notification. The affected-row count is read but
        /// not checked.
        /// </summary>
        public void MarcarNotificacionMailComoVista(ITransactionDescriptor td, int idNotificacion, string login)
        {
            var tdSql = ToSqlTransactionDescriptor(td);

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionMailMarcarComoVistaForUser";

                var parIdNotificacion = AddParameter(cmdSql, "@IdNotificacion", DbType.Int32, idNotificacion);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, login);

                var rowsAffected = ExecuteCommand(cmdSql);
            }
        }



        /// <summary>
        /// Marks as viewed, in one statement, the panel notifications matching the filter, using a
        /// vistoHasta the caller supplies rather than the stored user parameter.
        /// </summary>
        public void MarcarNotificacionesMailComoVistas(ITransactionDescriptor td, NotificacionMailFilterPanelNotificaciones filter, int vistoHasta, string listaCategorias)
        {
            var tdSql = ToSqlTransactionDescriptor(td);

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionesMailGrillaPanelMarcarVistas";


                //@IdEmpresa, @Login, @VistoHasta, @FechaDesde

                var parIdEmpresa = AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, filter.Login);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);
                if (filter.FechaDesde.HasValue)
                {
                    // The date is truncated to midnight, as in the panel readers, so marking
                    // covers the same rows the panel listed.
                    var parFechaDesde = AddParameter(cmdSql, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));
                }

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);

                var rowsAffected = ExecuteCommand(cmdSql);
            }
        }






        /// <summary>
        /// Admin variant of the pending count: it takes no company id, and the procedure receives
        /// only the login, the cut-off and the category list.
        /// </summary>
        public int CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(ITransactionDescriptor td, string login, string listaCategorias)
        {
            int vistoHasta = -1;

            var parametroNvDeUsuario = GetParametroNvDeUsuario(td, login, NotificacionMail.NotificacionMailIdVistoHasta);
            // Same cut-off parsing as the non-admin count: -1 if absent, 0 if the stored text does
            // not parse.
            if (parametroNvDeUsuario != null) int.TryParse(parametroNvDeUsuario.Valor, out vistoHasta);
            

            var tdSql = ToSqlTransactionDescriptor(td);

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionMailGetCantidadPendientesForUserAdm";

                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, login);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);

                return Convert.ToInt32(ExecuteScalarWithLogging(cmdSql));
            }
        }

        /// <summary>
        /// Admin variant of the bulk mark, in which the company is optional.
        /// </summary>
        public void MarcarNotificacionesMailComoVistasAdmin(ITransactionDescriptor td, NotificacionMailFilterPanelNotificacionesAdmin filter, int vistoHasta, string listaCategorias)
        {
            var tdSql = ToSqlTransactionDescriptor(td);

#pragma warning disable CC0053 // Avoid using
            using (var cmdSql = tdSql.SqlConnection.CreateCommand())
#pragma warning restore CC0053 // Avoid using
            {
                cmdSql.Transaction = tdSql.SqlTransaction;
                cmdSql.CommandType = CommandType.StoredProcedure;
                cmdSql.CommandText = "NotificacionesMailGrillaPanelMarcarVistasAdm";

                var parLogin = AddParameter(cmdSql, "@Login", DbType.String, filter.Login);
                var parVistoHasta = AddParameter(cmdSql, "@VistoHasta", DbType.Int32, vistoHasta);
                // FechaDesde is sent only when present and is truncated to its date.
                if (filter.FechaDesde.HasValue)
                {
                    var parFechaDesde = AddParameter(cmdSql, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day));
                }

                var parListaCategorias = AddParameter(cmdSql, "@ListaCategorias", DbType.String, listaCategorias);

                // @IdEmpresa is added last and only when present. Stored procedure parameters bind
                // by name, so its position in the collection does not matter.
                if (filter.IdEmpresa.HasValue)
                {
                    AddParameter(cmdSql, "@IdEmpresa", DbType.Int32, filter.IdEmpresa.Value);
                }

                // The returned row count is not used, so marking nothing is not treated as an
                // error.
                var rowsAffected = ExecuteCommand(cmdSql);
            }
        }

        #endregion
    }
}

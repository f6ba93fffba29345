using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Trx.Logging;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// The state of the SQL Server DAL and the members that work on the database as a whole.
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// SQL Server's error number for a permission denied on an object.
        /// </summary>
        private const int PermissionDeniedErrorNumber = 229;

        private ILogger logger;
        private string connectionString;
        // Seconds, as SqlCommand.CommandTimeout; 30 is SqlCommand's own default.
        private int commandTimeout = 30;
        private int commandCounter;
        private static readonly Dictionary<int, object> exclusiveLocks = new Dictionary<int, object>();

        public SqlDataReader ExecuteReader(SqlCommand command)
        {
            return ExecuteReader(command, CommandBehavior.Default);
        }

        /// <summary>
        /// The database (initial catalog) the connection string names.
        /// </summary>
        public string GetDatabaseName(string connectionString)
        {
            return new SqlConnectionStringBuilder(connectionString).InitialCatalog;
        }

        /// <summary>
        /// The same connection string without its password, to be shown or logged.
        /// </summary>
        public string GetConnectionStringWithoutPassword(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            builder.Remove("Password");
            return builder.ConnectionString;
        }

        public Parametros GetParametros(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetParametros";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<Parametros>(command);
            }
        }

        /// <summary>
        /// The XML of each CFE of the list, read in one call by their ids: a row (Id, Xml) each.
        /// </summary>
        public void CargarXmlListaCfeEmitido(ITransactionDescriptor td, IEnumerable<CfeEmitido> list)
        {
            var cfes = new Dictionary<long, CfeEmitido>();
            foreach (CfeEmitido cfe in list)
                cfes[cfe.Id] = cfe;
            if (cfes.Count == 0) return;

            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CargarXmlListaCfeEmitido";
                AddParameter(command, "@Ids", DbType.String, string.Join(",", cfes.Keys));
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        CfeEmitido cfe;
                        if (cfes.TryGetValue(reader.GetInt64(0), out cfe))
                            cfe.Xml = reader.GetStringOrDefault(1);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the DGI register of electronic issuers (its XML) into EmisorReceptor; the counts
        /// of new and changed issuers come back from the procedure, and its message, if any, is
        /// added to traza.
        /// </summary>
        public void ProcesarArchivoEmisoresDgi(ITransactionDescriptor td, string xml, bool esTesting, out int inserts, out int updates, UcfeDatabase db, StringBuilder traza)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ProcesarArchivoEmisoresDgi";
                SqlParameter insertsParameter = AddParameterWithDirection(command, "@Inserts", DbType.Int32, ParameterDirection.Output, 0);
                SqlParameter updatesParameter = AddParameterWithDirection(command, "@Updates", DbType.Int32, ParameterDirection.Output, 0);
                AddSqlDbParameter(command, "@Xml", SqlDbType.Xml, xml);
                AddParameter(command, "@EsTesting", DbType.Boolean, esTesting);
                if (db != null)
                    db.UpdateProgress("Procesando el padrón de emisores electrónicos", -1);
                ExecuteCommand(command);
                inserts = Convert.ToInt32(insertsParameter.Value);
                updates = Convert.ToInt32(updatesParameter.Value);
                if (traza != null)
                    traza.AppendFormat("Emisores nuevos: {0}, actualizados: {1}", inserts, updates).AppendLine();
            }
        }

        /// <summary>
        /// Runs work on an XPO session over its own connection, one at a time for each company.
        /// </summary>
        private T RunExclusive<T>(int idEmpresa, Func<DevExpress.Xpo.Session, T> work)
        {
            object companyLock;
            lock (exclusiveLocks)
            {
                if (!exclusiveLocks.TryGetValue(idEmpresa, out companyLock))
                    exclusiveLocks.Add(idEmpresa, companyLock = new object());
            }

            lock (companyLock)
            {
                using (var connection = new SqlConnection(ConnectionString))
                using (DevExpress.Xpo.IDataLayer dataLayer = DevExpress.Xpo.XpoDefault.GetDataLayer(connection, DevExpress.Xpo.DB.AutoCreateOption.None))
                using (var session = new DevExpress.Xpo.Session(dataLayer))
                {
                    return work(session);
                }
            }
        }
    }
}

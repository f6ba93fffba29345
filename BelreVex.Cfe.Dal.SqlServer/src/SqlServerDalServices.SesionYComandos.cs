/*
 * Runs the stored procedures for session records and for the "alcance vision" rows, and provides
 * the shared plumbing those calls use. Each data method converts the caller's
 * ITransactionDescriptor with ToSqlTransactionDescriptor. It then creates a command on that
 * descriptor's connection, enlists it in the descriptor's transaction, names a stored procedure,
 * adds parameters through AddParameter, and runs it through ExecuteCommand or ExecuteReader.
 * ExecuteReader and ExecuteScalarWithLogging apply QueryTimeout. When debug logging is on, they
 * tag each call with an id from a shared counter, time it, and warn when it takes over ten
 * seconds. Descriptors must come from this class's GetTransactionDescriptor overloads, because any
 * other implementation is rejected with a BugException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Threading;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;

#pragma warning disable CS1591

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
        : IDalServices
    {
        /// <summary>
        /// Removes the installation-scope rows for one login by calling
        /// uspAlcanceSesionVisionInstalacionesUcfeEliminar inside the caller's transaction.
        /// </summary>
        public void EliminarAlcanceVisionInstalacionesUcfe(ITransactionDescriptor td, string login)
        {
            // Throws BugException when the descriptor was not produced by this SQL Server
            // implementation, so nothing below runs on a foreign connection.
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to execute a command on a connection that has a pending local
                // transaction unless the command carries that transaction, so this assignment must
                // come before execution.
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspAlcanceSesionVisionInstalacionesUcfeEliminar";
                // Login
                var parameterLogin = AddParameter(command, "login", DbType.String, login);
                // Execute
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Inserts one session row. Only key, login, installation id, creation time and expiration
        /// are sent, so the Descartada value on the object is not stored here.
        /// </summary>
        public void RegistrarSesion(ITransactionDescriptor td, RegistroSesion registroSesion)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspSesionRegistroAlta";

                // LlaveSesion
                var parameterllaveSesion = AddParameter(command, "llaveSesion", DbType.String, registroSesion.LlaveSesion);
                // Login
                var parameterLogin = AddParameter(command, "login", DbType.String, registroSesion.Login);
                // IdInstalacionUcfe
                var parameterIdInstalacionUcfe = AddParameter(command, "idInstalacionUcfe", DbType.String, registroSesion.IdInstalacionUcfe);
                // FechaAlta
                var parameterFechaAlta = AddParameter(command, "fechaAlta", DbType.DateTime, registroSesion.FechaAlta);
                // Expiracion
                var parameterExpiracion = AddParameter(command, "expiracion", DbType.DateTime, registroSesion.Expiracion);
                // Execute
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Marks a session as discarded, stamping it with fecha and identifying it by session key
        /// and installation id.
        /// </summary>
        public void DescartarRegistroSesion(ITransactionDescriptor td
            , string llaveSesion
            , DateTime fecha
            , string idInstalacionUcfe)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspSesionRegistroDescartar";

                // LlaveSesion
                var parameterllaveSesion = AddParameter(command, "llaveSesion", DbType.String, llaveSesion);
                // The method argument fecha is sent under the procedure parameter name
                // fechaDescarte.
                var parameterFechaDescarte = AddParameter(command, "fechaDescarte", DbType.DateTime, fecha);
                var parameterIdInstalacionUcfe = AddParameter(command, "idInstalacionUcfe", DbType.String, idInstalacionUcfe);
                // Execute
                int ejecutadoOk = ExecuteCommand(command);                
            }
        }

    /// <summary>
    /// Moves a session's expiration to fecha, identifying the session by key and installation id as
    /// DescartarRegistroSesion does.
    /// </summary>
    public void ActualizarExpiracionRegistroSesion(ITransactionDescriptor td
            , string llaveSesion
            , DateTime fecha
            , string idInstalacionUcfe)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspSesionRegistroRefrescarExpiracion";

                // LlaveSesion
                var parameterllaveSesion = AddParameter(command, "llaveSesion", DbType.String, llaveSesion);
                // The argument fecha becomes the new value of the procedure's expiracion
                // parameter.
                var parameterFechaExpiracion = AddParameter(command, "expiracion", DbType.DateTime, fecha);
                var parameterIdInstalacionUcfe = AddParameter(command, "idInstalacionUcfe", DbType.String, idInstalacionUcfe);
                // Execute
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Convierte un IDataRecord en una instancia de la clase RegistroSesion
        /// </summary>
        /// <param name="record">Enumerador de datos del que se puede obtener una instancia de RegistroSesion</param>
        /// <param name="llaveSesion">LLave de sesión que identifica el registro de sesión</param>
        private static RegistroSesion ReadRegistroSesion(IDataRecord record, string llaveSesion)
        {
            // Columns are read by position: 1 login, 2 installation id, 3 creation time, 4
            // expiration. Column 0 is not read, and the key comes from the argument instead.
            // GetString and GetDateTime throw on DBNull, so columns 1 to 4 must be non-null.
            var result = new RegistroSesion()
                         {
                             LlaveSesion = llaveSesion,
                             Login = record.GetString(1),
                             IdInstalacionUcfe = record.GetString(2),
                             FechaAlta = record.GetDateTime(3),
                             Expiracion = record.GetDateTime(4)
                         };

            // Column 5 is the only one checked for null. When it is null, Descartada keeps the
            // value RegistroSesion gives it by default.
            if (!record.IsDBNull(5))
                result.Descartada = record.GetDateTime(5);

            return result;
        }

        /// <summary>
        /// Obtener registro de sesión
        /// </summary>
        /// <returns>null sino existe la llave en la bd o la descripción de la sesión</returns>
        public RegistroSesion ObtenerRegistroSesion(ITransactionDescriptor td, string llaveSesion)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                // The procedure is looked up by the session key alone, without login or
                // installation id.
                command.CommandText = "uspSesionRegistroConsulta";

                var parameterllaveSesion = AddParameter(command, "llaveSesion", DbType.String, llaveSesion);

                // SingleRow tells the provider only one row is expected, and only the first row is
                // read below.
                using (var reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    // Falls through to the null return both when no reader is obtained and when
                    // the procedure yields no rows.
                    if (null != reader && reader.Read())
                        return ReadRegistroSesion(reader, llaveSesion);
                }

                return null;
            }
        }

        /// <summary>
        /// Deletes the debtor-scope rows of one company. When login is null the login parameter is
        /// not added at all, so the procedure receives only rutEmpresa.
        /// </summary>
        public void EliminarAlcanceVisionDeudores(ITransactionDescriptor td, String rutEmpresa, string login = null)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspAlcanceVisionDeudorEliminarDeEmpresa";
                // Only null omits the parameter here; an empty string is still sent, unlike
                // ObtenerAlcanceVisionDeudores, which also omits empty logins.
                if (login != null)
                {
                    // Login
                    var parameterLogin = AddParameter(command, "login", DbType.String, login);
                }
                // Rut
                var parameterRut = AddParameter(command, "rutEmpresa", DbType.String, rutEmpresa);
                // Execute
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Inserts one scope row linking a login, a client id sent as Int64, and a company RUT.
        /// </summary>
        public void InsertAlcanceVisionDeudores(ITransactionDescriptor td, String login, long idCliente, String rutEmpresa)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspAlcanceVisionDeudorInsertar";
                // Login
                var parameterLogin = AddParameter(command, "login", DbType.String, login);
                // ID Cliente
                var parameterIdCliente = AddParameter(command, "idCliente", DbType.Int64, idCliente);
                // Rut
                var parameterRut = AddParameter(command, "rutEmpresa", DbType.String, rutEmpresa);
                // Execute
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Groups the client ids of one company by login. Column 0 is the key and column 1 the id.
        /// With no rows it returns null rather than an empty dictionary.
        /// </summary>
        public Dictionary<string, List<long>> ObtenerAlcanceVisionDeudores(ITransactionDescriptor td, String rutEmpresa, string login)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (var command = transactionDescriptor.SqlConnection.CreateCommand())
            {
                command.Transaction = transactionDescriptor.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "uspAlcanceVisionDeudorObtener";

                // Rut
                var parameterRut = AddParameter(command, "rutEmpresa", DbType.String, rutEmpresa);

                // Sends the login filter only when it is neither null nor empty; otherwise the
                // procedure gets just the company RUT.
                if (!String.IsNullOrEmpty(login))
                {
                    // Login opcional
                    var parameterLogin = AddParameter(command, "login", DbType.String, login);
                }

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    // Created lazily on the first row, which is what makes an empty result come
                    // back as null.
                    Dictionary<string, List<long>> dic = null;
                    while (null != reader && reader.Read())
                    {
                        if (dic == null)
                            dic = new Dictionary<string, List<long>>();

                        // Rows ("a",1), ("a",2), ("b",3) produce {"a": [1, 2], "b": [3]}: the
                        // first row of a login creates its list, and later rows append to it.
                        String loginDeFila = reader.GetString(0);
                        if (dic.ContainsKey(loginDeFila))
                            dic[loginDeFila].Add(reader.GetInt64(1));
                        else
                            dic.Add(loginDeFila, reader.IsDBNull(1) ? null : new List<long>{ reader.GetInt64(1) });
                    }
                    return dic;
                }
            }
        }

        #region IDalServices Members

        /// <summary>
        /// DAL logger.
        /// </summary>
        public ILogger Logger
        {
            // Creates the logger on first access and reuses the cached instance afterwards.
            get
            {
                if (logger == null)
                {
                    // Inside this getter the declaring type is this class, so its name is used as
                    // the logger name. The literal is used only if DeclaringType comes back null.
                    Type declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                    logger = LogManager.GetLogger(
                        declaringType == null
                            ? "BelreVex.Cfe.Dal.SqlServer.SqlServerDalServices"
                            : declaringType.ToString());
                }

                return logger;
            }
            // Assigning null makes the next get create a fresh logger through LogManager.
            set { logger = value; }
        }

        /// <summary>
        /// Query execution timeout, in seconds.
        /// </summary>
        public int QueryTimeout
        {
            // The value is copied onto every command in ExecuteReader and ExecuteScalarWithLogging
            // just before it runs.
            get { return commandTimeout; }
            set { commandTimeout = value; }
        }
        
        /// <summary>
        /// Specifies the connection string used by the IDbConnection returned by the method GetIDbConnection().
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString; }
            // Read each time a descriptor is created, so a change affects only descriptors
            // obtained afterwards.
            set { connectionString = value; }
        }

        public SqlTransactionDescriptor GetSqlTransactionDescriptor()
        {
            // Every call builds a new SqlConnection, so separate descriptors never share a
            // connection.
            return new SqlTransactionDescriptor(new SqlConnection(ConnectionString));
        }

        public SqlTransactionDescriptor GetSqlTransactionDescriptor(bool createTransaction)
        {
            return new SqlTransactionDescriptor(new SqlConnection(ConnectionString), createTransaction);
        }

        public SqlTransactionDescriptor GetSqlTransactionDescriptor(bool createTransaction, string privateConnectionString)
        {
            // Uses the given connection string instead of the ConnectionString property.
            return new SqlTransactionDescriptor(new SqlConnection(privateConnectionString), createTransaction);
        }

        public SqlTransactionDescriptor GetSqlTransactionDescriptor(IsolationLevel transactionIsolationLevel)
        {
            return new SqlTransactionDescriptor(new SqlConnection(ConnectionString), transactionIsolationLevel);
        }
       
        /// <summary>
        /// Single conversion point used by every data method; a null or non-SQL descriptor fails
        /// here before any command is built.
        /// </summary>
        private SqlTransactionDescriptor ToSqlTransactionDescriptor(ITransactionDescriptor aTd)
        {
            var result = aTd as SqlTransactionDescriptor;
            if (result == null) throw new BugException("The given transaction descriptor is not from this Dal engine type.");
            return result;
        }

        /// <summary>
        /// The interface overloads below forward one-to-one to the matching
        /// GetSqlTransactionDescriptor overload, returning the same object typed as the interface.
        /// </summary>
        public ITransactionDescriptor GetTransactionDescriptor()
        {
            return GetSqlTransactionDescriptor();
        }

        public ITransactionDescriptor GetTransactionDescriptor(bool createTransaction)
        {
            return GetSqlTransactionDescriptor(createTransaction);
        }

        public ITransactionDescriptor GetTransactionDescriptor(bool createTransaction,
                                                               string connectionString)
        {
            return GetSqlTransactionDescriptor(createTransaction, connectionString);
        }

        public ITransactionDescriptor GetTransactionDescriptor(IsolationLevel transactionIsolationLevel)
        {
            return GetSqlTransactionDescriptor(transactionIsolationLevel);
        }

        #endregion

        /// <summary>
        /// Adds nothing for null values. With DbType.String it also skips empty strings and any
        /// non-string value, because "as string" turns a non-string into null. For example, an int
        /// 5 passed as DbType.String is skipped.
        /// </summary>
        internal void AddParameterIfNotEmpty(SqlCommand command, string name, DbType dbType, object value)
        {
            if (value == null) return;
            if (dbType == DbType.String && String.IsNullOrEmpty(value as string)) return;
            var parameter = AddParameter(command, name, dbType, value);
        }

        /// <summary>
        /// Adds a parameter with the name exactly as given and returns the instance that was added
        /// to the command.
        /// </summary>
        internal SqlParameter AddParameter(SqlCommand command, string name, DbType dbType, object value)
        {
            SqlParameter p = command.CreateParameter();
            p.DbType = dbType;
            p.ParameterName = name;
            p.Value = value;
            SqlParameter result = command.Parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Same as AddParameter, but sets SqlDbType directly instead of the generic DbType.
        /// </summary>
        internal SqlParameter AddSqlDbParameter(SqlCommand command, string name, SqlDbType dbType, object value)
        {
            SqlParameter p = command.CreateParameter();
            p.SqlDbType = dbType;
            p.ParameterName = name;
            p.Value = value;
            SqlParameter result = command.Parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Also sets Direction. For output or return-value directions the caller reads the returned
        /// parameter's Value after the command executes.
        /// </summary>
        internal SqlParameter AddParameterWithDirection(SqlCommand command, string name, DbType dbType, ParameterDirection parameterDirection, object value)
        {
            SqlParameter p = command.CreateParameter();
            p.DbType = dbType;
            p.ParameterName = name;
            p.Value = value;
            p.Direction = parameterDirection;
            SqlParameter result = command.Parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Runs the command with the configured timeout and returns the open reader; the caller
        /// must dispose it. Timing and logging happen only when debug is enabled.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlCommand command, CommandBehavior commandBehavior)
        {
            command.CommandTimeout = commandTimeout;

            // Si debug está habilitado, mide la duración de la query y manda
            // avisos si la duración fue anormalmente extensa.
            SqlDataReader result;
            if (Logger.IsDebugEnabled())
            {
                // Interlocked keeps ids distinct when several threads share this instance and its
                // counter.
                int cmdId = Interlocked.Increment(ref commandCounter);
                int msStart = Environment.TickCount;
                Logger.Debug(
                    string.Format("Cmd#{0}, IDataReader query = '{1}', Sql = {2}"
                        , cmdId, command.CommandType, command.CommandText));

                // Con contexto de query lenta, re-lanza el error.
                try
                {
                    result = command.ExecuteReader(commandBehavior);
                    int msFinish = Environment.TickCount;
                    // Durations are in milliseconds. A start of 5000 and a finish of 17500 give
                    // 12500, which exceeds 10000 and logs a warning of 12.5s.
                    int msDuration = msFinish - msStart;

                    // Si tardo más de X ms un query, manda un aviso
                    if (msDuration > 10000)
                        Logger.Warn(string.Format("Cmd#{0}, SLOW - IDataReader took {2}s to execute, sql = '{1}'"
                            , cmdId, command.CommandText, msDuration / 1000.0));
                    else Logger.Debug(
                        string.Format("Cmd#{0}, Time = {1}s",cmdId, msDuration / 1000.0));
                }
                catch (Exception ex)
                {
                    int msFailure = Environment.TickCount;
                    // Logs the elapsed time up to the failure along with the exception, then
                    // rethrows.
                    Logger.Error(string.Format("Cmd#{0}, ERROR - IDataReader failed, sql = '{1}', s = {2}"
                        , cmdId, command.CommandText, (msFailure - msStart) / 1000.0), ex);

                    // A bare throw keeps the original stack trace for the caller.
                    throw;
                }
            }
            else
            {
                // With debug off there is no timing and no id is taken from the counter.
                result = command.ExecuteReader(commandBehavior);
            }

            return result;
        }

        /// <summary>
        /// Same timing and logging flow as ExecuteReader, but returns the first column of the first
        /// row from ExecuteScalar. The log text still says IDataReader.
        /// </summary>
        private object ExecuteScalarWithLogging(IDbCommand command)
        {
            command.CommandTimeout = commandTimeout;

            // Si debug está habilitado, mide la duración de la query y manda
            // avisos si la duración fue anormalmente extensa.
            object result;
            if (Logger.IsDebugEnabled())
            {
                int cmdId = Interlocked.Increment(ref commandCounter);
                int msStart = Environment.TickCount;
                Logger.Debug(
                    string.Format("Cmd#{0}, IDataReader query = '{1}', Sql = {2}"
                        , cmdId, command.CommandType, command.CommandText));

                // Con contexto de query lenta, re-lanza el error.
                try
                {
                    result = command.ExecuteScalar();
                    int msFinish = Environment.TickCount;
                    // Same ten-second threshold and millisecond arithmetic as in ExecuteReader.
                    int msDuration = msFinish - msStart;

                    // Si tardo más de X ms un query, manda un aviso
                    if (msDuration > 10000)
                        Logger.Warn(string.Format("Cmd#{0}, SLOW - IDataReader took {2}s to execute, sql = '{1}'"
                            , cmdId, command.CommandText, msDuration / 1000.0));
                    else Logger.Debug(
                        string.Format("Cmd#{0}, Time = {1}s",cmdId, msDuration / 1000.0));
                }
                catch (Exception ex)
                {
                    int msFailure = Environment.TickCount;
                    Logger.Error(string.Format("Cmd#{0}, ERROR - IDataReader failed, sql = '{1}', s = {2}"
                        , cmdId, command.CommandText, (msFailure - msStart) / 1000.0), ex);

                    throw;
                }
            }
            else
            {
                result = command.ExecuteScalar();
            }

            return result;
        }

        /// <summary>
        /// Turns one column of the current row into text that does not depend on the current
        /// culture; DBNull becomes an empty string.
        /// </summary>
        private string FormatColumnValue(SqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column)) return string.Empty;
            // GetDataTypeName returns the SQL Server type name, lowercased so the cases below
            // match regardless of casing.
            switch (reader.GetDataTypeName(column).ToLower())
            {
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                    // Necesaria para evitar los llamados a culture info que son muy costosos
                    var dateTime = reader.GetDateTime(column);
                    // Produces a four-digit year, two-digit month, day, hour, minute and second,
                    // and three-digit milliseconds, with dashes, spaces and colons as fixed
                    // separators.
                    return string.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}.{6:000}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
                case "date":
                    // Necesaria para evitar los llamados a culture info que son muy costosos
                    var date = reader.GetDateTime(column);
                    // Date-only columns drop the time part and keep the year-month-day pattern.
                    return string.Format("{0:0000}-{1:00}-{2:00}", date.Year, date.Month, date.Day);
                case "bit":
                    // Fixed English literals are used so the text does not vary with culture.
                    return reader.GetBoolean(column) ? "True" : "False";
                case "numeric":
                case "money":
                case "smallmoney":
                case "float":
                case "real":
                case "decimal":
                    // Necesaria para evitar ToString que obtiene el CultureInfo, que es muy costoso.
                    return reader.GetValue(column).ToString().Replace(',','.');
                case "timestamp":
                    // Row version: binary value written as hexadecimal text.
                    return "0x" + BitConverter.ToString((byte[])reader.GetValue(column)).Replace("-", string.Empty);
                default:
                    // Any other type uses its default ToString, which may still depend on the
                    // current culture.
                    return reader.GetValue(column).ToString();
            }
        }
    }
}

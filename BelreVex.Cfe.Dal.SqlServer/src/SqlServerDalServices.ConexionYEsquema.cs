using System;
using System.Threading;
using BelreVex.Cfe.Dal;
using System.Data.SqlClient;
using System.Data;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Servicios de acceso a la capa de datos con SQL Server
    /// </summary>  
    public partial class SqlServerDalServices : IDalServices
    {
        private Int32 ExecuteCommand(SqlCommand command)
        {
            Int32 ret;
            command.CommandTimeout = commandTimeout;
            // Timing and the command id are computed only with debug logging on, so the plain path
            // pays no logging cost.
            if (Logger.IsDebugEnabled())
            {
                Int32 CommandId = Interlocked.Increment(ref commandCounter);
                int time = Environment.TickCount;
                Logger.Debug($"Command {CommandId} - Type: {command.CommandType} - Text: {command.CommandText}");
                try
                {
                    ret = command.ExecuteNonQuery();
                    // TickCount subtraction in an unchecked context still gives the right elapsed
                    // milliseconds after TickCount wraps.
                    int elapsed = Environment.TickCount - time;

                    // Commands taking longer than 10 seconds are logged as warnings with their
                    // text, so slow statements show up without debug filtering.
                    if (elapsed > 10000)
                        Logger.Warn($"Command {CommandId} - Text: {command.CommandText} - Elapsed: {elapsed / 1000.0}");
                    else
                        Logger.Debug($"Command {CommandId} - Elapsed: {elapsed / 1000.0}");
                }
                catch (Exception ex)
                {
                    int elapsed = Environment.TickCount - time;
                    // The exception is logged together with the command text and elapsed time,
                    // then rethrown unchanged, so callers still see the original error.
                    Logger.Error($"Command {CommandId} - Text: {command.CommandText} - Elapsed: {elapsed / 1000.0}", ex);
                    throw;
                }
            }
            else
                ret = command.ExecuteNonQuery();
            return ret;
        }

        #region IDalServices Members

        /// <summary>
        /// Indica si se puede o no conectar a una BD de CFE con la cadena de conexion pasada como parametro
        /// </summary>
        /// <param name="connectionString">cadena de conexion que indica la BD a conectarse</param>
        public bool CanConnect(string connectionString)
        {
            // Any failure, including a bad connection string, is swallowed and reported as false.
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // Si llega hasta aqui es que tiene acceso
                    SqlCommand cmd = new SqlCommand("SELECT * FROM INFORMATION_SCHEMA.TABLES", connection);
                    cmd.CommandType = CommandType.Text;
                    int res = ExecuteCommand(cmd);
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// chequea la existencia de la bd cfe, teniendo como parametro un nombre de base de datos
        /// utilizando un usuario y clave
        /// </summary>
        /// <param name="connectionString">Conexion a la BD</param>
        /// <param name="name">Nombre de la Base de Datos</param>
        private bool CheckRowExists(string connectionString, string name)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                SqlCommand command = new SqlCommand("SELECT name FROM sys.databases WHERE name = @name", connection);
                command.CommandType = CommandType.Text;
                SqlParameter p = AddParameter(command, "@name", DbType.String, name);

                using (SqlDataReader dr = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    // Reading a single row is enough to prove that the database exists.
                    if (dr != null && dr.Read())
                        // Si lee al menos algo, es que existe
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Retorna la lista de bases de datos que existen en el servidor 
        /// </summary>
        /// <param name="connectionString">Cadena de conexion</param>
        /// <returns></returns>
        public List<string> GetExistingDatabases(string connectionString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                SqlCommand command = new SqlCommand("SELECT name FROM sys.databases WHERE name not in ('master', 'tempdb', 'model', 'msdb') ", connection);
                command.CommandType = CommandType.Text;

                // The list is created only once a row is read, so a server with no user databases
                // returns null rather than an empty list.
                List<string> result = null;
                using (SqlDataReader dr = ExecuteReader(command))
                {
                    while (dr != null && dr.Read())
                    {
                        if (result == null)
                            result = new List<string>();
                        result.Add(dr.GetString(0));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Retorna la version de la Base de datos o 0 en caso de no existir
        /// </summary>
        /// /// <param name="connectionString">Cadena de Conexion</param>
        /// <returns>la version de la base de datos</returns>
        public decimal GetDatabaseVersion(string connectionString)
        {
            decimal retVersion;
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // Preguntar si existe la tabla version
                    SqlCommand cmd = new SqlCommand("select CAST(CASE WHEN TABLE_NAME IS NULL THEN 0 ELSE 1 END AS int) TableVersion FROM INFORMATION_SCHEMA.TABLES where TABLE_TYPE='BASE TABLE' AND TABLE_NAME='cfetongenerator'", connection);
                    // The count query yields 1 only when the table exists. Otherwise it yields no
                    // row, and the code falls through to the older-schema probe.
                    if (Convert.ToInt32(ExecuteScalarWithLogging(cmd)) == 1)
                    {
                        // Existe la tabla cfetongenerator, deberia tener allí guardada la version
                        cmd = new SqlCommand("select Value from cfeprm where Parameter='DbSchemaVersion'", connection);
                        using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                        {
                            if (dr.Read())
                            {
                                string version = dr.GetString(0);

                                // Si el separador de decimales es coma, se replica en la BD (ver macros) por punto, 
                                // por lo que hay que reemplazar en la solucion 
                                if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                                    version = version.Replace(".", ",");
                                if (!Decimal.TryParse(version, out retVersion))
                                    throw new ApplicationException(string.Format("Imposible comparar la version de la base de datos '{0}'", dr.GetString(0)));
                            }
                            else
                                throw new ApplicationException("Version de la Base de Datos no encontrada ");
                        }
                    }
                    else
                    {
                        // Si no existe la tabla preferencias, la BD existe, entonces podria ser una version anterior
                        cmd = new SqlCommand("select CAST(CASE WHEN DOM_HASH is null then 0 else 1 end AS int) FROM cferec", connection);
                        if ((Int32.Parse(ExecuteScalarWithLogging(cmd).ToString())) == 1)
                            retVersion = 20120817.2m;
                        else
                            throw new ApplicationException("Version de la Base de Datos no encontrada ");
                    }
                }
            }
            catch (SqlException e)
            {
                // A permission-denied error is rewrapped so that callers can tell it apart. Every
                // other SqlException propagates unchanged.
                if (e.Number == PermissionDeniedErrorNumber)
                    throw new SqlPermissionDeniedException(e);
                throw;
            }

            // Estas versiones son equivalentes a la 20160624.4
            if ((retVersion == 20160830.4m) || (retVersion == 20161005.1m) || (retVersion == 20161010.1m))
                retVersion = 20160624.4m;

            return retVersion;
        }

        /// <summary>
        /// Agrega el registro de la version actual al esquema de cfe.
        /// Debe llamarse despues de finalizar la creacion del esquema.
        /// </summary>
        private void InsertSchemaVersion(SqlConnection connection, SqlTransaction tran)
        {
            using (SqlCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Transaction = tran;

                command.CommandText = string.Format(
                    "insert into cfeprm (Parameter, Value, Description, [User], [AlterDateTime], NetworkAddress)\n" +
                    "    values ('DbSchemaVersion', {0}, 'Database schema version control', 'CFE', getdate(), '127.0.0.1')",
                    20251120.6m
                        .ToString(System.Globalization.CultureInfo.InvariantCulture)
                        .Replace(",", "."));

                int ret = ExecuteCommand(command);
            }
        }

        private void WriteExceptionDetails(Exception ex, StreamWriter strw)
        {
            strw.WriteLine(LogUtils.CreateExceptionMsg("Exception", ex));
            
            // Each SqlError is written out individually, because one SqlException can carry
            // several server messages.
            if (ex is SqlException && (ex as SqlException).Errors.Count > 0)
            {
                strw.WriteLine("SQL Exceptions list:");
                foreach (SqlError e in (ex as SqlException).Errors)
                    strw.WriteLine("      {0}", e);
            }
        }

        /// <summary>
        /// Ejecuta un script existente en los recursos, respetando el "go"
        /// como separador de comandos.
        /// </summary>
        private void RunScriptResource(UcfeDatabase database, string resourceName, SqlConnection sqlConnection, SqlTransaction sqlTransaction, StreamWriter strw, int progressFrom = 0, int progressTo = 0)
        {
            LogUtils.Write2LogEntry($"Ejecutando script {resourceName}", strw);

            string scr = Invoicing.SqlScriptResources.ResourceManager.GetString(resourceName);
            // A missing or empty resource is skipped silently after the log entry has been
            // written.
            if (string.IsNullOrEmpty(scr))
                return;
            // Run the script
            string[] cmds = Regex.Split(scr, @"^\s*GO\s*\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            string txt = string.Empty;
            int i = 0;
            try
            {
                foreach (string c in cmds)
                {
                    txt = c;
                    if (txt.Trim() != string.Empty)
                    {
                        // En caso de no haber una SqlTransaction, estamos en la creacion de una nueva base y 
                        // no permite la sentencia "use" de las querys originales, por lo que hay que 
                        // reemplazar en la sentencia del resource por el Name de la database en cuestion

                        if (sqlTransaction == null)
                            txt = txt.Replace("use {databaseName}", "use [" + database.Name.Replace("]", "]]") + "]");

                        SqlCommand myCommand = new SqlCommand(txt, sqlConnection);
                        myCommand.Transaction = sqlTransaction;
                        myCommand.CommandType = CommandType.Text;
                        ExecuteCommand(myCommand);

                        if (progressFrom != 0 || progressTo != 0)
                            database.UpdateProgress(string.Empty, progressFrom + (int)(((double)i / (double)cmds.Length) * (progressTo - progressFrom)));
                    }
                    ++i;
                }
            }
            catch(Exception ex)
            {
                // The batch index is reported as 1-based and counts empty batches as well, so it
                // matches the position of the batch in the split script.
                strw.WriteLine("Error en comando {0} - Text:", (i + 1));
                strw.WriteLine(txt);
                strw.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserta en la base de datos de contingencia, el registro que identifica a este RUT.
        /// </summary>
        private void SaveCompanyConfig(SqlConnection connection, SqlTransaction tran, TestData emitterInfo)
        {
            SqlCommand command = new SqlCommand("sp_AddInitialDbValues", connection);
            command.Transaction = tran;
            command.CommandType = CommandType.StoredProcedure;

            AddParameter(command, "@Rut", DbType.String, emitterInfo.Rut);
            AddParameter(command, "@NombreComercial", DbType.String, emitterInfo.NombreComercial);
            AddParameter(command, "@RazonSocial", DbType.String, emitterInfo.RazonSocial);
            AddParameter(command, "@DomicilioFiscal", DbType.String, emitterInfo.DomicilioFiscal);
            AddParameter(command, "@MailServidorSaliente", DbType.String, emitterInfo.MailServidorSaliente);
            AddParameter(command, "@MailUsuarioSaliente", DbType.String, emitterInfo.MailUsuarioSaliente);
            AddParameter(command, "@MailClaveSaliente", DbType.String, emitterInfo.MailClaveSaliente);
            AddParameter(command, "@MailServidorEntrante", DbType.String, emitterInfo.MailServidorEntrante);
            AddParameter(command, "@MailUsuarioEntrante", DbType.String, emitterInfo.MailUsuarioEntrante);
            AddParameter(command, "@MailClaveEntrante", DbType.String, emitterInfo.MailClaveEntrante);
            AddParameter(command, "@MailRemitente", DbType.String, emitterInfo.MailRemitente);
            AddParameter(command, "@MailTipoAutenticacion", DbType.String, emitterInfo.MailTipoAutenticacion);
            DateTime currentDate = DateTime.Now;
            // The time part is dropped so that the dates derived below start at midnight.
            currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day);
            // AddMonths clamps the day to the end of the target month, so January 31 becomes
            // February 28 or 29. The next line then forces day 1, which yields the first day of
            // the next month in every case.
            DateTime firstDayOfNexMonth = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day).AddMonths(1);
            firstDayOfNexMonth = new DateTime(firstDayOfNexMonth.Year, firstDayOfNexMonth.Month, 1);
            AddParameter(command, "@NextDataTransferOn", DbType.DateTime, firstDayOfNexMonth);
            // The certificate parameters are added only when they have a value, so the stored
            // procedure uses its own defaults for them otherwise.
            if (!string.IsNullOrEmpty(emitterInfo.UriCertificado))
            {
                AddParameter(command, "@UriCertificado", DbType.String, emitterInfo.UriCertificado);
            }
            if (!string.IsNullOrEmpty(emitterInfo.ClaveCertificado))
            {
                AddParameter(command, "@ClaveCertificado", DbType.String, emitterInfo.ClaveCertificado);
            }
            AddParameter(command, "@CodigoCasaDgi", DbType.Int32, emitterInfo.CodigoCasaDgi);
            AddParameter(command, "@Ciudad", DbType.String, emitterInfo.Ciudad);
            AddParameter(command, "@Departamento", DbType.String, emitterInfo.Departamento);
            AddParameter(command, "@CodigoComercio", DbType.String, emitterInfo.CodigoComercio);
            AddParameter(command, "@CodigoTerminalFc", DbType.String, emitterInfo.CodigoTerminalFc);
            AddParameter(command, "@CodigoTerminalFd", DbType.String, emitterInfo.CodigoTerminalFd);
            // The homologation setup reserves a narrow range, 951001 to 990000, with an amount of
            // 100. The normal setup uses 1 to 9999999.
            if (emitterInfo.ConfigurarCaeParaHomologacion)
            {
                AddParameter(command, "@CaeAmount", DbType.Int32, 100);
                AddParameter(command, "@CaeMinNumber", DbType.Int32, 951001);
                AddParameter(command, "@CaeMaxNumber", DbType.Int32, 990000);
            }
            else
            {
                AddParameter(command, "@CaeAmount", DbType.Int32, 9999999);
                AddParameter(command, "@CaeMinNumber", DbType.Int32, 1);
                AddParameter(command, "@CaeMaxNumber", DbType.Int32, 9999999);
            }
            // The range runs from January 1 of the current year to December 31 of the following
            // year, which spans almost two years.
            AddParameter(command, "@CaeValidFrom", DbType.DateTime, new DateTime(currentDate.Year, 1, 1));
            AddParameter(command, "@CaeValidTo", DbType.DateTime, new DateTime(currentDate.Year + 1, 12, 31));
            // The starting number is the two-digit year times ten million, so 2025 gives 25 *
            // 10,000,000 = 250,000,000. Each year therefore starts its own block of numbers.
            AddParameter(command, "@CaeCurrentNumber", DbType.Int64, currentDate.Year % 100 * 10000000);
            Int32 ret1 = ExecuteCommand(command);
        }

        #endregion
    }
}

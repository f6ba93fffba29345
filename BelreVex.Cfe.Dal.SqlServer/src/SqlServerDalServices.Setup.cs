using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Trx.Logging;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Creates the database db names on its server (an existing one is used only when
        /// canUseExistentDb), runs the schema script, records the schema version and DGI
        /// environment and, with testData, the emitter's initial values.
        /// </summary>
        public void CreateNewDatabase(UcfeDatabase db, TestData testData, bool canUseExistentDb, EntornoDgi entorno)
        {
            var masterBuilder = new SqlConnectionStringBuilder(db.ConnectionString) { InitialCatalog = "master" };
            db.UpdateProgress("Creando la base de datos", 0);
            if (CheckRowExists(masterBuilder.ConnectionString, db.Name))
            {
                if (!canUseExistentDb)
                    throw new ApplicationException(string.Format("La base de datos '{0}' ya existe.", db.Name));
            }
            else
            {
                using (var connection = new SqlConnection(masterBuilder.ConnectionString))
                {
                    connection.Open();
                    // CREATE DATABASE takes no parameter for the name: the server quotes it.
                    var command = new SqlCommand("DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC (@sql);", connection);
                    AddParameter(command, "@name", DbType.String, db.Name);
                    ExecuteCommand(command);
                }
            }

            using (var log = new StreamWriter(Path.Combine(Path.GetTempPath(), "ucfe_create_db.log"), true))
            using (var connection = new SqlConnection(db.ConnectionString))
            {
                connection.Open();
                // Without a transaction, as RunScriptResource expects for a new database.
                RunScriptResource(db, "create_db.sql", connection, null, log, 1, 90);

                SqlTransaction tran = connection.BeginTransaction();
                InsertSchemaVersion(connection, tran);
                var command = new SqlCommand("INSERT INTO cfeprm (Parameter, Value, Description, [User], [AlterDateTime], NetworkAddress) VALUES ('EntornoDgi', @entorno, 'DGI environment', 'CFE', getdate(), '127.0.0.1')", connection, tran);
                AddParameter(command, "@entorno", DbType.String, ((int)entorno).ToString(CultureInfo.InvariantCulture));
                ExecuteCommand(command);
                if (testData != null)
                    SaveCompanyConfig(connection, tran, testData);
                tran.Commit();
            }
            db.UpdateProgress(string.Empty, 100);
        }

        /// <summary>
        /// MB of temporary space the upgrade from fromVersion needs: the size of the emitted CFE
        /// table when the upgrade recompresses their XML, otherwise none.
        /// </summary>
        public decimal GetDatabaseAddTempSpaceRequired(UcfeDatabase db, decimal fromVersion)
        {
            if (fromVersion >= 20130604.1m)
                return 0;
            using (var connection = new SqlConnection(db.ConnectionString))
            {
                connection.Open();
                var command = new SqlCommand("SELECT ISNULL(SUM(reserved_page_count), 0) * 8.0 / 1024 FROM sys.dm_db_partition_stats WHERE object_id = OBJECT_ID(@table)", connection);
                AddParameter(command, "@table", DbType.String, "dbo.CfeEmitido");
                return Convert.ToDecimal(ExecuteScalarWithLogging(command));
            }
        }

        /// <summary>
        /// The DGI register of electronic issuers shipped with the program (the XML that
        /// ProcesarArchivoEmisoresDgi loads), as the resource PadronEmisoresReceptores.xml of this
        /// assembly.
        /// </summary>
        public string PadronEmisoresReceptores()
        {
            var assembly = typeof(SqlServerDalServices).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream("BelreVex.Cfe.Dal.SqlServer.PadronEmisoresReceptores.xml"))
            {
                if (stream == null)
                    throw new InvalidOperationException("El padrón de emisores electrónicos no está incluido.");
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The permissions of a user type, as the database defines them (one feature a row).
        /// </summary>
        public Features[] ObtenerPermisosSegunTipo(TipoUsuario tipo)
        {
            using (SqlTransactionDescriptor std = GetSqlTransactionDescriptor(false))
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerPermisosSegunTipo";
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                List<Features> permisos = ReadList<Features>(command);
                return permisos == null ? new Features[0] : permisos.ToArray();
            }
        }

        /// <inheritdoc />
        public bool UpgradeCfeEmitido20220728(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            return RunUpgradeBatches("UpgradeCfeEmitido20220728", continuarProceso, proceso);
        }

        /// <inheritdoc />
        public bool UpgradeCfeEmitido20220801(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            return RunUpgradeBatches("UpgradeCfeEmitido20220801", continuarProceso, proceso);
        }

        /// <inheritdoc />
        public bool CorregirReferenciaSobreBitacoraRecepcion20161102_4(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            return RunUpgradeBatches("CorregirReferenciaSobreBitacoraRecepcion20161102_4", continuarProceso, proceso);
        }

        /// <summary>
        /// Like the other upgrade routines: batches of rows after the last id done, each batch
        /// committed with the process's progress. The procedure updates the rows with ids after
        /// @Id up to @Hasta (all when NULL) in one batch and returns the last id it updated, or
        /// NULL when none was left. True when the rows ran out, false when the run was stopped.
        /// </summary>
        private bool RunUpgradeBatches(string procedureName, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            Logger.Info($"Comienza la actualización {procedureName}.");
            using (SqlConnection cnn = new SqlConnection(ConnectionString))
            {
                cnn.Open();
                long lastRowIdProcessed = proceso.EjecutadoHasta.HasValue ? proceso.EjecutadoHasta.Value : -1;
                while (true)
                {
                    SqlTransaction tran = cnn.BeginTransaction();
                    object last;
                    using (SqlCommand cmd = new SqlCommand(procedureName, cnn) { Transaction = tran, CommandType = CommandType.StoredProcedure })
                    {
                        AddParameter(cmd, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);
                        AddParameter(cmd, "@Hasta", DbType.Int64, proceso.EjecutarHasta.HasValue ? (object)proceso.EjecutarHasta.Value : DBNull.Value);
                        last = ExecuteScalarWithLogging(cmd);
                    }
                    bool pendingRows = last != null && !(last is DBNull);
                    if (pendingRows)
                    {
                        lastRowIdProcessed = Convert.ToInt64(last);
                        proceso.EjecutadoHasta = lastRowIdProcessed;
                        ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(cnn, tran), proceso);
                    }
                    tran.Commit();

                    if (!pendingRows)
                    {
                        Logger.Info($"Terminó la actualización {procedureName}.");
                        return true;
                    }
                    if (!continuarProceso())
                        return false;
                }
            }
        }
    }
}

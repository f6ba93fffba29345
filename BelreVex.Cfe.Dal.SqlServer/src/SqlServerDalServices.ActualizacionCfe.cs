/*
 * Upgrades existing SQL Server rows for received and issued CFE documents. Each Upgrade method
 * reads a row's stored XML, deserializes it into a CFE object and writes derived columns back; the
 * class also returns the database creation date and a setup form. An Upgrade method handles rows
 * one at a time. It re-runs a single-row query whose parameter holds the last processed id,
 * starting from the resume point kept in the ProcesoActualizacionBackground. Rows are grouped in
 * transactions of up to 10000, and the process state is saved through the same transaction before
 * each commit, so stored progress matches committed updates. The private Actualizar helpers
 * receive the open connection and transaction and run the UPDATE commands.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
		/// <summary>
		/// Retorna la fecha de creación de la base de datos.
		/// </summary>
		/// <returns>DateTime.MinValue si no se puede interpretar la fecha.</returns>
		public DateTime GetDatabaseCreationDate(string connectionString)
		{
			// A new connection is opened from the given string rather than from ConnectionString,
			// so the date is read from whatever database the caller names.
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				connection.Open();

                var command = new SqlCommand(SqlServerDalSql.SQL_SELECT_DATABASE_CREATION_DATE, connection);
                // The scalar is turned into text and parsed with the current culture's rules; text
                // that does not parse yields DateTime.MinValue instead of an exception.
                if (DateTime.TryParse(ExecuteScalarWithLogging(command).ToString(), out DateTime databaseCreationDate))
                    return databaseCreationDate;
                else
                    return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Retorna la ventana de actualización de la base de datos de Sql Server.
		/// </summary>
		public Form GetDatabaseSetupForm(ITestDataProvider testDataProvider)
		{
			// The form receives this instance, so it can call back into these DAL services,
			// together with the test data provider.
			return new DatabaseSetupForm(this, testDataProvider);
		}

        /// <inheritdoc />
        public bool UpgradeCfeRecibido20141018(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            Logger.Info($"Comienza la migración de la versión del DAL para Cfe recibidos.");

            // count and index both grow once per updated row, and index is never reset, so the
            // 10000 check fires at 10000, 20000 and so on across batches.
            int count = 0;
            bool pendingRows = true;
            bool continuar = true;
            using (SqlConnection cnn = new SqlConnection(ConnectionString))
            {
                cnn.Open();

                int index = 0;
                // Resumes from the last id saved in the process state; -1 is used when no progress
                // has been saved yet.
                long lastRowIdProcessed = proceso.EjecutadoHasta.HasValue ? proceso.EjecutadoHasta.Value : -1;
                while (pendingRows)
                {
                    // Each outer pass opens one transaction that holds a batch of row updates plus
                    // the saved progress, and both are committed together.
                    SqlTransaction tran = cnn.BeginTransaction();

                    // The command is created once per transaction, bound to it, and re-executed
                    // for every row of the batch.
                    SqlCommand cmd = new SqlCommand(SqlServerDalSql.SQL_SELECT_CFE_RECIBIDO_TOP_XML_NULLABLE, cnn)
                    {
                        Transaction = tran,
                        CommandType = CommandType.Text,
                    };

                    // The same parameter object serves every execution of cmd; changing its Value
                    // is how the query moves past each handled row.
                    SqlParameter lastRowProcessedParameter = AddParameter(cmd, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);
                    while (true)
                    {
                        string xml = null;
                        // The reader is closed at the end of this block, before the update command
                        // runs on the same connection.
                        using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                        {
                            // No row returned: pendingRows becomes false, which ends both loops
                            // after this last batch commits and makes the method return true.
                            if (!dr.Read())
                            {
                                pendingRows = false;
                                break;
                            }

                            lastRowIdProcessed = dr.GetInt64(0);
                            // EjecutarHasta is an inclusive upper bound. With EjecutarHasta 500,
                            // id 500 is processed, while id 501 ends the run as finished without
                            // being updated and without reaching EjecutadoHasta.
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < lastRowIdProcessed)
                            {
                                pendingRows = false;
                                break;
                            }

                            // A row without XML is skipped: the parameter moves to this id and
                            // continue re-runs the query, so the row is not counted and
                            // EjecutadoHasta does not move to it.
                            if (dr.IsDBNull(1))
                            {
                                Logger.Warn($"El registro '{lastRowIdProcessed}' no tiene xml y es tipo CfeRecibidos.");
                                lastRowProcessedParameter.Value = lastRowIdProcessed;
                                continue;
                            }

                            xml = dr.GetString(1);
                        }

                        // Runs inside the batch transaction; a deserialization exception here
                        // leaves the method before commit, so the open batch is not committed.
                        ActualizarRutaXmlCfeRecibido(cnn, tran, xml, lastRowIdProcessed);

                        count++;
                        index++;
                        lastRowProcessedParameter.Value = lastRowIdProcessed;

                        // The resume point changes in memory for each row but reaches the database
                        // only in the save before commit.
                        proceso.EjecutadoHasta = lastRowIdProcessed;

                        // The callback is asked after every row; a false answer closes the current
                        // batch early so its work is committed before stopping.
                        continuar = continuarProceso();

                        // Example: with 25000 rows left and no stop request, commits happen after
                        // rows 10000 and 20000, and the last 5000 commit once the query returns no
                        // row.
                        if (index % 10000 == 0 || !continuar)
                        {
                            Logger.Info($"Se actualizaron: {index} Cfe Recibidos.");
                            break;  // Guardar en la base (Commit)
                        }
                    }
                    // Progress is saved through a descriptor wrapping this connection and
                    // transaction, so it commits or rolls back together with the batch's updates.
                    ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(cnn, tran), proceso);

                    tran.Commit();

                    // When the callback stopped the run, the loop exits with pendingRows still
                    // true, so the method returns false.
                    if (!continuar)
                        break;
                }
            }

            Logger.Info($"Se actualizaron: {count} Cfe Recibidos.");

            // True means every remaining row was reached, up to EjecutarHasta when it is set;
            // false means the caller asked to stop first.
            return !pendingRows;
        }

        /// <summary>
        /// Same batching and resume scheme as UpgradeCfeRecibido20141018, but the XML is loaded
        /// through CargarXmlCfeRecibido instead of being read from the query, and the receiver's
        /// address and city are written.
        /// </summary>
        public bool UpgradeCfeRecibido20220808(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            logger.Info("Comienza la migración de la versión del DAL para Cfe recibidos.");

            int count = 0;
            bool pendingRows = true;
            bool continuar = true;
            using (SqlConnection cnn = new SqlConnection(ConnectionString))
            {
                cnn.Open();

                int index = 0;
                long lastRowIdProcessed = proceso.EjecutadoHasta.HasValue ? proceso.EjecutadoHasta.Value : -1;
                while (pendingRows)
                {
                    SqlTransaction tran = cnn.BeginTransaction();

                    SqlCommand cmd = new SqlCommand(SqlServerDalSql.SQL_SELECT_CFE_RECIBIDO_TOP_XML_NULLABLE, cnn)
                    {
                        Transaction = tran,
                        CommandType = CommandType.Text,
                    };

                    SqlParameter lastRowProcessedParameter = AddParameter(cmd, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);
                    while (true)
                    {
                        string xml = null;
                        using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                        {
                            if (!dr.Read())
                            {
                                pendingRows = false;
                                break;
                            }

                            lastRowIdProcessed = dr.GetInt64(0);
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < lastRowIdProcessed)
                            {
                                pendingRows = false;
                                break;
                            }

                            // Column 2 supplies IdSobreRecibido, which is handed to
                            // CargarXmlCfeRecibido together with the id.
                            CfeRecibido cfeRecibido = new CfeRecibido
                            {
                                Id = lastRowIdProcessed,
                                IdSobreRecibido = dr.GetInt64(2)
                            };

                            // The XML is loaded through a descriptor from
                            // GetTransactionDescriptor, not one built from cnn and tran, and that
                            // descriptor is disposed right after the load.
                            using (ITransactionDescriptor td = GetTransactionDescriptor())
                            {
                                try
                                {
                                    CargarXmlCfeRecibido(td, cfeRecibido);
                                }
                                catch(Exception ex)
                                {
                                    // A failed load is logged and the row skipped; continue leaves
                                    // both using blocks, disposing the descriptor and reader, and
                                    // re-runs the query with the advanced parameter.
                                    logger.Warn($"Error al obtener xml del CFE Recibido {lastRowIdProcessed}", ex);
                                    lastRowProcessedParameter.Value = lastRowIdProcessed;
                                    continue;
                                }
                            }

                            // A load that succeeds but leaves Xml null is skipped the same way,
                            // without counting the row.
                            if (cfeRecibido.Xml == null)
                            {
                                logger.Warn($"CfeRecibidos: '{lastRowIdProcessed}' no se obtuvo xml es tipo CfeRecibidos.");
                                lastRowProcessedParameter.Value = lastRowIdProcessed;
                                continue;
                            }

                            xml = cfeRecibido.Xml;
                        }

                        // Deserialization errors are caught inside this helper, so such a row
                        // still counts and advances EjecutadoHasta even though no column is
                        // updated.
                        ActualizarDatosAdicionalesCfeRecibido(cnn, tran, xml, lastRowIdProcessed, logger);

                        count++;
                        index++;
                        lastRowProcessedParameter.Value = lastRowIdProcessed;

                        proceso.EjecutadoHasta = lastRowIdProcessed;

                        continuar = continuarProceso();

                        if (index % 10000 == 0 || !continuar)
                        {
                            logger.Info($"Se actualizaron: {index} Cfe Recibidos.");
                            break;  // Guardar en la base (Commit)
                        }
                    }
                    ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(cnn, tran), proceso);

                    tran.Commit();

                    if (!continuar)
                        break;
                }
            }

            logger.Info($"Se actualizaron: {count} Cfe Recibidos.");

            return !pendingRows;
        }

        /// <summary>
        /// Actualiza el registro de tipo CfeRecibido con los datos del XML en la base de datos.
        /// </summary>
        /// <param name="cnn">Connection de Sql Server.</param>
        /// <param name="tran">Transaction de Sql Server.</param>
        /// <param name="xml">xml recibido por el Cfe.</param>
        /// <param name="IdCfeRecibido">Identificador ingresado en la base de datos.</param>
        /// <param name="logger">ILogger.</param>
        private void ActualizarDatosAdicionalesCfeRecibido(SqlConnection cnn, SqlTransaction tran, string xml, long IdCfeRecibido, ILogger logger)
        {
            CFE cfe = null;

            try
            {
                // XML that cannot be deserialized is logged with its full text, and the method
                // returns before any command, leaving the row unchanged.
                XmlSerializer xsCFE = new XmlSerializer(typeof(CFE));
                cfe = (CFE)xsCFE.Deserialize(new StringReader(xml));
            }
            catch (Exception ex)
            {
                logger.Error($"No se pudo deserializar el xml {xml}", ex);
                return;
            }

            using (var cmd2 = cnn.CreateCommand())
            {
                cmd2.CommandType = CommandType.Text;
                cmd2.Transaction = tran;
                cmd2.CommandText = SqlServerDalSql.SQL_UPDATE_CFE_RECIBIDO_END2044;
                AddParameter(cmd2, DalConstants.PARM_ID, DbType.Int64, IdCfeRecibido);

                // Item1 goes to the address parameter and Item2 to the city parameter; a null
                // tuple or a null item sends DBNull for that parameter.
                Tuple<string, string> datosReceptor = XmlUtils.ObtenerDomicilioYCiudadReceptor(cfe);
                if(datosReceptor == null || datosReceptor.Item1 == null)
                    AddParameter(cmd2, DalConstants.PARM_RECEPTOR_CLI_DIRECCION, DbType.String, DBNull.Value);
                else
                    AddParameter(cmd2, DalConstants.PARM_RECEPTOR_CLI_DIRECCION, DbType.String, datosReceptor.Item1);

                if(datosReceptor == null || datosReceptor.Item2 == null)
                    AddParameter(cmd2, DalConstants.PARM_RECEPTOR_CLI_CIUDAD, DbType.String, DBNull.Value);
                else
                    AddParameter(cmd2, DalConstants.PARM_RECEPTOR_CLI_CIUDAD, DbType.String, datosReceptor.Item2);


                // Runs inside the caller's batch transaction, so the change is committed only with
                // that batch.
                ExecuteCommand(cmd2);
            }
        }

        /// <summary>
        /// Actualiza el registro de tipo CfeRecibido con los datos del XML en la base de datos.
        /// </summary>
        /// <param name="cnn">Connection de Sql Server.</param>
        /// <param name="tran">Transaction de Sql Server.</param>
        /// <param name="xml">xml recibido por el Cfe.</param>
        /// <param name="IdCfeRecibido">Identificador ingresado en la base de datos.</param>
        private void ActualizarRutaXmlCfeRecibido(SqlConnection cnn, SqlTransaction tran, string xml, long IdCfeRecibido)
        {
            // There is no catch here, so a deserialization error propagates to the caller and the
            // current batch is not committed.
            XmlSerializer xsCFE = new XmlSerializer(typeof(CFE));

            CFE cfe = (CFE)xsCFE.Deserialize(new StringReader(xml));
            using (var cmd2 = cnn.CreateCommand())
            {
                cmd2.CommandType = CommandType.Text;
                cmd2.Transaction = tran;
                cmd2.CommandText = SqlServerDalSql.SQL_UPDATE_XML_DATA_END2022;
                AddParameter(cmd2, DalConstants.PARM_ID, DbType.Int64, IdCfeRecibido);


                // The purchase identification read from the CFE is sent as PARM_RUTA_FIRMA_XML; a
                // null value sends DBNull.
                var identificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe);
                if (identificacionCompra == null)
                    AddParameter(cmd2, DalConstants.PARM_RUTA_FIRMA_XML, DbType.String, DBNull.Value);
                else
                    AddParameter(cmd2, DalConstants.PARM_RUTA_FIRMA_XML, DbType.String, identificacionCompra);


                ExecuteCommand(cmd2);
            }
        }

        /// <inheritdoc />
        public bool UpgradeCfeEmitido20141018(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            // Issued CFEs keep their XML compressed in column 1, so each row's bytes are read and
            // decompressed before the update.
            Logger.Info("Comienza la migración de la versión del DAL para Cfe emitidos.");

            int count = 0;
            bool pendingRows = true;

            using (SqlConnection cnn = new SqlConnection(ConnectionString))
            {
                cnn.Open();

                int index = 0;
                long lastRowIdProcessed = proceso.EjecutadoHasta.HasValue ? proceso.EjecutadoHasta.Value : -1;
                while (pendingRows)
                {
                    SqlTransaction tran = cnn.BeginTransaction();

                    SqlCommand cmd = new SqlCommand(SqlServerDalSql.SQL_SELECT_CFE_EMITIDO_TOP_XML, cnn)
                    {
                        Transaction = tran,
                        CommandType = CommandType.Text,
                    };

                    // The parameter starts at the resume point and is advanced after every handled
                    // or skipped row.
                    SqlParameter lastRowProcessedParameter = AddParameter(cmd, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);
                    while (true)
                    {
                        string xml;
                        using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                        {
                            if (!dr.Read())
                            {
                                pendingRows = false;
                                break;
                            }

                            lastRowIdProcessed = dr.GetInt64(0);
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < lastRowIdProcessed)
                            {
                                pendingRows = false;
                                break;
                            }

                            if (dr.IsDBNull(1))
                            {
                                Logger.Warn($"El registro '{lastRowIdProcessed}' no tiene xml y es tipo CfeRecibidos.");
                                lastRowProcessedParameter.Value = lastRowIdProcessed;
                                continue;
                            }

                            // GetBytes with a null buffer returns the total length of the field,
                            // which sizes the array for the real read that follows.
                            var longitudXml = dr.GetBytes(1, 0, null, 0, 0);
                            byte[] bytes = new byte[longitudXml];

                            dr.GetBytes(1, 0, bytes, 0, bytes.Length);

                            // ZlibCodecDecompress turns the stored bytes back into the XML text
                            // that is deserialized next.
                            xml = ZlibUtils.ZlibCodecDecompress(bytes);
                        }

                        // The string-based helper logs and skips XML it cannot deserialize, but
                        // throws BugException when GetCfeData fails, which ends the run before
                        // commit.
                        ActualizarRutaXmlCfeEmitido(cnn, tran, xml, lastRowIdProcessed, logger);

                        count++;
                        index++;
                        lastRowProcessedParameter.Value = lastRowIdProcessed;

                        proceso.EjecutadoHasta = lastRowIdProcessed;

                        // Because || short-circuits, the callback is not asked on rows where index
                        // is a multiple of 10000. It is asked again after the commit, and that
                        // second answer decides whether to stop.
                        if (index % 10000 == 0 || !continuarProceso())
                        {
                            Logger.Info($"Se actualizaron: {index} Cfe Emitidos.");
                            break;  // Guardar en la base (Commit)
                        }
                    }
                    ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(cnn, tran), proceso);

                    tran.Commit();

                    if (!continuarProceso())
                        break;
                }
            }


            Logger.Info($"Se actualizaron: {count} Cfe Emitidos.");

            return !pendingRows;
        }

        /// <inheritdoc />
        public bool UpgradeCfeEmitido20220420(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            // Same loop as UpgradeCfeEmitido20141018, but the XML is fetched by
            // CargarXmlCfeEmitido using the row's id and signature date, and the update goes
            // through the descriptor-based helper.
            Logger.Info("Comienza la migración de la versión del DAL para Cfe emitidos.");

            int count = 0;
            bool pendingRows = true;

            using (SqlConnection cnn = new SqlConnection(ConnectionString))
            {
                cnn.Open();

                int index = 0;
                long lastRowIdProcessed = proceso.EjecutadoHasta.HasValue ? proceso.EjecutadoHasta.Value : -1;
                while (pendingRows)
                {
                    SqlTransaction tran = cnn.BeginTransaction();

                    SqlCommand cmd = new SqlCommand(SqlServerDalSql.SQL_SELECT_CFE_EMITIDO_TOP_XML_END_2022, cnn)
                    {
                        Transaction = tran,
                        CommandType = CommandType.Text,
                    };

                    SqlParameter lastRowProcessedParameter = AddParameter(cmd, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);
                    while (true)
                    {
                        string xml;
                        using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                        {
                            if (!dr.Read())
                            {
                                pendingRows = false;
                                break;
                            }

                            lastRowIdProcessed = dr.GetInt64(0);
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < lastRowIdProcessed)
                            {
                                pendingRows = false;
                                break;
                            }
                            
                            // Column 1 is read as the signature date and stored in FechaFirma,
                            // which CargarXmlCfeEmitido receives along with the id.
                            DateTime cfeFechaFirma = dr.GetDateTime(1);

                            BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido = new BelreVex.Cfe.Common.Entities.CfeEmitido
                            {
                                Id = lastRowIdProcessed,
                                FechaFirma = cfeFechaFirma
                            };

                            // The descriptor used for loading comes from GetTransactionDescriptor,
                            // separate from the batch transaction, and is disposed after the load.
                            using (ITransactionDescriptor td = GetTransactionDescriptor())
                            {
                                CargarXmlCfeEmitido(td, cfeEmitido, false);
                            }

                            if (cfeEmitido.Xml == null)
                            {
                                Logger.Warn($"El registro '{lastRowIdProcessed}' no tiene xml y es tipo CfeRecibidos.");
                                lastRowProcessedParameter.Value = lastRowIdProcessed;
                                continue;
                            }

                            xml = cfeEmitido.Xml;
                        }

                        // This deserialization has no catch, so malformed XML ends the run with an
                        // exception and the open batch is not committed.
                        XmlSerializer xsCFE = new XmlSerializer(typeof(CFE));

                        CFE cfe = (CFE)xsCFE.Deserialize(new StringReader(xml));

                        // A new entity carrying only Id is passed with the parsed CFE; the
                        // descriptor wraps the batch's connection and transaction, so the update
                        // joins that batch.
                        ActualizarRutaXmlCfeEmitido(new SqlTransactionDescriptor(cnn, tran), new Common.Entities.CfeEmitido { Id = lastRowIdProcessed}, cfe);
                        
                        count++;
                        index++;
                        lastRowProcessedParameter.Value = lastRowIdProcessed;

                        proceso.EjecutadoHasta = lastRowIdProcessed;

                        if (index % 10000 == 0 || !continuarProceso())
                        {
                            Logger.Info($"Se actualizaron: {index} Cfe Emitidos.");
                            break;  // Guardar en la base (Commit)
                        }
                    }
                    ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(cnn, tran), proceso);

                    tran.Commit();

                    if (!continuarProceso())
                        break;
                }
            }

            Logger.Info($"Se actualizaron: {count} Cfe Emitidos.");

            return !pendingRows;
        }

        /// <summary>
        /// Actualiza el registro de tipo CfeEmitido con los datos del XML en la base de datos.
        /// </summary>
        /// <param name="cnn">Connection de Sql Server.</param>
        /// <param name="tran">Transaction de Sql Server.</param>
        /// <param name="xml">xml recibido por el Cfe.</param>
        /// <param name="lastRowIdProcessed">Identificador ingresado en la base de datos.</param>
        private void ActualizarRutaXmlCfeEmitido(SqlConnection cnn, SqlTransaction tran, string xml, long lastRowIdProcessed, ILogger logger)
        {
            CFE cfe;

            try
            {
                // XML that cannot be deserialized is logged with its text and the row is left
                // untouched, although the caller still counts it.
                XmlSerializer xsCFE = new XmlSerializer(typeof(CFE));
                cfe = (CFE)xsCFE.Deserialize(new StringReader(xml));
            }
            catch (Exception ex)
            {
                logger.Error($"No se pudo deserializar el xml {xml}", ex);
                return;
            }

            string rut, snombre, period, serie;
            CfeTypes tipo;
            decimal total;

            CfeEmitido cfeEmitido = new CfeEmitido();
            // GetCfeData fills cfeEmitido from the parsed CFE, including the MontoTotalAPagar used
            // below; a false result raises BugException, which ends the whole run before commit.
            if (!XmlUtils.GetCfeData(cfe, cfeEmitido, out rut, out snombre, out tipo, out period, out serie, out total))
                throw new BugException();
            
            #region SQL_UPDATE_CFE_EMITIDO_END2014

            using (var cmd2 = cnn.CreateCommand())
            {
                cmd2.CommandType = CommandType.Text;
                cmd2.Transaction = tran;
                cmd2.CommandText = SqlServerDalSql.SQL_UPDATE_CFE_EMITIDO_END2014;

                AddParameter(cmd2, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);

                // A missing MontoTotalAPagar is sent as DBNull for the total parameter.
                if (!cfeEmitido.MontoTotalAPagar.HasValue)
                    AddParameter(cmd2, DalConstants.PARM_TOTAL_A_PAGAR, DbType.Decimal, DBNull.Value);
                else
                    AddParameter(cmd2, DalConstants.PARM_TOTAL_A_PAGAR, DbType.Decimal, cfeEmitido.MontoTotalAPagar.Value);

                ExecuteCommand(cmd2);
            }

            #endregion // SQL_UPDATE_CFE_EMITIDO_END2014

            // A second UPDATE in the same transaction writes the purchase identification; both
            // commands commit or roll back together with the batch.
            using (var cmd2 = cnn.CreateCommand())
            {
                cmd2.CommandType = CommandType.Text;
                cmd2.Transaction = tran;
                cmd2.CommandText = SqlServerDalSql.SQL_UPDATE_XML_DATA_END2022;

                AddParameter(cmd2, DalConstants.PARM_ID, DbType.Int64, lastRowIdProcessed);

                string identificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe);
                if (identificacionCompra == null)
                    AddParameter(cmd2, DalConstants.PARM_RUTA_FIRMA_XML, DbType.String, DBNull.Value);
                else
                    AddParameter(cmd2, DalConstants.PARM_RUTA_FIRMA_XML, DbType.String, identificacionCompra);

                ExecuteCommand(cmd2);
            }
        }
    }
}

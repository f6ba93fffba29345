/*
 * Holds one-off data upgrade steps for the SQL Server data layer, the helpers they use, and two
 * maintenance calls. Each private step wraps the caller's connection and transaction in a
 * SqlTransactionDescriptor. It then seeds or overwrites system parameters, sets URL flags on
 * parameter row 1 from the licence and the DGI web service URL, or re-encrypts stored connection
 * strings with the shared Rijndael helpers. The two public Upgrade methods walk cfe_emitido or
 * cfe_recibido one row at a time in id order, decompress and reparse each row's XML and write one
 * date column back. They commit and save progress in the background process record every 10000
 * imported rows or when told to stop, so a later run resumes after EjecutadoHasta. The delete
 * methods run stored procedures inside the caller's transaction and return the count those
 * procedures report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml.Serialization;
using System.Xml.XPath;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Trx.Exceptions;
using Trx.Logging;
using Trx.Messaging;

namespace BelreVex.Cfe.Dal.SqlServer {
    /// <summary>
    /// DalServices : Acceso a datos con el motor Microsoft SqlServer
    /// </summary>
    public partial class SqlServerDalServices : IDalServices {

        #region private CodeUpgrade

        #region CodeUpgrade 20210628_01

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void SeedMailTemplateParameters(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade2021628_01( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            // agregamos el parametro "email_correo" si no existe

            var p1 = GetParametroNvDeSistema(itd, "email_correo");
            // Each parameter is inserted only when the lookup returns null, so values an
            // installation already has are left untouched and running the step again changes
            // nothing.
            if (p1 == null) {
                p1 = new ParametroNvDeSistema {
                    Nombre = "email_correo",
                    Valor = PlantillaCorreo.CorreoSistamaCompleto
                };

                // The insert goes through the caller's transaction, so it is kept only if the
                // caller commits.
                InsertParametroNvDeSistema(itd, p1);
            }

            // agregamos el parametro "email_correostandard" si no existe

            p1 = GetParametroNvDeSistema(itd, "email_correostandard");
            if (p1 == null) {
                p1 = new ParametroNvDeSistema {
                    Nombre = "email_correostandard",
                    Valor = PlantillaCorreo.CorreoSistamaSimplificado
                };

                InsertParametroNvDeSistema(itd, p1);
            }
        }

        #endregion CodeUpgrade 20210628_01

        #region CodeUpgrade 20210823_01


        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void SeedFullMailTemplateSetting(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade20210823_01( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            // Unlike the earlier seeding step, this one overwrites an existing "email_correo"
            // value with the full template, so any local customisation of that parameter is
            // replaced.
            var iParam = GetParametroNvDeSistema(itd, "email_correo");
            if (iParam == null) {
                iParam = new ParametroNvDeSistema {
                    Nombre = "email_correo",
                    Valor = PlantillaCorreo.CorreoSistamaCompleto
                };

                InsertParametroNvDeSistema(itd, iParam);
            } else {
                iParam.Valor = PlantillaCorreo.CorreoSistamaCompleto;
                UpdateParametroNvDeSistema(itd, iParam);
            }
        }

        #endregion CodeUpgrade 20210823_01

        #region CodeUpgrade 20210823_02

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void SetGeoitdUrlFlags(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade2021823_02( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            // Parameter row 1 is required. Without it the step throws, which aborts the caller's
            // transaction instead of guessing the URL flags.
            var parametros = this.GetParametros(itd, 1);
            if (parametros == null)
                throw new ApplicationException(STranslate.Default(ETagKey.errorConfigNoParamFound));

            // The licence is loaded from the parameters row and decides the test-environment case
            // before the URL is checked.
            var lic = GetLicenciaUcfe(itd, parametros);

            // Lower-casing makes the "uat", "testing" and "hml" checks case-insensitive.
            var urlWeb = parametros.UrlWebServiceDgi.ToLower();

            // The && binds tighter than ||, so the flag is true when the licence is homologation
            // or test, or when the URL has "uat" together with "testing" or "hml". A URL with
            // "UAT" and "HML" gives true, while one with only "testing" gives false unless a
            // licence flag is set.
            if (lic.EsHomologacion || lic.EsTest || urlWeb.Contains("uat") && (urlWeb.Contains("testing") || urlWeb.Contains("hml")))
                UpdateUrlGeoitdPos(itd, 1, true);
            else
                UpdateUrlGeoitdPos(itd, 1, false);
        }

        #endregion CodeUpgrade 20210823_02

        #region CodeUpgrade 20211014_01

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void SetDgiContactUrlFlags(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade2021014_01( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            var parametros = this.GetParametros(itd, 1);
            if (parametros == null)
                throw new ApplicationException(STranslate.Default(ETagKey.errorConfigNoParamFound));

            var lic = GetLicenciaUcfe(itd, parametros);

            var urlWeb = parametros.UrlWebServiceDgi.ToLower();

            // This is the same environment test as the Geoitd step, with the same precedence,
            // applied here to the DGI contact-update URL flag of row 1.
            if (lic.EsHomologacion || lic.EsTest || urlWeb.Contains("uat") && (urlWeb.Contains("testing") || urlWeb.Contains("hml")))
                UpdateUrlActualizacionContactoDgi(itd, 1, true);
            else
                UpdateUrlActualizacionContactoDgi(itd, 1, false);
        }

        #endregion CodeUpgrade 20211014_01

        #region CodeUpgrade 20211018_01

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void SetLannoraUrlFlags(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade2021018_01( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            var parametros = this.GetParametros(itd, 1);
            if (parametros == null)
                throw new ApplicationException(STranslate.Default(ETagKey.errorConfigNoParamFound));

            var lic = GetLicenciaUcfe(itd, parametros);

            var urlWeb = parametros.UrlWebServiceDgi.ToLower();

            // This is the same environment test again, applied to the Lannora URL flag of row 1.
            if (lic.EsHomologacion || lic.EsTest || urlWeb.Contains("uat") && (urlWeb.Contains("testing") || urlWeb.Contains("hml")))
                UpdateUrlLannoraPos(itd, 1, true);
            else {
                UpdateUrlLannoraPos(itd, 1, false);
            }
        }

        #endregion CodeUpgrade 20211018_01

        #region CodeUpgrade 20211020_01

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void ReencryptPeriodoConnectionStrings(SqlConnection c, SqlTransaction t, StreamWriter writer) {
            LogUtils.Write2LogEntry("CodeUpgrade2021020_01( START )", writer);

            var itd = new SqlTransactionDescriptor(c, t);

            // Every stored connection string is treated as plaintext and replaced by its encrypted
            // Base64 form. Running the step a second time would encrypt the already encrypted text
            // again.
            var lstPeriodo = GetAllPeriodoHistorificacion(itd, false);

            if (lstPeriodo != null && lstPeriodo.Count > 0) {
                foreach (PeriodoHistorificacion p in lstPeriodo) {

                    // The string is converted to UTF-8 bytes, encrypted, and stored back on the
                    // same entity before the update writes it within the caller's transaction.
                    p.ConnectionString = EncryptBytes(Encoding.UTF8.GetBytes(p.ConnectionString.ToCharArray()));
                    UpdatePeriodoHistorificacion(itd, p);
                }

            }
        }

        /// <summary>
        /// This uses RijndaelManaged with its default block size, mode and padding and the
        /// class-level EncryptionKey and EncryptionIv. The Base64 result is what DecryptBytes
        /// expects as input.
        /// </summary>
        public static string EncryptBytes(byte[] dataBytes) {
            byte[] encryptedBytes;

            var msEncrypt = new MemoryStream();
            var rij = new RijndaelManaged();
            var csEncrypt = new CryptoStream(msEncrypt, rij.CreateEncryptor(EncryptionKey, EncryptionIv), CryptoStreamMode.Write);

            try {
                csEncrypt.Write(dataBytes, 0, dataBytes.Length);
                // FlushFinalBlock writes the last padded block into the memory stream. Without it,
                // ToArray would return ciphertext missing its final block, and that ciphertext
                // could not be decrypted.
                csEncrypt.FlushFinalBlock();
                encryptedBytes = msEncrypt.ToArray();
            } finally {
                msEncrypt.Close();
                csEncrypt.Close();
            }

            // Base64 keeps the ciphertext storable as text in string columns.
            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// This is the inverse of EncryptBytes with the same key and IV. It returns null for null
        /// or empty input, and Convert.FromBase64String throws on text that is not Base64.
        /// </summary>
        public static byte[] DecryptBytes(string dataString) {
            if (string.IsNullOrEmpty(dataString))
                return null;

            var encryptedBytes = Convert.FromBase64String(dataString);
            // The buffer is as long as the ciphertext because padded plaintext is never longer.
            // Bytes past the decrypted data stay zero, which DecryptString relies on.
            var decryptedBytes = new byte[encryptedBytes.Length];

            var rij = new RijndaelManaged();
            var msDecrypt = new MemoryStream(encryptedBytes);
            var csDecrypt = new CryptoStream(msDecrypt, rij.CreateDecryptor(EncryptionKey, EncryptionIv), CryptoStreamMode.Read);

            try {
                // The byte count is not returned, so callers see the full zero-filled buffer
                // rather than its exact length.
                var bytesRead = csDecrypt.Read(decryptedBytes, 0, decryptedBytes.Length);
            } finally {
                msDecrypt.Close();
                csDecrypt.Close();
            }

            return decryptedBytes;
        }

        /// <summary>
        /// This returns an empty string, not null, for empty input, so callers never have to handle
        /// null.
        /// </summary>
        public static string DecryptString(string dataString) {
            if (string.IsNullOrEmpty(dataString))
                return string.Empty;

            var decryptedBytes = DecryptBytes(dataString);

            if (decryptedBytes == null)
                return string.Empty;

            var str = new List<byte>();

            // Decrypted text ends at the first zero byte, which removes the zero tail left by
            // DecryptBytes. For example, "abc" encrypts to one 16-byte block, decrypts into a
            // 16-byte buffer as 3 data bytes plus 13 zeros, and yields "abc". A plaintext
            // containing a NUL character would be cut short at that character.
            foreach (var b in decryptedBytes) {
                if (b == 0)
                    break;

                str.Add(b);
            }

            // The bytes are decoded as UTF-8, matching the encoding used when
            // ReencryptPeriodoConnectionStrings encrypted them.
            return Encoding.UTF8.GetString(str.ToArray());
        }

        #endregion CodeUpgrade 20211020_01

        /// <summary>
        /// Codigo de actualizacion de la run version 2.X
        /// </summary>
        private void ImportCfeEmitido(SqlConnection c, SqlTransaction t,
            string xmlStr, long idCfeEmitido, ILogger logger) {
            CFE x;
            try {
                // The stored XML is deserialised into the CFE type. This is the only source of the
                // date written below.
                var xmlSer = new XmlSerializer(typeof(CFE));
                var xmlReader = new StringReader(xmlStr);
                x = (CFE)xmlSer.Deserialize(xmlReader);
            } catch (Exception xmlDesEx) {
                // A row whose XML cannot be parsed is logged and skipped without throwing. The
                // calling loop still counts it as updated and advances past it.
                logger.Error($"No se puede deserilizar el xml de CfeEmitido con id: {xmlStr}", xmlDesEx);
                // continuamos
                return;
            }

            // se guardan los campo complemento del xml en la base de datos
            var cfe = new CfeEmitido();
            // GetCfeData fills the entity from the parsed XML. Only FechaVencimiento is used here,
            // and the out values are discarded. A false result throws, which stops the whole
            // upgrade loop before its current batch is committed.
            if (!XmlUtils.GetCfeData(x, cfe,
                out string serieCfe, out string nroCfe,
                out CfeTypes tipoCfe, out string monedaCfe, out string adenda, out decimal tasaCambioCfe))
                throw new BugException("No se puede interpretar los datos de CFE emitido en el xml");

            using (var cmd = c.CreateCommand()) {
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = t;

                // Only one column of the row identified by id is rewritten, inside the caller's
                // transaction.
                cmd.CommandText = @"
                    UPDATE cfe_emitido
                        SET
                            fecha_cae_desde = @AUX_fecha_cae_desde
                    WHERE id       = @id";

                AddParameter(cmd, "id", DbType.Int64, idCfeEmitido);
                
                // fechaVencimiento
                if (cfe.FechaVencimiento.HasValue) 
                    AddParameter(cmd, "AUX_fecha_cae_desde", DbType.DateTime, cfe.FechaVencimiento.Value);
                else 
                    AddParameter(cmd, "AUX_fecha_cae_desde", DbType.DateTime, DBNull.Value);

                // When FechaVencimiento has no value, the branch above stores DBNull, so the
                // column is cleared rather than left as it was.
                ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// This mirrors ImportCfeEmitido for the cfe_recibido table: bad XML is logged and skipped,
        /// uninterpretable data throws, and the date goes into fecha_cae_desde.
        /// </summary>
        private void ImportCfeRecibido(SqlConnection c, SqlTransaction t,
    string xmlStr, long idCfeRecibido, ILogger logger) {
            CFE x;
            try {
                var xmlSer = new XmlSerializer(typeof(CFE));
                var xmlReader = new StringReader(xmlStr);
                x = (CFE)xmlSer.Deserialize(xmlReader);
            } catch (Exception xmlDesEx) {
                logger.Error($"No se puede deserilizar el xml de CfeRecibido con id: {xmlStr}", xmlDesEx);
                // continuamos
                return;
            }

            // se guardan los campo complemento del xml en la base de datos
            var cfe = new CfeRecibido();
            if (!XmlUtils.GetCfeData(x, cfe,
                out string serieCfe, out string nroCfe,
                out CfeTypes tipoCfe, out string monedaCfe, out string adenda, out decimal tasaCambioCfe))
                throw new BugException("No se puede interpretar los datos de CFE recibido en el xml");

            using (var cmd = c.CreateCommand()) {
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = t;

                cmd.CommandText = @"
                    UPDATE cfe_recibido
                        SET
                            fecha_cae_desde = @AUX_fecha_cae_desde
                    WHERE id       = @id";

                AddParameter(cmd, "id", DbType.Int64, idCfeRecibido);

                // fechaVencimiento
                if (cfe.FechaVencimiento.HasValue)
                    AddParameter(cmd, "AUX_fecha_cae_desde", DbType.DateTime, cfe.FechaVencimiento.Value);
                else
                    AddParameter(cmd, "AUX_fecha_cae_desde", DbType.DateTime, DBNull.Value);

                // The affected-row count is read but not checked, so an id that matches no row
                // passes silently.
                int rows = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// This returns true when the walk reached the end of the table or passed EjecutarHasta. It
        /// returns false when continuarProceso stopped it early, in which case EjecutadoHasta
        /// records where a later call resumes.
        /// </summary>
        public bool UpgradeCfeEmitido20180213_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso) {
            Logger.Info("UpgradeCfeEmitido20180213_1()");

            #region upgrade codigo

            int totalActualizados = 0;
            bool seguir = true;

            // One connection serves the whole run, with a new transaction opened for each batch.
            using (var c = new SqlConnection(ConnectionString)) {

                c.Open();
                int cantParciales = 0;

                // Without saved progress the start is -1, so the "id > @id" query starts from the
                // lowest non-negative id.
                long idCfeEmitido = proceso.EjecutadoHasta.GetValueOrDefault(-1);

                while (seguir) {

                    // Each outer pass is one batch. Its row updates and its progress record commit
                    // together, so a crash loses at most the current batch and rework restarts
                    // from the last committed id.
                    var t = c.BeginTransaction();

                    // TOP 1 with "id > @id ORDER BY id" acts as a keyset cursor: changing @id
                    // re-runs the same command to fetch the next row.
                    var cmd = new SqlCommand("SELECT TOP 1 id, data FROM cfe_emitido WHERE id > @id ORDER BY id", c) {
                        Transaction = t,
                        CommandType = CommandType.Text
                    };

                    var p = AddParameter(cmd, "id", DbType.Int64, idCfeEmitido);
                    string xmlStr = null;

                    while (true) {

                        using (var r = ExecuteReader(cmd, CommandBehavior.SingleRow)) {

                            if (!r.Read()) {
                                seguir = false;
                                break;
                            }

                            // The row with id equal to EjecutarHasta is still processed; only a
                            // larger id ends the run.
                            idCfeEmitido = r.GetInt64(0);

                            // si llego a la meta termino
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < idCfeEmitido) {
                                // Setting seguir to false makes the outer loop end after this
                                // batch commits, and the method then returns true.
                                seguir = false;
                                break;
                            }

                            // Descomprimimos el xml 

                            if (r.IsDBNull(1)) {
                                // A row with null data is skipped by moving @id past it. It is not
                                // counted, and EjecutadoHasta is not advanced for it.
                                Logger.Warn($"data is null at CfeEmitido with id: {idCfeEmitido}");
                                p.Value = idCfeEmitido;
                                continue;
                            }

                            // Calling GetBytes with a null buffer returns the field length, which
                            // sizes the array for the real read on the next lines.
                            long tamanio = r.GetBytes(1, 0, null, 0, 0);
                            var xml_comp = new Byte[tamanio];
                            r.GetBytes(1, 0, xml_comp, 0, xml_comp.Length);
                            // The data column holds zlib-compressed XML, decompressed here to
                            // text.
                            xmlStr = ZlibUtils.ZlibCodecDecompress(xml_comp);
                        }

                        // The import runs after the reader is disposed because the same connection
                        // cannot execute the UPDATE while the reader is still open.
                        this.ImportCfeEmitido(c, t,
                            xmlStr, idCfeEmitido, logger);

                        totalActualizados++;
                        cantParciales++;

                        // @id and the in-memory progress both advance to the row just imported, so
                        // the next query fetches the following row.
                        p.Value = idCfeEmitido;
                        proceso.EjecutadoHasta = idCfeEmitido;

                        // The batch is closed every 10000 imported rows (cantParciales is not
                        // reset, so at 10000, 20000 and so on) or as soon as the caller asks to
                        // stop.
                        if (cantParciales % 10000 == 0 || !continuarProceso()) {
                            Logger.Info($"parciales {cantParciales} actualization cfe_emitido data");
                            break;
                        }
                    }

                    // guardamos los cambios
                    this.ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(c, t), proceso);

                    // Progress was saved through the same transaction just above, so the committed
                    // EjecutadoHasta always matches the committed row updates.
                    t.Commit();

                    // SALIMOS de CfeEmitido
                    if (!continuarProceso())
                        break;
                }
            }

            Logger.Info($"Finalizo UpgradeCfeEmitido20180213_1 total: {totalActualizados}");
            // seguir is false only when no rows remain or the target id was passed, so true means
            // the work is finished.
            return !seguir;

            #endregion
        }

        /// <summary>
        /// This is the same batched, resumable walk as UpgradeCfeEmitido20180213_1, run over
        /// cfe_recibido and calling ImportCfeRecibido for each row.
        /// </summary>
        public bool UpgradeCfeRecibido20211019_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso) {
            Logger.Info("UpgradeCfeRecibido20211019_1()");

            #region upgrade codigo

            int totalActualizados = 0;
            bool seguir = true;

            using (var c = new SqlConnection(ConnectionString)) {

                c.Open();
                int cantParciales = 0;

                // This resumes after the last committed id, or starts from -1 when no progress has
                // been saved.
                long idCfeRecibido = proceso.EjecutadoHasta.GetValueOrDefault(-1);

                while (seguir) {

                    var t = c.BeginTransaction();

                    var cmd = new SqlCommand("SELECT TOP 1 id, data FROM cfe_recibido WHERE id > @id ORDER BY id", c) {
                        Transaction = t,
                        CommandType = CommandType.Text
                    };

                    var p = AddParameter(cmd, "id", DbType.Int64, idCfeRecibido);
                    string xmlStr = null;

                    while (true) {

                        using (var r = ExecuteReader(cmd, CommandBehavior.SingleRow)) {

                            if (!r.Read()) {
                                seguir = false;
                                break;
                            }

                            idCfeRecibido = r.GetInt64(0);

                            // si llego a la meta termino
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < idCfeRecibido) {
                                seguir = false;
                                break;
                            }

                            // Descomprimimos el xml 

                            if (r.IsDBNull(1)) {
                                Logger.Warn($"data is null at CfeRecibido with id: {idCfeRecibido}");
                                p.Value = idCfeRecibido;
                                continue;
                            }

                            long tamanio = r.GetBytes(1, 0, null, 0, 0);
                            var xml_comp = new Byte[tamanio];
                            r.GetBytes(1, 0, xml_comp, 0, xml_comp.Length);
                            xmlStr = ZlibUtils.ZlibCodecDecompress(xml_comp);
                        }

                        this.ImportCfeRecibido(c, t,
                            xmlStr, idCfeRecibido, logger);

                        totalActualizados++;
                        cantParciales++;

                        p.Value = idCfeRecibido;
                        proceso.EjecutadoHasta = idCfeRecibido;

                        // This has the same batch rule as the emitido walk: commit at each
                        // multiple of 10000 imported rows, or when continuarProceso returns false.
                        if (cantParciales % 10000 == 0 || !continuarProceso()) {
                            Logger.Info($"parciales CfeRecibido {cantParciales} actualization data");
                            break;
                        }
                    }

                    // guardamos los cambios
                    this.ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(c, t), proceso);
                    t.Commit();

                    // SALIMOS de CfeRecibido
                    if (!continuarProceso())
                        break;
                }
            }

            Logger.Info($"Finalizo UpgradeCfeRecibido20211019_1 total: {totalActualizados}");
            // This returns true when the table or the target id was exhausted, and false when the
            // walk was stopped early.
            return !seguir;

            #endregion
        }

        #endregion

        #region Delete Operations

        /// <summary>
        /// Envía a punto de borrar los comprobantes que se encuentren vencido y que correspondan al idEmpresa.
        /// El comprobante cfe_emitido se borrar cuando no se encuentre referenciado por ningun comprobante
        /// </summary>
        /// <param name="td">Transaction descriptor</param>
        /// <param name="topDelete">Top a borrar</param>
        public int EliminarMovimientoPorComprobante(ITransactionDescriptor td, int idEmpresa, int topDelete, String nombreTablaJoin, TipoReferencia tipoRef) {
            // The stored procedure runs on the caller's connection and transaction, so the
            // deletions it performs are kept only if the caller commits.
            SqlTransactionDescriptor itd = ToSqlTransactionDescriptor(td);
            using (var cmd = itd.SqlConnection.CreateCommand()) {
                cmd.Transaction = itd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "ucfe.mantenimiento_elimina_CfeMovimientoPorFechaVencimiento";
                // The output parameter Cantidad is added first. The return statement reads it by
                // position 0, so parameters must not be reordered ahead of it.
                var pOut = AddParameterWithDirection(cmd, "Cantidad", DbType.Int32, ParameterDirection.Output, 0);
                var pEmpr = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
                var pTop = AddParameter(cmd, "topDelete", DbType.Int32, topDelete);
                var pTable = AddParameter(cmd, "borrarTablaTemp", DbType.String, nombreTablaJoin);
                var pTpoComp = AddParameter(cmd, "TipoComprobanteDeletes", DbType.Int32, tipoRef);
                ExecuteCommand(cmd);
                // This returns the count the procedure puts in Cantidad, read after execution.
                return Convert.ToInt32(cmd.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Envía a punto de borrar los comprobantes que se encuentren vencido y que correspondan al idEmpresa.
        /// El comprobante cfe_emitido se borrar cuando no se encuentre referenciado por ningun comprobante
        /// </summary>
        /// <param name="td">Transaction descriptor</param>
        /// <param name="topDelete">Top a borrar</param>
        public int EliminarMovimientoPorComprobanteProv(ITransactionDescriptor td, int idEmpresa, int topDelete, String nombreTablaJoin, TipoReferencia tipoRef) {
            // This is the provider-side counterpart that calls the Prov stored procedure with the
            // same parameters.
            SqlTransactionDescriptor itd = ToSqlTransactionDescriptor(td);
            using (var cmd = itd.SqlConnection.CreateCommand()) {
                cmd.Transaction = itd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "ucfe.mantenimiento_elimina_CfeMovimientoProvPorFechaVencimiento";
                var pOut = AddParameterWithDirection(cmd, "Cantidad", DbType.Int32, ParameterDirection.Output, 0);
                var pEmpr = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
                var pTop = AddParameter(cmd, "topDelete", DbType.Int32, topDelete);
                var pTable = AddParameter(cmd, "borrarTablaTemp", DbType.String, nombreTablaJoin);
                var pTipoRef = AddParameter(cmd, "TipoComprobanteDeletes", DbType.Int32, tipoRef);
                var rows = ExecuteCommand(cmd);
                // As above, the result comes from the Cantidad output parameter at position 0, not
                // from the affected-row count in rows.
                return Convert.ToInt32(cmd.Parameters[0].Value);
            }
        }

        #endregion
    }
}

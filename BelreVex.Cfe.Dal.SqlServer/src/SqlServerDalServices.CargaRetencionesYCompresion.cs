/*
 * Handles maintenance work on emitted fiscal documents in SQL Server. It lists company
 * export/removal processes and loads withholding records parsed from stored, compressed responses.
 * It also compresses stored XML columns and writes system parameters. The two batch methods share
 * one pattern: fetch the next row with an id greater than the last one handled, process it in a
 * transaction, and save progress on the ProcesoActualizacionBackground. A run can therefore stop
 * and resume from EjecutadoHasta. The parameter helpers take an open connection and transaction
 * from the caller and read, insert or update rows inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using System.Xml.Serialization;
using System.IO;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Runs the stored procedure in the caller's transaction and maps each row through
        /// ReadProcesoExportacionEliminacionEmpresa. The list is created only when the first row is
        /// read, so a call that finds no rows returns null rather than an empty list.
        /// </summary>
        public List<ProcesoExportacionEliminacionEmpresa> GetAllProcesosExportacionEliminacionEmpresa(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (System.Data.SqlClient.SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "cfe_spGetAllProcesoExportacionEliminacionEmpresa";

                List<ProcesoExportacionEliminacionEmpresa> results = null;

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // A null reader is treated like an empty result, so the loop body never runs
                    // and null is returned.
                    while (reader != null && reader.Read())
                    {
                        if (results == null)
                            results = new List<ProcesoExportacionEliminacionEmpresa>();

                        ProcesoExportacionEliminacionEmpresa r = ReadProcesoExportacionEliminacionEmpresa(reader);
                        results.Add(r);
                    }
                }

                return results; 
            }
        }

        /// <summary>
        /// Maps columns by ordinal, so the stored procedure must return them in this order. Columns
        /// 0, 1, 5 and 6 use plain getters. Columns 2–4, 7 and 8 go through the OrDefault helpers.
        /// Columns 5 and 6 are cast straight to the stage enums with no range check on the stored
        /// integer.
        /// </summary>
        private ProcesoExportacionEliminacionEmpresa ReadProcesoExportacionEliminacionEmpresa(IDataRecord reader)
        {
            ProcesoExportacionEliminacionEmpresa cbinfo = new ProcesoExportacionEliminacionEmpresa();
            cbinfo.Id = reader.GetInt64(0);
            cbinfo.IdEmpresa = reader.GetInt32(1);
            cbinfo.FechaPrimeraEjecucion = reader.GetDateTimeOrDefault(2);
            cbinfo.FechaFinalizacion = reader.GetDateTimeOrDefault(3);
            cbinfo.FechaMesMigrar = reader.GetDateTimeOrDefault(4);
            cbinfo.EtapaProceso = (BelreVex.Cfe.Entities.EtapaExportacionEmpresa)reader.GetInt32(5);
            cbinfo.EtapaProcesoSecundaria = (BelreVex.Cfe.Entities.EtapaExportacionEmpresaSecundaria)reader.GetInt32(6);
            cbinfo.CantidadEjecuciones = reader.GetInt32OrDefault(7);
            cbinfo.TiempoTotalEjecucionEnMin = reader.GetInt32OrDefault(8);
            return cbinfo;
        }


        #region CargarTablaRetencionResguardo20191104_1
        /// <summary>
        /// Deserializes one document's XML as CFE and builds a withholding row for each
        /// RetencPercep entry of each detail line. It then inserts those rows through
        /// InsertRetencionResguardo in the given transaction. Each row is tagged with the
        /// emitted-document id and a packed string of the document's references. Nothing is
        /// inserted unless the parsed item is a CFEDefTypeEResg whose header totals list at least
        /// one RetencPercep.
        /// </summary>
        public void CargarDatosRetencionResguardo(ITransactionDescriptor td, String xml, long id, ILogger logger)
        {
            CFE o;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(CFE));
                StringReader sr = new StringReader(xml);
                o = (CFE)mySerializer.Deserialize(sr);
            }
            //Proteccion si xml corrupto
            catch(Exception ex)
            {
                // Any deserialization failure logs the whole XML and returns with nothing
                // inserted, so the batch caller still counts the row and moves past it.
                logger.Warn(string.Format("xml corrupto: {0}", xml), ex);
                return;
            }
            CFEDefTypeEResg item = o.Item as CFEDefTypeEResg;

            List<RetencionResguardo> retenciones = null;
            string referencias = null;
            // References are packed as fields joined by "#", with each reference ended by "]". "#"
            // and "]" inside RazonRef become "_" so they cannot break that format. A regular
            // reference keeps its document type name minus its first four characters, then Serie,
            // number and the date as yyyyMMdd, or empty when no date is given.
            if (item != null && item.Referencia != null && item.Referencia.Length > 0)
            {
                foreach (ReferenciaReferencia cfeRef in item.Referencia)
                {
                    //Preparo referencias a documento o global
                    if (cfeRef.IndGlobalSpecified && cfeRef.IndGlobal == ReferenciaReferenciaIndGlobal.Item0)
                    {
                        //Es un grupo
                        referencias += cfeRef.RazonRef.Replace("#", "_")
                            .Replace("]", "_")
                            + "#"
                            + (cfeRef.FechaCFErefSpecified ? cfeRef.FechaCFEref.ToString("yyyyMMdd") : "")
                            + "]";
                    }
                    else if (!string.IsNullOrEmpty(cfeRef.NroCFERef))
                    {
                        //Es una referencia comun
                        referencias += (cfeRef.TpoDocRefSpecified ? cfeRef.TpoDocRef.ToString().Substring(4) : "")
                            + "#"
                            + cfeRef.Serie
                            + "#"
                            + cfeRef.NroCFERef
                            + "#"
                            + (cfeRef.FechaCFErefSpecified ? cfeRef.FechaCFEref.ToString("yyyyMMdd") : "")
                            + "]";
                    }
                }
                // Drops only the final "]". For example, two regular references with Serie A
                // number 15 and Serie B number 7, with empty type and date, pack to
                // "#A#15#]#B#7#]" and are stored as "#A#15#]#B#7#".
                if (!string.IsNullOrEmpty(referencias))
                    referencias = referencias.Substring(0, referencias.Length - 1);
            }

            // The header totals only gate whether the detail lines are examined; the rows
            // themselves come from each detail line's own RetencPercep.
            if (item != null
                && item.Encabezado != null
                && item.Encabezado.Totales != null
                && item.Encabezado.Totales.RetencPercep != null
                && item.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (Item_Resg n in item.Detalle)
                {
                    // The list is created on the first detail line even if no line has
                    // withholdings. In that case the insert loop below runs zero times.
                    if (retenciones == null)
                        retenciones = new List<RetencionResguardo>();
                    if (n.RetencPercep != null)
                    {
                        foreach (RetPerc_Resg d in n.RetencPercep)
                        {
                            // When IndFact is given and equals Item0, both amounts are stored
                            // negated. A ValRetPerc of 100 becomes -100 and a MntSujetoaRet of 500
                            // becomes -500. Tasa stays null unless TasaSpecified.
                            var r = new RetencionResguardo()
                            {
                                IdCfeEmitido = id,
                                CodigoRetencion = d.CodRet,
                                Monto = n.IndFactSpecified && n.IndFact == Item_ResgIndFact.Item0 ? d.ValRetPerc * -1 : d.ValRetPerc,
                                MontoImponible = n.IndFactSpecified && n.IndFact == Item_ResgIndFact.Item0 ? d.MntSujetoaRet * -1 : d.MntSujetoaRet,
                                Tasa = d.TasaSpecified ? d.Tasa : (decimal?)null,
                                InfoAdicional = d.InfoAdicionalRet,
                                Referencias = referencias
                            };
                            retenciones.Add(r);
                        }
                    }
                }
            }

            // No qualifying withholdings means no database writes at all.
            if (retenciones == null)
                return;

            foreach (RetencionResguardo r in retenciones)
            {
                this.InsertRetencionResguardo(td, r);
            }
        }

        /// <summary>
        /// Walks matching emitted documents one row at a time in ascending id order, starting after
        /// proceso.EjecutadoHasta. It decompresses each stored response and passes it to
        /// CargarDatosRetencionResguardo. Work is committed in batches of up to 10000 rows together
        /// with the updated process state. The method returns true only when no further rows remain
        /// or the EjecutarHasta limit was passed, and false when continuarProceso stops it first.
        /// </summary>
        public bool CargarTablaRetencionResguardo20191104_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            this.Logger.Info("Recuperación: Carga de tabla que informa las retenciones Resguardo en base datos");

            int count = 0;
            bool estanMasDatos = true;
            using (SqlConnection connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                int i = 0;
                // With no saved progress the start is -1, so the id filter admits every row from
                // the lowest id up.
                long ultimoEjecutado = proceso.EjecutadoHasta.GetValueOrDefault(-1);
                while (estanMasDatos)
                {
                    // Each outer pass opens its own transaction on the single connection. The
                    // inserted rows and the saved progress then commit together, and a rerun
                    // resumes from the last committed id.
                    SqlTransaction transaction = connection.BeginTransaction();
                    SqlCommand command = new SqlCommand(@"
SELECT TOP 1 cfe_emitidos.id
    , cfe_emitidos.respuesta_envio_dgi
FROM cfe_emitidos 
    INNER JOIN cfe_env_id_doc_fiscal ON cfe_emitidos.id_env_id_doc_fiscal = cfe_env_id_doc_fiscal.id
WHERE cfe_emitidos.id > @6c6553e12af240cda233d94ab5bf1d411
    AND cfe_env_id_doc_fiscal.tipo_cfe = 282
    AND ( 
          ( cfe_emitidos.estado+0 = 3 AND cfe_emitidos.aprobado_dgi_acuse = 'True') --aceptado acuse
        OR
          ( 
            cfe_emitidos.estado+0 = 4 
            AND cfe_emitidos.reintentos > 0 
            AND cfe_emitidos.aprobado_dgi = 'True' 
            AND cfe_emitidos.aprobado_dgi_acuse = 'True' 
          )  --reintentando con dgi en true y acuse en true
    ) 
ORDER BY cfe_emitidos.id ASC
;", connection)
                    {
                        Transaction = transaction,
                        CommandType = CommandType.Text
                    };
                    // The same command and parameter are reused. Updating the parameter's Value
                    // after each row makes the next execution of the TOP 1 query return the
                    // following id.
                    SqlParameter ultimoEjecutadoParametro = AddParameter(command, "@6c6553e12af240cda233d94ab5bf1d411", DbType.Int64, ultimoEjecutado);
                    while (true)
                    {
                        String xml;
                        using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.SingleRow))
                        {
                            if (!reader.Read())
                            {
                                estanMasDatos = false;
                                break;
                            }
                            ultimoEjecutado = reader.GetInt64(0);

                            // Passing the optional upper bound counts as having no more data, so
                            // the method reports completion.
                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < ultimoEjecutado)
                            {
                                estanMasDatos = false;
                                break;
                            }

                            // Rows with a null response are skipped by moving the id parameter
                            // past them. They are not counted and do not change
                            // proceso.EjecutadoHasta until a later row is processed.
                            if (reader.IsDBNull(1))
                            {
                                this.Logger.Warn(string.Format("respuesta_envio_dgi nulo en la tabla cfe_emitidos el id es {0} ", ultimoEjecutado));
                                ultimoEjecutadoParametro.Value = ultimoEjecutado;
                                continue;
                            }

                            //recupero
                            var dimensionCampo = reader.GetBytes(1, 0, null, 0, 0);
                            var campo = new byte[dimensionCampo];
                            var bytesLeidos = reader.GetBytes(1, 0, campo, 0, campo.Length);

                            // The column holds compressed bytes, and ZlibUtils turns them back
                            // into the XML text that gets parsed.
                            xml = ZlibUtils.ZlibCodecDecompress(campo);
                        }

                        // The inserts run on the same connection and transaction as the read loop.
                        // They commit or roll back together with the progress saved for this
                        // batch.
                        CargarDatosRetencionResguardo(new SqlTransactionDescriptor(connection, transaction), xml, ultimoEjecutado, logger);

                        count++;
                        i++;
                        ultimoEjecutadoParametro.Value = ultimoEjecutado;
                        proceso.EjecutadoHasta = ultimoEjecutado;
                        // Ends the batch after every 10000 processed rows or when the callback
                        // asks to stop. For example, at i = 10000 the batch is committed and a new
                        // transaction starts for row 10001.
                        if ((i % 10000 == 0) || !continuarProceso())
                        {
                            this.Logger.Info(string.Format("Recuperación: Carga de tabla que informa las retenciones Resguardo en base datos, procesando {0}.", i));
                            break;
                        }
                    }
                    //Actualizo el estado de proceso.
                    this.ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(connection, transaction), proceso);
                    // Commits the batch's inserts together with the saved EjecutadoHasta.
                    transaction.Commit();
                    // The stop callback is checked again after committing, so a requested stop
                    // leaves all finished work saved.
                    if (!continuarProceso())
                        break;
                }
            }
            this.Logger.Info(string.Format("Recuperación: Carga de tabla que informa las retenciones Resguardo en base datos, procesados {0}.", count));
            // True means the scan reached the end or the EjecutarHasta limit; false means it was
            // interrupted and can resume later.
            return !estanMasDatos;
        }

        #endregion

        #region CompresionSobresEmitidos20191202_1
        /// <summary>
        /// Uses the same batch-and-resume pattern as the withholding loader, over every emitted
        /// document. It reads both XML columns as text and compresses each non-null one with
        /// ZlibUtils. It then stores the results through UpdateSobreEmitidoRespuestaXmlComprimido,
        /// committing up to 10000 rows per transaction along with proceso.
        /// </summary>
        public bool CompresionSobresEmitidos20191202_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
        {
            this.Logger.Info("Recuperación: Comprimir sobres");

            int count = 0;
            bool estanMasDatos = true;
            using (SqlConnection connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                int i = 0;
                // A missing EjecutadoHasta starts the scan at -1, covering every id.
                long ultimoEjecutado = proceso.EjecutadoHasta.GetValueOrDefault(-1);
                while (estanMasDatos)
                {
                    SqlTransaction transaction = connection.BeginTransaction();
                    SqlCommand command = new SqlCommand(@"
SELECT TOP 1 cfe_emitidos.id
    , cfe_emitidos.cfe_xml
    , cfe_emitidos.sobre_dgi_xml 
FROM cfe_emitidos 
WHERE cfe_emitidos.id > @a5ca3bb8cd7c419e90c5855389c33119
ORDER BY cfe_emitidos.id ASC
;", connection)
                    {
                        Transaction = transaction,
                        CommandType = CommandType.Text
                    };
                    SqlParameter ultimoEjecutadoParametro = AddParameter(command, "@a5ca3bb8cd7c419e90c5855389c33119", DbType.Int64, ultimoEjecutado);
                    while (true)
                    {
                        // Reset on every row so a null column is passed to the update as null
                        // instead of reusing the previous row's bytes.
                        byte[] cfeCompressedByteArray = null;
                        byte[] sobreCompressedByteArray = null;
                        using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.SingleRow))
                        {
                            if (!reader.Read())
                            {
                                estanMasDatos = false;
                                break;
                            }
                            ultimoEjecutado = reader.GetInt64(0);

                            if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < ultimoEjecutado)
                            {
                                estanMasDatos = false;
                                break;
                            }

                            // Only when both XML columns are null is the row skipped without an
                            // update. If just one is null, the row still goes to the update with
                            // null for that column.
                            if (reader.IsDBNull(1))
                            {
                                this.Logger.Warn(string.Format("cfe_xml nulo en la tabla cfe_emitidos el id es {0} ", ultimoEjecutado));
                                ultimoEjecutadoParametro.Value = ultimoEjecutado;
                                if (reader.IsDBNull(2))
                                {
                                    this.Logger.Warn(string.Format("sobre_xml nulo en la tabla cfe_emitidos el id es {0} ", ultimoEjecutado));
                                    ultimoEjecutadoParametro.Value = ultimoEjecutado;
                                    continue;
                                }
                            }
                            else
                            {
                                //Comprimo Respuesta Xml                                
                                var cfeXmlTemp = reader.GetString(1);
                                cfeCompressedByteArray = ZlibUtils.ZlibCodecCompress(cfeXmlTemp);
                            }

                            // A null envelope leaves sobreCompressedByteArray null while the
                            // compressed document XML is still written.
                            if (reader.IsDBNull(2))
                            {
                                this.Logger.Warn(string.Format("sobre_xml nulo en la tabla cfe_emitidos el id es {0} ", ultimoEjecutado));
                                ultimoEjecutadoParametro.Value = ultimoEjecutado;
                            }
                            else
                            {
                                //Comprimo Respuesta Xml                                
                                var sobreXmlTemp = reader.GetString(2);
                                sobreCompressedByteArray = ZlibUtils.ZlibCodecCompress(sobreXmlTemp);
                            }

                        }

                        // Runs inside the batch transaction, so the compressed values and the
                        // saved progress commit together.
                        this.UpdateSobreEmitidoRespuestaXmlComprimido(new SqlTransactionDescriptor(connection, transaction), ultimoEjecutado, cfeCompressedByteArray, sobreCompressedByteArray);

                        count++;
                        i++;
                        ultimoEjecutadoParametro.Value = ultimoEjecutado;
                        proceso.EjecutadoHasta = ultimoEjecutado;
                        // Same checkpoint rule as the withholding loader: commit every 10000 rows
                        // or when the callback requests a stop.
                        if ((i % 10000 == 0) || !continuarProceso())
                        {
                            this.Logger.Info(string.Format("Recuperación: Comprimir sobres, procesando {0}.", i));
                            break;
                        }
                    }
                    //Actualizo el estado de proceso.
                    this.ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(connection, transaction), proceso);
                    transaction.Commit();
                    if (!continuarProceso())
                        break;
                }
            }
            this.Logger.Info(string.Format("Recuperación: Comprimir sobres, procesados {0}.", count));
            // True only when the scan ran out of rows or went past EjecutarHasta.
            return !estanMasDatos;
        }
        #endregion

        #region PruebaSQLTimeout
        /// <summary>
        /// Opens its own connection and runs a ranking query over the whole cfe_emitidos table via
        /// ExecuteNonQuery, discarding any result. It returns false whether or not the query
        /// finishes, so only an exception, such as a command timeout, tells the caller anything.
        /// </summary>
        public bool PruebaSQLTimeout()
        {
            using (SqlConnection connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandText = @"
select top 1 *
    from (SELECT RANK() OVER (ORDER BY ID) AS RowNumber,* FROM cfe_emitidos) ALIAS
    where RowNumber  < 500000
;";
                var r = cmd.ExecuteNonQuery();
            }
            return false;
        }
        #endregion

        #region GenV.D26
        /// <summary>
        /// Sets the EsEmisorFormulario system parameter to "True" inside the caller's transaction.
        /// It inserts the parameter when the lookup finds none and updates it otherwise, so running
        /// it again leaves the same end state.
        /// </summary>
        private void UpsertParametroNvDeSistemaFlag(SqlConnection conn, SqlTransaction trans, StreamWriter logFile)
        {
            LogUtils.Write2LogEntry("Ejecución patch 20211119 - Escribiendo campo EsEmisorFormulario en parámetros...", logFile);
            SqlTransactionDescriptor std = new SqlTransactionDescriptor(conn, trans);
            var parametro = this.GetParametroNvDeSistema(std, AppParametros.EsEmisorFormulario);
            if (parametro == null)
            {
                parametro = new ParametroNvDeSistema();
                parametro.Nombre = AppParametros.EsEmisorFormulario;
                parametro.Valor = "True";
                this.InsertParametroNvDeSistema(std, parametro);
            }
            else
            {
                parametro.Valor = "True";
                this.UpdateParametroNvDeSistema(std, parametro);
            }
        }
        #endregion //GenV.D26

        #region GenV.D33
        // Parches para cuando cambia la url de la dgi
        private void UpsertFechaLimiteDgiParametro(SqlConnection conn, SqlTransaction trans, StreamWriter logFile)
        {
            LogUtils.Write2LogEntry("Cuando la imagen pasa de teatro a producción. Ejecución patch 20221121 - Escribiendo campo FechaMinimaTeatroDGI en parámetros...", logFile);

            SqlTransactionDescriptor std = new SqlTransactionDescriptor(conn, trans);

            // Reads the parameter record with id 1 and lowercases its web-service URL so the
            // substring checks ignore case.
            var parametroUrl = this.GetParametros(std, 1);
            var urlWsDGI = parametroUrl.UrlWebServiceDgi.ToLower();
            // The URL counts as a test endpoint only if it contains "spr" and also either "teatro"
            // or "2020". Any other URL keeps the first fixed date.
            var esTeatro = urlWsDGI.Contains("spr") && (urlWsDGI.Contains("teatro") || urlWsDGI.Contains("2020"));
            var fechaMinimaTestDGI = new DateTime(2026, 4, 15);    //Cuando el teatro de dgi no cambie o no aparezca una nueva vac, siempre devolver una fecha en 5 años
            if (esTeatro)
                fechaMinimaTestDGI = new DateTime(2025, 12, 11);    //Cuando el teatro de dgi cambie, se debe devolver la fecha donde comenzó a funcionar el nuevo teatro


            var parametro = this.GetParametroNvDeSistema(std, AppParametros.FechaMinimaTeatroDGI);
            if (parametro == null)
            {
                parametro = new ParametroNvDeSistema();
                parametro.Nombre = AppParametros.FechaMinimaTeatroDGI;
                // Stored as yyyyMMdd text, and the same format is used whether the parameter is
                // inserted or updated.
                parametro.Valor = fechaMinimaTestDGI.ToString("yyyyMMdd");
                this.InsertParametroNvDeSistema(std, parametro);
            }
            else
            {
                parametro.Valor = fechaMinimaTestDGI.ToString("yyyyMMdd");
                this.UpdateParametroNvDeSistema(std, parametro);
            }

        }
        
        /// <summary>
        /// Picks the date the same way as UpsertFechaLimiteDgiParametro, but with a different
        /// fallback date. It always inserts a new FechaMinimaTeatroDGI parameter without first
        /// looking for an existing one.
        /// </summary>
        private void InsertFechaLimiteDgiParametro(SqlConnection conn, SqlTransaction trans, StreamWriter logFile)
        {
            LogUtils.Write2LogEntry("Cuando la imagen pasa de teatro a producción. Ejecución patch 20220303 - Escribiendo campo FechaMinimaTeatroDGI en parámetros...", logFile);

            SqlTransactionDescriptor std = new SqlTransactionDescriptor(conn, trans);

            var parametroUrl = this.GetParametros(std, 1);
            var urlWsDGI = parametroUrl.UrlWebServiceDgi.ToLower();
            var esTeatro = urlWsDGI.Contains("spr") && (urlWsDGI.Contains("teatro") || urlWsDGI.Contains("2020"));
            var fechaMinimaTestDGI = new DateTime(2026, 3, 3);    //Cuando el teatro de dgi no cambie o no aparezca una nueva vac, siempre devolver una fecha en 5 años
            if (esTeatro)
                fechaMinimaTestDGI = new DateTime(2025, 12, 11);    //Cuando el teatro de dgi cambie, se debe devolver la fecha donde comenzó a funcionar el nuevo teatro
            

            var parametro = new ParametroNvDeSistema()
            {
                Nombre = AppParametros.FechaMinimaTeatroDGI,
                Valor = fechaMinimaTestDGI.ToString("yyyyMMdd"),
            };
            this.InsertParametroNvDeSistema(std, parametro);

        }
        #endregion //GenV.D33
    }
}

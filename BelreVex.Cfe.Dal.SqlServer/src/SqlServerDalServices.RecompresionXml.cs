/*
 * Rebuilds compressed CFE XML rows and then spreads, or "explodes", them into the cfeEmitido
 * tables, in one method that runs as a numbered, progress-reported step sequence. It first counts
 * the compressed rows and marks some CfeEmitido rows as printed. When that count is positive,
 * three passes follow: rows are compressed and inserted one by one, a stored procedure is called
 * in batches, and rows are moved into the sub-tables one by one. Each row-by-row pass walks an @ID
 * cursor on one connection and writes through a second one. The same printed update runs again at
 * the end, and a final count must match the first count or a BugException is thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;
using Trx.Exceptions;

namespace BelreVex.Cfe.Dal.SqlServer {
	public partial class SqlServerDalServices : IDalServices {

        /// <summary>
        /// Advances the caller's progressStep by five on every path, counting the three steps
        /// skipped when there is nothing to process, so the caller's step numbering stays in line.
        /// </summary>
        private void RecompressEmittedXml(UcfeDatabase ucfeDatabase, ref int progressStep, int progressSteps, StreamWriter outputXmlStreamWriter)
        {
            int totalCfesEnXmlComprimido;
            using (SqlConnection conn = new SqlConnection(ucfeDatabase.ConnectionString)) {
                conn.Open();
                // Counted once on its own connection: the value is the progress denominator, the
                // batch-size cap and the figure checked at the end. The cast unboxes an int, so
                // the scalar must come back as an int.
                totalCfesEnXmlComprimido = (int)ExecuteScalarWithLogging(new SqlCommand(SqlTextCatalog.StringTable.Get(143302), conn) {
                    CommandType = CommandType.Text
                });
            }

            using (SqlConnection conn = new SqlConnection(ucfeDatabase.ConnectionString)) {
                conn.Open();

                ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}", progressStep++, progressSteps), -1);

                // Sets Impreso = 1 on rows that are not annulled, not printed and not to be
                // mailed, but only where a PadronExportado row has the same Id and has FechaCarga
                // equal to the CFE's Fecha.
                RunScriptResource(ucfeDatabase, "UPDATE dbo.CfeEmitido SET dbo.CfeEmitido.Impreso = 1 " +
                        "WHERE dbo.CfeEmitido.Anulado = 0 AND dbo.CfeEmitido.Impreso = 0 AND dbo.CfeEmitido.EnviarMail = 0 " +
                        "AND EXISTS (SELECT TOP 1 dbo.PadronExportado.Id FROM dbo.PadronExportado " +
                        "WHERE dbo.PadronExportado.Id = dbo.CfeEmitido.Id AND dbo.PadronExportado.FechaCarga = dbo.CfeEmitido.Fecha)",
                    conn, null, outputXmlStreamWriter, 0, 99);

                // This test also keeps the progress divisions below from dividing by zero, since
                // they only run when the count is positive.
                if (totalCfesEnXmlComprimido > 0) {
                    LogUtils.Write2LogEntry(string.Format("Redo XmlCfeEntregaGenerado, TABLE cfeEmitidoXmlComprimido, " +
                        "CFE's not deleted because XML in TABLE PadronExportado: {0}", totalCfesEnXmlComprimido), outputXmlStreamWriter);

                    ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}", progressStep++, progressSteps), -1);
                    SqlCommand sqlCommand = new SqlCommand(SqlTextCatalog.StringTable.Get(143648), conn) {
                        CommandType = CommandType.Text
                    };
                    // The cursor starts at -1, and each pass reads one row. The loop ends only
                    // when the query returns no row, so the query depends on @ID to move past rows
                    // already handled.
                    SqlParameter idParameter = AddParameter(sqlCommand, "@ID", DbType.Int64, -1);
                    long total = 0;
                    long regenerated = 0;
                    // Inserts go through a separate connection because conn has an open data
                    // reader during each pass, and SqlClient will not run a second command on that
                    // connection while the reader is open unless MARS is enabled.
                    using (SqlConnection selectAndInsertConn = new SqlConnection(ucfeDatabase.ConnectionString)) {
                        SqlTransactionDescriptor selectAndInsertTd = new SqlTransactionDescriptor(selectAndInsertConn, false);

                        while (true) {
	                        using (SqlDataReader reader = ExecuteReader(sqlCommand, CommandBehavior.SingleRow)) {
		                        if (!reader.Read()) {
			                        break;
		                        }

		                        long id = reader.GetInt64(0);
		                        try {
			                        bool isCfeAndAnulado = reader.GetBoolean(1);

			                        if (reader.IsDBNull(2)) {
				                        // Annulled CFEs can have no XML, so only a missing XML on
				                        // a CFE that is not annulled is logged.
				                        if (!isCfeAndAnulado) LogUtils.Write2LogEntry(string.Format("ID {0} cfeEmitidoXmlComprimido.CFE_XML_Comprimido IsDBNull", id), outputXmlStreamWriter);
				                        idParameter.Value = id;
				                        continue;
			                        }

			                        string xmlComprimido = reader.GetString(2);

			                        // A value in column 3 means this row does not need
			                        // regenerating. It is skipped, but the finally block still
			                        // counts it and moves the cursor.
			                        if (!reader.IsDBNull(3)) {
				                        continue;
			                        }

			                        InsertCfeEmitidoXmlComprimido(selectAndInsertTd, new CfeEmitidoXmlComprimido {
				                        Id = id,
				                        XmlComprimido = ZlibUtils.ZlibCodecCompress(xmlComprimido)
			                        }, false);

			                        regenerated++;
		                        } finally {
			                        // The finally block also runs on each continue, so every row
			                        // that is read is counted and advances @ID. Only rows that are
			                        // actually inserted add to regenerated.
			                        total++;

			                        // Clamps total so the progress text never shows more than the
			                        // first count.
			                        if (total > totalCfesEnXmlComprimido) total = totalCfesEnXmlComprimido;

			                        // For example, with 250 rows and total = 125, the percent is 1
			                        // + 125 * 98 / 250 = 50. The 98L keeps the multiplication in
			                        // long before it is narrowed.
			                        ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}, regenerado XML Entrega for ID {2} of {3}",
				                        progressStep, progressSteps, total, totalCfesEnXmlComprimido), 1 + (int)(total * 98L / totalCfesEnXmlComprimido));

			                        if (total % 100000 == 0)
				                        LogUtils.Write2LogEntry(string.Format("Regenerado XML Entrega for CFE ID {0}", total), outputXmlStreamWriter);

			                        idParameter.Value = id;
		                        }
	                        }
                        }
                    }
                    // A gap between regenerated and the count comes from skipped rows, which are
                    // counted only in total.
                    LogUtils.Write2LogEntry(string.Format("Regenerated {0} 'nomArchivo' for CFE's in XML Comprimido, from {1} total {2}",
                        regenerated, totalCfesEnXmlComprimido, (regenerated != totalCfesEnXmlComprimido) ? "Not Equal!" : string.Empty), outputXmlStreamWriter);

                    LogUtils.Write2LogEntry(string.Format("Begin to explode XML Comprimido for {0} CFE's", totalCfesEnXmlComprimido), outputXmlStreamWriter);

					ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}", progressStep++, progressSteps), -1);
					long lastId = 0;
                    total = 0;
                    const int ROWS_TO_PROCESS = 200;
                    // The batch size is capped at 200, and smaller counts use the count itself.
                    // For 120 rows, each call asks for 120.
                    int rowsToProcess = totalCfesEnXmlComprimido > ROWS_TO_PROCESS ? ROWS_TO_PROCESS : totalCfesEnXmlComprimido;

                    while (true) {
                        // A new command is built on each pass, because the parameters are added
                        // anew every time.
                        sqlCommand = new SqlCommand(SqlTextCatalog.StringTable.Get(144739), conn) {
                            CommandType = CommandType.StoredProcedure
                        };
                        AddParameter(sqlCommand, "@paramIdToSkip", DbType.Int64, lastId);

                        AddParameter(sqlCommand, "@paramRowsToProcess", DbType.Int32, rowsToProcess);

                        SqlParameter idFoundParameter = AddParameterWithDirection(sqlCommand, "@paramIdFound", DbType.Int64, ParameterDirection.Output, null);

                        ExecuteCommand(sqlCommand);

                        // The procedure signals that nothing is left by returning DBNull in
                        // @paramIdFound.
                        if (idFoundParameter.Value == DBNull.Value) {
                            break;
                        }
                        // The next call skips up to the id after the last one found.
                        lastId = ((long)idFoundParameter.Value) + 1;
                        // total grows by the requested batch size and not by the rows the
                        // procedure handled, so it is an estimate clamped to the count. For 450
                        // rows the values are 200, then 400, then 450.
                        total += rowsToProcess;

                        if (total > totalCfesEnXmlComprimido) total = totalCfesEnXmlComprimido;

                        ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}, exploding XML Comprimido CFE ID {2} of {3}",
                            progressStep, progressSteps, total, totalCfesEnXmlComprimido), 1 + (int)(total * 98L / totalCfesEnXmlComprimido));

                        if (total % 100000 == 0)
                            LogUtils.Write2LogEntry(string.Format("explosion of XML for CFE ID {0} OK...", total), outputXmlStreamWriter);
                    }
                    LogUtils.Write2LogEntry("XML comprimidos explosion on TABLES cfeEmitido*", outputXmlStreamWriter);
                    LogUtils.Write2LogEntry(string.Format("XML explosion completed for {0} CFE's", totalCfesEnXmlComprimido), outputXmlStreamWriter);

					ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}", progressStep++, progressSteps), -1);
					sqlCommand = new SqlCommand(SqlTextCatalog.StringTable.Get(145406), conn) {
                        CommandType = CommandType.Text
                    };
                    idParameter = AddParameter(sqlCommand, "@ID", DbType.Int64, -1);

                    total = 0;
                    long moved = 0;
                    using (SqlConnection selectAndInsertConn = new SqlConnection(ucfeDatabase.ConnectionString)) {
                        // This connection is opened here, because moving the data runs on it while
                        // conn keeps the reader open.
                        selectAndInsertConn.Open();
                        while (true) {
	                        using (SqlDataReader reader = ExecuteReader(sqlCommand, CommandBehavior.SingleRow)) {
		                        if (!reader.Read()) {
			                        break;
		                        }

		                        long cfeEmitidoId = reader.GetInt64(0);
		                        try {
			                        bool isCfeAndAnulado = reader.GetBoolean(1);

			                        if (reader.IsDBNull(2)) {
				                        if (!isCfeAndAnulado) LogUtils.Write2LogEntry(string.Format("ID {0} cfeEmitidoXmlComprimido.CFE_XML_Comprimido IsDBNull", cfeEmitidoId), outputXmlStreamWriter);
				                        // An empty XML is logged unless the CFE is annulled. The
				                        // finally block still counts the row and moves the cursor.
				                        continue;
			                        }

			                        string xmlCompletoDecompresssed = reader.GetString(2);
			                        // Moves the data parsed from the uncompressed XML for this id
			                        // into the cfeEmitido sub-tables. moved counts only the rows
			                        // that reach this call.
			                        MoveDataFromCfeEmitidoXmlComprimidoToTablesCfeEmitidas(selectAndInsertConn, xmlCompletoDecompresssed, cfeEmitidoId);
			                        moved++;
		                        } finally {
			                        total++;
			                        if (total > totalCfesEnXmlComprimido) total = totalCfesEnXmlComprimido;
			                        ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}, exploding XML Comprimido CFE ID {2} of {3}",
			                            progressStep, progressSteps, total, totalCfesEnXmlComprimido), 1 +
				                            (int)(total * 98L / totalCfesEnXmlComprimido));
			                        if (total % 100000 == 0) LogUtils.Write2LogEntry(string.Format(
				                        "Regenerado XML Entrega for CFE ID {0}", total), outputXmlStreamWriter);

			                        idParameter.Value = cfeEmitidoId;
		                        }
	                        }
                        }
                    }

                    LogUtils.Write2LogEntry(string.Format("After TABLE cfeEmitidoXmlComprimido for " +
                        "ID > 99 processed {0} CFE's with " + "'All Tables = 1'{1}", moved, totalCfesEnXmlComprimido, (moved != totalCfesEnXmlComprimido) ?
                            " --> CFE ID NOT Equal in TABLE" + "cfeEmitidoXmlComprimido and Moved in {0} sub-TABLES!" :
                            string.Empty), outputXmlStreamWriter);
                } else {
                    // Skips the three step numbers used by the passes above, so both branches end
                    // at the same step.
                    progressStep = progressStep + 3;
                }
                ucfeDatabase.UpdateProgress(string.Format("Step {0} of {1}", progressStep++, progressSteps), -1);

                // Runs the printed update again, because the explosion passes may have written
                // CfeEmitido rows that now meet its conditions.
                RunScriptResource(ucfeDatabase, "UPDATE dbo.CfeEmitido SET dbo.CfeEmitido.Impreso = 1 " +
                    "WHERE dbo.CfeEmitido.Anulado = 0 AND dbo.CfeEmitido.Impreso = 0 AND dbo.CfeEmitido.EnviarMail = 0 " +
                    "AND EXISTS (SELECT TOP 1 dbo.PadronExportado.Id FROM dbo.PadronExportado " +
                    "WHERE dbo.PadronExportado.Id = dbo.CfeEmitido.Id AND dbo.PadronExportado.FechaCarga = dbo.CfeEmitido.Fecha)",
                    conn, null, outputXmlStreamWriter, 0, 99);
            }

            int totalCfesEmitidos;
            using (SqlConnection conn = new SqlConnection(ucfeDatabase.ConnectionString)) {
                conn.Open();
                // The second count is read on a fresh connection after every write above has run.
                totalCfesEmitidos = (int)ExecuteScalarWithLogging(new SqlCommand(SqlTextCatalog.StringTable.Get(145852), conn) {
                    CommandType = CommandType.Text
                });
            }
            // Any difference, including rows skipped as null, aborts the whole operation. When the
            // first count is zero, the second must also be zero.
            if (totalCfesEnXmlComprimido != totalCfesEmitidos) throw new BugException(string.Format("Total Cfes en XML comprimidos {0} is not equal to Total Cfes explodeds {1}", totalCfesEnXmlComprimido, totalCfesEmitidos));
        }
    }
}

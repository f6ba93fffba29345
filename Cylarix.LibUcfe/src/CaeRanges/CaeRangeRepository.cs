/*
 * Writes card-payment transaction data and a point-of-sale acquirer id to the database, and reads
 * back the oldest transaction in a given state for the current point of sale. Each write opens its
 * own connection from the configured connection string, starts a SQL transaction, runs one
 * parameterized statement whose text comes from StringTable by numeric id, and commits. The only
 * state shared between calls is this.posContext, which supplies the connection string, the
 * point-of-sale id and the logger. The two transaction-writing methods share the id and state
 * parameter names and the optional fragment spliced into their statement text, so changing one of
 * those string-table entries affects both.
 */
namespace CaeRanges
{
    using System;
    using System.Data.SqlClient;
    using System.Linq;
    using Dal = Cylarix.LibUcfe.Dal;

    internal partial class CaeRangeRepository
    {
        /// <summary>
        /// Sends every field of the transaction as a named parameter to the statement fetched from
        /// the string table, and maps absent values to DBNull.Value so the column receives SQL
        /// NULL. When applyCondition is true, string-table fragment 148245 fills the statement's
        /// {0} placeholder; when it is false, the placeholder becomes empty and the statement runs
        /// without that fragment.
        /// </summary>
        public void InsertCardTransaction(Dal.TransaccionTarjeta transaction, bool applyCondition)
        {
            // A new connection is created for each call and disposed at the end of the using
            // block, whether the statement succeeds or throws.
            using (SqlConnection sqlConnection = new SqlConnection(this.posContext.PosConfiguration.ConexionBaseDatos))
            {
                // Open must come before BeginTransaction, which needs an open connection.
                sqlConnection.Open();

                // The transaction wraps a single statement, and Commit is reached only if
                // ExecuteNonQuery returns without throwing.
                SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
                string updateSql = StringTable.GetString(145283);
                string notDelete = applyCondition ? StringTable.GetString(148245) : string.Empty;

                // string.Format needs updateSql to contain a {0} placeholder and no other
                // unescaped braces; otherwise it throws FormatException before any parameter is
                // added. For example, with applyCondition false, a template ending in {0} runs
                // with nothing appended.
                SqlCommand cmd = new SqlCommand(string.Format(updateSql, notDelete), sqlConnection, sqlTransaction);

                // Id and Estado are added without any check, unlike the fields below, so they are
                // always sent with their current values.
                cmd.Parameters.AddWithValue(StringTable.GetString(42531), transaction.Id);
                cmd.Parameters.AddWithValue(StringTable.GetString(33352), transaction.Estado);
                // For string fields, both null and the empty string become DBNull.Value. For
                // example, a NumeroTerminal of "" is stored as NULL, so this method can never
                // write an empty string.
                if (string.IsNullOrEmpty(transaction.NumeroTerminal))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101375), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101375), transaction.NumeroTerminal);
                }

                if (string.IsNullOrEmpty(transaction.CodigoComercio))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101406), DBNull.Value);
                }
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(101406), transaction.CodigoComercio);

                // For nullable fields, HasValue false becomes DBNull.Value. Otherwise the boxed
                // nullable yields its underlying value, so a Cuotas of 3 is sent as 3, and
                // AddWithValue infers the SQL type from that runtime type.
                if (!transaction.ImportePropinaOAdelanto.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101454), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101454), transaction.ImportePropinaOAdelanto);
                }

                if (!transaction.ImporteDevolucionImpuestos.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101503), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101503), transaction.ImporteDevolucionImpuestos);
                }

                if (!transaction.MesesDiferidos.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101573), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101573), transaction.MesesDiferidos);
                }

                if (!transaction.Cuotas.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101604), DBNull.Value);
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(101604), transaction.Cuotas);

                if (string.IsNullOrEmpty(transaction.Plan))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101619), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101619), transaction.Plan);
                }

                if (string.IsNullOrEmpty(transaction.Documento))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101630), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101630), transaction.Documento);
                }

                if (!transaction.NumeroDeFactura.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101651), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101651), transaction.NumeroDeFactura);
                }

                if (string.IsNullOrEmpty(transaction.DevolucionDeImpuesto))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101684), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101684), transaction.DevolucionDeImpuesto);
                }

                if (!transaction.Ticket.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101727), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101727), transaction.Ticket);
                }

                if (!transaction.Lote.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101742), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101742), transaction.Lote);
                }

                if (string.IsNullOrEmpty(transaction.DatosAdicionales))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101753), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101753), transaction.DatosAdicionales);
                }

                if (string.IsNullOrEmpty(transaction.CodigoAutorizacion))
                    cmd.Parameters.AddWithValue(StringTable.GetString(101788), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101788), transaction.CodigoAutorizacion);
                }

                if (string.IsNullOrEmpty(transaction.CodigoRespuesta))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(33571), DBNull.Value);
                }
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(33571), transaction.CodigoRespuesta);

                // IdAdquirente uses parameter name 101827, the same name under which
                // SetPosAcquirerId passes its acquirerId.
                if (string.IsNullOrEmpty(transaction.IdAdquirente))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101827), DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101827), transaction.IdAdquirente);
                }

                if (string.IsNullOrEmpty(transaction.CodigoEmisor))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101854), DBNull.Value);
                }
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(101854), transaction.CodigoEmisor);

                if (string.IsNullOrEmpty(transaction.NumeroDeTarjeta))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101881), DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101881), transaction.NumeroDeTarjeta);
                }

                if (string.IsNullOrEmpty(transaction.FechaVencimiento))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101914), DBNull.Value);
                }
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(101914), transaction.FechaVencimiento);

                if (!transaction.TipoIngresoTarjeta.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101949), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101949), transaction.TipoIngresoTarjeta);
                }

                if (!transaction.FechaHoraTransaccion.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(101988), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(101988), transaction.FechaHoraTransaccion);
                }

                if (!transaction.TicketOriginal.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(102031), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102031), transaction.TicketOriginal);
                }

                if (!transaction.FechaOriginal.HasValue)
                    cmd.Parameters.AddWithValue(StringTable.GetString(102062), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102062), transaction.FechaOriginal);
                }

                if (string.IsNullOrEmpty(transaction.EmvApplicationName))
                    cmd.Parameters.AddWithValue(StringTable.GetString(102091), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102091), transaction.EmvApplicationName);
                }

                if (string.IsNullOrEmpty(transaction.EmvApplicationIdentifier))
                    cmd.Parameters.AddWithValue(StringTable.GetString(102130), DBNull.Value);
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102130), transaction.EmvApplicationIdentifier);
                }

                if (string.IsNullOrEmpty(transaction.TipoDeCuenta))
                    cmd.Parameters.AddWithValue(StringTable.GetString(102181), DBNull.Value);
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(102181), transaction.TipoDeCuenta);

                if (string.IsNullOrEmpty(transaction.Cuenta))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102208), DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102208), transaction.Cuenta);
                }

                if (string.IsNullOrEmpty(transaction.NombreTarjetahabiente))
                    cmd.Parameters.AddWithValue(StringTable.GetString(102223), DBNull.Value);
                else
                    cmd.Parameters.AddWithValue(StringTable.GetString(102223), transaction.NombreTarjetahabiente);

                // This is the last field added. Every parameter the statement text references must
                // be added in this method, or the statement fails when it executes.
                if (string.IsNullOrEmpty(transaction.TipoOrigenTarjeta))
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102352), DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue(StringTable.GetString(102352), transaction.TipoOrigenTarjeta);
                }

                // The affected-row count from ExecuteNonQuery is discarded, so a statement that
                // matches no row still commits without error.
                cmd.ExecuteNonQuery();
                sqlTransaction.Commit();
            }
        }

        /// <summary>
        /// Supplies only Id and Estado to statement 148302, with the same optional fragment as
        /// InsertCardTransaction; every other field of the transaction is ignored.
        /// </summary>
        public void UpdateCardTransactionState(Dal.TransaccionTarjeta transaction, bool applyCondition)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.posContext.PosConfiguration.ConexionBaseDatos))
            {
                sqlConnection.Open();

                SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
                string updateSql = StringTable.GetString(148302);
                // This is the same fragment id that InsertCardTransaction uses, so editing that
                // entry changes both statements.
                string notDelete = applyCondition ? StringTable.GetString(148245) : string.Empty;

                SqlCommand cmd = new SqlCommand(string.Format(updateSql, notDelete), sqlConnection, sqlTransaction);

                cmd.Parameters.AddWithValue(StringTable.GetString(42531), transaction.Id);

                cmd.Parameters.AddWithValue(StringTable.GetString(33352), transaction.Estado);

                cmd.ExecuteNonQuery();
                sqlTransaction.Commit();
            }
        }

        /// <summary>
        /// Runs statement 148440 with the current point-of-sale id and the given acquirer id. The
        /// acquirer id is passed as given, without the null-or-empty to DBNull mapping that
        /// InsertCardTransaction applies.
        /// </summary>
        public void SetPosAcquirerId(string acquirerId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.posContext.PosConfiguration.ConexionBaseDatos))
            {
                sqlConnection.Open();

                SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
                string updateSql = StringTable.GetString(148440);

                SqlCommand cmd = new SqlCommand(updateSql, sqlConnection, sqlTransaction);

                // PosId comes from this.posContext rather than from an argument, so the call
                // always targets the current point of sale.
                cmd.Parameters.AddWithValue(StringTable.GetString(33283), this.posContext.PosId);
                cmd.Parameters.AddWithValue(StringTable.GetString(101827), acquirerId);

                cmd.ExecuteNonQuery();
                sqlTransaction.Commit();
            }
        }

        /// <summary>
        /// Returns the transaction with the smallest Id among rows whose Estado equals state and
        /// whose IdPos is the current point of sale, or null when none match. For example, rows
        /// with Ids 7, 3 and 9, all in state 2 for this point of sale, yield the row with Id 3.
        /// </summary>
        public Dal.TransaccionTarjeta GetFirstTransactionByState(int state)
        {
            try
            {
                using (Dal.PosContextDataContext db = new Dal.PosContextDataContext(this.posContext.PosConfiguration.ConexionBaseDatos))
                {
                    // FirstOrDefault runs the query before the data context is disposed, so the
                    // returned entity is loaded while the context is still open.
                    return db.TransaccionTarjetas.Where((Dal.TransaccionTarjeta x) => x.Estado == state && x.IdPos == this.posContext.PosId).OrderBy((Dal.TransaccionTarjeta x) => x.Id).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including creating the context or running the query,
                // is logged with the requested state, the point-of-sale id and the exception
                // message. The original exception is also passed to the logger.
                string logMessage = string.Format(StringTable.GetString(148800), state, this.posContext.PosId, ex.Message);
                this.posContext.Logger.Error(logMessage, ex);
                // Callers receive an ApplicationException with a fixed string-table message and no
                // inner exception, so the failure details exist only in the log.
                throw new ApplicationException(StringTable.GetString(142556));
            }
        }
    }
}

/*
 * Saves a card transaction record to SQL Server through stored procedures, inside a transaction
 * the caller already holds. InsertTransaccionTarjeta hands the entity to the shared save routine
 * with the insert flag set. That routine picks the insert or update procedure and binds the
 * entity's fields as parameters. It then runs the command and, on insert, copies the generated
 * identifier back onto the entity. Optional fields are sent only when they carry a value, and two
 * code fields are rewritten on the entity itself before they are sent.
 */
namespace BelreVex.Cfe.Dal.SqlServer
{
    using System;
    using System.Data.SqlClient;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    
    public partial class SqlServerDalServices : IDalServices
    {
        private void SaveTransaccionTarjeta(ITransactionDescriptor td, TransaccionTarjeta entidad, bool insert)
        {
            // The generic descriptor is turned into the SQL Server one so that its connection and
            // open transaction can be reached.
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                // Enlisting the command in the caller's transaction ties this write to the same
                // commit or rollback as the caller's other work.
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = insert ? "Server.INSERT_TransaccionTarjeta" : "Server.UPDATE_TransaccionTarjeta";

                // @Id must stay the first parameter, because after execution the insert path reads
                // it back by index 0. On insert it is an output filled by the procedure. On update
                // it names the row to change.
                if (insert) AddParameterWithDirection(command, "@Id", System.Data.DbType.Int32, System.Data.ParameterDirection.Output, 0);
                else AddParameter(command, "@Id", System.Data.DbType.Int32, entidad.Id);

                // These identifying fields are sent on every call, unlike the conditional fields
                // below.
                AddParameter(command, "@IdEmpresa", System.Data.DbType.Int32, entidad.IdEmpresa);
                AddParameter(command, "@IdCaja", System.Data.DbType.Int32, entidad.IdCaja);
                AddParameter(command, "@IdTransaccion", System.Data.DbType.String, entidad.IdTransaccion);
                AddParameter(command, "@Estado", System.Data.DbType.Int32, entidad.Estado);

                // From here on, nullable values are bound only when HasValue is true, and
                // reference values only when they are not null. A field left unset is not sent at
                // all, so the procedure's own handling of a missing parameter applies instead of
                // an explicit null.
                if (entidad.EstadoAnterior.HasValue)
                    AddParameter(command, "@EstadoAnterior", System.Data.DbType.Int32, entidad.EstadoAnterior);

                if (entidad.UuidCfe != null)
                {
                    AddParameter(command, "@UuidCfe", System.Data.DbType.String, entidad.UuidCfe);
                }

                AddParameter(command, "@Operacion", System.Data.DbType.String, entidad.Operacion);

                if (entidad.NumeroTerminal != null)
                {
                    AddParameter(command, "@NumeroTerminal", System.Data.DbType.String, entidad.NumeroTerminal);
                }

                if (entidad.CodigoComercio != null)
                {
                    AddParameter(command, "@CodigoComercio", System.Data.DbType.String, entidad.CodigoComercio);
                }

                if (entidad.Importe.HasValue)
                {
                    // The three amount fields here are bound as Currency.
                    AddParameter(command, "@Importe", System.Data.DbType.Currency, entidad.Importe);
                }

                if (entidad.ImportePropinaOAdelanto.HasValue)
                {
                    AddParameter(command, "@ImportePropinaOAdelanto", System.Data.DbType.Currency, entidad.ImportePropinaOAdelanto);
                }

                if (entidad.ImporteDevolucionImpuestos.HasValue)
                {
                    AddParameter(command, "@ImporteDevolucionImpuestos", System.Data.DbType.Currency, entidad.ImporteDevolucionImpuestos);
                }

                if (entidad.Moneda != null)
                {
                    AddParameter(command, "@Moneda", System.Data.DbType.String, entidad.Moneda);
                }

                if (entidad.MesesDiferidos.HasValue)
                {
                    AddParameter(command, "@MesesDiferidos", System.Data.DbType.Int32, entidad.MesesDiferidos);
                }

                if (entidad.Cuotas.HasValue)
                {
                    AddParameter(command, "@Cuotas", System.Data.DbType.Int32, entidad.Cuotas);
                }

                if (entidad.Plan != null) AddParameter(command, "@Plan", System.Data.DbType.String, entidad.Plan);
                if (entidad.Documento != null) AddParameter(command, "@Documento", System.Data.DbType.String, entidad.Documento);

                if (entidad.NumeroDeFactura.HasValue)
                {
                    AddParameter(command, "@NumeroDeFactura", System.Data.DbType.Int32, entidad.NumeroDeFactura);
                }

                if (entidad.DevolucionDeImpuesto != null)
                {
                    AddParameter(command, "@DevolucionDeImpuesto", System.Data.DbType.String, entidad.DevolucionDeImpuesto);
                }

                if (entidad.Ticket.HasValue)
                {
                    AddParameter(command, "@Ticket", System.Data.DbType.Int32, entidad.Ticket);
                }

                if (entidad.Lote.HasValue)
                {
                    AddParameter(command, "@Lote", System.Data.DbType.Int32, entidad.Lote);
                }

                if (entidad.DatosAdicionales != null)
                {
                    AddParameter(command, "@DatosAdicionales", System.Data.DbType.String, entidad.DatosAdicionales);
                }

                if (entidad.CodigoAutorizacion != null)
                {
                    AddParameter(command, "@CodigoAutorizacion", System.Data.DbType.String, entidad.CodigoAutorizacion);
                }

                if (entidad.CodigoRespuesta != null)
                {
                    AddParameter(command, "@CodigoRespuesta", System.Data.DbType.String, entidad.CodigoRespuesta);
                }

                if (entidad.IdAdquirente != null)
                {
                    // A numeric acquirer id is sent in canonical integer form. For example, " 007
                    // " trims to "007", parses to 7 and is stored back as "7". A value that does
                    // not parse, such as "AB1", is sent unchanged and untrimmed.
                    int idAdquirente;

                    // This assignment changes the caller's entity, not only the parameter, so the
                    // caller sees the normalized value after the save.
                    if (int.TryParse(entidad.IdAdquirente.Trim(), out idAdquirente))
                        entidad.IdAdquirente = idAdquirente.ToString();

                    AddParameter(command, "@IdAdquirente", System.Data.DbType.String, entidad.IdAdquirente);
                }

                if (entidad.CodigoEmisor != null)
                {
                    int codigoEmisor;

                    // The issuer code gets the same treatment as the acquirer id. For example,
                    // "0042" becomes "42" on both the entity and the parameter. A non-numeric code
                    // passes through as given.
                    if (int.TryParse(entidad.CodigoEmisor.Trim(), out codigoEmisor))
                        entidad.CodigoEmisor = codigoEmisor.ToString();

                    AddParameter(command, "@CodigoEmisor", System.Data.DbType.String, entidad.CodigoEmisor);
                }

                if (entidad.NumeroDeTarjeta != null)
                {
                    AddParameter(command, "@NumeroDeTarjeta", System.Data.DbType.String, entidad.NumeroDeTarjeta);
                }

                if (entidad.FechaVencimiento != null)
                {
                    AddParameter(command, "@FechaVencimiento", System.Data.DbType.String, entidad.FechaVencimiento);
                }

                if (entidad.TipoIngresoTarjeta.HasValue)
                {
                    AddParameter(command, "@TipoIngresoTarjeta", System.Data.DbType.String, entidad.TipoIngresoTarjeta);
                }

                // Both the transaction timestamp and the original date are bound as DateTime only
                // when they are present.
                if (entidad.FechaHoraTransaccion.HasValue) AddParameter(command, "@FechaHoraTransaccion", System.Data.DbType.DateTime, entidad.FechaHoraTransaccion);
                if (entidad.TicketOriginal.HasValue) AddParameter(command, "@TicketOriginal", System.Data.DbType.Int32, entidad.TicketOriginal);
                if (entidad.FechaOriginal.HasValue) AddParameter(command, "@FechaOriginal", System.Data.DbType.DateTime, entidad.FechaOriginal);

                if (entidad.EmvApplicationName != null)
                {
                    AddParameter(command, "@EmvApplicationName", System.Data.DbType.String, entidad.EmvApplicationName);
                }

                if (entidad.EmvApplicationIdentifier != null) AddParameter(command, "@EmvApplicationIdentifier", System.Data.DbType.String, entidad.EmvApplicationIdentifier);

                if (entidad.TipoDeCuenta != null)
                {
                    AddParameter(command, "@TipoDeCuenta", System.Data.DbType.String, entidad.TipoDeCuenta);
                }

                if (entidad.Cuenta != null)
                {
                    AddParameter(command, "@Cuenta", System.Data.DbType.String, entidad.Cuenta);
                }

                if (entidad.NombreTarjetahabiente != null) AddParameter(command, "@NombreTarjetahabiente", System.Data.DbType.String, entidad.NombreTarjetahabiente);

                if (entidad.ImporteFactura.HasValue)
                {
                    // The invoice amount and the taxed amount are bound as Decimal, not as
                    // Currency like the earlier amounts.
                    AddParameter(command, "@ImporteFactura", System.Data.DbType.Decimal, entidad.ImporteFactura);
                }

                if (entidad.ImporteGravadoTransaccion.HasValue) AddParameter(command, "@ImporteGravadoTransaccion", System.Data.DbType.Decimal, entidad.ImporteGravadoTransaccion);

                if (entidad.TipoOrigenTarjeta != null)
                {
                    AddParameter(command, "@TipoOrigenTarjeta", System.Data.DbType.String, entidad.TipoOrigenTarjeta);
                }

                if (entidad.FechaHoraCierreLote.HasValue)
                {
                    AddParameter(command, "@FechaHoraCierreLote", System.Data.DbType.DateTime, entidad.FechaHoraCierreLote);
                }

                // FechaHoraAlta is always sent, even though every other date field in this method
                // is optional.
                AddParameter(command, "@FechaHoraAlta", System.Data.DbType.DateTime, entidad.FechaHoraAlta);

                if (entidad.IdTotalesTransaccionTarjeta.HasValue) AddParameter(command, "@IdTotalesTransaccionTarjeta", System.Data.DbType.Int32, entidad.IdTotalesTransaccionTarjeta);

                // This flag is sent only when it has been decided. An unset value is omitted
                // rather than passed as false.
                if (entidad.TienePrimeraConciliacion.HasValue) AddParameter(command, "@TienePrimeraConciliacion", System.Data.DbType.Boolean, entidad.TienePrimeraConciliacion);

                if (entidad.IdArchivoPrimeraConciliacionTarjeta.HasValue)
                {
                    AddParameter(command, "@IdArchivoPrimeraConciliacionTarjeta", System.Data.DbType.Int32, entidad.IdArchivoPrimeraConciliacionTarjeta);
                }

                if (entidad.IdLiquidacionTarjeta.HasValue)
                {
                    AddParameter(command, "@IdLiquidacionTarjeta", System.Data.DbType.Int32, entidad.IdLiquidacionTarjeta);
                }

                // The output @Id is only filled in once the procedure has run, so reading it must
                // follow this call.
                ExecuteCommand(command);

                // The new identifier is written onto the entity so that callers can read it from
                // there. If the procedure leaves the output as DBNull, Convert.ToInt32 throws and
                // the entity's Id keeps its earlier value.
                if (insert) entidad.Id = System.Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Inserts the record and returns the database-assigned Id, which the save routine has also
        /// stored on the entity. Because of that routine, the entity's acquirer and issuer codes
        /// may come back normalized.
        /// </summary>
        public int InsertTransaccionTarjeta(ITransactionDescriptor td, TransaccionTarjeta entidad)
        {
            SaveTransaccionTarjeta(td, entidad, true);
            return entidad.Id;
        }
    }
}

/*
 * Handles the POS/ERP requests that save card transactions, hand in, fetch and run CFE batches,
 * and query an issued CFE's payment-platform state, plus a helper that emails a CFE's receiver.
 * Every request handler first resolves the till, branch and company from fields 41 and 42 and
 * checks that they are enabled, then reads its payload from field 60 where it has one. Answers are
 * written into the same message: field 39 carries the code, field 63 an error text, and the
 * message type is switched to the matching response. Batch contents travel through per-company
 * folders: StoreBatchFile writes into batchesin and RetrieveBatchFile reads results from
 * batchesout. The batch file write holds a lock it shares with EjecucionBatchTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Dal;
using System.IO;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core.Services;
using System.Text.RegularExpressions;
using System.Globalization;
using Trx.Utilities;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        #region /* Properties */

        #endregion

        #region /* Methods */

        /// <summary>
        /// Procesa el message GuardarTransaccionTarjetaRequest que le llega desde el POS o ERP
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private Iso8583Message ProcessCardPayment(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            // The branch and company come back through the out parameters. They later supply the
            // owner ids of a new record and the branch passed to the insert.
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            TransaccionTarjeta transaccionTarjeta;

            try
            {
                // Any failure while deserializing field 60 is reported as BadMessage, and the
                // original cause is discarded.
                transaccionTarjeta = TransaccionTarjeta.Deserialize(message.Fields[60].ToString());
            }
            catch
            {
                throw new CfeMessageException("BadMessage", "El mensaje no contiene los datos necesarios para deserializar una transaccion de tarjeta.");
            }

            if (string.IsNullOrEmpty(transaccionTarjeta.IdTransaccion))
                throw new CfeMessageException("BadMessage", "El id de la transaccion esta vacio.");

            try
            {
                var idalServices = GetOrCreateDalServices();

                using (var td = idalServices.GetTransactionDescriptor(true))
                {
                    bool hayQueInsertar = true;
                    // The lookup is scoped to this till, so the same IdTransaccion coming from
                    // another till is treated as a new transaction.
                    TransaccionTarjeta transaccionTarjetaGuardada = idalServices.GetTransaccionTarjetaPorIdTransaccion(td, caja.Id, transaccionTarjeta.IdTransaccion);
                    if (transaccionTarjetaGuardada != null)
                    {
                        // The incoming transaction counts as a repeat of the stored one only if
                        // operation, date-time, amount, card number and authorization code all
                        // agree. Each check runs only while the earlier ones matched. For
                        // date-time and amount, both null counts as a match and one null as a
                        // mismatch. For card number and authorization code, null and empty both
                        // count as absent.
                        var equals = transaccionTarjeta.Operacion == transaccionTarjetaGuardada.Operacion;
                        if (equals)
                        {
                            if (transaccionTarjeta.FechaHoraTransaccion != null && transaccionTarjetaGuardada.FechaHoraTransaccion != null)
                                equals = transaccionTarjeta.FechaHoraTransaccion == transaccionTarjetaGuardada.FechaHoraTransaccion;
                            else if (transaccionTarjeta.FechaHoraTransaccion == null && transaccionTarjetaGuardada.FechaHoraTransaccion != null)
                                equals = false;
                            else if (transaccionTarjeta.FechaHoraTransaccion != null && transaccionTarjetaGuardada.FechaHoraTransaccion == null)
                                equals = false;
                        }
                        if (equals)
                        {
                            if (transaccionTarjeta.Importe != null && transaccionTarjetaGuardada.Importe != null)
                                equals = transaccionTarjeta.Importe == transaccionTarjetaGuardada.Importe;
                            else if (transaccionTarjeta.Importe == null && transaccionTarjetaGuardada.Importe != null)
                                equals = false;
                            else if (transaccionTarjeta.Importe != null && transaccionTarjetaGuardada.Importe == null)
                                equals = false;
                        }
                        if (equals)
                        {
                            if (!string.IsNullOrEmpty(transaccionTarjeta.NumeroDeTarjeta) && !string.IsNullOrEmpty(transaccionTarjetaGuardada.NumeroDeTarjeta))
                                equals = transaccionTarjeta.NumeroDeTarjeta == transaccionTarjetaGuardada.NumeroDeTarjeta;
                            else
                            {
                                if (string.IsNullOrEmpty(transaccionTarjeta.NumeroDeTarjeta) && !string.IsNullOrEmpty(transaccionTarjetaGuardada.NumeroDeTarjeta))
                                    equals = false;
                                else if (!string.IsNullOrEmpty(transaccionTarjeta.NumeroDeTarjeta) && string.IsNullOrEmpty(transaccionTarjetaGuardada.NumeroDeTarjeta))
                                    equals = false;
                            }
                        }
                        if (equals)
                        {
                            if (!string.IsNullOrEmpty(transaccionTarjeta.CodigoAutorizacion) && !string.IsNullOrEmpty(transaccionTarjetaGuardada.CodigoAutorizacion))
                                equals = transaccionTarjeta.CodigoAutorizacion == transaccionTarjetaGuardada.CodigoAutorizacion;
                            else
                            {
                                if (string.IsNullOrEmpty(transaccionTarjeta.CodigoAutorizacion) && !string.IsNullOrEmpty(transaccionTarjetaGuardada.CodigoAutorizacion))
                                    equals = false;
                                else if (!string.IsNullOrEmpty(transaccionTarjeta.CodigoAutorizacion) && string.IsNullOrEmpty(transaccionTarjetaGuardada.CodigoAutorizacion))
                                    equals = false;
                            }
                        }
                        if (equals)
                        {
                            // A repeat never inserts. Its only possible change is filling a
                            // batch-close time that the stored record lacks. Example: the stored
                            // record has no close time and the resend carries one, so only that
                            // column is updated. If the stored record already has a close time,
                            // nothing is written.
                            if (transaccionTarjetaGuardada.FechaHoraCierreLote == null && transaccionTarjeta.FechaHoraCierreLote != null)
                            {
                                // En el caso de que la que viene sea una transaccion con FechaHoraCierreLote y efectivamente coincida con la transaccion original, actualiza ese campo solamente.
                                transaccionTarjetaGuardada.FechaHoraCierreLote = transaccionTarjeta.FechaHoraCierreLote;
                                idalServices.UpdateFechaHoraCierreLoteTransaccionTarjeta(td, transaccionTarjetaGuardada);
                            }
                            hayQueInsertar = false;
                        }
                    }
                    // Reached when no record is stored or when the stored one differs in any
                    // compared field. The new row gets the resolved company and till and the
                    // current local time as its creation time.
                    if (hayQueInsertar)
                    {
                        transaccionTarjeta.IdEmpresa = empresa.Id;
                        transaccionTarjeta.IdCaja = caja.Id;
                        transaccionTarjeta.FechaHoraAlta = DateTime.Now;

                        entityServices.InsertarTransaccionTarjeta(td, transaccionTarjeta, sucursal);
                    }
                    // The commit covers both the close-time update and the insert, and it runs
                    // only when nothing threw inside the block.
                    td.Transaction.Commit();
                }
            }
            catch (TransaccionTarjetaException ex)
            {
                // Only TransaccionTarjetaException is turned into an "Error" answer; other
                // exceptions leave the method as they are.
                throw new CfeMessageException("Error", ex.Message);
            }

            // Field 60 is not removed, so the transaction that was sent is echoed back with code
            // OK.
            message.Fields.Add(39, "OK");
            message.MessageTypeIdentifier = (int)HandlingService.MessageHandlingId.GuardarTransaccionTarjetaResponse;
            return message;
        }

        private Iso8583Message StoreBatchFile(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            ProcesoBatch batch;
            try
            {
                // The batch carries the name used for its file, a compressed flag and the CFE
                // lines in Cfes.
                batch = ProcesoBatch.Deserialize(message.Fields[60].ToString());
            }
            catch (Exception e)
            {
                throw new CfeMessageException("BadMessage", "Hubo un error al deserializar el mensaje. Error: " + e.Message);
            }

            if (batch.Comprimido)
            {
                try
                {
                    // A compressed batch holds base64 text of zlib data. Bad base64 and a bad zlib
                    // stream both end in the same BadMessage.
                    batch.Cfes = ZlibUtils.ZlibCodecDecompress(Convert.FromBase64String(batch.Cfes));
                }
                catch (Exception)
                {
                    throw new CfeMessageException("BadMessage", "El batch no se encuentra en formato aceptado (Formato ZIP). ");
                }
            }

            // Line endings are normalized to the platform newline: CRLF first becomes LF, then
            // every LF becomes Environment.NewLine. On Windows, "a\nb\r\nc" becomes "a\r\nb\r\nc"
            // without doubling the CR that was already there.
            batch.Cfes = batch.Cfes.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine);
            try
            {
                // The pattern is built from the message type codes of the single and batch signing
                // requests. Multiline lets line anchors match at each line of the batch. Lines the
                // pattern does not match are not checked here but are still written to the file.
                Regex regex = new Regex(Cadenas.REGEX_EXPRESION_LINEA_TRANSACCION +
                    ((int)CfeMessageTypes.SolicitudDeFirmaDeCfeReq).ToString() +
                    Cadenas.REGEX_NO_DELIMITADORES + ((int)CfeMessageTypes.SolicitudDeFirmaDeCfeBatchReq).ToString() +
                    Cadenas.REGEX_EXPRESION_CAMPOS_SECOND_OR_NEXT, RegexOptions.Multiline);
                foreach (Match match in regex.Matches(batch.Cfes))
                {
                    int num;
                    // Matched lines are pipe separated. Index 2 is the CFE type and index 5 the
                    // voucher number. Indexes 3 and 4 must be both empty or both present. Index 8
                    // must equal the till's terminal code and index 9 the branch's merchant code,
                    // ignoring trailing spaces; an empty 8 or 9 skips its check.
                    string[] campos = match.Value.Split('|');
                    if (!int.TryParse(campos[5], out num))
                        throw new CfeMessageException("BadMessage", "El numero de comprobante de algun transaccion de la lista no es valida. ");

                    int tipoComprobante;
                    if (!int.TryParse(campos[2], out tipoComprobante) || !Enum.IsDefined(typeof(CfeTypes), tipoComprobante))
                        throw new CfeMessageException("BadMessage", "El tipo de comprobante de algun transaccion de la lista no es valida o el sistema no lo soporta.");

                    // Checkeo si viene con terminal
                    if (string.IsNullOrEmpty(campos[3]))
                    {
                        if (!string.IsNullOrEmpty(campos[4]))
                            throw new CfeMessageException("BadMessage", "Se recibio un comercio sin el terminal correspondiente.");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(campos[4]))
                            throw new CfeMessageException("BadMessage", "Se recibio el terminal de la tienda, pero el campo del comercio se encuentra vacio.");
                    }

                    // Chequeo que el terminal que viene en la línea sea el mismo que tengo que identificar después de las validaciones de la caja.
                    if (!string.IsNullOrEmpty(campos[8]) && campos[8].TrimEnd(' ') != caja.CodigoTerminal.TrimEnd(' '))
                        throw new CfeMessageException("BadMessage", "El campo codigo de comercio tiene un valor distinto a la caja recibida en el mensaje. " + match.Value);

                    // Chequeo que el comercio que viene en la línea sea el mismo que tengo que identificar después de las validaciones de la caja
                    if (!string.IsNullOrEmpty(campos[9]) && campos[9].TrimEnd(' ', '\r') != sucursal.CodigoComercio.TrimEnd(' '))
                        throw new CfeMessageException("BadMessage", "El campo codigo de comercio tiene un valor distinto al comercio recibido en el mensaje. ");
                }
            }
            catch (Exception innerException)
            {
                // Validation errors raised above keep their own message. Anything else, such as
                // the index error from a matched line with fewer than ten fields, becomes a
                // generic BadMessage.
                if (innerException is CfeMessageException)
                    throw;

                throw new CfeMessageException("BadMessage", "Ocurrió un error al validar las líneas del batch enviado.");
            }

            // The folder is BatchDirectory plus the company RUT and batchesin, joined with a
            // literal backslash.
            string pathBatch = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + "\\batchesin");

            if (!Directory.Exists(pathBatch))
            {
                DirectoryInfo dInfo = Directory.CreateDirectory(pathBatch);
            }

            // The batch name is checked to stay inside that folder before anything is written.
            string fileBatch = GetBatchFilePath(pathBatch, batch.Nombre);

            // EjecucionBatchTask uses the same lock when reading batch files, so writing and
            // reading do not overlap. WriteAllText replaces any earlier file with the same batch
            // name.
            lock (EjecucionBatchTask._lockReadFile)
            {
                File.WriteAllText(fileBatch, batch.Cfes);
            }

            // Field 60 is removed so the batch text is not echoed back in the response.
            message.Fields.Remove(60);
            message.Fields.Add(39, "OK");
            message.MessageTypeIdentifier = (int)HandlingService.MessageHandlingId.EnviarBatchResponse;
            return message;
        }

        private Iso8583Message RetrieveBatchFile(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            ProcesoBatch batch;
            try
            {
                batch = ProcesoBatch.Deserialize(message.Fields[60].ToString());
            }
            catch (Exception e)
            {
                throw new CfeMessageException("BadMessage", "Hubo un error al deserializar el mensaje. Error: " + e.Message);
            }

            // batchesout holds results and batchesin holds batches that were handed in. Results
            // are checked first, so a batch present in both folders is answered with its result.
            string pathBatchOK = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + "\\batchesout");
            string pathBatchIN = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + "\\batchesin");

            string fileBatchOK = GetBatchFilePath(pathBatchOK, batch.Nombre);
            string fileBatchIN = GetBatchFilePath(pathBatchIN, batch.Nombre);

            if (File.Exists(fileBatchOK))
            {
                string datos = File.ReadAllText(fileBatchOK);
                // The result is recompressed and base64 encoded only when the request's batch is
                // flagged compressed, matching the format StoreBatchFile accepts.
                batch.Cfes = batch.Comprimido ? Convert.ToBase64String(ZlibUtils.ZlibCodecCompress(datos)) : datos;

                message.Fields.Add(60, batch.Serialize());
                message.Fields.Add(39, "OK");
            }
            else if (File.Exists(fileBatchIN))
            {
                message.Fields.Remove(60);
                // PR tells the caller the batch was received but has no result yet. A name found
                // in neither folder raises UNSUCCESSFULL_OPERATION.
                message.Fields.Add(39, "PR");
            }
            else throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, "El batch solicitado no existe.");

            message.MessageTypeIdentifier = (int)HandlingService.MessageHandlingId.ObtenerBatchResponse;
            return message;
        }

        private static string GetBatchFilePath(string folder, string nombre)
        {
            // The base gets exactly one trailing separator, so the prefix test works per folder.
            // Example: folder C:\b\123\batchesin with name lote1 gives
            // C:\b\123\batchesin\lote1.trx, which passes. Name ..\otro resolves to
            // C:\b\123\otro.trx and is rejected, and a path in a sibling such as batchesin2 does
            // not match the base either. The comparison ignores case.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(folder, nombre + ".trx"));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new CfeMessageException("BadMessage", "El nombre del batch no es valido.");
            return full;
        }

        private Iso8583Message RunBatch(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            // The batch service is looked up under "BatchService" in the registry. A missing
            // entry, or one of another type, is answered with Error and a text in field 63 instead
            // of an exception.
            EjecucionBatchTask ejecucion = ObjectRegistrar.GetInstance()["BatchService"] as EjecucionBatchTask;
            if (ejecucion == null)
            {
                message.Fields.Add(39, "Error");
                message.Fields.Add(63, "Servicio de batch no cargado.");
            }
            else
            {
                // Runs batches for the resolved company only, and the answer is OK once the call
                // returns.
                ejecucion.EjecutarBatch(empresa);
                message.Fields.Add(39, "OK");
            }

            message.MessageTypeIdentifier = (int)HandlingService.MessageHandlingId.ConsultarEstadoBatchResponse;
            return message;
        }

        /// <summary>
        /// Procesa el message DatosCf que le llega desde el POS o ERP
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private Iso8583Message QueryCfe(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            // Series (field 4) and number (field 5) must come together. With both, the CFE is
            // found by type, series and number; otherwise it is found by the UUID in field 2.
            if (message.Fields.Contains(4) && !message.Fields.Contains(5))
                throw new CfeMessageException("BadMessage", "EL mensaje no incluye el numero de comprobante (Campo 05).");

            if (message.Fields.Contains(5) && !message.Fields.Contains(4))
                throw new CfeMessageException("BadMessage", "EL mensaje no incluye la serie de CFE (Campo 04).");

            int idTipoCfe;
            // Field 3 must parse as an int that is a defined CfeTypes value, and this check
            // applies to both lookup paths.
            if (!int.TryParse(message.Fields[3].ToString(), out idTipoCfe) || !Enum.IsDefined(typeof(CfeTypes), idTipoCfe))
                throw new CfeMessageException("BadMessage", "El tipo de CFE (Campo 03) recibido no es valido.");

            CfeEmitido cfeEmitido;
            if (message.Fields.Contains(5))
            {
                string serie = message.Fields[4].ToString();
                int numeroCfe;
                if (!int.TryParse(message.Fields[5].ToString(), out numeroCfe))
                    throw new CfeMessageException("BadMessage", "El numero del CFE (Campo 05) no es valido.");
                cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)idTipoCfe, serie, numeroCfe, false, false, true);
            }
            else
            {
                if (!message.Fields.Contains(2))
                    throw new CfeMessageException("BadMessage", "El mensaje no incluye el numero de comprobante (Campo 02).");
                cfeEmitido = CfeEmitido.GetByEmpresaAndUuid(empresa.Id, message.Fields[2].ToString(), false, false, true);
            }

            if (cfeEmitido == null)
            {
                message.Fields.Add(39, "Error");
                message.Fields.Add(63, "El CFE solicitado no se encuentra almacenado.");
            }
            else
            {
                // Series and number are written back for any found CFE, even when its
                // payment-platform state is missing. The number is formatted with the invariant
                // culture.
                message.Fields.Add(4, cfeEmitido.Serie.Trim());
                message.Fields.Add(5, cfeEmitido.Numero.ToString(CultureInfo.InvariantCulture));

                // A missing CFE and a missing payment state both answer Error with a text in field
                // 63 rather than throwing.
                if (cfeEmitido.EstadoPlataformaPago == null)
                {
                    message.Fields.Add(39, "Error");
                    message.Fields.Add(63, "El CFE solicitado no posee estado de plataforma de pago.");
                }
                else
                {
                    message.Fields.Add(39, "OK");
                    message.Fields.Add(60, cfeEmitido.EstadoPlataformaPago.Serialize());
                }
            }

            message.MessageTypeIdentifier = (int)HandlingService.MessageHandlingId.ConsultarCfeResponse;
            return message;
        }

        /// <summary>
        /// Envía un mail al receptor del CFE con la información del CFE.
        /// </summary>
        /// <param name="cfeEmitido"></param>
        private void SendReceptorEmail(CfeEmitido cfeEmitido, Empresa empresa, string pNotificacionesPorMail)
        {
            #region /* Notifica por mail los Cfes */

            try
            {
                // The parameter is split by NotificacionMail.SeparadorParametrosEmail. Part 0 is
                // the receiver address and is required, part 1 optionally overrides the company's
                // sender address, and part 2 is an optional copy address. With only two parts, the
                // copy stays null.
                string[] notificacion = pNotificacionesPorMail.Split(NotificacionMail.SeparadorParametrosEmail);
                // An empty first part sends nothing and returns silently.
                if (notificacion.Length == 0 || string.IsNullOrEmpty(notificacion[0]))
                    return;
                string emailFrom = empresa.MailFrom;
                if (notificacion.Length > 1 && !string.IsNullOrEmpty(notificacion[1]))
                    emailFrom = notificacion[1];

                string carbonCopy = null;
                if (notificacion.Length > 2 && !string.IsNullOrEmpty(notificacion[2]))
                    carbonCopy = notificacion[2];

                // The full unsplit parameter string is passed on as well as its parsed parts.
                GeneradorNotificacionMail.EnviarPdfEmailReceptor(TrxService.Logger, cfeEmitido, empresa, notificacion[0], emailFrom, carbonCopy, pNotificacionesPorMail);
            }
            catch (Exception ex)
            {
                // Any failure, including the exception from splitting a null parameter string, is
                // logged and swallowed, so a mail problem never reaches the caller.
                TrxService.Logger.Error("Error al intentar enviar mail al receptor", ex);
            }
            #endregion
        }

        #endregion

    }
}

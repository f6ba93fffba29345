/*
 * Takes an ISO 8583 request from a POS or ERP, checks it, sends it to the handler for its message
 * type, and returns the reply. Process is the single entry point. It fills in or checks the
 * terminal and merchant fields against the configuration, runs the preprocessors, dispatches, runs
 * the postprocessors, and on any exception turns the message into an error response carrying
 * fields 39 and 63. The static helpers resolve and check the terminal, branch and company named by
 * a request. The other path handles a status update for a received document: it records commercial
 * acceptance or rejection and advances the counters of the envelope that holds the document.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Trx.Exceptions;
using BelreVex;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using Reports;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        /// <summary>
        /// Changes the request in place and returns it as the reply. It returns null only for
        /// EstadoSobreRecibido, which gets no reply.
        /// </summary>
        public Iso8583Message Process(Iso8583Message msg, string source)
        {
            if (msg == null) throw new ArgumentNullException("msg");

            // A message that arrives without a security schema takes the one loaded by
            // LoadMessageSecuritySchema.
            if (msg.MessageSecuritySchema == null)
                msg.MessageSecuritySchema = defaultSecuritySchema;

            // The same label appears in the start, end and unexpected-error log lines, so one
            // request can be traced through the log.
            string messageID = BuildProcessorLabel();
            TrxService.Logger.Info(string.Format("--- Inicio procesamiento mensaje {0} recibido desde POS-ERP, mensaje: {1}", messageID, msg));

            // The MTI is cast without a check, so a value outside the enum reaches the default
            // branch and is rejected there.
            CfeMessageTypes cfeMessageType = (CfeMessageTypes)msg.MessageTypeIdentifier;

            try
            {
                // When a merchant code is configured, field 42 must equal it if sent, and is
                // filled in if absent. An empty configuration skips both steps.
                if (!string.IsNullOrEmpty(MerchantCode))
                {
                    if (msg.Fields.Contains(42))
                    {
                        if (msg[42].ToString() != MerchantCode) throw new CfeMessageException(MSG_FORMAT_INVALIDO, string.Format("El campo 42 enviado {0}, debe ser igual al configurado {1}.", msg[42], MerchantCode));
                    }
                    else
                        msg.Fields.Add(42, MerchantCode);
                }

                // Field 41 follows the same rule against the configured terminal code.
                if (!string.IsNullOrEmpty(TerminalCode))
                {
                    if (msg.Fields.Contains(41))
                    {
                        if (msg[41].ToString() != TerminalCode) throw new CfeMessageException(MSG_FORMAT_INVALIDO, string.Format("El campo 41 enviado {0}, debe ser igual al configurado {1}.", msg[41], TerminalCode));
                    }
                    else
                        msg.Fields.Add(41, TerminalCode);
                }

                // campos obligatorios
                if (ValidateRequiredFields(cfeMessageType, msg))
                {
                    // procesamiento del mensaje
                    // pre procesamiento
                        if (preprocessors != null) foreach (var preprocesador in preprocessors) preprocesador.Preprocesar(msg);
                    // ValidateRequiredFields either returns true or throws, so every request that
                    // passes it reaches this switch.
                    switch (cfeMessageType)
                    {
                        case CfeMessageTypes.RegistroConexion: msg = RegisterConnection(msg); break;
                        case CfeMessageTypes.SolicitudNoSoportada: msg = HandleNotSupported(msg); break;
                        case CfeMessageTypes.SolicitudCertificado: msg = RequestCertificate(msg); break;
                        case CfeMessageTypes.SolicitudRangoCae: msg = RequestCaeRange(msg); break;
                        case CfeMessageTypes.ConsultaCaeExistente: msg = GetExistingCae(msg); break;
                        case CfeMessageTypes.ImportacionCaeXml: msg = ImportCaeFromXml(msg); break;
                        case CfeMessageTypes.EnvioCfe:
                        case CfeMessageTypes.ReenvioCfe: msg = ProcessCfeMessage(msg, source); break;
                        case CfeMessageTypes.EnvioCfeConRespuesta:
                        case CfeMessageTypes.ReenvioCfeConRespuesta: msg = ProcessCfeResponseMessage(msg, source); break;
                        case CfeMessageTypes.AnulacionCfe: msg = ProcessVoidCfe(msg); break;
                        // The envelope status update is applied with its own error handling and
                        // returns null at once, so postprocessing, field removal and the final log
                        // line are skipped for it.
                        case CfeMessageTypes.EstadoSobreRecibido: HandleReceiptResponse(msg); return null;
                        case CfeMessageTypes.ConfirmacionCfeRecibido: msg = ConfirmCfeReceived(msg); break;
                        case CfeMessageTypes.ReporteEstado: msg = ProcessStatusReport(msg); break;
                        case CfeMessageTypes.ControlCaja: msg = ProcessCajaCheck(msg); break;
                        case CfeMessageTypes.ConsultaCfe: msg = ProcessCfeQuery(msg); break;
                        case CfeMessageTypes.ObtenerDatosCfe: msg = ProcessCfeDataQuery(msg); break;
                        case CfeMessageTypes.ConsultaEstadoCfe: msg = ProcessCfeStatusQuery(msg); break;
                        case CfeMessageTypes.SolicitudServicio: msg = ProcessServiceRequest(msg); break;
                        case CfeMessageTypes.ResumenAnulaciones: msg = ProcessVoidSummary(msg); break;
                        case CfeMessageTypes.ValidacionRut: msg = ProcessRutValidation(msg); break;
                        case CfeMessageTypes.ControlEmisor: msg = ProcessEmisorCheck(msg); break;
                        case CfeMessageTypes.SolicitudNumeroCae: msg = ProcessCaeNumberRequest(msg); break;
                        case CfeMessageTypes.ObtenerSiguienteNotificacion: msg = PullNextNotification(msg); break;
                        case CfeMessageTypes.DetalleNotificacion: msg = ReadNotificationDetails(msg); break;
                        case CfeMessageTypes.ConfirmacionNotificacion: msg = ConfirmNotification(msg); break;
                        case CfeMessageTypes.ConsultaNotificaciones: msg = ProcessNotificationRequest(msg); break;
                        case CfeMessageTypes.PagoTarjeta: msg = ProcessCardPayment(msg); break;
                        case CfeMessageTypes.AlmacenarArchivoLote: msg = StoreBatchFile(msg); break;
                        case CfeMessageTypes.ObtenerArchivoLote: msg = RetrieveBatchFile(msg); break;
                        case CfeMessageTypes.EjecutarLote: msg = RunBatch(msg); break;
                        case CfeMessageTypes.SeguimientoCfe: msg = ProcessCfeFollowUp(msg); break;
                        case CfeMessageTypes.ConsultaCfeEmitido: msg = QueryCfe(msg); break;

                        // Mensaje no soportado
                        default:
                            // The MTI is set before the throw so that the catch below turns it
                            // into an error response.
                            msg.MessageTypeIdentifier = (int)CfeMessageTypes.MensajeDeError;
                            throw new CfeMessageException(MSG_FORMAT_INVALIDO, MSG_MENSAJE_NO_SOPORTADO);
                    }
                    // post procesamiento
                        if (postprocessors != null) foreach (var postpro in postprocessors) postpro.Postprocesar(msg);
                }

                // Configured fields are stripped only on success; an error path strips
                // errorFieldsToRemove instead.
                RemoveConfiguredFields(cfeMessageType, msg);
            }
            catch (CfeMessageException cfeEx)
            {
                // An even MTI is a request, so adding 1 makes it the matching response, for
                // example 200 becomes 201. An MTI that is already odd stays as it is.
                if (msg.MessageTypeIdentifier % 2 == 0) msg.MessageTypeIdentifier += 1;
                // The exception's code goes in field 39 and its text in field 63.
                msg.Fields.Add(39, cfeEx.Code);
                msg.Fields.Add(63, cfeEx.Message);
                msg.Fields.Remove(errorFieldsToRemove);
            }
            catch (Exception ex)
            {
                // Any other exception is logged with the request label, and the reply gets the
                // fixed code "96" and a generic text.
                TrxService.Logger.Error(string.Format("Error no esperado procesando mensaje {0}.", messageID), ex);

                if (msg.MessageTypeIdentifier % 2 == 0) msg.MessageTypeIdentifier += 1;
                msg.Fields.Add(39, "96");
                msg.Fields.Add(63, "Error no esperado procesando el mensaje, la transacción fue anulada. Verifique operativa y parámetros del mensaje e intente nuevamente.");
                msg.Fields.Remove(errorFieldsToRemove);
            }

            TrxService.Logger.Info(string.Format("--- Fin procesamiento mensaje {0}, respuesta: {1}", messageID, msg));
            // Fields 4 and 5 are removed only from a reply whose MTI is 310 or 341 and whose field
            // 39, once trimmed, is "96".
            if ((msg.MessageTypeIdentifier == 310 ||
                msg.MessageTypeIdentifier == 341) &&
                msg.Fields[39].ToString().Trim() == "96")
            {
                msg.Fields.Remove(4);
                msg.Fields.Remove(5);
            }
            return msg;
        }

        public void LoadMessageSecuritySchema(string xmlFileName)
        {
            // Replaces the schema that Process gives to incoming messages without one. Messages
            // already being processed keep the schema they were given.
            defaultSecuritySchema = MessageSecuritySchema.GetFromFormatterXmlConfigFile(xmlFileName);
        }

        /// <summary>
        /// Looks up the list for the type in optionalFieldsByType. Every field in that list must be
        /// present, and the first missing one throws a format error naming its number and name. A
        /// type with no list passes.
        /// </summary>
        private bool ValidateRequiredFields(CfeMessageTypes cfeMsgType, Iso8583Message msg)
        {
            if (optionalFieldsByType.ContainsKey(cfeMsgType))
            {
                var camposObl = optionalFieldsByType[cfeMsgType];
                foreach (int idCampo in camposObl)
                    if (!msg.Fields.Contains(idCampo))
                        throw new CfeMessageException(MSG_FORMAT_INVALIDO, string.Format("El campo {0}:{1}, es obligatorio y no fue especificado.", idCampo, InboxUtils.NombreCampo(idCampo)));
            }
            return true;
        }

        /// <summary>
        /// Types with no entry in fieldsToRemoveByType leave the reply unchanged.
        /// </summary>
        private void RemoveConfiguredFields(CfeMessageTypes cfeMsgType, Iso8583Message msg)
        {
            if (fieldsToRemoveByType.ContainsKey(cfeMsgType))
                msg.Fields.Remove(fieldsToRemoveByType[cfeMsgType]);
        }

        /// <summary>
        /// Resolves the terminal to its branch and company and checks that the merchant code
        /// belongs to that branch. An unknown terminal or a wrong merchant throws a
        /// CfeMessageException for the client. A missing branch or company means inconsistent
        /// stored data and throws a BugException. Both out values are set only when the method
        /// returns.
        /// </summary>
        internal static Caja ResolveCashRegister(string caja, string codigoComercio, out Sucursal sucursal, out Empresa empresa)
        {
            // A null merchant code fails here, before any lookup is made.
            if (codigoComercio == null) throw new ArgumentNullException("commerceCode");

            Caja c = Caja.Get(caja);
            if (c == null)
                throw new CfeMessageException(MSG_CAJA_INFORMADA_INV, MSG_CAJA_INFORMADA_NO_EXISTE);

            sucursal = Sucursal.Get(c.IdSucursal);
            if (sucursal == null)
                throw new BugException(string.Format(MSG_SUCURSAL_ID_ERROR_CODER,
                    c.IdSucursal, caja));

            // Only trailing spaces are ignored, so "123  " matches "123" but " 123" does not.
            if (codigoComercio.TrimEnd(' ') != sucursal.CodigoComercio.TrimEnd(' '))
                throw new CfeMessageException(MSG_COMERCIO_INFORMADO_INV, MSG_COMERCIO_INFORMADO_NO_PERTENECE);

            empresa = Empresa.Get(sucursal.IdEmpresa);
            if (empresa == null)
                throw new BugException(string.Format(MSG_EMPRESA_FIRMA_NO_ENCONTRADA_POR_ID_CODER,
                    sucursal.IdEmpresa, sucursal.Id, sucursal.CodigoComercio));

            return c;
        }

        /// <summary>
        /// Checks are made in order terminal, branch, company, and the first disabled one decides
        /// the error. A null Deshabilitada flag counts as enabled.
        /// </summary>
        internal static void ValidateEnabledHierarchy(Caja c, Sucursal sucursal, Empresa empresa)
        {
            if (c == null) throw new ArgumentNullException("caja");
            if (c.Deshabilitada.HasValue && c.Deshabilitada.Value)
                throw new CfeMessageException(MSG_CAJA_INFORMADA_INV, MSG_CAJA_INFORMADA_DESHABILITADA);

            if (sucursal == null) throw new ArgumentNullException("sucursal");
            if (sucursal.Deshabilitada.HasValue && sucursal.Deshabilitada.Value)
                throw new CfeMessageException(MSG_COMERCIO_INFORMADO_INV, MSG_COMERCIO_INFORMADO_DESHABILITADA);

            if (empresa == null) throw new ArgumentNullException("empresa");
            if (empresa.Deshabilitada.HasValue && empresa.Deshabilitada.Value)
                throw new CfeMessageException(MSG_COMERCIO_INFORMADO_INV, MSG_EMPRESA_FIRMA_DESHABILITADA);
        }

        /// <summary>
        /// Accepts an 'E' followed by two digits whose value is 1 to 7 or 20 to 60. For example
        /// "E05" and "E20" pass, while "E15" and "E61" fail.
        /// </summary>
        public static bool ValidRechCom(string motivo)
        {
            if (motivo == null || motivo.Length != 3 || motivo[0] != 'E') return false;

            if (!int.TryParse(motivo.Substring(1), out int m)) return false;
            return (m >= 1 && m <= 7) || (m >= 20 && m <= 60);
        }

        /// <summary>
        /// Splits a string of fixed 53-character blocks, each a 3-character code followed by a
        /// 50-character text, into numbered rejection reasons on the document. For example, a
        /// 106-character string gives two reasons, with orden 1 and 2.
        /// </summary>
        private bool ParseRejectionReasons(CfeRecibido cfeRecibido, long id, string uuid, string rechMotivosCom)
        {
            int strLen = rechMotivosCom.Length;
            // The length must be non-zero, at most 1590 (30 blocks), and a multiple of 53.
            // Anything else is logged and the whole update is refused.
            if (strLen == 0 || strLen > (50*30) + (3*30) || strLen % (50+3) != 0)
            {
                TrxService.Logger.Warn(string.Format("ID={0}, UUID={1}, RECHAZO_COM={2}", id, uuid, rechMotivosCom));
                return false;
            }

            int orden = 1;
            cfeRecibido.MotivosRechazo = new List<MotivoRechazoCfeRecibido>(strLen / (50+3));
            for (int i = 0; i < rechMotivosCom.Length; i += (50+3))
            {
                // Codes are upper-cased before validation, so "e05" is stored as "E05".
                string rechMotCodigo = rechMotivosCom.Substring(i, 3).ToUpper();
                string rechMotGlosa = rechMotivosCom.Substring(i + 3, 50);
                // One invalid code rejects the whole string. MotivosRechazo has already been
                // replaced at this point and may hold the earlier blocks.
                if (!ValidRechCom(rechMotCodigo))
                {
                    TrxService.Logger.Warn(string.Format("Error en motivo '{0}' de rechazo comercial, ID={1}, UUID={2}", id, uuid, rechMotCodigo));
                    return false;
                }

                cfeRecibido.MotivosRechazo.Add(new MotivoRechazoCfeRecibido(cfeRecibido.Id, orden)
                {
                    Motivo = rechMotCodigo,
                    Glosa = rechMotGlosa
                });
                orden += 1;
            }

            return true;
        }

        /// <summary>
        /// Runs inside the caller's transaction and never commits it; the caller must commit. It
        /// saves the document's new state and runs the registered actions for it, then counts the
        /// document as processed in its envelope.
        /// </summary>
        public static void UpdateCfeRecibidoAndSobreRecibido(IDalServices dalServices, ITransactionDescriptor td, CfeRecibido cfeRecibido, string usuario)
        {
            dalServices.UpdateCfeRecibidoEstado(td, cfeRecibido);

            // The "Gestion" trigger runs only when a user is given, in addition to the plain
            // acceptance trigger.
            if (cfeRecibido.Estado == EstadoCfeRecibido.Cumplido)
            {
                ActionRegistry.GetInstance().RunForReceivedCfe(TipoDesencadenadorAccion.AceptacionComercialCfeRecibido, td, cfeRecibido);
                if (!string.IsNullOrEmpty(usuario))
                    ActionRegistry.GetInstance().RunForReceivedCfe(TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido, td, cfeRecibido);
            }
            else if (cfeRecibido.Estado == EstadoCfeRecibido.Rechazo)
            {
                ActionRegistry.GetInstance().RunForReceivedCfe(TipoDesencadenadorAccion.RechazoComercialCfeRecibido, td, cfeRecibido);
                if (!string.IsNullOrEmpty(usuario))
                    ActionRegistry.GetInstance().RunForReceivedCfe(TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion, td, cfeRecibido);

                // On rejection, the document's indicator and its supplier account entry are
                // voided.
                dalServices.AnularCfeIndicador(td, cfeRecibido.IdEmpresa, EntidadIndicador.CfeRecibido, cfeRecibido.Id, cfeRecibido.TipoCfe, false);

                // The document is reloaded so that the account voiding works on stored data; from
                // here on the reloaded object is used.
                cfeRecibido = dalServices.GetCfeRecibido(td, cfeRecibido.Id, false, true, false);
                var anuladoProveedor = ServicesFactoryProvider.GetInstance().GetEntityServices().AnularCfeEstadoCuentaProveedor(td,
                    cfeRecibido, TipoReferencia.CfeRecibido, false, false, null, true, null);
            }

            // The counter is read, incremented and written back within the caller's transaction.
            var sobreRecibido = dalServices.GetSobreRecibido(td, cfeRecibido.IdSobreRecibido, false, false);
            sobreRecibido.CantidadCfeProcesados++;
            // The envelope's second response is built only when the last of its documents is
            // processed. For example, with CantidadComprobantes 3, the third call triggers it.
            if (sobreRecibido.CantidadCfeProcesados == sobreRecibido.CantidadComprobantes)
            {
                // Segunda respuesta
                Services.XmlServices.BuildSobreRecibidoSegundaRespuestaPartes(sobreRecibido, dalServices.GetCfeRecibidoBySobreRecibido(td, sobreRecibido.Id, false, false).ToArray(),
                    dalServices.GetEmpresa(td, sobreRecibido.IdEmpresa));

                // An envelope still Aceptado becomes Procesado, and any other state becomes
                // Rechazado.
                sobreRecibido.Estado = (sobreRecibido.Estado == EstadoSobreRecibido.Aceptado) ? EstadoSobreRecibido.Procesado
                    : EstadoSobreRecibido.Rechazado;
                // Both the counter and the second response are saved here; before the last
                // document, only the counter is saved.
                dalServices.UpdateSobreRecibidoCantidadCfeProcesados(td, sobreRecibido);
                dalServices.UpdateSobreRecibidoSegundaRespuesta(td, sobreRecibido);
            }
            else
                dalServices.UpdateSobreRecibidoCantidadCfeProcesados(td, sobreRecibido);
        }

        /// <summary>
        /// Reads the document id from field 11, the UUID from field 2, the result from field 39 and
        /// the rejection reasons from field 40. Any failure is only logged, because this message
        /// gets no reply.
        /// </summary>
        private void HandleReceiptResponse(Iso8583Message msg)
        {
            try
            {                                           
                // A non-numeric id drops the message without any log entry.
                if (!long.TryParse(msg.Fields[11].ToString(), out long cfeRecibidoId))
                    return;

                string uuid = msg.Fields[2].ToString();
                var cfeRecibido = CfeRecibido.Get(cfeRecibidoId, false, false, false);

                if (cfeRecibido == null)
                {
                    TrxService.Logger.Warn($"CFE recibido id={cfeRecibidoId}, uuid={uuid}, no existe, se ignora mensaje de actualización de estado de sobre.");
                    return;
                }

                // Only a document still in PdteCbi is updated, so a repeated message for an
                // already updated document is ignored.
                if (cfeRecibido.Estado != EstadoCfeRecibido.PdteCbi)
                {
                    TrxService.Logger.Warn($"CFE recibido id={cfeRecibidoId}, uuid={uuid}, estado={cfeRecibido.Estado}, estado no es pendiente de CBI, se ignora mensaje de actualización de estado de sobre.");
                    return;
                }

                // The UUID must match the stored one, so an id that points to a different document
                // is not changed.
                if (cfeRecibido.Uuid != uuid)
                {
                    TrxService.Logger.Warn($"CFE recibido id={cfeRecibidoId}, uuid={uuid}, uuid={cfeRecibido.Uuid} no coincide con el mensaje de actualización de estado de sobre recibido.");
                    return;
                }

                var rechaCom = msg.Fields[39].ToString().Trim();
                // Each accepted result commits in its own transaction.
                IDalServices localDalServices = GetOrCreateDalServices();
                if (rechaCom == CFE_RECIBIDO_ESTADO_RECHAZO_COMERCIAL)
                {
                    cfeRecibido.Estado = EstadoCfeRecibido.Cumplido;
                    using (var td = localDalServices.GetTransactionDescriptor(true))
                    {
                        UpdateCfeRecibidoAndSobreRecibido(localDalServices, td, cfeRecibido, null);
                        td.Transaction.Commit();
                    }
                }
                else if (rechaCom == CFE_RECIBIDO_ESTADO_CUMPLIDO_CON_RECHAZO_COMERCIAL)
                {
                    if (!msg.Fields.Contains(40))
                        TrxService.Logger.Warn($"CFE recibido id={cfeRecibidoId}, uuid={uuid}, mensajge sin especificar campo de motivos de rechazo.");

                    // Invalid reasons leave the stored document and envelope unchanged, because
                    // nothing has been written yet.
                    if (!ParseRejectionReasons(cfeRecibido, cfeRecibidoId, uuid, msg.Fields[40].ToString()))
                        return;

                    cfeRecibido.Estado = EstadoCfeRecibido.Rechazo;
                    using (var td = localDalServices.GetTransactionDescriptor(true))
                    {
                        // The stored reasons are deleted before the new ones are inserted, so a
                        // retry does not duplicate them.
                        localDalServices.DeleteMotRechazoSobreRecibido(td, cfeRecibido);
                        localDalServices.InsertMotRechazoCfeRecibido(td, cfeRecibido);
                        UpdateCfeRecibidoAndSobreRecibido(localDalServices, td, cfeRecibido, null);
                        td.Transaction.Commit();
                    }
                }
                else
                    TrxService.Logger.Warn($"CFE recibido id={cfeRecibidoId}, uuid={uuid}, tipo de aceptación/rechazo={rechaCom} desconocido.");
            }
            catch (Exception ex)
            {
                // Exceptions end here, so Process never sees an error from this path.
                TrxService.Logger.Error(ex);
            }
        }
    }
}

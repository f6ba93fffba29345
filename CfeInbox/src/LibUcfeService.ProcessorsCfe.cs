/*
 * Handles the CFE requests routed to this part of the message handler. Each method resolves the
 * PosCfe for the incoming ISO 8583 message and locks it, so requests for the same point of sale
 * run one at a time. SendMessageAndReceive forwards the message to the Ucfe server, either through
 * a web service client or through the controller's channel, and may attach or strip a QR image.
 * The other three methods build their reply from PosCfe results: assigning a folio, validating
 * structure or resolving an annulment. Three methods share one lazily created Txt2Xml preprocessor
 * guarded by syncLock. Unexpected failures are logged and rethrown as a generic
 * CfeMessageException.
 */
using System;
using System.Globalization;
using Trx.Communication.Channels;
using Trx.Logging;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Inbox;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Controllers;
using Cylarix.LibUcfe.Entities;
using Cylarix.Ucfe.Inbox;

namespace CfeInbox
{
    internal partial class CfeMessageHandler
    {
        #region Privados

        /// <summary>
        /// Envia un mensaje al servidor Ucfe y obtiene su respuesta
        /// </summary>
        /// <param name="message">Mensaje a procesar</param>
        /// <param name="validarSiBandejaValidacionEstaAbilitada">Indica si la bandeja de validacion esta habilitada</param>
        /// <param name="imprimirQr">Indica si debe agregarse el código QR a la respuesta</param>
        /// <returns>Mensaje de respuesta</returns>
        private Iso8583Message SendMessageAndReceive(Iso8583Message message, bool validarSiBandejaValidacionEstaAbilitada, bool imprimirQr)
        {
            Logger.Debug(ResourceStrings.Get(25943));

            PosCfe posCfe = ResolvePosCfe(message);

            try
            {
                // Every method here locks the same posCfe instance, so two requests for one point
                // of sale never interleave, while different points of sale proceed in parallel.
                lock (posCfe)
                {
                    ServerController controllerFrontEnd = posCfe.ConfiguracionCfe.UcfeServerController;

                    // The started-controller check also runs for the web service branch, even
                    // though only the channel branch sends through the controller.
                    if (controllerFrontEnd == null || !controllerFrontEnd.IsStarted)
                        throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(26046));

                    // A caller-supplied field 11 is kept; otherwise Next(1, 999999) yields a value
                    // from 1 to 999998, because the upper bound is exclusive.
                    if (!message.Fields.Contains(11))
                        message.Fields.Add(11, random.Next(1, 999999).ToString(CultureInfo.InvariantCulture));

                    // 0x3C is 60, so preprocessing runs only when the message carries field 60 and
                    // the flag is set.
                    if (message.Fields.Contains(0x3C) && validarSiBandejaValidacionEstaAbilitada)
                    {
                        // Double-checked creation. The outer test skips the lock once the instance
                        // exists, and the inner test stops two threads from both creating it,
                        // since their posCfe locks may differ.
                        if (null == txt2Xml)
                        {
                            lock (syncLock)
                            {
                                if(null == txt2Xml)
                                    txt2Xml = new Txt2Xml();
                            }
                        }

                        txt2Xml.Preprocesar(message);
                    }

                    Iso8583Message response;

                    if (posCfe.Settings.PosConfiguration.HostUcfeEsBandejaWebService)
                    {
                        // A schema already on the request is kept; only a missing one is replaced
                        // by the shared securitySchema.
                        if (null == message.MessageSecuritySchema)
                            message.MessageSecuritySchema = securitySchema;

                        CfeServiceClient client = new CfeServiceClient(ResourceStrings.Get(26113), new System.ServiceModel.EndpointAddress(posCfe.Configuracion.HostUcfe));
                        if (client.ClientCredentials == null)
                            throw new InvalidOperationException();

                        // The web service credentials come from the point of sale configuration,
                        // not from the message.
                        client.ClientCredentials.UserName.UserName = posCfe.Settings.PosConfiguration.UsuarioBandejaWebServices;
                        client.ClientCredentials.UserName.Password = posCfe.Settings.PosConfiguration.ClaveBandejaWebService;
                        RequerimientoParaUcfe requerimientoParaUcfe = InboxUtils.Msg2RequerimientoParaUcfe(message);

                        ReqBody reqBody = new ReqBody()
                        {
                            Req = requerimientoParaUcfe,
                            RequestDate = DateTime.UtcNow.ToString(ResourceStrings.Get(26170)),
                            Tout = posCfe.Configuracion.TimeOutEnvioCfeUsuario,
                            CodTerminal = posCfe.Configuracion.CodigoTerminal,
                            CodComercio = posCfe.Configuracion.CodigoSucursal
                        };

                        posCfe.Settings.Logger?.Info(string.Format(ResourceStrings.Get(26173), message));

                        RespBody respBody;
                        // On success the client is closed; on any failure it is aborted and the
                        // exception is rethrown, reaching the outer catch.
                        try
                        {
                            respBody = client.Invoke(reqBody);
                            client.Close();
                        }
                        catch
                        {
                            client.Abort();
                            throw;
                        }

                        // Only ErrorCode 0 counts as success. Any other code becomes an
                        // ApplicationException carrying the code and the message, or a fallback
                        // text when the message is null; the outer catch then replaces that
                        // exception.
                        if (respBody.ErrorCode == 0)
                        {
                            response = InboxUtils.RespuestaDeUcfe2Msg(respBody.Resp);
                            // The response always gets the shared securitySchema, whatever schema
                            // the request carried.
                            response.MessageSecuritySchema = securitySchema;

                            posCfe.Settings.Logger?.Info(string.Format(ResourceStrings.Get(26300), response));
                        }
                        else
                            throw new ApplicationException(string.Format(ResourceStrings.Get(26427), respBody.ErrorCode, respBody.ErrorMessage ?? ResourceStrings.Get(26540)));
                    }
                    else
                    {
                        // The channel send uses the configured user timeout. WaitCompletion covers
                        // only the send itself; the reply is awaited separately further down.
                        SendRequestHandlerCtrl srhc = controllerFrontEnd.Channel.SendExpectingResponse(message, posCfe.Configuracion.TimeOutEnvioCfeUsuario, false, null);
                        bool success = srhc.WaitCompletion();
                        if (!srhc.Successful)
                        {
                            // The text varies with whether srhc.Message is blank. The logged entry
                            // includes srhc.Error only when one was recorded.
                            string errorMessage = string.Format(ResourceStrings.Get(26571), string.IsNullOrWhiteSpace(srhc.Message) ? ResourceStrings.Get(5398) : ResourceStrings.Get(26658), srhc.Message ?? string.Empty);
                            if (srhc.Error == null)
                                logger.Error(errorMessage);
                            else
                                logger.Error(errorMessage, srhc.Error);

                            throw new CfeMessageException(ResourceStrings.Get(25892), errorMessage);
                        }

                        // A cancelled or expired request is treated as no answer, even after a
                        // successful send.
                        bool resp = srhc.Request.WaitResponse();
                        if (srhc.Request.IsCancelled || srhc.Request.IsExpired)
                            throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(26663));

                        // The reply must be an Iso8583Message; otherwise the received object's
                        // text is appended to the error.
                        response = srhc.Request.ReceivedMessage as Iso8583Message;
                        if (response == null)
                            throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(26736) + srhc.Request.ReceivedMessage);
                    }


                    // For example, with request type 310, a response holding field 61 but not
                    // field 51 gets field 51 set to a QR image built from field 61's text at the
                    // default pixel size. Types other than 300, 310, 330 and 340 never get one.
                    if (imprimirQr && AppConfig.Settings.QrImageFormat != QrImageFormat.NoGenerar && !response.Fields.Contains(51) && response.Fields.Contains(61) && (message.MessageTypeIdentifier == 310
                        || message.MessageTypeIdentifier == 340
                        || message.MessageTypeIdentifier == 300
                        || message.MessageTypeIdentifier == 330))
                        response.Fields.Add(51, PosCfe.ObtenerQrCode((response.Fields[61]).ToString(), AppConfig.Settings.DefaultQrImageInPixels));

                    // 0x33 is 51. When QR output is not requested or is disabled, any field 51 is
                    // removed, including one returned by the server.
                    if (!imprimirQr || AppConfig.Settings.QrImageFormat == QrImageFormat.NoGenerar)
                        if (response.Fields.Contains(0x33))
                            response.Fields.Remove(0x33);

                    return response;
                }
            }
            catch (Exception ex)
            {
                // This catches every exception from the lock block, including CfeMessageException,
                // so the caller sees only the generic text and the details stay in the log.
                Logger.Error(ResourceStrings.Get(26833), ex);
                throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(26833));
            }
        }

        /// <summary>
        /// Procesa un mensaje de consulta numero CFE.
        /// </summary>
        /// <param name="message">Mensaje a procesar</param>
        /// <returns>Mensaje de respuesta</returns>
        private Iso8583Message AssignFolioNumber(Iso8583Message message)
        {
            Logger.Debug(ResourceStrings.Get(26926));

            PosCfe posCfe = ResolvePosCfe(message);

            try
            {
                lock (posCfe)
                {
                    // Field 3 must parse as an integer; the parsed number is cast directly to
                    // TipoCfe.
                    String xTipo = message.Fields[3].ToString();
                    int iTipo;
                    if (!Int32.TryParse(xTipo, out iTipo))
                    {
                        throw new CfeMessageException(ResourceStrings.Get(24514), ResourceStrings.Get(26981));
                    }

                    SerieNumeroCfe serieNumero = posCfe.SiguienteFolioCfeAEmplear((TipoCfe)iTipo);

                    // A null series and number from PosCfe is reported as a CfeMessageException,
                    // not as an empty reply.
                    if (serieNumero == null)
                        throw new CfeMessageException(ResourceStrings.Get(25897), ResourceStrings.Get(27022));

                    // The reply is the request instance itself: fields 39, 5 (number) and 4
                    // (series) are added, and its type becomes 661.
                    message.Fields.Add(39, ResourceStrings.Get(15906));
                    message.Fields.Add(5, serieNumero.Numero.ToString());
                    message.Fields.Add(4, serieNumero.Serie);

                    message.MessageTypeIdentifier = 661;
                    return message;
                }
            }
            catch (CfeMessageException)
            {
                // CfeMessageException passes through with its own codes; only other exceptions are
                // logged and wrapped.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStrings.Get(17275), ex);
                throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(17354));
            }
        }

        /// <summary>
        /// Procesa un mensaje de cfe recibido.
        /// </summary>
        /// <param name="message">Mensaje a procesar</param>
        /// <param name="validarSiBandejaValidacionEstaAbilitada">Indica si la bandeja de validacion esta habilitada</param>
        /// <returns>Mensaje de respuesta</returns>
        private Iso8583Message ValidateCfeStructure(Iso8583Message message, bool validarSiBandejaValidacionEstaAbilitada)
        {
            Logger.Debug(ResourceStrings.Get(27073));

            PosCfe posCfe = ResolvePosCfe(message);

            try
            {
                lock (posCfe)
                {
                    // Unlike SendMessageAndReceive, preprocessing here does not depend on field 60
                    // already being present.
                    if (validarSiBandejaValidacionEstaAbilitada)
                    {
                        if (null == txt2Xml)
                        {
                            lock (syncLock)
                            {
                                if (null == txt2Xml)
                                    txt2Xml = new Txt2Xml();
                            }
                        }

                        txt2Xml.Preprocesar(message);
                    }

                    // Field 60 is read after preprocessing and must be non-empty to be validated.
                    String cfeXml = message.Fields.Contains(0x3C) ? (message.Fields[60]).ToString() : null;

                    if (String.IsNullOrEmpty(cfeXml))
                        throw new CfeMessageException(ResourceStrings.Get(24514), ResourceStrings.Get(27128));

                    EstadoCfe estadocfe = posCfe.ValidarEstructuraCfe(cfeXml);

                    // ApplyResponseToMessage turns the EstadoCfe into the reply, which is then
                    // marked as type 351.
                    Iso8583Message response = ApplyResponseToMessage(estadocfe, message);  
                    response.MessageTypeIdentifier = 351;

                    return response;
                }
            }
            catch (CfeMessageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStrings.Get(27181), ex);
                throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(27262));
            }
        }

        /// <summary>
        /// Procesa un mensaje de anulacion de un cfe recibido.
        /// </summary>
        /// <param name="message">Mensaje a procesar</param>
        /// <param name="validarSiBandejaValidacionEstaAbilitada">Indica si la bandeja de validacion esta habilitada</param>
        /// <returns>Mensaje de respuesta</returns>
        private Iso8583Message ResolveCfeStatus(Iso8583Message message, bool validarSiBandejaValidacionEstaAbilitada)
        {
            Logger.Debug(ResourceStrings.Get(27373));

            PosCfe posCfe = ResolvePosCfe(message);

            try
            {
                lock (posCfe)
                {
                    // Field 2 is checked before preprocessing, so a missing series fails without
                    // running Txt2Xml.
                    String serie = (message.Fields.Contains(2) ? (message.Fields[2]).ToString() : null);

                    if (String.IsNullOrEmpty(serie))
                    {
                        throw new CfeMessageException(ResourceStrings.Get(24514), ResourceStrings.Get(15421));
                    }

                    if (validarSiBandejaValidacionEstaAbilitada)
                    {
                        if (null == txt2Xml)
                        {
                            lock (syncLock)
                            {
                                if (null == txt2Xml)
                                    txt2Xml = new Txt2Xml();
                            }
                        }

                        txt2Xml.Preprocesar(message);
                    }

                    String cfeXml = message.Fields.Contains(0x3C) ? (message.Fields[60]).ToString() : null;

                    if (String.IsNullOrEmpty(cfeXml))
                        throw new CfeMessageException(ResourceStrings.Get(24514), ResourceStrings.Get(27128));

                    // 0x31 is 49 and 0x38 is 56. Both fields are optional and passed as null when
                    // absent.
                    String formatoRespuestaPorParametro = message.Fields.Contains(0x31) ? (message.Fields[49]).ToString() : null;
                    String numeroCfeReferencia = message.Fields.Contains(0x38) ? (message.Fields[56]).ToString() : null;

                    // The final argument is true only when the request type is 340.
                    EstadoCfe estadocfe = posCfe.ValidarAnulacionCfe(serie, cfeXml, numeroCfeReferencia, formatoRespuestaPorParametro, message.MessageTypeIdentifier == 340);

                    Iso8583Message response = ApplyResponseToMessage(estadocfe, message);
                    // The reply from ApplyResponseToMessage is marked as type 311 whatever the
                    // request type was.
                    response.MessageTypeIdentifier = 311;

                    return response;
                }
            }
            catch (CfeMessageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Exceptions other than CfeMessageException are logged with their details and
                // replaced by a generic CfeMessageException.
                Logger.Error(ResourceStrings.Get(15778), ex);
                throw new CfeMessageException(ResourceStrings.Get(25892), ResourceStrings.Get(15827));
            }
        }
        #endregion
    }
}

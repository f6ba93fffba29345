/*
 * Handles one incoming ISO 8583 CFE request and returns the message to send back. ProcessMessage
 * checks the required fields for the message type, then either forwards the message through
 * SendMessageAndReceive or answers it locally (ResolveCfeStatus, ProcessInquiry, ProcessReprint,
 * AssignFolioNumber or ValidateCfeStructure), depending on the type and the committed flag.
 * Signing requests may then be printed. Printing runs on a thread-pool worker, and the caller
 * waits a bounded time for a ManualResetEvent. PrintRepresentation splits a printer string into a
 * printer name, a copy count and extra parameters, and passes them with the CFE XML to
 * PrintingServiceClient. Any exception becomes an error response in fields 39 and 63.
 */
namespace CfeInbox
{
    using System;
    using System.Collections.Specialized;
    using System.Text;
    using System.Threading;
    using Trx.Logging;
    using Trx.Messaging;
    using Trx.Messaging.Iso8583;
    using BelreVex.Cfe.Common;
    using Cylarix.LibUcfe;
    using Cylarix.LibUcfe.Dal;
    using Cylarix.LibUcfe.Entities;
    using Cylarix.LibUcfe.Service;
    using Cylarix.Ucfe.Inbox;
    using RenlaNor.Client.Common;

    internal partial class CfeMessageHandler
    {
        /// <summary>
        /// Process the received message handler.
        /// </summary>
        /// <param name="message">The <see cref="Iso8583Message"/> to be processed</param>
        /// <param name="contingency">When <value>true</value> the incomming message is refered to contigency.</param>
        /// <param name="clientId">The Client Id</param>
        /// <param name="committed">When <value>true</value> the incomming message is refered to committed.</param>
        /// <param name="certified">When <value>true</value> this is a certified voucher.</param>
        /// <returns>The outgoing message.</returns>
        /// <exception cref="System.ArgumentNullException"> when <paramref name="message"/> is null.</exception>
        public Iso8583Message ProcessMessage(Iso8583Message message, bool contingency, string clientId, bool committed, bool certified)
        {
            if (message == null)
            {
                throw new ArgumentNullException("m");
            }

            // The schema is set before processing and again before returning, because the handlers
            // can replace message with a response object that has no schema.
            if (message.MessageSecuritySchema == null)
            {
                message.MessageSecuritySchema = this.securitySchema;
            }

            this.logger.Info(string.Format("{0}: Mensaje UCFE recibido: {1}", clientId, message));
            // The ISO message type identifier is cast directly to the enum, so each
            // CfeMessageTypes value must equal its wire MTI.
            var tipoMessage = (CfeMessageTypes)message.MessageTypeIdentifier;
            try
            {
                // When validation returns false, the switch is skipped, but RemoveFieldsForType
                // still runs and the message goes back without further processing.
                if (this.ValidateRequiredFields(tipoMessage, message))
                {
                    switch (tipoMessage)
                    {
                        case CfeMessageTypes.SolicitudDeFirmaDeCfeReq:
                        case CfeMessageTypes.SolicitudDeFirmaDeCfeBatchReq:
                            string impresora = null;
                            // The addenda is read before the message is forwarded or resolved,
                            // because the later message may be a different object without field
                            // 56.
                            var adenda = message.Fields.Contains(56)
                                             ? message.Fields[56].ToString()
                                             : null;
                            // In contingency mode with no field 56, the addenda is taken from
                            // field 60: everything from the first occurrence of the marker string
                            // onward, with every occurrence of the marker removed. This assumes
                            // field 60 is present in that case.
                            if (adenda == null && contingency && message.Fields[60].ToString().Contains(ResourceStrings.GetString(27462)))
                            {
                                var xml = message.Fields[60].ToString();
                                adenda = xml.Substring(xml.IndexOf(ResourceStrings.GetString(27462), StringComparison.Ordinal)).Replace(ResourceStrings.GetString(27462), string.Empty);
                            }

                            // Field 50 carries a printer string for local use only. It is removed
                            // so that it does not travel with the forwarded or resolved message.
                            if (message.Fields.Contains(50))
                            {
                                impresora = message.Fields[50].ToString();
                                message.Fields.Remove(50);
                            }

                            // Uncommitted requests are settled through ResolveCfeStatus. Committed
                            // ones go through SendMessageAndReceive, which gets the certified flag
                            // that ResolveCfeStatus does not.
                            if (!committed)
                                message = this.ResolveCfeStatus(
                                    message,
                                    contingency);
                            else
                                message = this.SendMessageAndReceive(
                                    message,
                                    contingency,
                                    certified);

                            // Printing happens only when it is enabled, the response code in field
                            // 39 matches one of two success codes, and the numeric type in field 3
                            // is below 200. For example, "101" prints and "201" does not.
                            // int.Parse throws on a non-numeric field 3, and that exception is
                            // handled by the generic catch below.
                            if (AppConfig.Settings.EnablePrinting &&
                                ((message.Fields[39].ToString() ==
                                  ResourceStrings.GetString(15906) ||
                                  message.Fields[39].ToString() ==
                                  ResourceStrings.GetString(15911)) &&
                                 int.Parse(message.Fields[3].ToString()) < 200))
                            {
                                // A printer from the request's field 50 takes precedence.
                                // Otherwise the configured printer string is built, and when none
                                // is configured nothing is printed. A print that does not finish
                                // within the timeout only logs a warning; the response is still
                                // returned.
                                var posCfe = this.ResolvePosCfe(message);
                                if (!string.IsNullOrEmpty(impresora))
                                {
                                    if (!this.SendToPrinter(message, impresora, adenda, posCfe))
                                        this.Logger.Warn(string.Format(ResourceStrings.GetString(27479), clientId));
                                }
                                else
                                {
                                    impresora = this.BuildPrinterParameters(posCfe);
                                    if (!string.IsNullOrEmpty(impresora))
                                    {
                                        if (!this.SendToPrinter(message, impresora, adenda, posCfe))
                                            this.Logger.Warn(string.Format(ResourceStrings.GetString(27479), clientId));
                                    }
                                }
                            }

                            break;

                        case CfeMessageTypes.ConsultaEstadoCfeReq:
                            // For this type and the next two, committed requests are forwarded,
                            // and uncommitted ones are answered locally by the matching handler.
                            message = committed ? SendMessageAndReceive(message,
                                                                        contingency,
                                                                        certified) : ProcessInquiry(message);
                            break;

                        case CfeMessageTypes.ReimpresionCfeReq:
                            message = ProcessReprint(message);
                            break;

                        case CfeMessageTypes.ConsultaSiguienteNumeroReq:
                            message = committed ? SendMessageAndReceive(message,
                                                                        contingency,
                                                                        certified) : AssignFolioNumber(message);
                            break;

                        case CfeMessageTypes.ValidarCfeReq:
                            message = committed ? SendMessageAndReceive(message,
                                                                        contingency,
                                                                        certified) : ValidateCfeStructure(message,
                                                                                                          contingency);
                            break;

                        default:
                            message = this.SendMessageAndReceive(message,
                                                                 contingency,
                                                                 certified);
                            break;
                    }
                }

                this.RemoveFieldsForType(tipoMessage, message);
            }
            catch (CfeMessageException e)
            {
                // Request MTIs are even and responses are odd, so an even MTI is turned into its
                // response. For example, 200 becomes 201, and an already odd MTI is left
                // unchanged. The message at this point may already be a handler's response,
                // because message is reassigned inside the try.
                if (message.MessageTypeIdentifier % 2 == 0)
                {
                    message.MessageTypeIdentifier += 1;
                }

                // The exception's code and text become the response code and message, and
                // errorRemovedFields are stripped from the error reply.
                message.Fields.Add(39, e.Code);
                message.Fields.Add(63, e.Message);
                message.Fields.Remove(this.errorRemovedFields);
            }
            catch (Exception e)
            {
                this.logger.Error(string.Format("{0}: Excepción inesperada", clientId), e);
                if (message.MessageTypeIdentifier % 2 == 0)
                {
                    message.MessageTypeIdentifier += 1;
                }

                // Unexpected exceptions are logged with their details, but the reply carries only
                // a fixed code and text.
                message.Fields.Add(39, ResourceStrings.GetString(25892));
                message.Fields.Add(63, ResourceStrings.GetString(27740));
                message.Fields.Remove(this.errorRemovedFields);
            }

            if (message.MessageSecuritySchema == null)
            {
                message.MessageSecuritySchema = this.securitySchema;
            }

            this.logger.Info(string.Format("{0}: Mensaje UCFE enviado: {1}", clientId, message));
            return message;
        }

        /// <summary>
        /// Queues the print on the thread pool and blocks for up to PrintingTimeout. The result is
        /// true if the worker signalled the event in time. A false result does not cancel the
        /// print, which keeps running in the background.
        /// </summary>
        private bool SendToPrinter(Iso8583Message message, string printer, string adenda, PosCfe posCfe)
        {
            var parameters = new PrintingParameters
                    {
                        Msg = message,
                        Adenda = adenda,
                        Impresora = printer,
                        PosCfe = posCfe
                    };
            ThreadPool.QueueUserWorkItem(this.PrintWorker, parameters);
            return parameters.ManualResetEvent.WaitOne(AppConfig.Settings.PrintingTimeout);
        }

        /// <summary>
        /// Thread-pool callback for SendToPrinter. PrintDocument catches its own exceptions, so the
        /// event is set even when printing fails, and the waiting caller is released early instead
        /// of waiting out the timeout.
        /// </summary>
        private void PrintWorker(object state)
        {
            var printingParameters = state as PrintingParameters;
            if (printingParameters == null)
                return;

            this.PrintDocument(printingParameters.Msg, printingParameters.Impresora,
                               printingParameters.Adenda, printingParameters.PosCfe);
            printingParameters.ManualResetEvent.Set();
        }

        /// <summary>
        /// Answers a status inquiry locally. The CFE is identified either by series (field 4) plus
        /// number (field 5), which must come together and also need a valid type in field 3, or
        /// else by field 2. The found status is written into the same message, which becomes MTI
        /// 361.
        /// </summary>
        private Iso8583Message ProcessInquiry(Iso8583Message message)
        {
            this.Logger.Debug("Procesando RequestEstadoCfe");
            var posCfe = this.ResolvePosCfe(message);
            if (message.Fields.Contains(4) && !message.Fields.Contains(5))
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(27881));
            }

            if (message.Fields.Contains(5) && !message.Fields.Contains(4))
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(27994));
            }

            // The stored XML is returned in field 60 only when the request's field 60,
            // lower-cased, contains the requested marker.
            var xmlActual = message.Fields.Contains(60) &&
                            message.Fields[60].ToString().ToLower().Contains(ResourceStrings.GetString(28107));
            EstadoCfe estadoCfe;
            if (message.Fields.Contains(4) && message.Fields.Contains(5))
            {
                if (!message.Fields.Contains(3))
                {
                    throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(28170));
                }

                int tipoCfe;
                int numeroCfe;
                if (!int.TryParse(message.Fields[3].ToString(), out tipoCfe) ||
                    !Enum.IsDefined(typeof(CfeTypes), tipoCfe))
                {
                    throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(26981));
                }

                // The number is parsed as an int here, while ProcessReprint parses it as a long.
                if (!int.TryParse(message.Fields[5].ToString(), out numeroCfe))
                {
                    throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(28225));
                }

                estadoCfe = posCfe.cd016a843b3bde56c7e7b28fcf17502c7.ca2e6d286551bfe285fad3c83776c1748(
                    new SerieNumeroCfe
                    {
                        Serie = message.Fields[4].ToString(),
                        Numero = numeroCfe,
                        TipoCfe = (Cylarix.LibUcfe.Entities.TipoCfe)tipoCfe
                    });
            }
            else if (message.Fields.Contains(2))
            {
                estadoCfe = posCfe.cd016a843b3bde56c7e7b28fcf17502c7.ca2e6d286551bfe285fad3c83776c1748(message.Fields[2].ToString());
            }
            else
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(24519));
            }

            // A lookup that reports an error becomes a CfeMessageException with the lookup's own
            // message text, so ProcessMessage turns it into an error reply.
            if (estadoCfe.Error)
            {
                throw new CfeMessageException(ResourceStrings.GetString(25897), estadoCfe.Mensaje);
            }

            // Identifier fields 3, 4 and 5 are rewritten from the stored record, with numbers in
            // invariant culture, whichever way the CFE was looked up.
            message.Fields.Add(4, estadoCfe.SerieNumeroCfe.Serie.Trim());
            message.Fields.Add(5, estadoCfe.SerieNumeroCfe.Numero.ToString(System.Globalization.CultureInfo.InvariantCulture));
            message.Fields.Add(3, ((int)estadoCfe.SerieNumeroCfe.TipoCfe).ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(estadoCfe.FechaFirma))
            {
                message.Fields.Add(53, estadoCfe.FechaFirma);
            }

            if (!string.IsNullOrEmpty(estadoCfe.CodigoSeguridad))
            {
                message.Fields.Add(52, estadoCfe.CodigoSeguridad);
            }

            if (!string.IsNullOrEmpty(estadoCfe.Mensaje))
            {
                message.Fields.Add(63, estadoCfe.Mensaje);
            }

            if (xmlActual && !string.IsNullOrEmpty(estadoCfe.Xml))
            {
                message.Fields.Add(60, estadoCfe.Xml);
            }

            // When the stored status has no response code, a default success code is used.
            message.Fields.Add(39, estadoCfe.CodigoRespuesta ?? ResourceStrings.GetString(15911));
            message.MessageTypeIdentifier = 361;
            return message;
        }

        /// <summary>
        /// Builds a printer string from the POS configuration: the configured printer, a suffix for
        /// roll or A4 format when one is set, then the copies separator and the copies value when
        /// present. The result is null when no printer is configured. PrintRepresentation later
        /// splits this same string, so the suffixes must use its separators.
        /// </summary>
        private string BuildPrinterParameters(PosCfe posCfe)
        {
            if (posCfe.Configuracion.Impresora != null)
            {
                var impresora = posCfe.Configuracion.Impresora;
                if (posCfe.Configuracion.FormatoImpresion.HasValue)
                {
                    if (posCfe.Configuracion.FormatoImpresion ==
                        Cylarix.LibUcfe.FormatoImpresion.Rollo)
                    {
                        impresora += ResourceStrings.GetString(28270);
                    }
                    else if (posCfe.Configuracion.FormatoImpresion ==
                             Cylarix.LibUcfe.FormatoImpresion.A4)
                    {
                        impresora += ResourceStrings.GetString(28299);
                    }
                }

                if (!string.IsNullOrEmpty(posCfe.Configuracion.Copias))
                {
                    impresora = impresora + ResourceStrings.GetString(28332) +
                                posCfe.Configuracion.Copias;
                }

                return impresora;
            }

            return null;
        }

        /// <summary>
        /// Reprints a stored CFE and answers with MTI 371 and a success code. Unlike
        /// ProcessInquiry, field 2 is preferred over series and number, and field 3 is required in
        /// every case but only checked to be numeric, not to be a defined CfeTypes value.
        /// </summary>
        private Iso8583Message ProcessReprint(Iso8583Message message)
        {
            this.Logger.Debug("Procesando RequestInformacionCfe");
            var posCfe = this.ResolvePosCfe(message);
            // Field 50 is not removed here, unlike in the signing path.
            var impresora = message.Fields.Contains(50)
                              ? message.Fields[50].ToString()
                              : this.BuildPrinterParameters(posCfe);
            if (string.IsNullOrEmpty(impresora))
            {
                // Se ha solicitado obtener informancion de un comprobante a imprimir pero no hay ninguna impresora configurada.
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(24163));
            }

            if (!message.Fields.Contains(3))
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(28412));
            }

            int tipoCfe;
            if (!int.TryParse(message.Fields[3].ToString(), out tipoCfe))
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(16364));
            }

            EstadoCfe estadoCfe;
            if (message.Fields.Contains(2))
            {
                estadoCfe = posCfe.cd016a843b3bde56c7e7b28fcf17502c7.ca2e6d286551bfe285fad3c83776c1748(message.Fields[2].ToString());
            }
            else if (message.Fields.Contains(4) && message.Fields.Contains(5))
            {
                estadoCfe = posCfe.cd016a843b3bde56c7e7b28fcf17502c7.ca2e6d286551bfe285fad3c83776c1748(
                    new SerieNumeroCfe
                    {
                        Serie = message.Fields[4].ToString(),
                        Numero = long.Parse(message.Fields[5].ToString()),
                        TipoCfe = (Cylarix.LibUcfe.Entities.TipoCfe)tipoCfe
                    });
            }
            else
            {
                throw new CfeMessageException(ResourceStrings.GetString(24514), ResourceStrings.GetString(24519));
            }

            if (estadoCfe.Error)
            {
                throw new CfeMessageException(ResourceStrings.GetString(25897), estadoCfe.Mensaje);
            }

            // Printing is synchronous here, with no timeout, and it uses the addenda stored with
            // the CFE rather than one from the request.
            this.PrintRepresentation(estadoCfe.Xml, estadoCfe.CodigoSeguridad, estadoCfe.Adenda, posCfe, impresora);
            message.Fields.Add(39, ResourceStrings.GetString(15906));
            message.MessageTypeIdentifier = 371;
            return message;
        }

        /// <summary>
        /// Prints using the CFE XML (field 60) and security code (field 52) from the processed
        /// message. Either is passed as null when absent. Every exception is logged and swallowed,
        /// so a print failure never reaches the request flow.
        /// </summary>
        private void PrintDocument(Iso8583Message message, string printer, string adenda, PosCfe posCfe)
        {
            try
            {
                this.Logger.Debug(ResourceStrings.GetString(15916));
                var xml = message.Fields.Contains(60)
                              ? message.Fields[60].ToString()
                              : null;
                var securityCode = message.Fields.Contains(52)
                                       ? message.Fields[52].ToString()
                                       : null;
                // UtcNow is used to time the print for the debug log.
                var startTime = DateTime.UtcNow;
                this.PrintRepresentation(xml, securityCode, adenda, posCfe, printer);
                this.Logger.Debug(string.Format(ResourceStrings.GetString(15975), (DateTime.UtcNow - startTime).TotalMilliseconds));
            }
            catch (Exception e)
            {
                this.Logger.Error(ResourceStrings.GetString(16147), e);
            }
        }

        /// <summary>
        /// Prints one CFE. The printer string is split on the printer-parameter separator: element
        /// 0 is the printer name, and each further element is a name/value pair split on the
        /// name-value separator.
        /// </summary>
        private void PrintRepresentation(string xml, string securityCode, string adenda, PosCfe posCfe, string printer)
        {
            var impresiones = printer.Split(ParametrosBaseGenRepImpresa.SeparadorParametrosImpresora);
            if (impresiones.Length == 0)
            {
                return;
            }

            var copies = 1;
            NameValueCollection parametros = null;
            if (impresiones.Length > 1)
            {
                for (var index = 1; index < impresiones.Length; index++)
                {
                    // A pair without a value is skipped. Names are lower-cased, and the copies
                    // pair sets the copy count instead of being added as a parameter.
                    var parametro = impresiones[index].Split(ParametrosBaseGenRepImpresa.SeparadorNombreValorParametro);
                    if (parametro.Length < 2)
                    {
                        continue;
                    }

                    var nombre = parametro[0].ToLower();

                    if (nombre == ResourceStrings.GetString(28453))
                    {
                        // Copies stays 1 unless a copies parameter is present.
                        int.TryParse(parametro[1], out copies);
                        continue;
                    }

                    // The collection is created only when a parameter is present, so Parametros
                    // stays null when the printer string has no extra pairs.
                    if (parametros == null)
                    {
                        parametros = new NameValueCollection();
                    }

                    // Values are also lower-cased before they are added.
                    parametros.Add(nombre, parametro[1].ToLower());
                }
            }

            var pos = posCfe.cd016a843b3bde56c7e7b28fcf17502c7.cf7cf45ebdcd0b54637bcf64d522dd41f();
            // Combines the CFE data with the POS publication and formatting settings and requests
            // the matrix format as the preferred representation.
            var paramImpresora = new ParametrosBaseGenRepImpresa
            {
                Adenda = adenda,
                CodigoSeguridad = securityCode,
                ResolucionDgi = pos.ResolucionDgi,
                SitioPublicacion = pos.SitioPublicacion,
                UrlPublicacionCfeDgi = pos.UrlPublicacionCfeDgi,
                FormatoPreferido = FormatoRepresentacionImpresa.Matricial,
                Xml = xml,
                Parametros = parametros,
                FormateoDecimales = pos.FormateoDecimales,
                CodigoComercio = pos.CodigoSucursal
            };

            // The client is given both configured printing-service addresses and the runtime's
            // test flag.
            var printingServiceClient = new PrintingServiceClient(
                new[]
                {
                    AppConfig.Settings.PrintingServiceDir1,
                    AppConfig.Settings.PrintingServiceDir2
                },
                RuntimeContext.GetCurrent().EsUcfeTest);
            printingServiceClient.Imprimir(paramImpresora, impresiones[0], copies);
        }
    }
}

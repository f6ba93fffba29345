/*
 * Turns incoming inbox requests into buffers and builds the database channel that stores ISO 8583
 * messages as stored-procedure parameters. It also checks a message's required fields, resolves
 * and caches the POS client for a branch and terminal, and copies a UCFE response onto the
 * message. ConvertXmlToBuffer routes each XML document to one handler by its root element name.
 * ApplyResponseToMessage relies on RemoveFieldsForType so the request's earlier fields are cleared
 * before response fields are added. ResolvePosCfe shares the posCache dictionary, guarded by a
 * lock, across calls.
 */
using System;
using System.Linq;
using System.Xml;
using System.Globalization;

using Trx.Buffer;
using Trx.Messaging.Iso8583;
using Trx.Coordination.TupleSpace;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Database;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Inbox;

using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;

namespace CfeInbox
{

    internal partial class CfeMessageHandler
    {
        private IBuffer ConvertXmlToBuffer(string contenidoBufferInbox)
        {
            Logger.Debug("TransformarContenidoBufferInbox@BufferInbox");
            try
            {
                var doctodXml = new XmlDocument();
                // LoadXml throws on malformed text, and the catch below turns that into a logged
                // error and a null result.
                doctodXml.LoadXml(contenidoBufferInbox);
                if (doctodXml.DocumentElement==null)
                    throw new
                        ApplicationException("TransformarContenidoBufferInbox: Documento XML sin DocumentElement");
                string txtConvertido;
                // Each supported root element name selects exactly one handler, and every handler
                // returns the text that becomes the buffer's content; the names are matched
                // case-sensitively as exact strings.
                switch (doctodXml.DocumentElement.Name)
                {
                    case "Ucfe.Inbox.EnvioCfeTxt" :
                        txtConvertido = ProcessRequest(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeTxt_v2":
                        txtConvertido = SignAndSendCfe(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeTxt_v3_1":
                        txtConvertido = GetCfeStatus(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeTxt_v3_2":
                        txtConvertido = GetCfeStatusByUid(doctodXml);
                        break;
                    case "Ucfe.Inbox.RespuestaDgiTxt" :
                        txtConvertido = GetNextCfeFolio(doctodXml);
                        break;
                    case "Ucfe.Inbox.ConsultaEstadoCfeTxt":
                        txtConvertido = GetConnectionStatus(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeXml":
                        txtConvertido = ResolveCertificateKey(doctodXml); 
                        break;
                    case "Ucfe.Inbox.ResolucionContingenciaTxt":
                        txtConvertido = GetPos2000InitialData(doctodXml);
                        break;
                    case "Ucfe.Inbox.RespuestaDgiXml":
                        txtConvertido = SendCfeFileToPos2000(doctodXml);
                        break;
                    case "Ucfe.Inbox.ResolucionContingenciaXml":
                        txtConvertido = QueryPos2000Document(doctodXml);
                        break;
                    case "Ucfe.Inbox.ConsultaEstadoCfeXml":
                        txtConvertido = CheckCfeFile(doctodXml);
                        break;
                    case "Ucfe.Inbox.ConsultaEstadoRecepcion":
                        txtConvertido = VerifyCfeRecord(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeRestXml":
                        txtConvertido = GetTransactionStatus(doctodXml);
                        break;
                    case "Ucfe.Inbox.RespuestaDgiRestXml":
                        txtConvertido = QueryTerminalState(doctodXml);
                        break;
                    case "Ucfe.Inbox.RespuestaSobreRestXml":
                        txtConvertido = SaveQrCodeToFile(doctodXml);
                        break;
                    case "Ucfe.Inbox.ConsultaQrBase64":
                        txtConvertido = GetQrCodeBase64(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeFirmado":
                        txtConvertido = SubmitCfe(doctodXml);
                        break;
                    case "Ucfe.Inbox.EnvioCfeNumerado":
                        txtConvertido = SubmitCfeByNumber(doctodXml);
                        break;
                    default:
                        // An unknown root name throws here, but it is caught below, so the caller
                        // sees null rather than an exception.
                        throw new ApplicationException(string.Format("TransformarContenidoBufferInbox: DocumentElement '{0}' no soportado", doctodXml.DocumentElement.Name));
                }
                // The converted text is written into a fresh single-chunk buffer, so each call
                // returns its own buffer.
                var buffer = new SingleChunkBuffer();
                buffer.Write(false, txtConvertido);
                return buffer;
            }
            catch (Exception e)
            {
                Logger.Error("TransformarContenidoBufferInbox@BufferInbox", e);
                // Null is the only failure signal: XML parse errors, a missing root, an
                // unsupported root and any handler exception all end here after being logged.
                return null;
            }
        }

        private SqlDatabaseChannel CreateSqlInboxChannel()
        {
            //Definición del pipeline de destino
            var pipelineDestino = new Pipeline();
            // The sink maps the message type identifier and each listed ISO field number to a
            // named database parameter; parameter names follow the pattern pFieldBit plus the
            // three-digit field number.
            var iso8583ChannelForDb = new Iso8583MessageToDatabaseSink
            {
                MessageTypeIdentifierParameterName = "pMessageTypeIdentifier"
            };
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(2, "pFieldBit002");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(3, "pFieldBit003"); //Tipo de documento
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(4, "pFieldBit004"); //Serie
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(5, "pFieldBit005"); //Número
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(11, "pFieldBit011");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(12, "pFieldBit012");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(13, "pFieldBit013");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(39, "pFieldBit039"); //Código de respuesta
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(40, "pFieldBit040");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(41, "pFieldBit041"); //Identificador de POS
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(42, "pFieldBit042"); //Identificador de comercio
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(43, "pFieldBit043"); //Autorización CAE
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(44, "pFieldBit044"); //Número desde CAE
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(45, "pFieldBit045"); //Número hasta CAE
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(46, "pFieldBit046"); //Vencimiento CAE
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(47, "pFieldBit047");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(48, "pFieldBit048");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(49, "pFieldBit049");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(50, "pFieldBit050");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(51, "pFieldBit051");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(52, "pFieldBit052"); //Código de seguridad
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(54, "pFieldBit054");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(56, "pFieldBit056");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(58, "pFieldBit058");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(60, "pFieldBit060");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(61, "pFieldBit061");
            iso8583ChannelForDb.MapFieldNumberToDatabaseParameter(63, "pFieldBit063");
            // The sink is the only stage pushed onto the destination pipeline.
            pipelineDestino.Push(iso8583ChannelForDb);

            // A new tuple space for receive descriptors is created per channel, so channels built
            // by separate calls do not share it.
            var databaseChannel = new SqlDatabaseChannel(pipelineDestino, new TupleSpace<ReceiveDescriptor>())
            {
                ConnectionString = AppConfig.Settings.SqlInboxConnectionString,
                DatabaseReadPollInMs =
                    AppConfig.Settings.SqlInboxDatabaseReadPollInMs <= 0
                        ? 5000
                        : AppConfig.Settings.SqlInboxDatabaseReadPollInMs,
                Name = "CfeTextoPlanoDestino"
            };
            return databaseChannel;
        }

        private bool ValidateRequiredFields(CfeMessageTypes tipoMensaje, Iso8583Message mensaje)
        {
            // Message types with no entry in requestFieldMap pass without any check.
            if (requestFieldMap.ContainsKey(tipoMensaje))
            {
                int[] campos = requestFieldMap[tipoMensaje];
                // Fields are checked in the order the map lists them, and the first missing one
                // stops the check with a CfeMessageException naming the field number and its name
                // from InboxUtils.
                foreach (var campoNumero in campos)
                    if (!mensaje.Fields.Contains(campoNumero))
                        throw new CfeMessageException(CodigoError.MaximoLargoExcedido.ToString(),string.Format("Campo requerido [{0}.{1}] no fue especificado", campoNumero, InboxUtils.NombreCampo(campoNumero)));
            }
            // The result is true whenever no exception is thrown, so callers only need to handle
            // the exception path.
            return true;
        }

        //Elimina campos que corresponden a la versión anterior.
        private void RemoveFieldsForType(CfeMessageTypes tipoMensaje, Iso8583Message mensaje)
        {
            // Types without an entry in fieldsToRemoveByType leave the message unchanged.
            if (fieldsToRemoveByType.ContainsKey(tipoMensaje))
                mensaje.Fields.Remove(fieldsToRemoveByType[tipoMensaje]);
        }

        private PosCfe ResolvePosCfe(Iso8583Message mensaje)
        {
            string branchCode = mensaje.Fields[42].ToString();
            string terminalCode = mensaje.Fields[41].ToString();
            // The cache key combines field 42 (branch) and field 41 (terminal), so each branch and
            // terminal pair gets at most one cached client.
            var key = BuildKeyString(branchCode, terminalCode);
            // The lock covers both the lookup and the insert, so two concurrent calls for the same
            // key cannot both create and add a client.
            lock (posCache)
            {
                if (posCache.ContainsKey(key))
                    return posCache[key];
                // On a cache miss, the first configuration whose terminal and branch codes both
                // match is used, and the comparison is exact.
                ConfiguracionPosCfe configuracionPosCfe = posConfigurations
                    .FirstOrDefault(c => (c.CodigoTerminal.Equals(terminalCode) &&
                                        c.CodigoSucursal.Equals(branchCode)));
                if (configuracionPosCfe == null)
                    throw new CfeMessageException(CodigoError.CERR, "No se pudo obtener id pos");
                try
                {
                    // A client is cached only after its constructor succeeds, so a failed
                    // initialization is retried on the next call for the same key.
                    var clienteCfe = new PosCfe(configuracionPosCfe);
                    posCache.Add(key, clienteCfe);
                    return clienteCfe;
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("EnviarMensajeCfe@LibUcfeServicio:{0}", key), e);
                    // The original exception is logged with the key, and the caller receives a
                    // generic CERR error instead.
                    throw new CfeMessageException(CodigoError.CERR, "Se produjo un error al inicializar el cliente Pos Cfe");
                }
            }
        }

        private Iso8583Message ApplyResponseToMessage(EstadoCfe respuestaUcfe, Iso8583Message mensaje)
        {
            // A null response and an error response both end in a CfeMessageException, so the
            // message is only modified on success.
            if (respuestaUcfe == null)
                throw new CfeMessageException(CodigoError.CERR, "Se produjo un error al obtener respuesta");
            if (respuestaUcfe.Error)
            {
                // An empty response code falls back to Cfe.ErrorDesconocido, and an empty error
                // text falls back to a generic message.
                string codigo = string.IsNullOrEmpty(respuestaUcfe.CodigoRespuesta)
                    ? "Cfe.ErrorDesconocido"
                    : respuestaUcfe.CodigoRespuesta;
                if (string.IsNullOrEmpty(respuestaUcfe.Mensaje))
                    throw new CfeMessageException(codigo, "Se produjo un error al obtener respuesta");
                throw new CfeMessageException(codigo, respuestaUcfe.Mensaje);

            }
            // Fields from the request's earlier version are removed first, so the response values
            // below are added to a message without them.
            RemoveFieldsForType((CfeMessageTypes)mensaje.MessageTypeIdentifier, mensaje);
            if (!string.IsNullOrEmpty(respuestaUcfe.Mensaje))
                mensaje.Fields.Add(63, respuestaUcfe.Mensaje);
            if (!string.IsNullOrEmpty(respuestaUcfe.DatosQr))
            {
                // When QR data is present, field 61 holds the raw data and field 51 holds the QR
                // code produced from it at the configured default pixel size.
                mensaje.Fields.Add(61, respuestaUcfe.DatosQr);
                mensaje.Fields.Add(51, PosCfe.ObtenerQrCode(respuestaUcfe.DatosQr, AppConfig.Settings.DefaultQrImageInPixels));
            }
            // Field 39 defaults to "00" when the response has no code.
            mensaje.Fields.Add(39,
                string.IsNullOrEmpty(respuestaUcfe.CodigoRespuesta) ? "00" : respuestaUcfe.CodigoRespuesta);
            if (respuestaUcfe.SerieNumeroCfe != null)
            {
                // Document type and number are cast to int and formatted with the invariant
                // culture, so they are plain digit strings such as "101" with no group separators;
                // the series is trimmed of surrounding spaces.
                mensaje.Fields.Add(3, ((int)respuestaUcfe.SerieNumeroCfe.TipoCfe).ToString(CultureInfo.InvariantCulture));
                mensaje.Fields.Add(4, respuestaUcfe.SerieNumeroCfe.Serie.Trim());
                mensaje.Fields.Add(5, ((int)respuestaUcfe.SerieNumeroCfe.Numero).ToString(CultureInfo.InvariantCulture));
            }
            // Only the authorization text is optional within the CAE data; the range bounds and
            // the expiry are always written when the CAE data is present.
            if (respuestaUcfe.DatosCae != null)
            {
                if (!string.IsNullOrEmpty(respuestaUcfe.DatosCae.Autorizacion))
                    mensaje.Fields.Add(43, respuestaUcfe.DatosCae.Autorizacion);
                mensaje.Fields.Add(44, respuestaUcfe.DatosCae.NumeroDesde.ToString(CultureInfo.InvariantCulture));
                mensaje.Fields.Add(45, respuestaUcfe.DatosCae.NumeroHasta.ToString(CultureInfo.InvariantCulture));
                // The date is built by joining year, month and day as zero-padded numbers in that order.
                mensaje.Fields.Add(46, string.Format("{0:D4}{1:D2}{2:D2}", respuestaUcfe.DatosCae.Vencimiento.Year, respuestaUcfe.DatosCae.Vencimiento.Month, respuestaUcfe.DatosCae.Vencimiento.Day));
            }
            // The remaining optional fields (security code, certificate, XML and signature date)
            // are added only when they are not null or empty.
            if (!string.IsNullOrEmpty(respuestaUcfe.CodigoSeguridad))
                mensaje.Fields.Add(52, respuestaUcfe.CodigoSeguridad);
            if (!string.IsNullOrEmpty(respuestaUcfe.Certificado))
                mensaje.Fields.Add(57, respuestaUcfe.Certificado);
            if (!string.IsNullOrEmpty(respuestaUcfe.Xml))
                mensaje.Fields.Add(60, respuestaUcfe.Xml);
            if (!string.IsNullOrEmpty(respuestaUcfe.FechaFirma))
                mensaje.Fields.Add(53, respuestaUcfe.FechaFirma);
            return mensaje;
        }

    }
}

/*
 * Runs a TCP server for point-of-sale terminals and keeps one PosCfe per branch and terminal pair.
 * The constructor reads the terminal list from the application settings and builds a
 * ConfiguracionPosCfe for each entry, using the terminal's own configuration or a clone of the
 * default; it also prepares the message field maps and the security schema. RunListener loops on
 * the channel's tuple space, hands each received string to ConvertXmlToBuffer and sends the
 * resulting buffer back over the same connection. ResolvePosCfe finds the branch and cashier in a
 * request document and builds the matching PosCfe on first use, caching it under a
 * "branch:terminal" key; error replies come from the BuildResultMessage helpers.
 */
namespace CfeInbox
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Linq;
    using System.Xml.Xsl;
    using System.Reflection;
    using System.Xml.XPath;
    using System.ServiceModel;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using Trx.Buffer;
    using Trx.Logging;
    using Trx.Exceptions;
    using Trx.Messaging;
    using Trx.Utilities.Dom2Obj;
    using Trx.Coordination.TupleSpace;
    using Trx.Communication.Channels;
    using Trx.Communication.Channels.Tcp;
    using Trx.Communication.Channels.Sinks.Framing;

    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Inbox;

    using Cylarix.LibUcfe;
    using Cylarix.LibUcfe.Entities;
    using Cylarix.Ucfe.Inbox;
    using RenlaNor.Client.Common;

    /// <summary>
    /// Implements a service to publish the Tcp API.
    /// </summary>
    internal partial class CfeMessageHandler
    {
        /// <summary>
        /// Element names for each operation's request and its response, paired by the Req and Rsp
        /// suffixes.
        /// </summary>
        private const string initializeRequest = "InicializarReq";
        private const string initializeResponse = "InicializarRsp";
        private const string signCfeRequest = "FirmarCfeReq";
        private const string signCfeResponse = "FirmarCfeRsp";
        private const string queryByNumberRequest = "ConsultaPorNumeroReq";
        private const string queryByNumberResponse = "ConsultaPorNumeroRsp";
        private const string queryByGuidRequest = "ConsultaPorGuidReq";
        private const string queryByGuidResponse = "ConsultaPorGuidRsp";
        private const string nextFolioQueryRequest = "ConsultaSiguienteFolioReq";
        private const string nextFolioQueryResponse = "ConsultaSiguienteFolioRsp";
        private const string connectionStatusRequest = "ConsultaEstadoConexionReq";
        private const string connectionStatusResponse = "ConsultaEstadoConexionRsp";
        private const string sendCertificateKeyRequest = "EnviarClaveCertificadoFirmaReq";
        private const string sendCertificateKeyResponse = "EnviarClaveCertificadoFirmaRsp";
        private const string requestQrRequest = "SolicitarGeneracionQrReq";
        private const string requestQrResponse = "SolicitarGeneracionQrRsp";
        private const string getQrImageRequest = "ObtenerImagenQrReq";
        private const string getQrImageResponse = "ObtenerImagenQrRsp";
        private const string initialTransactionDataRequest = "DatosInicialesTransaccionPos2000Req";
        private const string initialTransactionDataResponse = "DatosInicialesTransaccionPos2000Rsp";
        private const string startPosTransactionRequest = "IniciarTransaccionPos2000Req";
        private const string startPosTransactionResponse = "IniciarTransaccionPos2000Rsp";
        private const string getPosTransactionResultRequest = "ObtenerResultadoTransaccionPos2000Req";
        private const string getPosTransactionResultResponse = "ObtenerResultadoTransaccionPos2000Rsp";
        private const string confirmPosTransactionRequest = "ConfirmarTransaccionPos2000Req";
        private const string confirmPosTransactionResponse = "ConfirmarTransaccionPos2000Rsp";
        private const string cancelPosTransactionRequest = "CancelarTransaccionPos2000Req";
        private const string cancelPosTransactionResponse = "CancelarTransaccionPos2000Rsp";
        private const string firstPendingPosTransactionRequest = "PrimeraTransaccionPendientePos2000Req";
        private const string firstPendingPosTransactionResponse = "PrimeraTransaccionPendientePos2000Rsp";
        private const string echoTestRequest = "EchoTestPos2000Req";
        private const string echoTestResponse = "EchoTestPos2000Rsp";
        private const string printByGuidRequest = "ImprimirPorGuidReq";
        private const string printByGuidResponse = "ImprimirPorGuidRsp";
        private const string printByNumberRequest = "ImprimirPorNumeroReq";
        private const string printByNumberResponse = "ImprimirPorNumeroRsp";

        private readonly INotificadorUsuario m_notificadorUsuario;
        private readonly object syncLock = new object();
        private bool isListening;
        private ILogger logger;
        /// <summary>
        /// Filled once by the constructor, with one entry per terminal entry in the settings that
        /// has at least two fields; ResolvePosCfe searches it by branch and terminal code.
        /// </summary>
        private readonly List<ConfiguracionPosCfe> posConfigurations = new List<ConfiguracionPosCfe>();
        /// <summary>
        /// Keyed by the "branch:terminal" string from BuildKeyString and guarded by locking on the
        /// dictionary itself in ResolvePosCfe; an entry is added only after its PosCfe was built
        /// without throwing.
        /// </summary>
        private readonly Dictionary<String, PosCfe> posCache;
        /// <summary>
        /// Filled in the constructor by InboxUtils.InicializarCamposMensajes, together with
        /// fieldsToRemoveByType and errorRemovedFields.
        /// </summary>
        private readonly Dictionary<CfeMessageTypes, Int32[]> requestFieldMap = new Dictionary<CfeMessageTypes, Int32[]>();
        private readonly Dictionary<CfeMessageTypes, Int32[]> fieldsToRemoveByType = new Dictionary<CfeMessageTypes, Int32[]>();
        private readonly Int32[] errorRemovedFields;
        /// <summary>
        /// Taken from the formatter definition parsed in the constructor; null when that parse does
        /// not yield a FormatterDefinition.
        /// </summary>
        private readonly MessageSecuritySchema securitySchema;
        private readonly Random random = new Random(DateTime.UtcNow.Millisecond);
        private readonly Queue<FileSystemEventArgs> pendingEvents = new Queue<FileSystemEventArgs>();
        private Txt2Xml txt2Xml;
        private string watchFolderPath;
        private string processedFolderPath;
        private string archiveDirectory;
        private string backupDirectory;
        private FileSystemWatcher folderWatcher;
        private ServiceHost serviceHost;
        private InboxService cfeService;
        private InvoiceExportJob depurationJob;
        private CfeStore updateJob;

        /// <summary>
        /// Subscribes OnUnhandledException to the current AppDomain before any configuration is
        /// read.
        /// </summary>
        public CfeMessageHandler(ILogger log, TextWriter tw, INotificadorUsuario notificadorUsuario)
        {
            m_notificadorUsuario = notificadorUsuario;
            ConsoleOutput = tw;
            Logger = log;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            var configuracionServicio = AppConfig.Settings;
            var configuracionPosCfePorDefecto = configuracionServicio.ObtenerConfiguracionPosCfe();
            // A missing default configuration stops construction, since every terminal without its
            // own configuration is built from it.
            if (configuracionPosCfePorDefecto == null) throw new BugException();

            // An unset terminal list becomes an empty string, which Split turns into one empty
            // entry; the logged count then reads 1 while no configuration is added. For
            // "01:03;01:04" there are two entries.
            var terminales = configuracionServicio.Terminals ?? String.Empty;
            var listaTerminales = terminales.Split(new[] { ';' });
            var sb = new LogUnit("Configuraciones:", "    Lista de sucursales y terminales: " + listaTerminales.Length);
            foreach (var terminal in listaTerminales)
            {
                // Each entry is colon-separated, with branch first and terminal second; an entry
                // with fewer than two fields is skipped without a log line.
                var datos = terminal.Split(new[] { ':' });
                if (datos.Length < 2) continue;

                var sucursal = datos[0];
                var pos = datos[1];
                var configuracionPosCfe = configuracionServicio.ObtenerConfiguracionPosCfe(sucursal, pos);

                var origen = "(terminal específica)";
                if (configuracionPosCfe == null)
                {
                    // Each terminal without its own configuration gets a clone of the default, and
                    // the cast must succeed or construction stops.
                    configuracionPosCfe = configuracionPosCfePorDefecto.Clone() as ConfiguracionPosCfe;
                    if (configuracionPosCfe == null) throw new BugException();
                    origen = "(configuración por defecto)";
                }
                else origen = "(terminal específica)";
                // ocultarClaves is true, so the logged configuration text carries the keys
                // masked.
                sb.Messages.Add($"- Configuración para Sucursal: {sucursal}, PosCfe: {pos}, {origen}, datos: {configuracionPosCfe.ConfiguracionPosCfeCifrada(ocultarClaves: true)}");

                // Configuramos CodigoSucursal, CodigoTerminal
                configuracionPosCfe.ConexionBaseDatos = configuracionServicio.ConnectionString;
                configuracionPosCfe.CodigoSucursal = sucursal;
                configuracionPosCfe.CodigoTerminal = pos;
                // Optional fields are read by position: index 3 UsuarioBandejaWebServices, 4
                // ClaveBandejaWebService, 5 Impresora, 6 FormatoImpresion, 8 Copias. For
                // "01:03:x:usr:pwd:P1:HTML" there are seven fields, so Impresora is "P1", the
                // format is A4 and Copias stays unset.
                if (datos.Length > 3) configuracionPosCfe.UsuarioBandejaWebServices = datos[3];
                if (datos.Length > 4) configuracionPosCfe.ClaveBandejaWebService = datos[4];
                if (datos.Length > 5) configuracionPosCfe.Impresora = datos[5];
                if (datos.Length > 6) configuracionPosCfe.FormatoImpresion = ParsePrintFormat(datos[6]);
                if (datos.Length > 8) configuracionPosCfe.Copias = datos[8];

                posConfigurations.Add(configuracionPosCfe);
            }
            log.Info(sb);

            // Sized to the configuration count, since cache keys can only be branch and terminal
            // pairs found in posConfigurations.
            posCache = new Dictionary<String, PosCfe>(posConfigurations.Count);
            InboxUtils.InicializarCamposMensajes(requestFieldMap, fieldsToRemoveByType, out errorRemovedFields);

            // Parses the embedded formatter resource; the as-cast and the null-conditional leave
            // securitySchema null instead of throwing when the result is not a
            // FormatterDefinition.
            var digester = Digester.DigestString(FormatterResources.CFE_POS_Formatter) as FormatterDefinition;
            securitySchema = digester?.MessageSecuritySchema;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "html" or an empty field returns null, and the
        /// constructor stores that null in FormatoImpresion.
        /// </summary>
        private FormatoImpresion? ParsePrintFormat(string formatoImpresion)
        {
            switch (formatoImpresion)
            {
                case "HTML": return FormatoImpresion.A4;
                case "Compact": return FormatoImpresion.Rollo;
                case "Text": return FormatoImpresion.EscPos;
                default: return null;
            }
        }

        public TextWriter ConsoleOutput { get; private set; }
        /// <summary>Registro de eventos.</summary>
        public ILogger Logger { get { return logger ?? (logger = CreateDefaultLogger()); } set { logger = value ?? CreateDefaultLogger(); } }

        /// <summary>
        /// Used by the Logger property on first read and whenever null is assigned, so Logger never
        /// returns null. The declaring type here is this class, so the logger is named after its
        /// full name; the fixed name is only a fallback for a null type.
        /// </summary>
        private ILogger CreateDefaultLogger()
        {
            var callingType = MethodBase.GetCurrentMethod().DeclaringType;
            return callingType != null ? LogManager.GetLogger(callingType.ToString()) : LogManager.GetLogger("LibUcfeService");
        }

        /// <summary>
        /// Static so it can be attached to the AppDomain; a failure while logging is swallowed so
        /// the handler itself never throws.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                LogManager.GetLogger().Error("CurrentDomainUnhandledException", e.ExceptionObject as Exception);
            }
            catch
            {
                // Nada que hacer
            }
        }

        /// <summary>
        /// Builds an IPv4 server channel on the configured port and interface. The framing pipeline
        /// reaches the channel through a ClonePipelineFactory, and received messages are placed in
        /// the tuple space that RunListener reads.
        /// </summary>
        private TcpServerChannel CreateTcpChannel()
        {
            // The sink is set so that the frame length it handles excludes the header, and frames
            // are capped at MaxFrameLength.
            var frameLengthSink = new StringFrameLengthSink(7)
            {
                IncludeHeaderLength = false,
                MaxFrameLength = 2097159
            };
            var pipeline = new Pipeline();
            pipeline.Push(frameLengthSink);

            var ts = new TupleSpace<ReceiveDescriptor>();
            var ch = new TcpServerChannel(
                new Pipeline(),
                new ClonePipelineFactory(pipeline),
                ts
            )
            {
                Port = AppConfig.Settings.ListeningPort,
                LocalInterface = AppConfig.Settings.ListeningInterface,
                AddressFamily = System.Net.Sockets.AddressFamily.InterNetwork
            };
            ch.Name = "LibUcfeServerChannel";
            return ch;
        }

        /// <summary>
        /// The object parameter gives this method a thread-pool callback signature. It runs until
        /// isListening is false; each pass waits up to 100 for a descriptor and loops again on
        /// timeout, so a cleared flag is noticed within one wait.
        /// </summary>
        private void RunListener(object state)
        {
            var serverChannel = CreateTcpChannel();
            var listenRequest = serverChannel.StartListening();
            Logger.Info("El canal se encuentra escuchando");

            while (isListening)
            {
                try
                {
                    var receiveDescriptor = serverChannel.TupleSpace.Take(null, 100);
                    if (receiveDescriptor == null) continue;

                    Logger.Debug("Llegó nuevo requerimiento, procesando");

                    // Messages that are not strings, or whose address does not lead back to a
                    // sending channel, are dropped without a reply.
                    if (!(receiveDescriptor.ReceivedMessage is String sReq))
                    {
                        Logger.Warn("El mensaje recibido no puede ser convertido a un string");
                        continue;
                    }

                    if (!(receiveDescriptor.ChannelAddress is ReferenceChannelAddress channelAddress))
                    {
                        Logger.Warn("No se puede retornar el mensaje procesado");
                        continue;
                    }

                    if (!(channelAddress.Channel is ISenderChannel channel)) continue;

                    // ConvertXmlToBuffer produces the reply; a null result makes the listener stop
                    // and restart the same channel before it takes the next message.
                    IBuffer response = ConvertXmlToBuffer(sReq);
                    if (response == null)
                    {
                        Logger.Warn("El mensaje recibido no es recibido por el manejador");

                        serverChannel.StopListening();
                        var listenRequest2 = serverChannel.StartListening();
                        continue;
                    }

                    // A send failure is only logged, and the loop keeps the current channel.
                    try
                    {
                        Logger.Debug("El mensaje ha sido manejado satisfactoriamente, retornando al originador");
                        channel.Send(response);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("No es posible enviar el mensaje al canal!", ex);
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure discards the channel and starts listening on a newly built
                    // one, so one bad message does not end the loop.
                    Logger.Error("Error procesando un mensaje recibido, reiniciando canal de recepción ...", ex);

                    serverChannel.StopListening();
                    serverChannel = CreateTcpChannel();
                    var listenRequest2 = serverChannel.StartListening();
                }
            }

            // Reached only after isListening has been cleared.
            serverChannel.StopListening();
            Logger.Info("El canal ha sido desactiva, el canal ha dejado de escuchar");
        }

        /// <summary>
        /// Reads the first element with the given tag anywhere in the document, or returns null
        /// when there is none. A CDATA first child yields InnerText, so
        /// &lt;sucursal&gt;&lt;![CDATA[01]]&gt;&lt;/sucursal&gt; gives "01"; otherwise the inner
        /// markup is returned as written.
        /// </summary>
        private String GetXmlElementText(XmlDocument xd, string sTag)
        {
            var nodes = xd.GetElementsByTagName(sTag);
            if (nodes.Count <= 0) return null;

            var n = nodes[0];
            if (n.ChildNodes.Count > 0 && n.FirstChild.NodeType == XmlNodeType.CDATA)
                return n.InnerText;
            return n.InnerXml;
        }

        /// <summary>Construye una respuesta con error para el cliente.</summary>
        /// <param name="ajax">Define si se va a construir una respuesta ajax o una de servicios web.</param>
        /// <param name="message">Mensaje de error a reportar.</param>
        private string BuildResultMessage(bool ajax, String message)
        {
            // The message fills both descripcion and detalle, and codigo is always -2.
            // BuildResultMessage(true, "Cfe") gives aplicando="aplicando-parametros", and with
            // ajax false it gives "en-validacion-previa"; String.Format inserts the values exactly
            // as given.
            String format = "<mensajeRespuesta><error descripcion=\"{0}\" aplicando=\"{1}\" codigo=\"{2}\" detalle=\"{0}\" exitoso=\"0\"/></mensajeRespuesta>";
            return String.Format(format, message, ajax ? "aplicando-parametros" : "en-validacion-previa", -2);
        }

        /// <summary>Construye una respuesta con error para el cliente.</summary>
        /// <param name="ajax">Define si se va a construir una respuesta ajax o una de servicios web.</param>
        /// <param name="message">Mensaje de error a reportar.</param>
        private string BuildResultMessage(bool ajax, String message, String exceptionMessage)
        {
            // Same reply as the two-argument form, but detalle carries the third argument, for
            // example descripcion "Cfe" with detalle "cajero no encontrado".
            String format = "<mensajeRespuesta><error descripcion=\"{0}\" aplicando=\"{1}\" codigo=\"{2}\" detalle=\"{3}\" exitoso=\"0\"/></mensajeRespuesta>";
            return String.Format(format, message, ajax ? "aplicando-parametros" : "en-validacion-previa", -2, exceptionMessage);
        }

        /// <summary>
        /// Builds the posCache key in the same branch:terminal order as the configured entries, so
        /// "01" and "03" give "01:03".
        /// </summary>
        private string BuildKeyString(string branchCode, string terminalCode)
        {
            return String.Concat(branchCode, ":", terminalCode);
        }

        /// <summary>
        /// Returns null on success with pc set; otherwise it returns an error reply that uses
        /// property as its description and leaves pc null. Branch comes from the first sucursal
        /// element and terminal from the first cajero element.
        /// </summary>
        private String ResolvePosCfe(XmlDocument xd, String property, out PosCfe pc)
        {
            pc = null;

            String codigoSucursal = GetXmlElementText(xd, "sucursal");
            if (String.IsNullOrEmpty(codigoSucursal)) return BuildResultMessage(false, property, "sucursal no encontrado");

            String codigoPosCfe = GetXmlElementText(xd, "cajero");
            if (String.IsNullOrEmpty(codigoPosCfe)) return BuildResultMessage(false, property, "cajero no encontrado");

            Logger.Debug("Procesando la solicitud de firma de Cfe, para la Sucursal: " + codigoSucursal + " PosCfe: " + codigoPosCfe);

            var sKey = BuildKeyString(codigoSucursal, codigoPosCfe);
            // The lock makes lookup, construction and insertion one step, so two requests for the
            // same pair cannot both build a PosCfe. A constructor that throws is not cached, so
            // the next request for that pair tries again.
            lock (posCache)
            {
                if (posCache.ContainsKey(sKey)) pc = posCache[sKey];
                else
                {
                    // Codes are compared as exact strings, so a request for "1" does not match a
                    // configured "01".
                    var configuracionPosCfe = posConfigurations.FirstOrDefault(cfg => cfg.CodigoSucursal == codigoSucursal && cfg.CodigoTerminal == codigoPosCfe);
                    if (configuracionPosCfe == null) return BuildResultMessage(false, property, "La sucursal es inválida");

                    try
                    {
                        pc = new PosCfe(configuracionPosCfe);
                        posCache.Add(sKey, pc);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"No se pudo cargar la PosCfe configurada, SucursalPoS: {sKey}", ex);
                        return BuildResultMessage(false, property, "Error instanciando la PosCfe");
                    }
                }
            }
            Logger.Debug("Solicitud de firma de Cfe, para la Sucursal: " + codigoSucursal + " PosCfe: " + codigoPosCfe);

            return null;
        }
        
        /// <summary>Atiende los mensajes entrantes provenientes de la posCfe.</summary>
        /// <param name="xd">XML de la petición.</param>
        private string ProcessRequest(XmlDocument xd)
        {
            Logger.Debug("Recibida la solicitud Cfe Pos");

            PosCfe pc;
            String sMsg = ResolvePosCfe(xd, "Cfe", out pc);
            // Both paths return a reply with exitoso="0": a resolution error keeps its own detail,
            // and a resolved terminal yields the aplicando-parametros form with "Cfe" as both
            // description and detail.
            if (sMsg == null)
            {
                sMsg = BuildResultMessage(true, "Cfe");
            }
            return sMsg;
        }
    }
}

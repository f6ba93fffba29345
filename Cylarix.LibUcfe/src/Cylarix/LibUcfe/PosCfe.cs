using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Sinks.Framing;
using Trx.Communication.Channels.Tcp;
using Trx.Coordination.TupleSpace;
using Trx.Logging;
using Cylarix.LibUcfe.Controllers;
using Cylarix.LibUcfe.Entities;

namespace Cylarix.LibUcfe
{
    /// <summary>
    /// One point of sale (branch and terminal) of the service: its configuration and its link to
    /// the UCFE server (HostUcfe, PuertoUcfe).
    /// </summary>
    public class PosCfe
    {
        /// <summary>
        /// Builds the point of sale in a fixed order. The configuration is checked first, so a null
        /// argument leaves no half-built object. Settings and Identificacion share the same
        /// configuration and the logger named "PosCfe". The repository is built from
        /// Identificacion. A server controller is always created, but it connects only under the
        /// condition checked below.
        /// </summary>
        public PosCfe(ConfiguracionPosCfe configuracion)
        {
            Configuracion = configuracion ?? throw new ArgumentNullException(nameof(configuracion));
            Settings = new PosCfeSettings { PosConfiguration = configuracion, Logger = LogManager.GetLogger("PosCfe") };
            // Identificacion has to be assigned before the next line, because the repository is
            // handed this session instance when it is created.
            Identificacion = new CaeRanges.PosSession { PosConfiguration = configuracion, Logger = Settings.Logger };
            repository = new CaeRanges.CaeRangeRepository(Identificacion);
            // A missing PuertoUcfe becomes port 0 here, so the controller can still be built. That
            // channel is never connected, because the condition below also requires PuertoUcfe to
            // have a value.
            ConfiguracionCfe = new PosCfeServer { UcfeServerController = new ServerController(configuracion.HostUcfe, configuracion.PuertoUcfe ?? 0) };
            // Connects only when the host is not flagged as a web-service tray, the host is
            // non-empty and a port is given. Any exception from Connect escapes the constructor.
            if (!configuracion.HostUcfeEsBandejaWebService && !string.IsNullOrEmpty(configuracion.HostUcfe) && configuracion.PuertoUcfe.HasValue)
                ConfiguracionCfe.UcfeServerController.Start();
        }

        public ConfiguracionPosCfe Configuracion { get; private set; }
        public PosCfeSettings Settings { get; private set; }
        public PosCfeServer ConfiguracionCfe { get; private set; }

        /// <summary>The requests answered by the UCFE server's own protocol, whose code is not in these sources.</summary>
        public PosCfeQueries Charlador => throw new NotSupportedException("UCFE server query protocol not available");
        public PosCfeQueries cd016a843b3bde56c7e7b28fcf17502c7 => throw new NotSupportedException("hidden member");

        /// <summary>This point of sale's session in the client database (its id and configuration).</summary>
        internal CaeRanges.PosSession Identificacion { get; private set; }

        /// <summary>
        /// Built once from Identificacion and used by the state lookup and by the insert and update
        /// methods below.
        /// </summary>
        private readonly CaeRanges.CaeRangeRepository repository;

        // Card transactions of this point of sale in the client database (Pos2000 link). States:
        // 0 new, 1 pending, 4 approved, 5 closed (see Pos2000Gateway).
        public Dal.TransaccionTarjeta RecuperarTransaccionTarjeta(int id) => ConsultarTransacciones(t => t.Id == id);
        /// <summary>
        /// Same lookup as above, but by the transaction's string identifier instead of the numeric
        /// key.
        /// </summary>
        public Dal.TransaccionTarjeta RecuperarTransaccionTarjeta(string idTransaccion) => ConsultarTransacciones(t => t.IdTransaccion == idTransaccion);

        /// <summary>The sale that a void or refund refers to: same terminal and merchant, its ticket and date.</summary>
        public Dal.TransaccionTarjeta RecuperarTransaccionTarjetaOriginal(Dal.TransaccionTarjeta transaccion) =>
            ConsultarTransacciones(t => t.Ticket == transaccion.TicketOriginal && t.NumeroTerminal == transaccion.NumeroTerminal && t.CodigoComercio == transaccion.CodigoComercio
                && t.FechaHoraTransaccion.HasValue && transaccion.FechaOriginal.HasValue && t.FechaHoraTransaccion.Value.Date == transaccion.FechaOriginal.Value.Date);

        /// <summary>
        /// Delegates entirely to the repository; which row counts as first for the given state is
        /// decided there.
        /// </summary>
        public Dal.TransaccionTarjeta UltimaTransaccionTarjeta(int estado) => repository.GetFirstTransactionByState(estado);

        /// <summary>
        /// Unlike ConsultarTransacciones, this orders by descending Id, so it returns the newest
        /// row of this point of sale. For example, with Ids 3, 7 and 12 it returns 12, or null if
        /// there are none. The context is disposed before the caller gets the row.
        /// </summary>
        public Dal.TransaccionTarjeta ObtenerUltimaTransaccionTarjeta()
        {
            using (var db = new Dal.PosContextDataContext(Configuracion.ConexionBaseDatos))
                return db.TransaccionTarjetas.Where(t => t.IdPos == Identificacion.PosId).OrderByDescending(t => t.Id).FirstOrDefault();
        }

        /// <summary>
        /// Inserting and updating both reach the repository's InsertCardTransaction. Insert always
        /// passes false, while the update below passes the caller's flag through.
        /// </summary>
        public void InsertarTransaccionTarjeta(Dal.TransaccionTarjeta transaccion) => repository.InsertCardTransaction(transaccion, false);
        public void ActualizarTransaccionTarjeta(Dal.TransaccionTarjeta transaccion, bool aplicarCondicion) => repository.InsertCardTransaction(transaccion, aplicarCondicion);
        /// <summary>
        /// Only the state update goes through a separate repository method; the caller's flag is
        /// passed unchanged.
        /// </summary>
        public void ActualizarEstadoTransaccionTarjeta(Dal.TransaccionTarjeta transaccion, bool aplicarCondicion) => repository.UpdateCardTransactionState(transaccion, aplicarCondicion);

        /// <summary>A pending transaction (state 1) of the acquirer, or of any acquirer when none is named.</summary>
        public bool TieneAccionPendiente(string idAdquirente = null) =>
            ConsultarTransacciones(t => t.Estado == 1 && (idAdquirente == null || t.IdAdquirente == idAdquirente)) != null;

        /// <summary>What an approved action of an acquirer changes in the client database is not in these sources.</summary>
        public void ProcesarNumeroAccion(string idAdquirente) => throw new NotSupportedException("Pos2000 action processing not available");

        /// <summary>
        /// Shared query behind the lookups. It always applies this point of sale's IdPos before the
        /// caller's condition, then orders by ascending Id and returns the oldest match or null.
        /// For example, if rows 3 and 7 both match, row 3 is returned. The condition is an
        /// expression tree, so the data context can translate it into the query rather than
        /// filtering in memory. Each call opens its own context and disposes it before returning.
        /// </summary>
        private Dal.TransaccionTarjeta ConsultarTransacciones(System.Linq.Expressions.Expression<Func<Dal.TransaccionTarjeta, bool>> condicion)
        {
            using (var db = new Dal.PosContextDataContext(Configuracion.ConexionBaseDatos))
                return db.TransaccionTarjetas.Where(t => t.IdPos == Identificacion.PosId).Where(condicion).OrderBy(t => t.Id).FirstOrDefault();
        }

        public bool ClaveCertificadoCargada { get; private set; }
        public string AsignarClaveDeCertificado(string clave) => throw new NotSupportedException("UCFE server certificate protocol not available");
        public EstadoCfe FirmarYEnviarXmlCfeConAdenda(string xmlCfe, string numeroCaja, string adenda, string modalidad) => throw new NotSupportedException("UCFE server signing protocol not available");
        public EstadoConexionServidorUcfe ObtenerEstadoConexion() => throw new NotSupportedException("UCFE server query protocol not available");
        public EstadoCfe ConsultarEstadoCfe(string guid) => throw new NotSupportedException("UCFE server query protocol not available");
        public EstadoCfe ConsultarEstadoCfe(SerieNumeroCfe serieNumero) => throw new NotSupportedException("UCFE server query protocol not available");
        public SerieNumeroCfe SiguienteFolioCfeAEmplear(TipoCfe tipoCfe) => throw new NotSupportedException("UCFE server folio protocol not available");
        public EstadoCfe ValidarEstructuraCfe(string cfeXml) => throw new NotSupportedException("UCFE server validation protocol not available");
        public EstadoCfe ValidarAnulacionCfe(string serie, string cfeXml, string numeroCfeReferencia, string formatoRespuesta, bool anulacion) => throw new NotSupportedException("UCFE server validation protocol not available");

        /// <summary>PNG image of the QR code for the text, pixels wide.</summary>
        public static byte[] ObtenerQrCode(string texto, int pixels)
        {
            QrCode qrCode;
            // Error correction level M is used for every code this method produces.
            new QrEncoder(ErrorCorrectionLevel.M).TryEncode(texto, out qrCode);
            // The fixed size covers the whole image, including a two-module quiet zone, drawn
            // black on white.
            var renderer = new GraphicsRenderer(new FixedCodeSize(pixels, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
            // The bytes are copied out with ToArray before the using block disposes the stream.
            using (var stream = new MemoryStream())
            {
                renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// Handed to the rest of the library with the same configuration instance as the owning PosCfe
    /// and its "PosCfe" logger.
    /// </summary>
    public class PosCfeSettings
    {
        public ConfiguracionPosCfe PosConfiguration { get; set; }
        public ILogger Logger { get; set; }
    }

    /// <summary>
    /// Holds the controller built in the PosCfe constructor, whether or not that controller was
    /// started.
    /// </summary>
    public class PosCfeServer
    {
        public ServerController UcfeServerController { get; set; }
    }

    /// <summary>
    /// The XML and serie-number overloads let a status query work either from a whole CFE document
    /// or from its serie and number.
    /// </summary>
    public abstract class PosCfeQueries
    {
        public abstract EstadoCfe ConsultarPorSerieNumero(string xmlCfe);
        public abstract EstadoCfe ConsultarPorSerieNumero(SerieNumeroCfe serieNumero);
        public abstract EstadoCfe ca2e6d286551bfe285fad3c83776c1748(string guid);
        public abstract EstadoCfe ca2e6d286551bfe285fad3c83776c1748(SerieNumeroCfe serieNumero);
        public abstract dynamic cf7cf45ebdcd0b54637bcf64d522dd41f();
    }
}

namespace Cylarix.LibUcfe.Controllers
{
    /// <summary>Link to the UCFE server: a Trx TCP client channel, framed like the service's own inbox.</summary>
    public class ServerController
    {
        /// <summary>
        /// Only configures the channel; nothing connects until Start is called. A framing sink is
        /// pushed onto the pipeline, and received messages are collected in a tuple space keyed by
        /// the message identifier built here.
        /// </summary>
        public ServerController(string host, int port)
        {
            var pipeline = new Pipeline();
            // The frame length excludes the header, and MaxFrameLength caps how large a single
            // incoming frame may be.
            pipeline.Push(new StringFrameLengthSink(7) { IncludeHeaderLength = false, MaxFrameLength = 2097159 });
            Channel = new TcpClientChannel(pipeline, new TupleSpace<ReceiveDescriptor>(), new FieldsMessagesIdentifier(11, 41))
            {
                RemoteInterface = host,
                Port = port,
                Name = "UcfeServerController"
            };
        }

        public TcpClientChannel Channel { get; private set; }
        public bool IsStarted { get; private set; }

        /// <summary>
        /// IsStarted becomes true only after Connect returns, so it stays false if Connect throws.
        /// </summary>
        public void Start()
        {
            Channel.Connect();
            IsStarted = true;
        }

        /// <summary>
        /// The flag is cleared before Disconnect runs, so it reads false even if Disconnect fails.
        /// </summary>
        public void Stop()
        {
            IsStarted = false;
            Channel.Disconnect();
        }
    }
}

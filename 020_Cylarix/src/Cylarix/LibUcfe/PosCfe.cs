using System;
using System.Drawing.Imaging;
using System.IO;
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
        public PosCfe(ConfiguracionPosCfe configuracion)
        {
            Configuracion = configuracion ?? throw new ArgumentNullException(nameof(configuracion));
            Settings = new PosCfeSettings { PosConfiguration = configuracion, Logger = LogManager.GetLogger("PosCfe") };
            ConfiguracionCfe = new PosCfeServer { UcfeServerController = new ServerController(configuracion.HostUcfe, configuracion.PuertoUcfe ?? 0) };
            if (!configuracion.HostUcfeEsBandejaWebService && !string.IsNullOrEmpty(configuracion.HostUcfe) && configuracion.PuertoUcfe.HasValue)
                ConfiguracionCfe.UcfeServerController.Start();
        }

        public ConfiguracionPosCfe Configuracion { get; private set; }
        public PosCfeSettings Settings { get; private set; }
        public PosCfeServer ConfiguracionCfe { get; private set; }

        /// <summary>The requests answered by the UCFE server's own protocol, which the first commit does not hold.</summary>
        public PosCfeQueries Charlador => throw new NotSupportedException("UCFE server query protocol not available");
        public PosCfeQueries cd016a843b3bde56c7e7b28fcf17502c7 => throw new NotSupportedException("hidden member");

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
            new QrEncoder(ErrorCorrectionLevel.M).TryEncode(texto, out qrCode);
            var renderer = new GraphicsRenderer(new FixedCodeSize(pixels, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
            using (var stream = new MemoryStream())
            {
                renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);
                return stream.ToArray();
            }
        }
    }

    public class PosCfeSettings
    {
        public ConfiguracionPosCfe PosConfiguration { get; set; }
        public ILogger Logger { get; set; }
    }

    public class PosCfeServer
    {
        public ServerController UcfeServerController { get; set; }
    }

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
        public ServerController(string host, int port)
        {
            var pipeline = new Pipeline();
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

        public void Start()
        {
            Channel.Connect();
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
            Channel.Disconnect();
        }
    }
}

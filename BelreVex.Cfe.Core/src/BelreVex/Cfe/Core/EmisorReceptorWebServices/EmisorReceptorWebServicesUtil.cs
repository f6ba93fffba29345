namespace BelreVex.Cfe.Core.EmisorReceptorWebServices
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;
    using global::BelreVex.Cfe.Common.Xml;
    using Trx.Logging;

    public class EmisorReceptorWsWcfSendingParameters
    {
        // Binding para EmisorReceptorWs
        private readonly CustomBinding emisorReceptorWsBinding;
        private readonly ParametrosManager parametrosManager = ParametrosManager.GetInstance();

        private EmisorReceptorWsWcfSendingParameters(ILogger logger)
        {
            emisorReceptorWsBinding = EmisorReceptorWsWcfUtils.SetupBinding(logger);
        }

        public CustomBinding EmisorReceptorWsBinding
        {
            get { return emisorReceptorWsBinding; }
        }

        public static EmisorReceptorWsWcfSendingParameters NewInstance(ILogger logger)
        {
            return new EmisorReceptorWsWcfSendingParameters(logger);
        }
    }

    public static class EmisorReceptorWsWcfUtils
    {
        // Nuevo binding a partir de CustomBinding
        public static CustomBinding SetupBinding(ILogger logger,
                                               bool includeTimeStamp = false, bool customBinding = true)
        {
            CustomBinding cb = new CustomBinding();

            // Definir capa de seguridad
            AsymmetricSecurityBindingElement sbe =
                (AsymmetricSecurityBindingElement)
                    SecurityBindingElement.CreateMutualCertificateBindingElement(
                        MessageSecurityVersion.
                            WSSecurity10WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10);

            sbe.AllowSerializedSigningTokenOnReply = true;
            sbe.SetKeyDerivation(false);
            sbe.IncludeTimestamp = includeTimeStamp;
            sbe.SecurityHeaderLayout = SecurityHeaderLayout.Lax;
            sbe.EnableUnsecuredResponse = true;
            sbe.LocalClientSettings.DetectReplays = false;
            sbe.LocalClientSettings.IdentityVerifier = new global::Reports.AcceptAllIdentityVerifier();
            cb.Elements.Add(sbe);

            // Definir capa de caracteres
            if (customBinding)
                cb.Elements.Add(new global::Reports.WsseStrippingBindingElement(
                    global::BelreVex.Cfe.Common.UcfeInfo.Settings.DteReceptNamespace,
                    global::BelreVex.Cfe.Common.UcfeInfo.Settings.EmisorRecpWsWcfBindingInfo.ContentType,
                    MessageVersion.Soap11, logger));
            else
                cb.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8));

            // Definir capa de transporte
            if (global::BelreVex.Cfe.Common.UcfeInfo.Settings.UseProxy)
            {
                WebProxy webProxy = null;

                if (!string.IsNullOrEmpty(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUser)
                    && !string.IsNullOrEmpty(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalPassword)
                    && !string.IsNullOrEmpty(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUri))
                {
                    webProxy = new WebProxy
                    {
                        Address = new Uri(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUri),
                        Credentials = new NetworkCredential(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUser,
                            global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalPassword),
                        BypassProxyOnLocal = global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyBypassLocalAddress
                    };
                }
                else if (!string.IsNullOrEmpty(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUri))
                {
                    webProxy = new WebProxy
                    {
                        Address = new Uri(global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyGlobalUri),
                        BypassProxyOnLocal = global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyBypassLocalAddress
                    };
                }

                if (webProxy != null) WebRequest.DefaultWebProxy = webProxy;
            }

            var httpsTransport = new HttpsTransportBindingElement
            {
                RequireClientCertificate = false,
                UseDefaultWebProxy = global::BelreVex.Cfe.Common.UcfeInfo.Settings.UseProxy,
                BypassProxyOnLocal = global::BelreVex.Cfe.Common.UcfeInfo.Settings.UseProxy && global::BelreVex.Cfe.Common.UcfeInfo.Settings.ProxyBypassLocalAddress,
                MaxBufferPoolSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize =
                    Int32.MaxValue,
            };

            cb.Elements.Add(httpsTransport);

            return cb;
        }
    }
}

namespace Reports
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;
    using BelreVex.Cfe.Common.Xml;
    using Trx.Logging;

    #region RECEPCION + RECHAZO

    // Nuevo validador de identidad
    internal class AcceptAllIdentityVerifier : IdentityVerifier
    {
        private readonly IdentityVerifier innerIdVerifier;

        public AcceptAllIdentityVerifier()
        {
            innerIdVerifier = CreateDefault();
        }

        // Always allow access
        public override bool CheckAccess(EndpointIdentity identity, System.IdentityModel.Policy.AuthorizationContext authContext)
        {
            return true;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            return innerIdVerifier.TryGetIdentity(reference, out identity);
        }
    }

    // Nuevo BindingElement
    internal class WsseStrippingBindingElement : MessageEncodingBindingElement, IWsdlExportExtension
    {
        private string mediaType;
        private string contentType;
        private MessageVersion messageVersion;
        private readonly XmlDictionaryReaderQuotas readerQuotas;
        private readonly ILogger logger;

        private WsseStrippingBindingElement(WsseStrippingBindingElement binding, ILogger logger)
            : this(binding.CharSet, binding.MediaType, binding.MessageVersion, logger)
        {
            readerQuotas = new XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.CopyTo(readerQuotas);
            this.logger = logger;
        }

        public WsseStrippingBindingElement(string mediaType, string contentType, MessageVersion version, ILogger logger)
        {
            if (mediaType == null)
                throw new ArgumentNullException("mediaType");
            if (contentType == null)
                throw new ArgumentNullException("contentType");
            if (version == null)
                throw new ArgumentNullException("version");
            messageVersion = version;
            this.contentType = contentType;
            this.mediaType = mediaType;
            readerQuotas = new XmlDictionaryReaderQuotas();
            this.logger = logger;
        }

        public WsseStrippingBindingElement(string mediaType, string contentType, ILogger logger)
            : this(mediaType, contentType, MessageVersion.Soap11WSAddressing10, logger)
        {
        }

        public WsseStrippingBindingElement(string mediaType, ILogger logger)
            : this(mediaType, BelreVex.Cfe.Common.UcfeInfo.Settings.EmisorRecpWsWcfBindingInfo.ContentType, logger)
        {
        }

        public WsseStrippingBindingElement(ILogger logger)
            : this(BelreVex.Cfe.Common.UcfeInfo.Settings.DteReceptNamespace, logger)
        {
        }

        /// <summary>
        /// The SOAP version accepted by a Web service.
        /// </summary>
        public override MessageVersion MessageVersion
        {
            get { return messageVersion; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                messageVersion = value;
            }
        }

        public string MediaType
        {
            get { return contentType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                contentType = value;
            }
        }

        public string CharSet
        {
            get { return mediaType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                mediaType = value;
            }
        }

        public XmlDictionaryReaderQuotas ReaderQuotas
        {
            get { return readerQuotas; }
        }

        void IWsdlExportExtension.ExportContract(WsdlExporter exporter, WsdlContractConversionContext context)
        {
        }

        void IWsdlExportExtension.ExportEndpoint(WsdlExporter exporter, WsdlEndpointConversionContext context)
        {
            TextMessageEncodingBindingElement mebe = new TextMessageEncodingBindingElement() { MessageVersion = messageVersion };
            ((IWsdlExportExtension)mebe).ExportEndpoint(exporter, context);
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new WsseStrippingEncoderFactory(MediaType, CharSet, MessageVersion, logger);
        }

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>
        /// A new instance of <see cref="BindingElement" /> that is a copy of this instance.
        /// </returns>
        public override BindingElement Clone()
        {
            return new WsseStrippingBindingElement(this, logger);
        }

        /// <summary>
        /// Returns a value that indicates whether the binding element can build a channel factory for a service with endpoint parameters.
        /// </summary>
        /// <typeparam name="TChannel">
        /// The type of channel that the channel factory builds. Applications use the <see cref="System.ServiceModel" /> types.
        /// </typeparam>
        /// <param name="context">An object that specifies context information for a binding.</param>
        /// <returns>
        /// true if the binding element can build a channel factory for the specified context; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="context" /> parameter is null.
        /// </exception>
        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        /// <summary>
        /// Whether a service can build a channel factory for a client.
        /// </summary>
        /// <typeparam name="TChannel">The type of channel that the channel factory builds.</typeparam>
        /// <param name="context">The <see cref="BindingContext" /> for the <see cref="IChannelFactory" />.</param>
        /// <returns>
        ///   <b>true</b> if the channel stack on the <paramref name="context" /> supports the specified <see cref="IChannelFactory" />
        ///   channel type; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanBuildChannelFactory<TChannel>(BindingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            return context.CanBuildInnerChannelFactory<TChannel>();
        }

        /// <summary>
        /// Whether the binding can build a channel listener.
        /// </summary>
        /// <typeparam name="TChannel">The <see cref="IChannel" /> being listened to.</typeparam>
        /// <param name="context">The <see cref="BindingContext" /> for the <see cref="IChannelListener" />.</param>
        /// <returns><b>true</b> if the <paramref name="context" /> can build a listener for the <see cref="IChannel" />.</returns>
        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        /// <summary>
        /// Returns a value that indicates whether the binding element can build a listener for a specified channel type.
        /// </summary>
        /// <typeparam name="TChannel">
        /// The type of the channel for which the listener is built. Applications use the <see cref="System.ServiceModel" /> types or
        /// standard data types, such as String.
        /// </typeparam>
        /// <param name="context">The <see cref="BindingContext" /> that specifies context information for a binding.</param>
        /// <returns>True if the binding element can build a channel listener; otherwise, false.</returns>
        /// <exception cref="System.ArgumentNullException">The context is null.</exception>
        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        /// <summary>
        /// Returns a typed object requested, if present, from the appropriate layer in the binding stack.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the property to be returned. This type can be one of the following: <see cref="System.ServiceModel.Channels.IBindingDeliveryCapabilities" />,
        /// <see cref="System.ServiceModel.Security.ISecurityCapabilities" />, or <see cref="System.ServiceModel.Channels.IBindingMulticastCapabilities" />.
        /// </typeparam>
        /// <param name="context">The <see cref="BindingContext" /> for the binding.</param>
        /// <returns>
        /// The typed object T requested from the binding, or null if that object does not exist.
        /// </returns>
        public override T GetProperty<T>(BindingContext context)
        {
            if ((typeof(T) == typeof(XmlDictionaryReaderQuotas)))
                return (T)(object)readerQuotas;
            return base.GetProperty<T>(context);
        }
    }

    // Nuevo MessageEncoder
    internal class WsseStrippingEncoderFactory : MessageEncoderFactory
    {
        private readonly MessageEncoder m_messageEncoder;
        private readonly string m_mediaType;
        private readonly string m_contentType;
        private readonly MessageVersion m_messageVersion;

        internal WsseStrippingEncoderFactory(string mediaType, string contentType, MessageVersion version, ILogger logger)
        {
            m_messageVersion = version;
            m_contentType = contentType;
            m_mediaType = mediaType;
            m_messageEncoder = new WsseStrippingMessageEncoder(this, logger);
        }

        public override MessageEncoder Encoder
        {
            get { return m_messageEncoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return m_messageVersion; }
        }

        internal string MediaType
        {
            get { return m_mediaType; }
        }

        internal string CharSet
        {
            get { return m_contentType; }
        }
    }

    internal class WsseStrippingMessageEncoder : MessageEncoder
    {
        #region Private Members

        private readonly string m_contentType;
        private readonly WsseStrippingEncoderFactory m_factory;
        private readonly Encoding m_writeEncoding;
        private readonly ILogger logger;

        #endregion

        public WsseStrippingMessageEncoder(WsseStrippingEncoderFactory factory, ILogger logger)
        {
            m_factory = factory;
            m_writeEncoding = Encoding.GetEncoding(factory.CharSet);
            m_contentType = factory.MediaType;
            this.logger = logger;
        }

        public override string ContentType
        {
            get { return m_contentType; }
        }

        public override string MediaType
        {
            get { return m_factory.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return m_factory.MessageVersion; }
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            byte[] msgContents = new byte[buffer.Count];
            Array.Copy(buffer.Array, buffer.Offset, msgContents, 0, buffer.Count);
            bufferManager.ReturnBuffer(buffer.Array);
            MemoryStream newStream = new MemoryStream(msgContents);
            newStream = RemoveSignatureElement(newStream);
            return base.ReadMessage(newStream, Int32.MaxValue);
        }

        private MemoryStream RemoveSignatureElement(MemoryStream stream)
        {
            // Restart the position
            stream.Position = 0;

            // Load
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
            doc.Load(stream);

            // Restart position after the load
            stream.Position = 0;

            // Load XML
            XElement xmlDocCfe = XElement.Load(stream);

            XNamespace ns = XmlUtils.WsseNamespace;

            // SIGNATURE
            xmlDocCfe.Descendants(ns + "Signature").Remove();
            string xmlWithoutSignature = xmlDocCfe.ToString();

            if (!xmlWithoutSignature.Split(new[] { '>' })[0].Contains("Envelope"))
            {
                var regex = new Regex(@"(Abre y cierra un elemento)[^>]*>");
                xmlWithoutSignature = regex.Replace(xmlWithoutSignature, "Envelope>", 1);
                xmlDocCfe = XElement.Parse(xmlWithoutSignature);
            }

            if (xmlWithoutSignature.Contains("xmlns=\"\""))
            {
                xmlWithoutSignature = xmlWithoutSignature.Replace("xmlns=\"\"", "");
                xmlDocCfe = XElement.Parse(xmlWithoutSignature);
            }

            // Overwrite message
            var outStream = new MemoryStream();
            xmlDocCfe.Save(outStream);
            outStream.Position = 0;
            return outStream;
        }

        private void LogMessage(Stream stream)
        {
            long originalPosition = stream.Position;
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
            stream.Position = 0;
            doc.Load(stream);
            logger.Debug(String.Format("[{0}] - XML: {1}", logger.Name, doc.OuterXml));
            stream.Position = originalPosition;
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            return Message.CreateMessage(XmlReader.Create(stream), maxSizeOfHeaders, MessageVersion);
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager,
                                                        int messageOffset)
        {
            // Set original encoder for securitty binding
            message.Properties.Encoder = this;

            // Write Soap message
            MemoryStream stream = new MemoryStream();
            XmlWriter xw = XmlDictionaryWriter.CreateTextWriter(stream, m_writeEncoding, false);
            message.WriteMessage(xw);
            xw.Flush();
            xw.Close();

            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
            stream.Position = 0;
            doc.Load(stream);

            // Quitar wsu:Id
            doc.InnerXml = Regex.Replace(doc.InnerXml, @"wsu:Id="".*?""", "");

            // Eliminar cabecera
            XmlNodeList elemList = doc.GetElementsByTagName("Header", "http://www.w3.org/2003/05/soap-envelope");

            XmlNode cabecera = elemList[0];

            if (cabecera != null)
            {
                XmlNode nodoRemovido = cabecera.ParentNode.RemoveChild(cabecera);
            }

            stream = new MemoryStream();
            doc.Save(stream);

            // Logear si es necesario
            if (logger != null && logger.IsDebugEnabled()) LogMessage(stream);

            // Copy to buffer
            byte[] messageBytes = stream.GetBuffer();
            int messageLength = (int)stream.Position;
            stream.Close();
            int totalLength = messageLength + messageOffset;
            byte[] totalBytes = bufferManager.TakeBuffer(totalLength);
            Array.Copy(messageBytes, 0, totalBytes, messageOffset, messageLength);
            return new ArraySegment<byte>(totalBytes, messageOffset, messageLength);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            if (logger != null && logger.IsDebugEnabled()) LogMessage(stream);
            XmlWriter xw = XmlDictionaryWriter.CreateTextWriter(stream, m_writeEncoding, false);
            message.WriteMessage(xw);
            xw.Flush();
            xw.Close();
        }
    }

    #endregion RECEPCION + RECHAZO
}

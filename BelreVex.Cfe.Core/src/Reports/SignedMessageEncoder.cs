using System;
using System.IdentityModel.Selectors;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using System.Text;
using System.Xml.Linq;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Trx.Logging;
using BelreVex.Cfe.Common.Xml;
using SignedXml = System.Security.Cryptography.Xml.SignedXml;

namespace Reports
{
    /// <summary>
    /// Custom message encoder que soporta itegridad
    /// mime https://social.msdn.microsoft.com/Forums/vstudio/en-US/4f86ffe4-e071-407a-9e12-c399b4111500/wcf-p-rfc4=application-xoctet-stream-encoded-message?forum=wcf
    /// error con cert codigo http://social.msdn.microsoft.com/forums/eu/sqlsecurity/thread/84d3cf63-c207-4c1b-9383-725488e81e99        
    /// </summary>
    internal class SignedMessageEncoder : MessageEncoder
    {
        private readonly string _contentType;
        private readonly SignedMessageEncoderFactory _factory;
        private readonly Encoding _writeEncoding;
        private readonly ILogger _logger;

        /// <summary>Initializes a new instance of the <see cref="SignedMessageEncoder"/> class.</summary>
        /// <param name="factory">The factory.</param>
        /// <param name="logger">The logger.</param>
        public SignedMessageEncoder(SignedMessageEncoderFactory factory, ILogger logger)
        {
            _factory = factory;
            _writeEncoding = Encoding.GetEncoding(factory.CharSet);
            _contentType = _factory.MediaType;
            _logger = logger;
        }

        /// <summary>Gets the content type.</summary>
        /// <value>The content type.</value>
        public override string ContentType
        {
            get { return _contentType; }
        }

        /// <summary>Gets the type of the media.</summary>
        /// <value>The type of the media.</value>
        public override string MediaType
        {
            get { return _factory.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return _factory.MessageVersion; }
        }

        /// <summary>Reads the message.</summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="bufferManager">The buffer manager.</param>
        /// <param name="contentType">Type of the content.</param>
        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            // aca viene con integridad!!!
            var content = new byte[buffer.Count];
            Array.Copy(buffer.Array, buffer.Offset, content, 0, buffer.Count);
            bufferManager.ReturnBuffer(buffer.Array);

            var stream = new MemoryStream(content);

            stream = SignDocument(stream);

            return base.ReadMessage(stream, int.MaxValue);
        }
        
        /// <summary>Verifica la firma del documento y la quita del mensaje.</summary>
        /// <param name="aSrcStream">The source stream.</param>
        /// <exception cref="CryptographicException">The Wsse header x509 security Token was not found in the request</exception>
        /// <exception cref="NotSupportedException">More than one signature was found in the request</exception>
        private MemoryStream SignDocument(MemoryStream aSrcStream)
        {
            // leo el stream pasado como parametro
            aSrcStream.Position = 0;

            var doc = new XmlDocument { PreserveWhitespace = true };

            doc.Load(aSrcStream);

            if (_logger != null && _logger.IsDebugEnabled())
                _logger.Debug($"{_logger.Name}: {doc.OuterXml}");

            var cert = XmlUtils.GetX509Certificate2FromSignature(doc, "Security", XmlUtils.WsseNamespace);

            // El certificado viene en el propio mensaje: se valida su cadena (ChainTrust), como el del servicio.
            X509CertificateValidator.ChainTrust.Validate(cert);

            var signedXml = new WsuSignedXml(doc);

            // Find the "Signature" node.
            var signatureNodeCollection = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);

            // Throw an exception if no signature was found.
            if (signatureNodeCollection.Count <= 0)
            {
                throw new CryptographicException("The Wsse header x509 security Token was not found in the request");
            }

            // Only one signature node should be present.
            if (signatureNodeCollection.Count > 1)
            {
                throw new NotSupportedException("More thatn 1 signatue was found in the request");
            }

            // Load the signature node.
            signedXml.LoadXml((XmlElement)signatureNodeCollection[0]);

            // Check the signature and return the result.
            if (!signedXml.CheckSignature(cert, true))
            {
                if (_logger != null)
                {
                    _logger.Warn("La firma del mensaje SOAP es incorrecta");
                }

                throw new CryptographicException("La firma del mensaje SOAP es incorrecta");
            }

            aSrcStream.Position = 0;

            XElement msgXml = XElement.Load(aSrcStream);

            XNamespace wsse = XmlUtils.WsseNamespace;
            msgXml.Descendants(wsse + "Signature").Remove();

            // Nuevo memory stream
            var outStream = new MemoryStream();

            msgXml.Save(outStream);

            outStream.Position = 0;

            return outStream;
        }

        /// <summary>Reads the message.</summary>
        /// <param name="stream">The stream.</param>
        /// <param name="maxSizeOfHeaders">The maximum size of headers.</param>
        /// <param name="contentType">Type of the content.</param>
        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            return Message.CreateMessage(XmlReader.Create(stream), maxSizeOfHeaders, MessageVersion);
        }

        /// <summary>Logs the specified message stream.</summary>
        /// <param name="aMessageStream">A message stream.</param>
        private void LogMessage(Stream aMessageStream)
        {
            // Guardo posicion del stream
            long position = aMessageStream.Position;

            var doc = new XmlDocument { PreserveWhitespace = true };
            aMessageStream.Position = 0;
            doc.Load(aMessageStream);

            _logger.Debug($"{_logger.Name}: {doc.OuterXml}");

            // Restauro posicion del stream
            aMessageStream.Position = position;
        }


        #region Overrides of MessageEncoder

        /// <summary>When overridden in a derived class, writes a WCF Message to a byte array buffer starting at the position specified.</summary>
        /// <param name="message">The <see cref="Message"/> to write, not including its message headers.</param>
        /// <param name="maxMessageSize">The maximum message size, including infrastructure leftover, message headers, and the potential body increase from encoding the message.</param>
        /// <param name="bufferManager">The buffer manager that supplies the buffer to write to.</param>
        /// <param name="messageOffset">Offset indicating where the message body should be written.</param>
        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize,
                                                        BufferManager bufferManager, int messageOffset)
        {
            // ***************************
            // Aqui viene la response
            // ***************************

            var sm = (MessageEncoder)this;
            message.Properties.Encoder = sm;

            var stream = new MemoryStream();

            XmlWriter writer = XmlDictionaryWriter.CreateTextWriter(stream, _writeEncoding, false);
            message.WriteMessage(writer);
            writer.Flush();
            writer.Close();

            // Logging
            if (_logger != null && _logger.IsDebugEnabled())
                LogMessage(stream);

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
            XmlWriter writer = XmlDictionaryWriter.CreateTextWriter(stream, _writeEncoding, false);
            message.WriteMessage(writer);
            writer.Flush();
            writer.Close();

            // Logging
            if (_logger != null && _logger.IsDebugEnabled() && stream.CanSeek && stream.CanRead)
                LogMessage(stream);
        }

        #endregion
    }
}

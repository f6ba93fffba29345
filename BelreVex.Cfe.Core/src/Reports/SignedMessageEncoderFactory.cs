using System.ServiceModel.Channels;
using Trx.Logging;

namespace Reports
{
    /// <summary>
    /// Holds the media type, charset and message version for a single SignedMessageEncoder, which
    /// receives this factory when it is constructed.
    /// </summary>
    internal class SignedMessageEncoderFactory : MessageEncoderFactory
    {
        private readonly string _charSet;
        private readonly MessageEncoder _encoder;
        private readonly string _mediaType;
        private readonly MessageVersion _messageVersion;

        internal SignedMessageEncoderFactory(string contentType, string aCharSet, MessageVersion aMessageVersion, ILogger logger)
        {
            _messageVersion = aMessageVersion;
            _mediaType = contentType;
            _charSet = aCharSet;
            // The fields are assigned before the encoder is built, so the factory passed to it is
            // already fully set. Arguments are stored as given, with no null checks.
            _encoder = new SignedMessageEncoder(this, logger);
        }

        /// <summary>Gets the message encoder that is produced by the factory.</summary>
        /// <returns>The <see cref="T:System.ServiceModel.Channels.MessageEncoder" /> that is produced by the factory.</returns>
        public override MessageEncoder Encoder
        {
            // The same encoder instance is returned on every call.
            get { return _encoder; }
        }

        /// <summary>Gets the message version that is used by encoders produced by the factory to encode messages.</summary>
        /// <returns>The <see cref="T:System.ServiceModel.Channels.MessageVersion" /> used by encoders produced by the factory. When the factory is created, a <see cref="T:System.ServiceModel.Channels.MessageVersion" /> passed into the constructor of the factory determines its value. The value is immutable.</returns>
        public override MessageVersion MessageVersion
        { 
            get { return _messageVersion; }
        }

        internal string MediaType
        {
            get { return _mediaType; }
        }

        internal string CharSet
        {
            get { return _charSet; }
        }
    }
}

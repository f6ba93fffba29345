/*
 * Bundles an ISO 8583 message, handed to the TimestampedMessage base, with an ISenderChannel and
 * DatosInicialesPos2000 supplied at the same time, so the three travel together; none of them can
 * be replaced after construction.
 */
using Trx.Communication.Channels;
using Cylarix.LibUcfe.Pos2000;
using Trx.Messaging.Iso8583;

namespace CaeRanges
{
    internal class Pos2000Request : TimestampedMessage
    {
        private readonly ISenderChannel senderChannel;
        private readonly DatosInicialesPos2000 initialData;
        public Pos2000Request(Iso8583Message message,
                              ISenderChannel channel,
                              DatosInicialesPos2000 initialData)
            : base(message)
        {
            this.senderChannel = channel;
            this.initialData = initialData;
        }

        public ISenderChannel SenderChannel
        {
            get { return this.senderChannel; }
        }

        public DatosInicialesPos2000 InitialData
        {
            get { return this.initialData; }
        }
    }
}

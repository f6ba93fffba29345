// Stand-in for the Trx framework (Trx.Communication.Channels.Mail): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Threading;
using Trx.Coordination.TupleSpace;
using Trx.Logging;

namespace Trx.Communication.Channels.Mail
{
    public class MailChannelAttachment
    {
        public byte[] Content { get; set; }
        public string ContentTypeMediaType { get; set; }
        public string ContentTypeName { get; set; }
        public string FileName { get; set; }
    }

    public class MailChannelMessage
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public List<MailChannelAttachment> Attachments { get; set; }
    }

    /// <summary>
    /// A channel over a mail server. Once connected, every MailReadPollInMs it calls
    /// ReadFromEmailServer, which passes each mail through the pipeline (PipelineContext) and hands
    /// the result to BaseReceive, which writes it to the tuple space. Send passes a message through
    /// the pipeline, which must turn it into a MailChannelMessage, and hands it to SendEmail.
    /// </summary>
    public abstract class BaseMailChannel : PollingChannel, ISenderChannel
    {
        protected BaseMailChannel(Pipeline pipeline) : this(pipeline, new TupleSpace<ReceiveDescriptor>())
        {
        }

        protected BaseMailChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace) : this(pipeline, tupleSpace, null)
        {
        }

        protected BaseMailChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, IMessagesIdentifier messagesIdentifier)
            : base(pipeline, tupleSpace, messagesIdentifier)
        {
            PipelineContext = new PipelineContext();
            MailReadPollInMs = 60000;
        }

        public int MailReadPollInMs { get; set; }

        protected PipelineContext PipelineContext { get; private set; }

        protected string GetChannelTitle()
        {
            return "[" + Name + "]";
        }

        /// <summary>Reads the pending mails; true when it must be called again at once.</summary>
        protected abstract bool ReadFromEmailServer(ref bool firstTime, bool exceptionOnPrevCall);

        protected abstract void SendEmail(MailChannelMessage message, ChannelRequestCtrl ctrl);

        protected void BaseReceive(object message)
        {
            if (message != null)
                TupleSpace.Write(new ReceiveDescriptor(message, new ReferenceChannelAddress(this)));
        }

        public ChannelRequestCtrl Send(object message)
        {
            var ctrl = new ChannelRequestCtrl();
            try
            {
                var mail = Pipeline.Send(message) as MailChannelMessage;
                if (mail == null)
                    throw new InvalidOperationException("The pipeline did not turn the message into a mail.");
                SendEmail(mail, ctrl);
                if (!ctrl.Completed)
                    ctrl.MarkAsCompleted(true);
            }
            catch (Exception ex)
            {
                Logger.Error(GetChannelTitle() + " send failed.", ex);
                ctrl.MarkAsCompleted(false, ex);
            }
            return ctrl;
        }

        protected override void Poll()
        {
            bool firstTime = true;
            bool exceptionOnPrevCall = false;
            do
            {
                try
                {
                    while (!Stopped(0) && ReadFromEmailServer(ref firstTime, exceptionOnPrevCall))
                    {
                    }
                    exceptionOnPrevCall = false;
                }
                catch (Exception ex)
                {
                    Logger.Error(GetChannelTitle() + " read failed.", ex);
                    exceptionOnPrevCall = true;
                }
            }
            while (!Stopped(MailReadPollInMs));
        }
    }
}

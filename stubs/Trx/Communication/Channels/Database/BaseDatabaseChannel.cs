// Stand-in for the Trx framework (Trx.Communication.Channels.Database): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Trx.Coordination.TupleSpace;
using Trx.Logging;

namespace Trx.Communication.Channels.Database
{
    /// <summary>
    /// One value read from, or written to, a stored procedure.
    /// </summary>
    public class DatabaseChannelParameter
    {
        public string ParameterName { get; set; }

        public DbType DbType { get; set; }

        /// <summary>The database engine's own type code, when known.</summary>
        public int? EngineDbType { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// A channel over a database. Once connected it polls: every DatabaseReadPollInMs it reads rows
    /// through ReadFromDatabase until none is left, passes each through the pipeline and writes the
    /// result to the tuple space. Send passes a message through the pipeline, which must turn it
    /// into parameters, and hands them to SendToDatabase.
    /// </summary>
    public abstract class BaseDatabaseChannel : PollingChannel, ISenderChannel
    {
        protected BaseDatabaseChannel(Pipeline pipeline) : this(pipeline, new TupleSpace<ReceiveDescriptor>())
        {
        }

        protected BaseDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace) : this(pipeline, tupleSpace, null)
        {
        }

        protected BaseDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, IMessagesIdentifier messagesIdentifier)
            : base(pipeline, tupleSpace, messagesIdentifier)
        {
            DatabaseReadPollInMs = 5000;
            QueryTimeout = 30;
            ReadStoredProcedureName = "TrxChannelReadMessage";
            WriteStoredProcedureName = "TrxChannelWriteMessage";
        }

        public string ConnectionString { get; set; }

        public int DatabaseReadPollInMs { get; set; }

        /// <summary>Command timeout, in seconds.</summary>
        public int QueryTimeout { get; set; }

        /// <summary>Procedure that returns the next pending row, or no row.</summary>
        public string ReadStoredProcedureName { get; set; }

        /// <summary>Procedure that stores a sent message.</summary>
        public string WriteStoredProcedureName { get; set; }

        /// <summary>Null when no row is pending.</summary>
        protected abstract List<DatabaseChannelParameter> ReadFromDatabase();

        protected abstract void SendToDatabase(List<DatabaseChannelParameter> message);

        public ChannelRequestCtrl Send(object message)
        {
            try
            {
                var parameters = Pipeline.Send(message) as List<DatabaseChannelParameter>;
                if (parameters == null)
                    throw new InvalidOperationException("The pipeline did not turn the message into database parameters.");
                SendToDatabase(parameters);
                return ChannelRequestCtrl.Done(true);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Channel {0}: send failed.", Name), ex);
                return ChannelRequestCtrl.Done(false, ex);
            }
        }

        protected override void Poll()
        {
            do
            {
                try
                {
                    List<DatabaseChannelParameter> row;
                    while (!Stopped(0) && (row = ReadFromDatabase()) != null)
                        Pipeline.Receive(row, item => TupleSpace.Write(new ReceiveDescriptor(item, new ReferenceChannelAddress(this))));
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("Channel {0}: read failed.", Name), ex);
                }
            }
            while (!Stopped(DatabaseReadPollInMs));
        }
    }
}

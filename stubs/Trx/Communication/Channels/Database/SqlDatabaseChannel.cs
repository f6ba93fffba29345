// Stand-in for the Trx framework (Trx.Communication.Channels.Database): written from this project's callers.
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Trx.Coordination.TupleSpace;

namespace Trx.Communication.Channels.Database
{
    /// <summary>
    /// Database channel over SQL Server stored procedures: the read procedure returns the next
    /// pending row (its non-null columns become parameters); the write procedure takes one
    /// parameter per message parameter, named "@" + its name.
    /// </summary>
    public class SqlDatabaseChannel : BaseDatabaseChannel
    {
        public SqlDatabaseChannel(Pipeline pipeline) : base(pipeline)
        {
        }

        public SqlDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace) : base(pipeline, tupleSpace)
        {
        }

        public SqlDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, IMessagesIdentifier messagesIdentifier)
            : base(pipeline, tupleSpace, messagesIdentifier)
        {
        }

        protected override List<DatabaseChannelParameter> ReadFromDatabase()
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    List<DatabaseChannelParameter> parameters = null;
                    using (var command = new SqlCommand(ReadStoredProcedureName, connection, transaction))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandTimeout = QueryTimeout;
                        using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (reader.Read())
                            {
                                parameters = new List<DatabaseChannelParameter>(reader.FieldCount);
                                for (int i = 0; i < reader.FieldCount; i++)
                                    if (!reader.IsDBNull(i))
                                        parameters.Add(new DatabaseChannelParameter
                                        {
                                            ParameterName = reader.GetName(i),
                                            DbType = reader[i] is byte[] ? DbType.Binary : DbType.String,
                                            Value = reader[i]
                                        });
                            }
                        }
                    }
                    transaction.Commit();
                    return parameters;
                }
            }
        }

        protected override void SendToDatabase(List<DatabaseChannelParameter> message)
        {
            if (message == null || message.Count == 0)
                return;

            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    using (var command = new SqlCommand(WriteStoredProcedureName, connection, transaction))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandTimeout = QueryTimeout;
                        foreach (DatabaseChannelParameter parameter in message)
                            command.Parameters.Add(new SqlParameter("@" + parameter.ParameterName, parameter.DbType) { Value = parameter.Value });
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }
    }
}

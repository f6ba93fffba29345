/*
 * Moves messages between the channel pipeline and MySQL stored procedures, with each call opening
 * its own connection and transaction. ReadFromDatabase runs the read procedure and turns the
 * non-null columns of the first returned row into DatabaseChannelParameter items, typed through
 * GetDbType. SendToDatabase turns such a list into stored procedure arguments, pads the fixed
 * OutputParameters names with DBNull, runs the write procedure and then commits. The connection
 * string, procedure names and timeout come from the base class.
 */
using System.Collections.Generic;
using System.Data;
using MySqlConnector;
using Trx.Coordination.TupleSpace;

namespace Trx.Communication.Channels.Database
{
    public class MySqlDatabaseChannel : BaseDatabaseChannel
    {
        /// <summary>
        /// Field names that always reach the write procedure; one missing from a message is sent as
        /// DBNull. They are the parameter names LibUcfeService's MySQL inbox maps the message to.
        /// </summary>
        private string[] OutputParameters = new[] { "pCfeType", "pPan", "pProcessingCode", "pTransactionAmount", "pAmountSettlement", "pStan", "pTime", "pDate",
            "pResponseCode", "pReferenceCode", "pTerminalId", "pMerchantId", "pLocationName", "pAdditionalResponseData", "pTrackII", "pServicePaymentData46",
            "pAdditionalData", "pAdditionalPrivateData", "pCurrency", "pExtRefField50", "pPin", "pSecurity", "pExtraAmounts", "pCurrencySettlement",
            "pSenderName", "pPos", "pDataIds", "pAdditionalNationalData" };

        public MySqlDatabaseChannel(Pipeline pipeline) : base(pipeline)
        {
        }

        public MySqlDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace)
            : base(pipeline, tupleSpace)
        {
        }

        public MySqlDatabaseChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace,
            IMessagesIdentifier messagesIdentifier) : base(pipeline, tupleSpace, messagesIdentifier)
        {
        }

        /// <summary>
        /// Matches the exact, case-sensitive type name from reader.GetDataTypeName and returns the
        /// general DbType, with the MySqlDbType passed out as an int for EngineDbType. Any other
        /// name, such as "BIGINT" or lowercase "int", falls to the default of DbType.Object with a
        /// VarChar engine type.
        /// </summary>
        private DbType GetDbType(string dataTypeName, out int sqlDbType)
        {
            switch (dataTypeName)
            {
                case "INT":
                    sqlDbType = (int)MySqlDbType.Int32;
                    return DbType.Int32;
                case "VARCHAR":
                    sqlDbType = (int)MySqlDbType.VarChar;
                    return DbType.String;
                case "DATETIME":
                    sqlDbType = (int)MySqlDbType.DateTime;
                    return DbType.DateTime;
                case "BLOB":
                    sqlDbType = (int)MySqlDbType.LongBlob;
                    return DbType.Binary;
                default:
                    sqlDbType = (int)MySqlDbType.VarChar;
                    return DbType.Object;
            }
        }

        /// <summary>
        /// Returns null when the procedure yields no row. Otherwise it returns one item per
        /// non-null column of the first row, in column order, which is an empty list if every
        /// column is null. Column names become parameter names, so a list read here uses the same
        /// names that SendToDatabase expects.
        /// </summary>
        protected override List<DatabaseChannelParameter> ReadFromDatabase()
        {
            Logger.Info("Reading from DB2");
            Logger.Info(ReadStoredProcedureName);

            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                MySqlTransaction transaction = connection.BeginTransaction();
                List<DatabaseChannelParameter> parameters = null;

                using (MySqlCommand command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandTimeout = QueryTimeout;
                    command.Transaction = transaction;
                    command.CommandText = ReadStoredProcedureName;

                    // SingleRow asks the provider for only the first row, so any further rows the
                    // procedure returns are never read.
                    using (MySqlDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (reader.Read())
                        {
                            parameters = new List<DatabaseChannelParameter>(reader.FieldCount);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Null columns are left out rather than stored as DBNull, so the
                                // list can be shorter than FieldCount.
                                if (!reader.IsDBNull(i))
                                {
                                    DbType dbType = GetDbType(reader.GetDataTypeName(i), out int sqlDbType);
                                    parameters.Add(new DatabaseChannelParameter()
                                    {
                                        DbType = dbType,
                                        EngineDbType = sqlDbType,
                                        ParameterName = reader.GetName(i),
                                        Value = reader[i]
                                    });
                                }
                            }
                        }
                        else
                        {
                            Logger.Info("Reader returned no data");
                        }
                    }
                }
                // The reader and command are disposed before the commit, because the connection
                // cannot run another statement while a reader is still open on it.
                transaction.Commit();
                return parameters;
            }
        }

        /// <summary>
        /// A null or empty message returns at once, without opening a connection or calling the
        /// write procedure.
        /// </summary>
        protected override void SendToDatabase(List<DatabaseChannelParameter> message)
        {
            if (message == null || message.Count == 0)
                return;

            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                MySqlTransaction transaction = connection.BeginTransaction();

                using (MySqlCommand command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandTimeout = QueryTimeout;
                    command.Transaction = transaction;
                    command.CommandText = WriteStoredProcedureName;


                    foreach (DatabaseChannelParameter parameter in message)
                    {
                        MySqlParameter param = command.CreateParameter();
                        if (parameter.EngineDbType != null)
                            param.DbType = (DbType)parameter.EngineDbType.Value;
                        else
                            param.DbType = parameter.DbType;
                        param.DbType = parameter.DbType;
                        // Each name gets the "@_" prefix, so "pPan" becomes "@_pPan". This is the
                        // same form the padding loop checks, which stops a supplied field from
                        // being added a second time.
                        param.ParameterName = "@_" + parameter.ParameterName;
                        param.Value = parameter.Value;

                        command.Parameters.Add(param);
                    }

                    // Adds every fixed name the message did not supply, with the value DBNull. A
                    // message holding only pPan and pStan gets 26 more arguments, for 28 in all.
                    // Message fields outside this list are still passed on unchanged.
                    foreach (var item in OutputParameters)
                    {
                        if (!command.Parameters.Contains("@_" + item))
                        {
                            command.Parameters.AddWithValue("@_" + item, System.DBNull.Value);
                        }
                    }

                    command.ExecuteNonQuery();
                }
                // The commit is reached only if ExecuteNonQuery returns without throwing.
                transaction.Commit();
            }
        }
    }
}

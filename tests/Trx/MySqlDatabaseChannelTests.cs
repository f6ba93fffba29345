/*
 * Tests the database channel against a live MariaDB table pair. The first test seeds one row in
 * TrxChannelRequest and connects a channel whose sink maps ISO 8583 field numbers to column
 * parameters. It then takes the received message from the channel's tuple space, sends a reply
 * built from it, and reads that reply back from TrxChannelResponse. The second test sends an empty
 * parameter list to an address where nothing listens. The shared xUnit collection keeps these
 * tests from running in parallel with other tests in that collection, which use the same database.
 */
using System.Collections.Generic;
using MySqlConnector;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Database;
using Trx.Coordination.TupleSpace;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.Trx
{
    /// <summary>Needs the MariaDB of scripts/services/mariadb.sh.</summary>
    [Collection("ucfe_test")]
    public class MySqlDatabaseChannelTests
    {
        /// <summary>
        /// AutoEnlist=false keeps the connector from enlisting its connections in any ambient
        /// transaction.
        /// </summary>
        private const string ConnectionString = "Server=127.0.0.1;Port=3306;Database=ucfe_test;User ID=ucfe;Password=ucfe;AutoEnlist=false";

        /// <summary>
        /// Each mapped field number names the column parameter that carries it in both directions:
        /// the received row fills fields such as 11 and 60, and the reply's fields 39, 51 and 63
        /// land in response columns. Field 4 has no mapping, and the test later checks that it is
        /// absent from the received message.
        /// </summary>
        private static MySqlDatabaseChannel CreateChannel()
        {
            var sink = new Iso8583MessageToDatabaseSink { MessageTypeIdentifierParameterName = "pCfeType" };
            sink.MapFieldNumberToDatabaseParameter(2, "pPan");
            sink.MapFieldNumberToDatabaseParameter(3, "pProcessingCode");
            sink.MapFieldNumberToDatabaseParameter(11, "pStan");
            sink.MapFieldNumberToDatabaseParameter(39, "pResponseCode");
            sink.MapFieldNumberToDatabaseParameter(41, "pTerminalId");
            sink.MapFieldNumberToDatabaseParameter(42, "pMerchantId");
            sink.MapFieldNumberToDatabaseParameter(51, "pPin");
            sink.MapFieldNumberToDatabaseParameter(60, "pPos");
            sink.MapFieldNumberToDatabaseParameter(63, "pAdditionalNationalData");
            // The sink is the only stage in the pipeline, so messages are turned into column
            // parameters and back by it alone.
            var pipeline = new Pipeline();
            pipeline.Push(sink);
            // A 100 ms poll interval lets the row seeded below show up well within the 30000 ms
            // wait of the test's Take.
            return new MySqlDatabaseChannel(pipeline, new TupleSpace<ReceiveDescriptor>())
            {
                ConnectionString = ConnectionString,
                DatabaseReadPollInMs = 100,
                Name = "test"
            };
        }

        /// <summary>
        /// Runs one statement that returns no rows on a connection the caller has already opened;
        /// with params, callers may pass no parameters at all.
        /// </summary>
        private static void Execute(MySqlConnection connection, string sql, params MySqlParameter[] parameters)
        {
            using (var command = new MySqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ReceivesPendingRequestOnceAndWritesResponse()
        {
            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                // Both tables are emptied first, so the single-row read at the end can only see
                // this test's reply.
                Execute(connection, "DELETE FROM TrxChannelRequest");
                Execute(connection, "DELETE FROM TrxChannelResponse");
                // pCfeType is not mapped to a field; the sink names it as
                // MessageTypeIdentifierParameterName, so 310 becomes the message type identifier.
                // pPos carries a non-ASCII character to check that it reaches field 60 unchanged.
                Execute(connection, "INSERT INTO TrxChannelRequest (pCfeType, pPan, pProcessingCode, pStan, pTerminalId, pMerchantId, pPos) VALUES (@m, @u, @t, @i, @ct, @cc, @x)",
                    new MySqlParameter("@m", 310), new MySqlParameter("@u", "6f1d"), new MySqlParameter("@t", "101"),
                    new MySqlParameter("@i", "77"), new MySqlParameter("@ct", "T1"), new MySqlParameter("@cc", "C1"),
                    new MySqlParameter("@x", "<CFE>ñ</CFE>"));
            }

            MySqlDatabaseChannel channel = CreateChannel();
            channel.Connect();
            try
            {
                // Waits up to 30000 ms for the channel's polling to place the seeded row's
                // descriptor in the tuple space.
                ReceiveDescriptor received = channel.TupleSpace.Take(null, 30000);
                Assert.NotNull(received);
                var request = Assert.IsType<Iso8583Message>(received.ReceivedMessage);
                Assert.Equal(310, request.MessageTypeIdentifier);
                Assert.Equal("77", request.Fields[11].ToString());
                Assert.Equal("<CFE>ñ</CFE>", request.Fields[60].ToString());
                Assert.False(request.Fields.Contains(4));
                // The descriptor's address must refer to this same channel instance.
                Assert.Same(channel, ((ReferenceChannelAddress)received.ChannelAddress).Channel);

                // The row is marked read: the next polls hand out nothing.
                Assert.Null(channel.TupleSpace.Take(null, 500));

                // Turns the request into the reply: 311 goes to pCfeType, field 60 is removed so
                // that pPos is left NULL in the response row, and fields 39, 63 and the binary
                // field 51 are added.
                request.MessageTypeIdentifier = 311;
                request.Fields.Remove(60);
                request.Fields.Add(39, "00");
                request.Fields.Add(63, "Aprobado");
                request.Fields.Add(51, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
                Assert.True(channel.Send(request).Successful);
            }
            finally
            {
                // Disconnecting in finally stops the channel even when an assertion above fails.
                channel.Disconnect();
            }

            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                // pDate is selected although no field maps to it, and the checks below require it
                // and pPos to be NULL and exactly one row to exist.
                using (var command = new MySqlCommand("SELECT pCfeType, pStan, pResponseCode, pAdditionalNationalData, pPin, pDate, pPos FROM TrxChannelResponse", connection))
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(311, reader.GetInt32(0));
                    Assert.Equal("77", reader.GetString(1));
                    Assert.Equal("00", reader.GetString(2));
                    Assert.Equal("Aprobado", reader.GetString(3));
                    Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, (byte[])reader[4]);
                    Assert.True(reader.IsDBNull(5));
                    Assert.True(reader.IsDBNull(6));
                    Assert.False(reader.Read());
                }
            }
        }

        [Fact]
        public void EmptyMessageOpensNoConnection()
        {
            // Nothing listens on port 1: the send succeeds only because no connection is opened.
            var channel = new MySqlDatabaseChannel(new Pipeline()) { ConnectionString = "Server=127.0.0.1;Port=1" };
            // With an empty list there is nothing to write, so Send reports success without ever
            // reaching port 1.
            Assert.True(channel.Send(new List<DatabaseChannelParameter>()).Successful);
        }
    }
}

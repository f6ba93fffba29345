/*
 * Checks the reader's OrDefault extensions against a DataTable with one row of DBNull and one row
 * of values, read through CreateDataReader. DBNull has to come back as null from each getter, and
 * stored values unchanged as string, int, decimal and DateTime.
 */
using System;
using System.Data;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Dal
{
    public class DataRecordTests
    {
        [Fact]
        public void NullColumnsReadAsNullAndValuesAsTheirType()
        {
            var table = new DataTable();
            table.Columns.Add("Nombre", typeof(string));
            table.Columns.Add("IdCaja", typeof(int));
            table.Columns.Add("Monto", typeof(decimal));
            table.Columns.Add("Fecha", typeof(DateTime));
            // Every column is DBNull, value types included, so Assert.Null only passes if the int,
            // decimal and DateTime getters return nullable values.
            table.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            table.Rows.Add("Caja 1", 7, 12.5m, new DateTime(2024, 3, 5));

            using (IDataReader reader = table.CreateDataReader())
            {
                // Each Read moves to the next row; the first call lands on the all-null row.
                Assert.True(reader.Read());
                Assert.Null(reader.GetStringOrDefault(0));
                Assert.Null(reader.GetInt32OrDefault(1));
                Assert.Null(reader.GetDecimalOrDefault(2));
                Assert.Null(reader.GetDateTimeOrDefault(3));

                Assert.True(reader.Read());
                Assert.Equal("Caja 1", reader.GetStringOrDefault(0));
                Assert.Equal(7, reader.GetInt32OrDefault(1));
                Assert.Equal(12.5m, reader.GetDecimalOrDefault(2));
                Assert.Equal(new DateTime(2024, 3, 5), reader.GetDateTimeOrDefault(3));
            }
        }
    }
}

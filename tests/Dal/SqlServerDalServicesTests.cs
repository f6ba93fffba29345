/*
 * Exercises the SQL Server data-access class against a connection string whose server refuses
 * connections. It checks the connection-string helpers, and that a failed connection gives false
 * from one method and an exception from another. Private helpers are reached through reflection:
 * row mapping reads an in-memory DataTable through a data reader, and order-flag text and filter
 * parameters are built on bare objects. One test captures the SQL of an update from the debug log
 * and replays it on a local MySQL temporary table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal.SqlServer;
using MySqlConnector;
using Trx.Logging;
using Xunit;

namespace UcfeSuite.Tests.Dal
{
    public class SqlServerDalServicesTests
    {
        // Nothing listens on port 1 of this machine, so the connection is refused at once.
        private const string Unreachable = Ops.MonitorServicesTests.Unreachable;

        /// <summary>Keeps the debug lines, where the DAL writes the text of each command it runs.</summary>
        private class Registro : ILogger
        {
            /// <summary>
            /// Lines are kept in call order, and tests search them with List.Find, which returns
            /// the first match or null when nothing matches.
            /// </summary>
            public readonly List<string> Lineas = new List<string>();
            public string Name { get { return "dal"; } }
            /// <summary>
            /// Debug is reported as enabled, so a caller that checks IsDebugEnabled before logging
            /// still writes its lines.
            /// </summary>
            public bool IsDebugEnabled() { return true; }
            public bool IsInfoEnabled() { return true; }
            public void Debug(object message) { Lineas.Add(message.ToString()); }
            /// <summary>
            /// The cause is dropped and only the message text is recorded.
            /// </summary>
            public void Debug(object message, Exception cause) { Debug(message); }
            /// <summary>
            /// Info, Warn and Error messages are discarded, so Lineas holds debug output alone.
            /// </summary>
            public void Info(object message) { }
            public void Info(object message, Exception cause) { }
            public void Warn(object message) { }
            public void Warn(object message, Exception cause) { }
            public void Error(object message) { }
            public void Error(object message, Exception cause) { }
        }

        [Fact]
        public void ConnectionStringHelpersNameTheDatabaseAndDropThePassword()
        {
            var dal = new SqlServerDalServices();
            Assert.Equal("Ucfe", dal.GetDatabaseName(Unreachable));
            // The result is parsed again with SqlConnectionStringBuilder, so the test checks that
            // the user and catalog survive while the password text is gone.
            string shown = dal.GetConnectionStringWithoutPassword(Unreachable);
            Assert.DoesNotContain("secreto", shown);
            Assert.Equal("ucfe", new SqlConnectionStringBuilder(shown).UserID);
            Assert.Equal("Ucfe", new SqlConnectionStringBuilder(shown).InitialCatalog);
        }

        [Fact]
        public void CanConnectAnswersFalseForAnUnreachableServerWithinItsTimeout()
        {
            var watch = Stopwatch.StartNew();
            Assert.False(new SqlServerDalServices().CanConnect(Unreachable));
            // The 20-second bound shows that CanConnect gives up on a refused connection and
            // answers false instead of throwing or hanging.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));
        }

        [Fact]
        public void DatabaseVersionOfAnUnreachableServerFailsWithItsSqlError()
        {
            // Unlike CanConnect, GetDatabaseVersion lets the SqlException from the failed open
            // reach the caller.
            Assert.Throws<SqlException>(() => new SqlServerDalServices().GetDatabaseVersion(Unreachable));
        }

        [Fact]
        public void RowsMapToEntitiesByColumnName()
        {
            // The columns carry CfeCantidadFecha property names, plus Desconocida, which matches
            // no property, so the test passes only if MapRecord tolerates an extra column.
            var table = new DataTable();
            table.Columns.Add("IdEmpresa", typeof(int));
            table.Columns.Add("CantidadUsuarios", typeof(int));
            table.Columns.Add("NombreDistribuidor", typeof(string));
            table.Columns.Add("Desconocida", typeof(string));
            // Row one has a NULL CantidadUsuarios and row two a NULL NombreDistribuidor, so DBNull
            // is checked on both a nullable int and a string.
            table.Rows.Add(4, DBNull.Value, "Distribuidor", "x");
            table.Rows.Add(5, 3, DBNull.Value, "y");

            // MapRecord is private, static and generic, so it is looked up by name and closed over
            // CfeCantidadFecha before it is invoked.
            MethodInfo map = typeof(SqlServerDalServices).GetMethod("MapRecord", BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(typeof(CfeCantidadFecha));
            using (IDataReader reader = table.CreateDataReader())
            {
                // MapRecord reads only the current row, so Read has to move the reader onto each
                // row first.
                reader.Read();
                var first = (CfeCantidadFecha)map.Invoke(null, new object[] { reader });
                Assert.Null(first.CantidadUsuarios);
                Assert.Equal("Distribuidor", first.NombreDistribuidor);
                reader.Read();
                var second = (CfeCantidadFecha)map.Invoke(null, new object[] { reader });
                Assert.Equal(3, second.CantidadUsuarios);
                Assert.Null(second.NombreDistribuidor);
            }
        }

        [Fact]
        public void OrderLegendTextKeepsEveryFlagLetter()
        {
            MethodInfo build = typeof(SqlServerDalServices).GetMethod("BuildOrderFlagsText", BindingFlags.NonPublic | BindingFlags.Instance);
            var dal = new SqlServerDalServices();
            // A single flag without the bool gives one letter, "E"; two flags with true give "EP".
            Assert.Equal("E", build.Invoke(dal, new object[] { CfeEmitidoOrder.CobranzaMesCERDUY, false }));
            Assert.Equal("EP", build.Invoke(dal, new object[] { CfeEmitidoOrder.CobranzaMesCERDUY | CfeEmitidoOrder.FONDOIMPLANTACION, true }));
        }

        [Fact]
        public void StockLogExcelExportSendsTheChosenColumns()
        {
            MethodInfo add = typeof(SqlServerDalServices).GetMethod("AddBitacoraStockFilterParameters", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var cmd = new SqlCommand())
            {
                // The command has no connection and only gets its parameters filled; Columns must
                // carry the comma-separated list unchanged.
                add.Invoke(new SqlServerDalServices(), new object[] { cmd, new BitacoraStockFilterByFechaValoracion { IdProducto = 7, IdSucursal = 1 }, "Fecha,Stock" });
                Assert.Equal("Fecha,Stock", cmd.Parameters["Columns"].Value);
            }
        }

        [Fact]
        public void UpgradeFromXmlUpdatesTheRowOfARemitoThatHasNoPaymentForm()
        {
            // An e-Remito carries no FmaPago, so its row's formaPago and the parameter are both NULL.
            const string remito = "<CFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><eRem><TmstFirma>2026-12-01T10:00:00-03:00</TmstFirma><Encabezado>" +
                "<IdDoc><TipoCFE>181</TipoCFE><Serie>A</Serie><Nro>7</Nro><FchEmis>2026-12-01</FchEmis></IdDoc>" +
                "<Emisor><RUCEmisor>210000000017</RUCEmisor><CdgDGISucur>1</CdgDGISucur></Emisor></Encabezado></eRem></CFE>";
            // The same logger is set as the DAL's Logger and passed as the method's last argument.
            var registro = new Registro();
            MethodInfo update = typeof(SqlServerDalServices).GetMethod("UpdateCfeEmitidoFromXml", BindingFlags.NonPublic | BindingFlags.Instance);
            // The connection is never opened: the command's text is logged, then the command is refused.
            Assert.Throws<TargetInvocationException>(() => update.Invoke(new SqlServerDalServices { Logger = registro }, new object[] { new SqlConnection(Unreachable), null, remito, 5L, registro }));
            // The SQL text follows the " - Text: " marker in the first debug line that contains
            // UPDATE.
            string linea = registro.Lineas.Find(l => l.Contains("UPDATE"));
            // Stripping the dbo. schema prefix lets the statement run on MySQL, where the
            // temporary table has no such schema.
            string sql = linea.Substring(linea.IndexOf(" - Text: ") + " - Text: ".Length).Replace("dbo.", "");

            using (var conexion = new MySqlConnection("Server=127.0.0.1;Database=ucfe_test;User ID=ucfe;Password=ucfe;AutoEnlist=false"))
            {
                conexion.Open();
                // A temporary table lives only as long as this connection, so nothing is left
                // behind; row 5 has formaPago NULL, like the e-Remito's row.
                new MySqlCommand("CREATE TEMPORARY TABLE CfeEmitido (idCfe BIGINT, formaPago TINYINT NULL, XmlCfe VARCHAR(10)); INSERT INTO CfeEmitido VALUES (5, NULL, 'x')", conexion).ExecuteNonQuery();
                var comando = new MySqlCommand(sql, conexion);
                comando.Parameters.AddWithValue("@idCfe", 5L);
                comando.Parameters.AddWithValue("@formapago", DBNull.Value);
                // One affected row shows that the WHERE clause matches a NULL formaPago when the
                // parameter is also NULL, something a plain NULL = NULL comparison never does.
                Assert.Equal(1, comando.ExecuteNonQuery());
            }
        }

        [Fact]
        public void LatestActivityWithNoReceiptTypesFindsNothing()
        {
            // An empty list of CfeTypes makes the method return null, with nulls given for its
            // other reference arguments.
            Assert.Null(new SqlServerDalServices().GetCfeEmitidoWithFilterByUltimaActividad(null, 1, new List<CfeTypes>(), null, null, 10, 1));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Dal
{
    public class SqlServerDalServicesTests
    {
        // Nothing listens on port 1 of this machine, so the connection is refused at once.
        private const string Unreachable = Ops.MonitorServicesTests.Unreachable;

        [Fact]
        public void ConnectionStringHelpersNameTheDatabaseAndDropThePassword()
        {
            var dal = new SqlServerDalServices();
            Assert.Equal("Ucfe", dal.GetDatabaseName(Unreachable));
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
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));
        }

        [Fact]
        public void DatabaseVersionOfAnUnreachableServerFailsWithItsSqlError()
        {
            Assert.Throws<SqlException>(() => new SqlServerDalServices().GetDatabaseVersion(Unreachable));
        }

        [Fact]
        public void RowsMapToEntitiesByColumnName()
        {
            var table = new DataTable();
            table.Columns.Add("IdEmpresa", typeof(int));
            table.Columns.Add("CantidadUsuarios", typeof(int));
            table.Columns.Add("NombreDistribuidor", typeof(string));
            table.Columns.Add("Desconocida", typeof(string));
            table.Rows.Add(4, DBNull.Value, "Distribuidor", "x");
            table.Rows.Add(5, 3, DBNull.Value, "y");

            MethodInfo map = typeof(SqlServerDalServices).GetMethod("MapRecord", BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(typeof(CfeCantidadFecha));
            using (IDataReader reader = table.CreateDataReader())
            {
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
            Assert.Equal("E", build.Invoke(dal, new object[] { CfeEmitidoOrder.CobranzaMesCERDUY, false }));
            Assert.Equal("EP", build.Invoke(dal, new object[] { CfeEmitidoOrder.CobranzaMesCERDUY | CfeEmitidoOrder.FONDOIMPLANTACION, true }));
        }

        [Fact]
        public void StockLogExcelExportSendsTheChosenColumns()
        {
            MethodInfo add = typeof(SqlServerDalServices).GetMethod("AddBitacoraStockFilterParameters", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var cmd = new SqlCommand())
            {
                add.Invoke(new SqlServerDalServices(), new object[] { cmd, new BitacoraStockFilterByFechaValoracion { IdProducto = 7, IdSucursal = 1 }, "Fecha,Stock" });
                Assert.Equal("Fecha,Stock", cmd.Parameters["Columns"].Value);
            }
        }

        [Fact]
        public void LatestActivityWithNoReceiptTypesFindsNothing()
        {
            Assert.Null(new SqlServerDalServices().GetCfeEmitidoWithFilterByUltimaActividad(null, 1, new List<CfeTypes>(), null, null, 10, 1));
        }
    }
}

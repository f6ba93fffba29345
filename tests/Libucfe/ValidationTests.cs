using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using Cylarix.LibUcfe.Validation;
using Xunit;

namespace UcfeSuite.Tests.Libucfe
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("210000000019", true)]
        [InlineData("210000000018", false)]   // wrong check digit
        [InlineData("21000000001X", false)]   // not only digits
        [InlineData("21000000019", false)]    // shorter than 12
        [InlineData("000000000000", false)]
        [InlineData("100000000040", false)]   // remainder 1: no check digit fits
        public void ValidatesARut(string rut, bool valid)
        {
            Assert.Equal(valid, VerificarReceptorValidator.ValidateRut(rut));
        }

        [Theory]
        [InlineData("12345672", true)]
        [InlineData("12345673", false)]       // wrong check digit
        [InlineData("1234561", true)]         // seven digits are left-padded
        [InlineData("123456721", false)]      // longer than 8
        [InlineData("00000000", false)]
        [InlineData("1234567A", false)]
        public void ValidatesACi(string ci, bool valid)
        {
            Assert.Equal(valid, VerificarReceptorValidator.ValidateCi(ci));
        }

        // LINQ to SQL reads rows of the client database into the Cfe entity; the provider mode is
        // given, so no server is needed to materialize a row.
        [Provider(typeof(System.Data.Linq.SqlClient.Sql2008Provider))]
        private sealed class ClientDb : DataContext
        {
            public ClientDb() : base(new System.Data.Odbc.OdbcConnection()) { }
        }

        [Fact]
        public void ReadsACfeRowWhoseGuardadoEnDiscoIsNull()
        {
            var rows = new DataTable();
            rows.Columns.Add("IdCfe", typeof(long));
            rows.Columns.Add("Uuid", typeof(string));
            rows.Columns.Add("GuardadoEnDisco", typeof(bool));
            rows.Rows.Add(1L, "a", System.DBNull.Value);   // a row from before the column was added
            rows.Rows.Add(2L, "b", true);

            using (var db = new ClientDb())
            {
                var cfes = db.Translate<Cylarix.MilaNo.Dal.Cfe>(rows.CreateDataReader()).ToList();
                Assert.Null(cfes[0].GuardadoEnDisco);
                Assert.True(cfes[1].GuardadoEnDisco);
            }
        }
    }
}

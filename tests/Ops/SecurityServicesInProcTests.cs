using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    /// <summary>
    /// The security and entity services as the server joins them: the in-process factory over
    /// the SQL Server DAL factory, with a server that does not answer. Sets UcfeInfo.Settings
    /// and the DAL factory, so it runs alone.
    /// </summary>
    [Collection("Ops global settings")]
    public class SecurityServicesInProcTests
    {
        private static void SinServidor(System.Action<InProcServicesFactory> prueba)
        {
            var settings = UcfeInfo.Settings;
            var factory = DalFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = MonitorServicesTests.Unreachable };
            DalFactoryProvider.Factory = new SqlServerDalFactory();
            try
            {
                prueba(new InProcServicesFactory());
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = factory;
            }
        }

        [Fact]
        public void LoginWithoutSqlServerFailsWithTheFaultTheServiceMapsItTo()
        {
            SinServidor(servicios =>
            {
                var ex = Assert.Throws<SqlException>(() => servicios.GetSecurityServices().LoginToSystem("admin", "Clave#2024"));
                var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
                Assert.Equal(ex.Message, fault.Message);
            });
        }

        [Fact]
        public void PasswordIsHashedWithoutTheDatabase()
        {
            SinServidor(servicios => Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", servicios.GetSecurityServices().EncryptPassword("abc")));
        }

        [Fact]
        public void ReceivedEnvelopeIsCheckedWithoutTheDatabase()
        {
            SinServidor(servicios =>
            {
                var entidades = servicios.GetEntityServices();
                Assert.Equal(string.Empty, entidades.ValidarSobreRecibido(null, "sobre.xml", "<EnvioCFE xmlns=\"http://cfe.dgi.gub.uy\"><Caratula /></EnvioCFE>"));
                Assert.Contains("no tiene carátula", entidades.ValidarSobreRecibido(null, "sobre.xml", "<EnvioCFE xmlns=\"http://cfe.dgi.gub.uy\" />"));
                Assert.Contains("no es un sobre", entidades.ValidarSobreRecibido(null, "otro.xml", "<ACKSobre />"));
                Assert.NotEmpty(entidades.ValidarSobreRecibido(null, "roto.xml", "<EnvioCFE>"));
            });
        }
    }
}

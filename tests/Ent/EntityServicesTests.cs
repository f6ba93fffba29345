using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ent
{
    /// <summary>
    /// EntityServices through the in-process factory the server sets, over the SQL Server DAL
    /// factory with a server that does not answer. Sets global settings, so it runs with the
    /// other tests that do.
    /// </summary>
    [Collection("Ops global settings")]
    public class EntityServicesTests
    {
        private static T ConServidorSinSqlServer<T>(System.Func<IEntityServices, T> llamada)
        {
            var settings = UcfeInfo.Settings;
            var dal = DalFactoryProvider.Factory;
            var servicios = ServicesFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = UcfeSuite.Tests.Ops.MonitorServicesTests.Unreachable };
            DalFactoryProvider.Factory = new SqlServerDalFactory();
            ServicesFactoryProvider.Factory = new InProcServicesFactory();
            try
            {
                return llamada(ServicesFactoryProvider.GetInstance().GetEntityServices());
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = dal;
                ServicesFactoryProvider.Factory = servicios;
            }
        }

        [Fact]
        public void ACallThatNeedsTheDatabaseFailsWithTheFaultTheServiceMapsItTo()
        {
            var ex = Assert.Throws<SqlException>(() => ConServidorSinSqlServer(s => s.GetSucursal(1, false)));
            var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
            Assert.Equal(ex.Message, fault.Message);
        }

        [Fact]
        public void AnEnvelopeWhoseFileNameIsNotValidIsRejectedBeforeItIsRead()
        {
            var resultado = ConServidorSinSqlServer(s => s.ProcesarSobreRecibido(new Empresa(), "sobre.xml", "<EnvioCFE/>"));
            Assert.False(resultado.ProcesamientoExitoso);
            Assert.Equal("El nombre del archivo no es válido.", resultado.Mensaje);
        }
    }
}

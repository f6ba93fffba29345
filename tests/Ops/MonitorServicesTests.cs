using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    [CollectionDefinition("Ops global settings", DisableParallelization = true)]
    public class OpsGlobalSettings
    {
    }

    /// <summary>
    /// The monitor service over the SQL Server DAL factory the server sets, with a server that
    /// does not answer. Sets UcfeInfo.Settings and the DAL factory, so it runs alone.
    /// </summary>
    [Collection("Ops global settings")]
    public class MonitorServicesTests
    {
        // Nothing listens on port 1 of this machine, so the connection is refused at once.
        internal const string Unreachable = "Data Source=127.0.0.1,1;Initial Catalog=Ucfe;User ID=ucfe;Password=secreto;Connect Timeout=5;Enlist=false";

        [Fact]
        public void QueueCountWithoutSqlServerFailsWithTheFaultTheServiceMapsItTo()
        {
            var settings = UcfeInfo.Settings;
            var factory = DalFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = Unreachable };
            DalFactoryProvider.Factory = new SqlServerDalFactory();
            try
            {
                var ex = Assert.Throws<SqlException>(() => new MonitorServices().CantidadSobresEmitidosADgiEncolados());
                var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
                Assert.Equal(ex.Message, fault.Message);
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = factory;
            }
        }
    }
}

/*
 * Runs InitializationUtils.InitializeDalAndBrl under controlled settings and checks what it
 * installs. WithServerFactories saves the settings and both global factories and installs settings
 * with an unreachable connection string and empty factory type names. It then clears both
 * factories, initializes, runs the test body and restores everything. The first two tests check
 * the factory and service types, and that two operations taking their input directly answer
 * without a database. The third shows that a factory type name which does not load raises a
 * configuration error.
 */
using System;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.CoreServices
{
    /// <summary>
    /// The services as the server joins them: InitializationUtils sets the in-process factory and
    /// the SQL Server DAL (no SQL Server answers here), and WcfFacadeServicesService hosts the
    /// factory's services on a local endpoint. Sets the global settings and factories, so it runs
    /// in the collection of the tests that do the same.
    /// </summary>
    [Collection("Ops global settings")]
    public class ServicesFactoryTests
    {
        /// <summary>
        /// Reuses the monitor tests' connection string, so any database access fails instead of
        /// reaching a server.
        /// </summary>
        private const string Unreachable = Ops.MonitorServicesTests.Unreachable;

        private static void WithServerFactories(Action action)
        {
            var settings = UcfeInfo.Settings;
            var services = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            // Empty type names leave the choice to the initialization, which the first test shows
            // picks in-process services over SQL Server.
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = Unreachable, ServicesFactoryTypeName = string.Empty, DalFactoryTypeName = string.Empty };
            // Both factories are cleared, so the types checked afterwards are the ones the
            // initialization installed.
            ServicesFactoryProvider.Factory = null;
            DalFactoryProvider.Factory = null;
            try
            {
                InitializationUtils.InitializeDalAndBrl();
                action();
            }
            finally
            {
                // Restored in finally, even when the body fails, because the other tests in this
                // collection read the same globals.
                UcfeInfo.Settings = settings;
                ServicesFactoryProvider.Factory = services;
                DalFactoryProvider.Factory = dal;
            }
        }

        [Fact]
        public void WithNoFactoryConfiguredTheServerRunsTheServicesInProcessOverSqlServer()
        {
            WithServerFactories(() =>
            {
                var factory = Assert.IsType<InProcServicesFactory>(ServicesFactoryProvider.Factory);
                Assert.IsType<SqlServerDalFactory>(DalFactoryProvider.Factory);
                Assert.IsType<EntityServices>(factory.GetEntityServices());
                Assert.IsType<XmlServices>(factory.GetXmlServices());
                Assert.IsType<SecurityServices>(factory.GetSecurityServices());
                Assert.IsType<MonitorServices>(factory.GetMonitorServices());
                Assert.IsType<SystemServices>(factory.GetSystemServices());
            });
        }

        [Fact]
        public void InProcessSystemAndXmlOperationsOnGivenInputAnswerWithoutSqlServer()
        {
            WithServerFactories(() =>
            {
                // The interface is passed by its assembly-qualified name, and each result names
                // its type as the full name plus the assembly's short name.
                var tipos = ServicesFactoryProvider.GetInstance().GetSystemServices()
                    .ObtenerTiposQueImplementanInterfaz(typeof(IServicesFactory).AssemblyQualifiedName);
                Assert.Contains(tipos, t => t.TypeQualifiedName == typeof(InProcServicesFactory).FullName + ", BelreVex.Cfe.Core");

                // The exact message shows the call failed in the CAE XML check rather than on the
                // unreachable database.
                var ex = Assert.Throws<ApplicationException>(() => ServicesFactoryProvider.GetInstance().GetXmlServices().GetCaeFromXml("<CAE/>"));
                Assert.Equal("El XML del CAE no es válido", ex.Message);
            });
        }

        [Fact]
        public void AFactoryTypeThatDoesNotLoadIsAConfigurationError()
        {
            var settings = UcfeInfo.Settings;
            var services = ServicesFactoryProvider.Factory;
            // A type and assembly name that do not resolve. Only the services factory is cleared
            // here.
            UcfeInfo.Settings = new UcfeSettings { ServicesFactoryTypeName = "No.Existe, NoExiste" };
            ServicesFactoryProvider.Factory = null;
            try
            {
                // Loading the named type fails, and the failure surfaces as
                // ConfigurationErrorsException.
                Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => InitializationUtils.InitializeDalAndBrl());
            }
            finally
            {
                UcfeInfo.Settings = settings;
                ServicesFactoryProvider.Factory = services;
            }
        }
    }
}

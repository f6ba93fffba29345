/*
 * Checks monitor-side code that reads process-wide state: a queued-envelope count against a SQL
 * Server that refuses the connection, the status of an issuing point that stopped reporting, and
 * the shape of the activity chart labels. The first two tests replace static settings, the DAL
 * factory or the services factory. They put the saved values back in finally blocks whatever the
 * outcome. For the status test, a factory hands out a remoting proxy that stands in for the
 * monitor service and answers two calls with fixed values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    /// <summary>
    /// Tests in this collection do not run in parallel with any other test, since they swap static
    /// settings that the rest of the suite also reads.
    /// </summary>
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
            // Kept so the finally block can put the process-wide values back even when an
            // assertion fails.
            var settings = UcfeInfo.Settings;
            var factory = DalFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = Unreachable };
            DalFactoryProvider.Factory = new SqlServerDalFactory();
            try
            {
                // The count goes through the SQL Server DAL with the refused connection, and the
                // SqlException reaches the caller.
                var ex = Assert.Throws<SqlException>(() => new MonitorServices().CantidadSobresEmitidosADgiEncolados());
                // The same exception, passed to the WCF fault provider, must come out as an
                // ApplicationFault carrying its message unchanged.
                var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
                Assert.Equal(ex.Message, fault.Message);
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = factory;
            }
        }

        [Fact]
        public void IssuingPointSilentLongerThanTheConfiguredMinutesIsRed()
        {
            // Saved before the swap so the finally block can restore it for the rest of the suite.
            var anterior = ServicesFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = new Fabrica();
            try
            {
                // The limit is set to 60 minutes; the till last reported 100 minutes ago.
                Assert.Equal(MonitorStatus.Red, Monitoreo.EstadoPuntosDeEmision(7).Status);
            }
            finally
            {
                ServicesFactoryProvider.Factory = anterior;
            }
        }

        [Fact]
        public void ActivityChartLabelsAreAListSeparatedByCommas()
        {
            var etiquetas = ContadorActividadDelSistema.GetInstance().GetResumen(7).EtiquetasSerieCfeRecibido;

            // Expects a bracketed list of one or more single-quoted labels joined by commas with
            // no spaces, such as ['a','b']; an empty list, [], does not match.
            Assert.Matches(@"^\['[^']*'(,'[^']*')*\]$", etiquetas);
        }

        /// <summary>
        /// Every call made on the transparent proxy of IMonitorServices arrives in Invoke as a
        /// message, so only the methods named there need answers.
        /// </summary>
        private class Monitor : RealProxy
        {
            public Monitor() : base(typeof(IMonitorServices))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object resultado;
                switch (call.MethodName)
                {
                    case "ObtenerCantidadMinutosSinReportarTerminalReporteEstado": resultado = 60; break;
                    // One till whose last report was 100 minutes ago; against the 60-minute limit
                    // above, 100 > 60 gives Red.
                    case "ObtenerEstadoDePuntosDeEmisionConLibUcfe": resultado = new List<EstadoCajaLibUcfe> { new EstadoCajaLibUcfe("Central", 1, "T1", "C1", DateTime.Now.AddMinutes(-100), null) }; break;
                    // A call the rule makes beyond these two fails the test with the name of that
                    // method.
                    default: throw new NotSupportedException(call.MethodName);
                }
                // The result travels back in a ReturnMessage built on the original call, with its
                // arguments and call context.
                return new ReturnMessage(resultado, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        private class Fabrica : IServicesFactory
        {
            public IEntityServices GetEntityServices() => throw new NotSupportedException();
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public ISecurityServices GetSecurityServices() => throw new NotSupportedException();
            /// <summary>
            /// Only the monitor services are built; every other getter throws, so the rule under
            /// test must not reach them.
            /// </summary>
            public IMonitorServices GetMonitorServices() => (IMonitorServices)new Monitor().GetTransparentProxy();
            public ISystemServices GetSystemServices() => throw new NotSupportedException();
        }
    }
}

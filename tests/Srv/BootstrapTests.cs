/*
 * Starts a Bootstrap server on a configuration directory that is created for each test and deleted
 * in Dispose. Each XML file placed in that directory names a service type to load. The tests cover
 * five cases: an unknown type is skipped, a failing service is left Failed while the others run, a
 * change to the directory restarts the server when reload is on, the shipped kernel file yields a
 * UcfeKernel, and a missing directory makes Start throw.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using Trx.Logging;
using Trx.Utilities;
using Xunit;

namespace UcfeSuite.Tests.Srv
{
    public class BootstrapTests : IDisposable
    {
        /// <summary>
        /// A Guid in the folder name gives each test instance its own folder, so tests never share
        /// files.
        /// </summary>
        private readonly string configDirectory = Path.Combine(Path.GetTempPath(), "srv-config-" + Guid.NewGuid().ToString("N"));

        public BootstrapTests()
        {
            Directory.CreateDirectory(configDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(configDirectory, true);
        }

        /// <summary>The scheduler file the program ships in its Config directory.</summary>
        private void CopyShippedScheduler()
        {
            // Copies the shipped scheduler file from the test output's Config folder into the test
            // directory.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "10-Planificador.xml"), Path.Combine(configDirectory, "10-Planificador.xml"));
        }

        /// <summary>
        /// Writes a minimal scheduler service with its name, whether the export-purge job is
        /// enabled, and that job's cron expression.
        /// </summary>
        private static void SchedulerFile(string path, string name, bool enabled, string cron)
        {
            File.WriteAllText(path, "<SchedulerService type=\"BelreVex.Cfe.Core.SchedulerService, BelreVex.Cfe.Core\"><Name>" + name + "</Name>" +
                "<TrabajoDeDepuracionExportacionesHabilitado>" + (enabled ? "true" : "false") + "</TrabajoDeDepuracionExportacionesHabilitado>" +
                "<TrabajoDeDepuracionExportacionesExpresionCron>" + cron + "</TrabajoDeDepuracionExportacionesExpresionCron></SchedulerService>");
        }

        [Fact]
        public void StartsTheConfiguredServicesAndShutdownStopsThem()
        {
            CopyShippedScheduler();
            // A file whose type does not exist is logged and left out; the others still start.
            File.WriteAllText(Path.Combine(configDirectory, "15-Roto.xml"), "<X type=\"No.Existe, NoExiste\"/>");
            var server = new Bootstrap(LogManager.GetLogger("srv"), configDirectory, false, false, 1000, false);

            server.Start();
            // The services are captured before Shutdown, because Shutdown leaves Kernel null, as
            // asserted at the end.
            var services = server.Kernel.Services.Values.ToList();
            server.Shutdown();

            // Single proves the broken file added no service.
            var scheduler = Assert.Single(services);
            Assert.Equal("Planificador", scheduler.Name);
            Assert.Equal(TrxServiceState.Stopped, scheduler.State);
            Assert.Null(server.Kernel);
        }

        [Fact]
        public void AServiceThatFailsToStartIsLeftFailedAndTheOthersRun()
        {
            // "Malo" is enabled with a text that is not a cron expression, so its start fails;
            // "Bueno" is disabled and still reaches Started.
            SchedulerFile(Path.Combine(configDirectory, "1.xml"), "Malo", true, "no es cron");
            SchedulerFile(Path.Combine(configDirectory, "2.xml"), "Bueno", false, "0 0 3 * * ?");
            var server = new Bootstrap(LogManager.GetLogger("srv"), configDirectory, false, false, 1000, false);

            server.Start();
            try
            {
                // The services are keyed by Name, so the two files must use different names.
                var services = server.Kernel.Services.Values.ToDictionary(s => s.Name);
                Assert.Equal(TrxServiceState.Failed, services["Malo"].State);
                Assert.Equal(TrxServiceState.Started, services["Bueno"].State);
            }
            finally
            {
                server.Shutdown();
            }
        }

        [Fact]
        public void WithReloadAChangeInTheDirectoryRestartsTheServer()
        {
            // The third argument turns on reloading when the directory changes.
            var server = new Bootstrap(LogManager.GetLogger("srv"), configDirectory, true, false, 200, false);
            server.Start();
            try
            {
                // An empty directory still starts, giving a kernel with no services.
                Assert.Empty(server.Kernel.Services);
                CopyShippedScheduler();

                var clock = Stopwatch.StartNew();
                // Polls every 100 ms for up to 15 s; Kernel? is needed because Kernel can be null
                // while the server restarts.
                while (!(server.Kernel?.Services.Values.Any(s => s.State == TrxServiceState.Started) ?? false) && clock.Elapsed < TimeSpan.FromSeconds(15))
                    Thread.Sleep(100);
                // After the restart, the copied scheduler is the only service.
                Assert.Equal("Planificador", server.Kernel.Services.Values.Single().Name);
            }
            finally
            {
                server.Shutdown();
            }
        }

        /// <summary>The shipped kernel file makes the kernel a UcfeKernel, registered where the services look it up.</summary>
        [Fact]
        public void TheShippedKernelFileGivesTheServerItsUcfeKernel()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "00-Kernel.xml"), Path.Combine(configDirectory, "00-Kernel.xml"));
            var server = new Bootstrap(LogManager.GetLogger("srv"), configDirectory, false, false, 1000, false);
            // The kernel reads the program's shipped settings file, as the server does at its start.
            var settings = UcfeInfo.Settings;
            var dal = DalFactoryProvider.Factory;
            var services = ServicesFactoryProvider.Factory;
            // With Settings null, starting the kernel loads the shipped settings file.
            UcfeInfo.Settings = null;

            server.Start();
            try
            {
                Assert.IsType<UcfeKernel>(server.Kernel);
                // Same checks that the kernel is the very instance registered under the kernel's
                // registrar name.
                Assert.Same(server.Kernel, ObjectRegistrar.GetInstance()[UcfeKernel.ObjectRegistrarKernelName]);
            }
            finally
            {
                server.Shutdown();
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = dal;
                ServicesFactoryProvider.Factory = services;
            }
        }

        [Fact]
        public void AMissingConfigurationDirectoryFailsTheStart()
        {
            var server = new Bootstrap(LogManager.GetLogger("srv"), Path.Combine(configDirectory, "no"), false, false, 1000, false);
            // The constructor accepts the missing path; only Start fails.
            Assert.Throws<DirectoryNotFoundException>(() => server.Start());
        }
    }
}

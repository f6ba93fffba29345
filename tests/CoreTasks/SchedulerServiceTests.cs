/*
 * Starts the scheduler with only the export-cleanup job enabled on a cron that fires every second.
 * The job is pointed at a temporary directory holding one file aged two hours and one just
 * written, and the test polls for up to 30 seconds until the old file is gone. It checks that the
 * new file survives and that the service stops cleanly. UcfeInfo.Settings and the DAL factory are
 * restored and the directory deleted in finally. The collection definition groups the test classes
 * that change these globals, so xUnit runs them one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// DisableParallelization also keeps this collection from running alongside any other
    /// collection, not only among its own classes.
    /// </summary>
    [CollectionDefinition("CoreTasks global settings", DisableParallelization = true)]
    public class CoreTasksGlobalSettings
    {
    }

    /// <summary>Sets UcfeInfo.Settings and the DAL factory, so it runs alone.</summary>
    [Collection("CoreTasks global settings")]
    public class SchedulerServiceTests
    {
        /// <summary>The depuration of exports needs no database.</summary>
        private class SinBaseDeDatos : IDalFactory
        {
            /// <summary>
            /// Both methods return null; the cleanup job only touches files.
            /// </summary>
            public IDalServices GetDalServices() { return null; }
            public IDalServices GetSecurityDalServices() { return null; }
        }

        [Fact]
        public void EnabledJobFiresOnItsCronAndStopsWithTheService()
        {
            var directorio = Path.Combine(Path.GetTempPath(), "core2-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directorio);
            var viejo = Path.Combine(directorio, "viejo.xlsx");
            var nuevo = Path.Combine(directorio, "nuevo.xlsx");
            File.WriteAllText(viejo, "x");
            // Creation and write times are both moved back two hours, so the file counts as old
            // whichever of the two the job reads.
            File.SetCreationTime(viejo, DateTime.Now.AddHours(-2));
            File.SetLastWriteTime(viejo, DateTime.Now.AddHours(-2));
            File.WriteAllText(nuevo, "x");

            var settingsAnteriores = UcfeInfo.Settings;
            var factoryAnterior = DalFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ExportExcelDirectory = directorio };
            DalFactoryProvider.Factory = new SinBaseDeDatos();
            // The expression * * * * * ? fires every second, and the automatic job is disabled so
            // its 3 a.m. schedule plays no part.
            var scheduler = new SchedulerService
            {
                Name = "Scheduler",
                LoggerName = "core2",
                TrabajoDeDepuracionExportacionesHabilitado = true,
                TrabajoDeDepuracionExportacionesExpresionCron = "* * * * * ?",
                TrabajoDeDepuracionAutomaticaHabilitado = false,
                TrabajoDeDepuracionAutomaticaExpresionCron = "0 0 3 * * ?"
            };

            scheduler.Start();
            try
            {
                Assert.Equal(TrxServiceState.Started, scheduler.State);
                var reloj = Stopwatch.StartNew();
                // Polls every 100 ms; the 30-second limit turns a job that never runs into an
                // assertion failure instead of a hang.
                while (File.Exists(viejo) && reloj.Elapsed < TimeSpan.FromSeconds(30))
                    Thread.Sleep(100);

                Assert.False(File.Exists(viejo));
                Assert.True(File.Exists(nuevo));
            }
            finally
            {
                scheduler.Stop();
                UcfeInfo.Settings = settingsAnteriores;
                DalFactoryProvider.Factory = factoryAnterior;
                Directory.Delete(directorio, true);
            }
            // Checked after finally, so it is the state Stop left behind.
            Assert.Equal(TrxServiceState.Stopped, scheduler.State);
        }
    }
}

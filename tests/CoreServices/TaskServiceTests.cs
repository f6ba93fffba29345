/*
 * Starts a TaskService with a one-hour interval and a task that only signals an event when it
 * works. The test checks that the task does not run in the first 200 ms, forces a run with the
 * "ejecutar" verb, and then checks three things. The task ran, it received the service as its
 * TrxService, and the next run is counted about an hour from the forced run.
 */
using System.Threading;
using BelreVex;
using Xunit;

namespace UcfeSuite.Tests.CoreServices
{
    /// <summary>
    /// The kernel's periodic task service, as SystemServices.ForzarEjecucionServicioUcfe uses it:
    /// a forced run happens at once, out of the task's schedule.
    /// </summary>
    public class TaskServiceTests
    {
        private class Tarea : ITask
        {
            /// <summary>
            /// Lets the test wait, with a timeout, for work done on the service's thread.
            /// </summary>
            public readonly ManualResetEventSlim Ejecutada = new ManualResetEventSlim();

            public ITrxService TrxService { get; set; }

            public void Work()
            {
                Ejecutada.Set();
            }
        }

        [Fact]
        public void AForcedRunExecutesTheTaskNowAndTheNextRunIsCountedFromIt()
        {
            var tarea = new Tarea();
            var servicio = new TaskService { Name = "Tarea", Task = tarea, Interval = 3600000 };
            servicio.Start();
            try
            {
                // With 3,600,000 ms (one hour) as the interval, no run within 200 ms shows that
                // Start does not run the task at once.
                Assert.False(tarea.Ejecutada.Wait(200));
                servicio.ExecuteVerb("ejecutar");
                Assert.True(tarea.Ejecutada.Wait(5000));
                Assert.Same(servicio, tarea.TrxService);
                // Waits up to 5 seconds for the forced run to finish, so NextRun is read after
                // that run has updated it.
                var limite = System.DateTime.Now.AddSeconds(5);
                while (servicio.TaskIsRunning && System.DateTime.Now < limite)
                    Thread.Sleep(50);
                // 59 minutes rather than 60 leaves room for the time spent since the run.
                Assert.True(servicio.NextRun > System.DateTime.Now.AddMinutes(59));
            }
            finally
            {
                servicio.Stop();
            }
        }
    }
}

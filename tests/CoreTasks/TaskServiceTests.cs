/*
 * Runs kernel tasks with the process-wide settings and factories swapped out and restored in
 * finally. The first test starts a TaskService with a 100 ms interval and a MonitorTask. It waits
 * for two reports in an in-memory logger, stops the service and checks that no report arrives in
 * the next 400 ms. The second test calls NotifierTask.Work once against a proxy that serves
 * notifications from a list, and checks that both end in the error state. The proxy returns the
 * stored objects themselves, so the state the task sets is what the assertion reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using Trx.Logging;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// A background task run by the kernel's TaskService as the server configures it: the monitor
    /// task reports on every interval while the service is started, and no more once stopped.
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class TaskServiceTests
    {
        /// <summary>
        /// Both methods return null; the monitor and notifier paths here get their data from the
        /// logger and the proxy.
        /// </summary>
        private class SinBaseDeDatos : IDalFactory
        {
            public IDalServices GetDalServices() { return null; }
            public IDalServices GetSecurityDalServices() { return null; }
        }

        /// <summary>
        /// Keeps Info and Error lines in memory; each write locks the list because the task thread
        /// writes while the test thread counts.
        /// </summary>
        private class Registro : ILogger
        {
            public readonly List<string> Lineas = new List<string>();
            public string Name { get { return "core2"; } }
            /// <summary>
            /// Debug is reported as off and its calls are dropped, so only Info and Error lines are
            /// counted.
            /// </summary>
            public bool IsDebugEnabled() { return false; }
            public bool IsInfoEnabled() { return true; }
            public void Debug(object message) { }
            public void Debug(object message, Exception cause) { }
            public void Info(object message) { lock (Lineas) Lineas.Add(message.ToString()); }
            public void Info(object message, Exception cause) { Info(message); }
            public void Warn(object message) { }
            public void Warn(object message, Exception cause) { }
            /// <summary>
            /// The ERROR prefix keeps error lines apart from info lines in the same list.
            /// </summary>
            public void Error(object message) { lock (Lineas) Lineas.Add("ERROR " + message); }
            public void Error(object message, Exception cause) { Error(message + " " + cause); }
        }

        /// <summary>The stored notifications: the first queued one is sent next, updates are kept.</summary>
        private class Notificaciones : RealProxy
        {
            public readonly List<Notificacion> Guardadas = new List<Notificacion>();

            /// <summary>
            /// Passing IEntityServices lets the transparent proxy be cast to that interface, so
            /// every call on it arrives in Invoke.
            /// </summary>
            public Notificaciones() : base(typeof(IEntityServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                // GetFirstNotificacionToSend returns the first entry still EnCola, so once the
                // task changes an entry's state the next call hands out the following one; any
                // other method returns null.
                if (call.MethodName == "GetFirstNotificacionToSend")
                    result = Guardadas.Find(n => n.Estado == EstadoNotificacion.EnCola);
                else if (call.MethodName == "GetEmpresa")
                    result = new Empresa { Id = (int)call.Args[0] };
                // The call's own context is passed back with no out arguments.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Counts the lines carrying the monitor's operating message, one per run, under the same
        /// lock the logger uses.
        /// </summary>
        private static int Ejecuciones(Registro registro)
        {
            lock (registro.Lineas)
                return registro.Lineas.FindAll(l => l.Contains("el servicio está operativo")).Count;
        }

        [Fact]
        public void MonitorTaskRunsOnEachIntervalUntilTheServiceStops()
        {
            var settingsAnteriores = UcfeInfo.Settings;
            var dalAnterior = DalFactoryProvider.Factory;
            var serviciosAnteriores = ServicesFactoryProvider.Factory;
            // A null ServicesFactoryTypeName keeps the services factory out of the settings.
            UcfeInfo.Settings = new UcfeSettings { ServicesFactoryTypeName = null };
            DalFactoryProvider.Factory = new SinBaseDeDatos();
            try
            {
                var registro = new Registro();
                var servicio = new TaskService { Name = "Monitor", Interval = 100, Task = new MonitorTask(), Logger = registro };

                servicio.Start();
                Assert.Equal(TrxServiceState.Started, servicio.State);
                var reloj = Stopwatch.StartNew();
                // Waits for two runs, enough to show the interval repeats, with a 20-second limit
                // so a stalled task fails instead of hanging.
                while (Ejecuciones(registro) < 2 && reloj.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(50);
                servicio.Stop();

                Assert.Equal(TrxServiceState.Stopped, servicio.State);
                Assert.True(Ejecuciones(registro) >= 2);
                Assert.Contains("[Monitor] Monitoreo: ejecutando el servicio.", registro.Lineas);
                // The count taken right after Stop must not change over 400 ms, four intervals in
                // which a still-running timer would have reported again.
                int alParar = Ejecuciones(registro);
                Thread.Sleep(400);
                Assert.Equal(alParar, Ejecuciones(registro));
            }
            finally
            {
                UcfeInfo.Settings = settingsAnteriores;
                DalFactoryProvider.Factory = dalAnterior;
                ServicesFactoryProvider.Factory = serviciosAnteriores;
            }
        }

        [Fact]
        public void ANotificationWithoutItsActionIsMarkedFailedAndTheNextOneIsStillSent()
        {
            var settingsAnteriores = UcfeInfo.Settings;
            var dalAnterior = DalFactoryProvider.Factory;
            var serviciosAnteriores = ServicesFactoryProvider.Factory;
            var notificaciones = new Notificaciones();
            notificaciones.Guardadas.Add(new Notificacion { Id = 1, IdEmpresa = 3, TipoNotificacion = TipoNotificacion.AvisoCfeEmitido });
            notificaciones.Guardadas.Add(new Notificacion { Id = 2, IdEmpresa = 3, TipoNotificacion = TipoNotificacion.AvisoCfeEmitido });
            UcfeInfo.Settings = new UcfeSettings { ServicesFactoryTypeName = null };
            DalFactoryProvider.Factory = new SinBaseDeDatos();
            // The proxy is installed as the entity services, so the task's calls reach Invoke
            // above.
            ServicesFactoryProvider.Factory = new ActualizacionContactoDgiTests.Servicios((IEntityServices)notificaciones.GetTransparentProxy());
            try
            {
                // Work is called directly on the test thread without starting the service;
                // TrxService only gives the task a name and a logger.
                var tarea = new NotifierTask { TrxService = new TaskService { Name = "Notificador", Logger = new Registro() } };

                tarea.Work();

                // Both notifications end in the error state, which shows the failure of the first
                // did not stop the second from being tried.
                Assert.All(notificaciones.Guardadas, n => Assert.Equal(EstadoNotificacion.ErrorAlIntentarNotificar, n.Estado));
            }
            finally
            {
                UcfeInfo.Settings = settingsAnteriores;
                DalFactoryProvider.Factory = dalAnterior;
                ServicesFactoryProvider.Factory = serviciosAnteriores;
            }
        }
    }
}

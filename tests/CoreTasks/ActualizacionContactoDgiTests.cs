using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Dal;
using Quartz;
using Quartz.Impl;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The DGI contact update job: it stops at the certificate lookup, whose store names are
    /// hidden strings, so no company is updated nor its distributor read.
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class ActualizacionContactoDgiTests
    {
        private class SinBaseDeDatos : IDalFactory
        {
            /// <summary>
            /// Both return null, so no database is reached from this test.
            /// </summary>
            public IDalServices GetDalServices() { return null; }
            public IDalServices GetSecurityDalServices() { return null; }
        }

        /// <summary>The entity services the job reaches, answering from the test's data.</summary>
        private class Entidades : RealProxy
        {
            public readonly ConcurrentQueue<string> Llamadas = new ConcurrentQueue<string>();
            public List<Empresa> Empresas;

            public Entidades() : base(typeof(IEntityServices)) { }

            /// <summary>
            /// Every call made on the transparent proxy arrives here as a message.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Logs the method name, plus a colon and the first argument when that argument is
                // a string, for example GetParametroNvDeSistema:URL_WS_CON_CONTACTO.
                Llamadas.Enqueue(call.MethodName + (call.ArgCount > 0 && call.Args[0] is string ? ":" + call.Args[0] : ""));
                object result = null;
                if (call.MethodName == "GetParametroNvDeSistema")
                    result = new ParametroNvDeSistema { Valor = (string)call.Args[0] == ParametroNvDeSistema.EMAIL_CONTACTO_TECNICO_POR_DEFECTO ? "tecnico@example.com" : "https://ws.example.com/intercambio" };
                else if (call.MethodName == "GetAllEmpresa")
                    result = Empresas;
                // Returns the result with no out arguments. Methods other than these two get null.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        internal class Servicios : IServicesFactory
        {
            private readonly IEntityServices entidades;
            public Servicios(IEntityServices entidades) { this.entidades = entidades; }
            public IEntityServices GetEntityServices() => entidades;
            /// <summary>
            /// Only the entity services are provided. Asking for any other service throws
            /// NotSupportedException.
            /// </summary>
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public ISecurityServices GetSecurityServices() => throw new NotSupportedException();
            public IMonitorServices GetMonitorServices() => throw new NotSupportedException();
            public ISystemServices GetSystemServices() => throw new NotSupportedException();
        }

        [Fact]
        public void TheJobReadsTheDefaultContactAndTheCompaniesAndStopsAtTheCertificateLookup()
        {
            var entidades = new Entidades
            {
                Empresas = new List<Empresa>
                {
                    new Empresa { Id = 3, Rut = "210000000033", Deshabilitada = false, IdDistribuidor = 9, UriCertificadoWs = "FILE:/no/existe.pfx" }
                }
            };
            var dalAnterior = DalFactoryProvider.Factory;
            var serviciosAnteriores = ServicesFactoryProvider.Factory;
            DalFactoryProvider.Factory = new SinBaseDeDatos();
            // The transparent proxy implements IEntityServices and routes each call to
            // Entidades.Invoke.
            ServicesFactoryProvider.Factory = new Servicios((IEntityServices)entidades.GetTransparentProxy());
            // The contact update URL is set on the loopback address, so the job never reaches an
            // outside service.
            ParametrosManager.GetInstance().SetParametros(new Parametros { UrlWebServiceActualizacionContactoDgi = "http://127.0.0.1:9/ws_efacsolicitud" });
            // A scheduler with its own instance name and one worker thread, so the job runs alone
            // on it.
            IScheduler planificador = new StdSchedulerFactory(new NameValueCollection { { "quartz.scheduler.instanceName", "core2-contacto" }, { "quartz.threadPool.threadCount", "1" } }).GetScheduler().GetAwaiter().GetResult();
            try
            {
                planificador.Start().GetAwaiter().GetResult();
                // A trigger that starts now and has no repeat runs the job exactly once.
                planificador.ScheduleJob(JobBuilder.Create<TrabajoDeActualizacionContactoDgi>().Build(), TriggerBuilder.Create().StartNow().Build()).GetAwaiter().GetResult();
                var reloj = System.Diagnostics.Stopwatch.StartNew();
                // Polls for up to 30 seconds. On timeout the test goes on, so the assertion shows
                // which calls were logged.
                while (!entidades.Llamadas.Contains("GetAllEmpresa") && reloj.Elapsed < TimeSpan.FromSeconds(30))
                    System.Threading.Thread.Sleep(100);
                // Shutting down with true waits for the running job to finish, so no calls are
                // added after the comparison starts.
                planificador.Shutdown(true).GetAwaiter().GetResult();

                // Exact order and count: the two parameters first, then the companies, and nothing
                // after the company list.
                Assert.Equal(new[] { "GetParametroNvDeSistema:EMAIL_CONTACTO_TECNICO_POR_DEFECTO", "GetParametroNvDeSistema:URL_WS_CON_CONTACTO", "GetAllEmpresa" }, entidades.Llamadas.ToArray());
            }
            finally
            {
                // Reached when the try block failed before its own shutdown; here the scheduler
                // stops without waiting for the job.
                if (!planificador.IsShutdown)
                    planificador.Shutdown(false).GetAwaiter().GetResult();
                ParametrosManager.GetInstance().SetParametros(null);
                DalFactoryProvider.Factory = dalAnterior;
                ServicesFactoryProvider.Factory = serviciosAnteriores;
            }
        }
    }
}

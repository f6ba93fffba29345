using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.Xml.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.DgiActualizacionDatos;
using BelreVex.Cfe.Core.DgiServiciosConsulta;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Dal;
using Quartz;
using Quartz.Impl;
using UcfeSuite.Tests.Wsclients;
using Xunit;

namespace UcfeSuite.Tests.Core2
{
    /// <summary>
    /// The DGI contact update job (it stops at the certificate lookup, whose store names are
    /// hidden strings: no company is updated nor its distributor read) and the two DGI operations the gateway gained for the contact
    /// update and the issuers list. The gateway's signed binding cannot be built under Mono (its WCF
    /// has no SecurityBindingElement.EnableUnsecuredResponse), so the operations are shown on the
    /// service contracts against a local SOAP stand-in, as tests/Wsclients does.
    /// </summary>
    [Collection("Core2 global settings")]
    public class ActualizacionContactoDgiTests
    {
        private static readonly XNamespace Dgi = "http://dgi.gub.uy";

        private class SinBaseDeDatos : IDalFactory
        {
            public IDalServices GetDalServices() { return null; }
            public IDalServices GetSecurityDalServices() { return null; }
        }

        /// <summary>The entity services the job reaches, answering from the test's data.</summary>
        private class Entidades : RealProxy
        {
            public readonly ConcurrentQueue<string> Llamadas = new ConcurrentQueue<string>();
            public List<Empresa> Empresas;

            public Entidades() : base(typeof(IEntityServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Llamadas.Enqueue(call.MethodName + (call.ArgCount > 0 && call.Args[0] is string ? ":" + call.Args[0] : ""));
                object result = null;
                if (call.MethodName == "GetParametroNvDeSistema")
                    result = new ParametroNvDeSistema { Valor = (string)call.Args[0] == ParametroNvDeSistema.EMAIL_CONTACTO_TECNICO_POR_DEFECTO ? "tecnico@example.com" : "https://ws.example.com/intercambio" };
                else if (call.MethodName == "GetAllEmpresa")
                    result = Empresas;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Servicios : IServicesFactory
        {
            private readonly IEntityServices entidades;
            public Servicios(IEntityServices entidades) { this.entidades = entidades; }
            public IEntityServices GetEntityServices() => entidades;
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
            ServicesFactoryProvider.Factory = new Servicios((IEntityServices)entidades.GetTransparentProxy());
            ParametrosManager.GetInstance().SetParametros(new Parametros { UrlWebServiceActualizacionContactoDgi = "http://127.0.0.1:9/ws_efacsolicitud" });
            IScheduler planificador = new StdSchedulerFactory(new NameValueCollection { { "quartz.scheduler.instanceName", "core2-contacto" }, { "quartz.threadPool.threadCount", "1" } }).GetScheduler().GetAwaiter().GetResult();
            try
            {
                planificador.Start().GetAwaiter().GetResult();
                planificador.ScheduleJob(JobBuilder.Create<TrabajoDeActualizacionContactoDgi>().Build(), TriggerBuilder.Create().StartNow().Build()).GetAwaiter().GetResult();
                var reloj = System.Diagnostics.Stopwatch.StartNew();
                while (!entidades.Llamadas.Contains("GetAllEmpresa") && reloj.Elapsed < TimeSpan.FromSeconds(30))
                    System.Threading.Thread.Sleep(100);
                planificador.Shutdown(true).GetAwaiter().GetResult();

                Assert.Equal(new[] { "GetParametroNvDeSistema:EMAIL_CONTACTO_TECNICO_POR_DEFECTO", "GetParametroNvDeSistema:URL_WS_CON_CONTACTO", "GetAllEmpresa" }, entidades.Llamadas.ToArray());
            }
            finally
            {
                if (!planificador.IsShutdown)
                    planificador.Shutdown(false).GetAwaiter().GetResult();
                ParametrosManager.GetInstance().SetParametros(null);
                DalFactoryProvider.Factory = dalAnterior;
                ServicesFactoryProvider.Factory = serviciosAnteriores;
            }
        }

        private static Tuple<int, string, string> Soap(string body)
        {
            return Tuple.Create(200, "text/xml; charset=utf-8",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>");
        }

        private static XElement RequestBody(LocalHttpStandIn.Received request)
        {
            return XDocument.Parse(request.Body).Descendants(XName.Get("Body", "http://schemas.xmlsoap.org/soap/envelope/")).Single().Elements().Single();
        }

        [Fact]
        public void TheContactUpdateGoesInDatainAndDgiAnswersInDataout()
        {
            using (var dgi = new LocalHttpStandIn(r => Soap("<WS_eFacSolicitud.EFACSOLACTUALIZARCONTACTOResponse xmlns=\"http://dgi.gub.uy\"><Dataout><xmlData>https://mantenimiento.dgi.gub.uy/ok</xmlData></Dataout></WS_eFacSolicitud.EFACSOLACTUALIZARCONTACTOResponse>")))
            {
                WS_eFacSolicitudSoapPortChannel canal = new ChannelFactory<WS_eFacSolicitudSoapPortChannel>(new BasicHttpBinding(), dgi.Url + "ws_efacsolicitud").CreateChannel();

                EFACSOLACTUALIZARCONTACTOResponse respuesta = canal.EFACSOLACTUALIZARCONTACTO(new EFACSOLACTUALIZARCONTACTORequest { Datain = new Data { xmlData = "<ActualizarContacto/>" } });

                Assert.Equal("https://mantenimiento.dgi.gub.uy/ok", respuesta.Dataout.xmlData);
                dgi.Requests.TryPeek(out var solicitud);
                Assert.Equal("\"http://dgi.gub.uyaction/AWS_EFACSOLICITUD.EFACSOLACTUALIZARCONTACTO\"", solicitud.Headers["SOAPAction"]);
                Assert.Equal("<ActualizarContacto/>", RequestBody(solicitud).Element(Dgi + "Datain").Element(Dgi + "xmlData").Value);
            }
        }

        [Fact]
        public void TheIssuersListIsAskedFromItsDateAndComesBackCompressed()
        {
            const string comprimido = "<?xml-multiple charset=\"UTF-8\"?>H4sIAAAAAAAA";
            using (var dgi = new LocalHttpStandIn(r => Soap("<WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse xmlns=\"http://dgi.gub.uy\"><Rucemisorestransicionmailcomprimido>" + System.Security.SecurityElement.Escape(comprimido) + "</Rucemisorestransicionmailcomprimido></WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse>")))
            {
                var cliente = new WS_eFactura_ConsultasSoapPortClient(new BasicHttpBinding(), new EndpointAddress(dgi.Url + "ws_consultas"));

                string respuesta = cliente.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(new ConsultaRUCEmisores { FechaDesde = new DateTime(2026, 12, 13, 8, 50, 0) });

                Assert.Equal(comprimido, respuesta);
                dgi.Requests.TryPeek(out var solicitud);
                Assert.StartsWith("2026-12-13T08:50:00", RequestBody(solicitud).Element(Dgi + "Consultarucemisores").Element(Dgi + "FechaDesde").Value);
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Entities;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The receiver web service address the connector sends to, the rejection notice sent by mail
    /// to a closed local port, and the user stage of a company's deletion job over the stand-in
    /// database (it holds no rows, so every batch comes up short).
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class ConectoresTests
    {
        /// <summary>
        /// A port other than 80 is kept, an https address keeps its scheme, and a host whose name
        /// starts with cfe keeps its name.
        /// </summary>
        [Theory]
        [InlineData("receptor.example.com:8080", "http://receptor.example.com:8080/cfe/cfe")]
        [InlineData("https://receptor.example.com", "https://receptor.example.com/cfe/cfe")]
        [InlineData("cfe.receptor.example.com", "http://cfe.receptor.example.com/cfe/cfe")]
        public void AReceiverAddressBecomesItsServiceUrl(string direccion, string url)
        {
            var formatear = typeof(ConectorReceptorWS).GetMethod("FormatearUrlWebService", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal(url, formatear.Invoke(new ConectorReceptorWS(), new object[] { direccion }));
        }

        [Fact]
        public void ARejectionNoticeThatTheMailServerDoesNotTakeIsAFailure()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var empresa = new Empresa { Rut = "211234560018", MailFrom = "ventas@example.com", SmtpHost = "127.0.0.1", SmtpPort = puerto, SmtpTimeoutMs = 60000, SmtpAuthentication = false };
            var aviso = new CfeEmitidoAvisoAnuladoAlReceptor { Id = 7, Xml = "<CFEsAnulados/>", NombreArchivo = "Anulados_7.xml" };

            Assert.Throws<ApplicationException>(() => new ConectorReceptorMail().InformarCfeRechazadoDgi(global::Trx.Logging.LogManager.GetLogger("core2"), "Notificador", empresa, aviso, new EmisorReceptor { Email = "cliente@example.com" }));
        }

        [Fact]
        public void TheLastUserBatchMovesOnlyTheSecondaryStage()
        {
            var servicios = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = new InProcServicesFactory();
            DalFactoryProvider.Factory = new DalStandIn.BaseDeDatosAlDia();
            try
            {
                var proceso = new BelreVex.Cfe.Common.Entities.ProcesoExportacionEliminacionEmpresa
                {
                    IdEmpresa = 1, EtapaProceso = EtapaExportacionEmpresa.EliminacionCuentasUsuario,
                    EtapaProcesoSecundaria = EtapaExportacionEmpresaSecundaria.EliminacionUsuarios
                };
                var eliminar = typeof(TrabajoDeExportacionEliminacionEmpresas).GetMethod("DeleteProcesoData", BindingFlags.NonPublic | BindingFlags.Instance);

                eliminar.Invoke(new TrabajoDeExportacionEliminacionEmpresas { TopDelete = 1000 }, new object[] { proceso });

                Assert.Equal(EtapaExportacionEmpresa.EliminacionCuentasUsuario, proceso.EtapaProceso);
                Assert.Equal(EtapaExportacionEmpresaSecundaria.EliminacionUsuarios + 1, proceso.EtapaProcesoSecundaria);
            }
            finally
            {
                ServicesFactoryProvider.Factory = servicios;
                DalFactoryProvider.Factory = dal;
            }
        }
    }
}

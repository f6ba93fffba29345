/*
 * Calls the portal's company controller in process, with a session set up as after login, and
 * checks what each action does when no backing service answers. The list and the tax-benefit
 * declaration reach their service calls, and an unknown validator type is refused. The
 * subscription status clears a session flag before its billing call fails. Dispose restores the
 * application configuration after each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Controllers;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// The company list, subscription status and tax-benefit declaration of the portal's company
    /// controller, called in process with a session as the login leaves it. No UcfeSrv and no
    /// billing service answer here.
    /// </summary>
    public class EmpresaControladoresTests : IDisposable
    {
        public void Dispose()
        {
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        [Fact]
        public void ListaDeEmpresasConsultaAlServicio()
        {
            var empresas = new EmpresaController();
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDelSistema, "210000000017");
            // The stack trace of the error caught from the portal's services shows the call got as
            // far as Empresa.GetWithFilterPage.
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => empresas.GetEmpresas(10, 1, "", null, null, true, null, null));
            Assert.NotNull(error);
            Assert.Contains("Empresa.GetWithFilterPage", error.StackTrace);
        }

        [Fact]
        public void ValidadorDeTipoDesconocidoSeRechaza()
        {
            var empresas = new EmpresaController();
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDelSistema, "210000000017");
            // Type 4 is not one the action knows, so it throws a plain Exception with that
            // message.
            var error = Assert.Throws<Exception>(() => empresas.ObtenerInfoValidadores(4, 0, 1, true));
            Assert.Equal("Tipo de objeto incorrecto.", error.Message);
        }

        [Fact]
        public void EstadoDeSuscripcionLimpiaElBloqueoAntesDeConsultarLaFacturacion()
        {
            var empresas = new EmpresaController();
            var sesion = ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "210000000017");
            sesion["ErrorPlanSuperaLimite"] = true;
            // The billing service is not reachable: its client's error ends the request.
            Assert.Throws<InvalidOperationException>(() => empresas.GetStatusSGS());
            // The flag set true above is false after the failure, so the action clears it before
            // the billing call.
            Assert.Equal(false, sesion["ErrorPlanSuperaLimite"]);
        }

        [Fact]
        public void DeclaracionDeBeneficioFiscalLeeLaEmpresaDelServicio()
        {
            var empresas = new EmpresaController();
            var sesion = ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "210000000017");
            // Puts company id 7 in the session under the portal's key for it.
            sesion[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa] = 7;
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => empresas.PostDeclaracionDeCumplimientoBeneficioFiscal(new DeclaracionBeneficioFiscal { AdihereBeneficioFiscal = true }));
            Assert.NotNull(error);
            // The stack trace shows the declaration got as far as reading the company through
            // Empresa.Get.
            Assert.Contains("Empresa.Get", error.StackTrace);
        }
    }
}

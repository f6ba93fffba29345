using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Controllers;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// Portal jobs that the controllers compute on their own, called in process with a session
    /// holding the signed-in user (as the login leaves it).
    /// </summary>
    public class ControladoresTests
    {
        static void ConSesion(TipoUsuario tipo)
        {
            // The portal's logger reads its settings once; outside a web host that must happen
            // before a request context is in place.
            HttpContext.Current = null;
            Assert.NotNull(Cylarix.GestionUcfe.Logging.Logger.Instance);
            var contexto = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            var valores = new SessionStateItemCollection();
            valores[Constants.SessionUsuario] = new Usuario { Login = "prueba", Tipo = tipo };
            var sesion = new HttpSessionStateContainer("prueba", valores, new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(contexto, sesion);
            HttpContext.Current = contexto;
        }

        [Fact]
        public void TiposDeCfeDelSupervisorAgrupanCadaDocumentoConSusNotas()
        {
            ConSesion(TipoUsuario.SupervisorDeEmpresa);
            var tipos = new CFCController().GetTiposCFE(false, false);
            var eCuenta = tipos.First(t => t.Value == 111);
            Assert.Equal(new[] { 111, 112, 113 }, eCuenta.ChildItems.Select(h => h.Value));
        }

        [Fact]
        public void ExportacionArmaCodigoTxtEnElOrdenDeLosArchivos()
        {
            ConSesion(TipoUsuario.OperadorDeEmpresa);
            var archivos = new List<string> { "b.dbf NOMBRE_ARCHIVO_DBF_BENEFICIARIO", "otro.txt", "a.dbf NOMBRE_ARCHIVO_DBF_ARRENDATARIO" };
            var archivo = new ExportCSVController().getContenidoTXT(archivos);
            Assert.Equal("Codigo.txt", archivo.FileDownloadName);
            var texto = new StreamReader(archivo.FileStream).ReadToEnd();
            Assert.Equal("a.dbf NOMBRE_ARCHIVO_DBF_ARRENDATARIO\r\n\r\nb.dbf NOMBRE_ARCHIVO_DBF_BENEFICIARIO\r\n\r\n\r\n\r\n", texto);
        }
    }
}

/*
 * Serves read-only Web API actions for received envelopes (SobreRecibido): one envelope with its
 * log entries, one of its stored XML texts, and filtered lists of envelopes. Each action reads the
 * connected user from session, logs the call, runs Utils.Autorizador.autorizarEmpresa on the
 * company involved and only then returns data. The two list actions build the same filter objects
 * from the query values. The "Inicial" one calls the ...First queries, which take only the page
 * size and report a record count through an out parameter that becomes total. The other calls the
 * ...Page queries with a page number and leaves total unset.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [Utils.ExceptionHandling]
    public class SobreRecibidoController : ApiController
    {
        public SobreRecibidoController()
        {
        }

        // GET api/SobreRecibido/GetSobreRecibido?id=123
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.Administracion)]
        public SobreRecibidoVM GetSobreRecibido(int id)
        {
            // The session must hold the logged-in user under this key; if it is absent the cast
            // gives null and reading usuario.Login on the next line throws.
            Usuario usuario = (Usuario)HttpContext.Current.Session["UsuarioConectado"];

            Logger.Instance.Log(LogType.Info, String.Format("[GetSobreRecibido]:[{0}]: SE INICIO LA TRANSACCION. Usuario: {1}.", id, usuario.Login));

            // A missing record becomes a 404 here, before any company check runs.
            var sobre = SobreRecibido.Get(id, false);
            if (sobre == null)
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));

            // The company check runs only after the lookup, because the company id comes from the
            // loaded record.
            Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            var sobreVm = new SobreRecibidoVM(sobre);
            // The log entries are loaded in a second query by the same id and attached to the view
            // model.
            sobreVm.Bitacora = BitacoraSobreRecibido.GetByIdSobreRecibido(id);
            return sobreVm;
        }

        // GET api/SobreRecibido/GetSobreRecibidoXML?id=123&xml=1
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.Administracion)]
        public string GetSobreRecibidoXML(int id, int xml)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["UsuarioConectado"];

            Logger.Instance.Log(LogType.Info, String.Format("[GetSobreRecibido]:[{0}]: SE INICIO LA TRANSACCION. Usuario: {1}.", id, usuario.Login));

            var sobre = SobreRecibido.Get(id, true);
            if (sobre == null)
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));

            Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            // xml picks the text: 1 returns Xml, 2 returns XmlRespuestaSobre, 3 returns
            // XmlSegundaRespuesta. Any other value, such as 0 or 4, returns a fixed message string
            // as a normal response rather than an error.
            if (xml == 1) return sobre.Xml;
            else if (xml == 2) return sobre.XmlRespuestaSobre;
            else if (xml == 3) return sobre.XmlSegundaRespuesta;
            else return "No se pudo consultar xml";
        }

        // GET api/SobreRecibido/GetSobresRecibidos
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.Administracion)]
        public ListaVM<SobreRecibido> GetSobresRecibidos(int tam, int page, int filter, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutEmisor)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["UsuarioConectado"];

            Logger.Instance.Log(LogType.Info, String.Format("[GetSobresRecibidos]:[{0}]: SE INICIO LA TRANSACCION. fechaFrom: {2}, fechaTo: {3}, estado: {4}, page:{6}, Usuario: {7}.", filter, idEmpresa, fechaFrom, fechaTo, estado, rutEmisor, page, usuario.Login));

            // The requested company is checked before any query runs, and idEmpresa may still be
            // null at this point.
            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            var rs = new ListaVM<SobreRecibido>();
            // Each filter has its own required values. Filter 1 needs idEmpresa, fechaFrom and
            // fechaTo, and estado is optional. Filter 2 needs estado, and the company is optional.
            // Filter 3 needs both dates, idEmpresa and rutEmisor. A required nullable value that
            // is missing makes .Value throw InvalidOperationException.
            switch (filter)
            {
                case 1:  //SobreRecibidoFilterByDate
                    var objFilterByDate = new SobreRecibidoFilterByDate();
                    objFilterByDate.IdEmpresa = idEmpresa.Value;
                    // This cast keeps null as null, so a missing estado leaves the date filter
                    // without a state condition.
                    objFilterByDate.Estado = (EstadoSobreRecibido?)estado;
                    objFilterByDate.FechaSobreFrom = fechaFrom.Value;
                    objFilterByDate.FechaSobreTo = fechaTo.Value;
                    rs.rows = SobreRecibido.GetWithFilterByDatePage(objFilterByDate, tam, page);
                    break;
                case 2: //SobreRecibidoFilterByEstado
                    var objFilterByEstado = new SobreRecibidoFilterByEstado();
                    objFilterByEstado.Estado = (EstadoSobreRecibido)estado.Value;
                    // Here the nullable company is assigned as is, so a missing idEmpresa is
                    // passed on to the query rather than throwing.
                    objFilterByEstado.IdEmpresa = idEmpresa;
                    rs.rows = SobreRecibido.GetWithFilterByEstadoPage(objFilterByEstado, tam, page);
                    break;
                case 3: //SobreRecibidoFilterByRutEmisor
                    var objFilterByRutEmisor = new SobreRecibidoFilterByRutEmisor();
                    objFilterByRutEmisor.FechaSobreFrom = fechaFrom.Value;
                    objFilterByRutEmisor.FechaSobreTo = fechaTo.Value;
                    objFilterByRutEmisor.IdEmpresa = idEmpresa.Value;
                    objFilterByRutEmisor.RutEmisor = rutEmisor;
                    rs.rows = SobreRecibido.GetWithFilterByRutReceptorPage(objFilterByRutEmisor, tam, page);
                    break;
            }

            // An unmatched filter value, such as 0, leaves rows null; it is replaced with an empty
            // list so the client receives an empty array.
            if (rs.rows == null) rs.rows = new List<SobreRecibido>();
            return rs;
        }

        // GET api/SobreRecibido/GetSobresRecibidosInicial
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.Administracion)]
        public ListaVM<SobreRecibido> GetSobresRecibidosInicial(int tam, int page, int filter, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutEmisor)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["UsuarioConectado"];

            Logger.Instance.Log(LogType.Info, String.Format("[GetSobresRecibidosInicial]:[{0}]: SE INICIO LA TRANSACCION. fechaFrom: {1}, fechaTo: {2}, estado: {3}, Usuario: {5}.", filter, idEmpresa, fechaFrom, fechaTo, estado, rutEmisor, usuario.Login));

            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            var rs = new ListaVM<SobreRecibido>();
            // nroReg stays 0 when filter matches no case, so total is then reported as 0.
            int nroReg = 0;
            switch (filter)
            {
                case 1:  //SobreRecibidoFilterByDate
                    var objFilterByDate = new SobreRecibidoFilterByDate();
                    objFilterByDate.IdEmpresa = idEmpresa.Value;
                    objFilterByDate.Estado = (EstadoSobreRecibido?)estado;
                    objFilterByDate.FechaSobreFrom = fechaFrom.Value;
                    objFilterByDate.FechaSobreTo = fechaTo.Value;
                    // The ...First queries take only tam, not page, and return the number of
                    // matching records through nroReg.
                    rs.rows = SobreRecibido.GetWithFilterByDateFirst(objFilterByDate, tam, out nroReg);
                    break;
                case 2: //SobreRecibidoFilterByEstado
                    var objFilterByEstado = new SobreRecibidoFilterByEstado();
                    objFilterByEstado.Estado = (EstadoSobreRecibido)estado.Value;
                    objFilterByEstado.IdEmpresa = idEmpresa;
                    rs.rows = SobreRecibido.GetWithFilterByEstadoFirst(objFilterByEstado, tam, out nroReg);
                    break;
                case 3: //SobreRecibidoFilterByRutEmisor
                    var objFilterByRutEmisor = new SobreRecibidoFilterByRutEmisor();
                    objFilterByRutEmisor.FechaSobreFrom = fechaFrom.Value;
                    objFilterByRutEmisor.FechaSobreTo = fechaTo.Value;
                    objFilterByRutEmisor.IdEmpresa = idEmpresa.Value;
                    objFilterByRutEmisor.RutEmisor = rutEmisor;
                    rs.rows = SobreRecibido.GetWithFilterByRutReceptorFirst(objFilterByRutEmisor, tam, out nroReg);
                    break;
            }

            if (rs.rows == null) rs.rows = new List<SobreRecibido>();
            // total carries the record count from the query, so the client can work out the page
            // count, e.g. 45 records with tam 10 gives 5 pages.
            rs.total = nroReg;
            return rs;
        }
    }
}

/*
 * Web API controller for EmisorReceptor records: it looks them up by rut or by id, lists them with
 * filters in a first page plus later pages, checks whether a RUT is free, and inserts or updates
 * them. Every action hands the work to the EmisorReceptor entity. All actions except RUTDisponible
 * first read the Usuario from session key "user", only to name the caller in an info log. The
 * class attributes apply anti-forgery, session-expiry and exception filters to every action. Reads
 * need the Clientes feature; RUTDisponible, insert and update need ClientesMantenimiento.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using GestionCFE.Utils;


namespace GestionCFE.Controllers
{
    [ValidateJsonAntiForgeryToken]
    [SessionExpireFilter]
    [ExceptionHandling]
    public class EmisorReceptorController : ApiController
    {
        public EmisorReceptorController() : base()
        {
        }

        [AuthorizeApi(feature = Features.Clientes)]
        [HttpGet]
        public EmisorReceptor GetEmisorReceptor(string rut)
        {
            // The log line is written before rut is checked, so calls with an empty rut are logged
            // too.
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): GetEmisorReceptor(string rut={0}) , por usuario: {1}", rut, usr.Login));
            // A null or empty rut does not cause a 404. It returns a new, unsaved entity whose
            // FechaInicioEmisor is the current time.
            if (string.IsNullOrEmpty(rut))
                return new EmisorReceptor()
                                 {
                                     FechaInicioEmisor = DateTime.Now
                                 };
            EmisorReceptor er = EmisorReceptor.Get(rut);
            // A missing record is turned into an HTTP 404 response instead of a null body.
            if (er == null)
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            return er;
        }

        [AuthorizeApi(feature = Features.Clientes)]
        [HttpGet]
        public EmisorReceptor GetEmisorReceptor(int id)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): GetEmisorReceptor(int id={0}) , por usuario: {1}", id, usr.Login));

            // This overload differs from the rut overload only by the name and type of its
            // parameter. Web API chooses between them by the query parameter that is supplied.
            EmisorReceptor er = EmisorReceptor.Get(id);
            if (er == null)
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            return er;
        }

        [AuthorizeApi(feature = Features.Clientes)]
        [HttpGet]
        public ListaVM<EmisorReceptor> GetEmisoresReceptoresInicial(int tam, string NombreFantasia, string RazonSocial, string RUT)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): GetEmisoresReceptoresInicial(string NombreFantasia={0} , string RazonSocial={1} , string RUT={2} ), por usuario: {3}", NombreFantasia, RazonSocial, RUT, usr.Login));
            EmisorReceptorFilter f = new EmisorReceptorFilter();
            f.NombreFantasia = NombreFantasia;
            f.RazonSocial = RazonSocial;
            f.Rut = RUT;
            ListaVM<EmisorReceptor> lista = new ListaVM<EmisorReceptor>();
            int total;
            // Returns at most tam rows for the filter and sets total, through the out parameter,
            // to the count of all matches. Callers can use it to size the paging.
            lista.rows = EmisorReceptor.GetWithFilterFirst(f, tam, out total);
            // A null result is replaced by an empty list, so the response always has a rows
            // collection.
            if (lista.rows == null) lista.rows = new List<EmisorReceptor>();
            lista.total = total;
            return lista;
        }

        [AuthorizeApi(feature = Features.Clientes)]
        [HttpGet]
        public ListaVM<EmisorReceptor> GetEmisoresReceptores(int tam, int page, string NombreFantasia, string RazonSocial, string RUT)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): GetEmisoresReceptores(string NombreFantasia={0} , string RazonSocial={1} , string RUT={2} , Int32 page={3} ), por usuario: {4}", NombreFantasia, RazonSocial, RUT, page, usr.Login));
            EmisorReceptorFilter f = new EmisorReceptorFilter();
            f.NombreFantasia = NombreFantasia;
            f.RazonSocial = RazonSocial;
            f.Rut = RUT;
            ListaVM<EmisorReceptor> lista = new ListaVM<EmisorReceptor>();
            // Fetches page `page` of size tam for the same filter. total is not set here, so
            // callers rely on the count from GetEmisoresReceptoresInicial.
            lista.rows = EmisorReceptor.GetWithFilterPage(f, tam, page);
            if (lista.rows == null) lista.rows = new List<EmisorReceptor>();
            return lista;
        }

        [AuthorizeApi(feature = Features.ClientesMantenimiento)]
        [HttpGet]
        public string RUTDisponible(string RUT)
        {
            // Answers with the strings "true" or "false", not booleans: "true" means no record has
            // this RUT yet.
            EmisorReceptor er = EmisorReceptor.Get(RUT);
            if (er == null) return "true";
            return "false";
        }

        [AuthorizeApi(feature = Features.ClientesMantenimiento)]
        [HttpPost]
        public void PutEmisorReceptor(BelreVex.Cfe.Common.Entities.EmisorReceptor EmisorReceptor)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): PutEmisorReceptor(EmisorReceptor EmisorReceptor: NombreFantasia ={0} ), por usuario: {1}", EmisorReceptor.NombreFantasia, usr.Login));
            try
            {
                // Updates the posted entity. The action is named Put but answers HTTP POST.
                EmisorReceptor.Update();
            }
            catch (Exception ex)
            {
                // The error is logged with a generic message and the exception. The bare throw
                // then rethrows it with its stack intact for the ExceptionHandling filter.
                string mensaje = "Ocurrió un error al momento de ejecutar la acción.";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }
        }

        [AuthorizeApi(feature = Features.ClientesMantenimiento)]
        [HttpPost]
        public void PostEmisorReceptor(BelreVex.Cfe.Common.Entities.EmisorReceptor EmisorReceptor)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session["user"];
            Logger.Instance.Log(LogType.Info, string.Format("WS (EmisorReceptor): PostEmisorReceptor(EmisorReceptor EmisorReceptor: NombreFantasia ={0} ), por usuario: {1}", EmisorReceptor.NombreFantasia, usr.Login));
            try
            {
                // Inserts the posted entity. Failures are logged and rethrown in the same way as
                // in PutEmisorReceptor.
                EmisorReceptor.Insert();
            }
            catch (Exception ex)
            {
                string mensaje = "Ocurrió un error al momento de ejecutar la acción.";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                throw;
            }
        }


    }
}

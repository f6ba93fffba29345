/*
 * Exposes the mandatory legends of a company over Web API: a first page with a total count, later
 * pages, a lookup by field type, a single fetch, and delete, update and insert. Every action
 * passes a company id to Autorizador.autorizarEmpresa and turns any failure there into a plain
 * exception carrying Const.SIN_AUTORIZACION. Every action also logs the session user's login.
 * Reads by id and delete load the record first and authorize against its stored company, while
 * update and insert authorize against the company in the posted body. Delete reports its outcome
 * as HTTP responses, and update and insert return a string that is "{}" on success.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.ServiceModel;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class LeyendasObligatoriasController : ApiController
    {

        /// <summary>
        /// First page of a paged listing; the total returned through the out parameter tells the
        /// client how many pages exist.
        /// </summary>
        [AuthorizeApi(feature = Features.LEYENDAS_OBLIGATORIAS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<LeyendaObligatoria> GetLeyendasObligatoriasInicial(int tam, int idEmpresa)
        {
            try
            {
                Autorizador.autorizarEmpresa(idEmpresa);
            }
            catch (Exception)
            {
                // The original exception is discarded, so callers see only the SIN_AUTORIZACION
                // message.
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta ver LeyendasObligatorias inicial por idEmpresa:{0}.\r\nusuario:{1}", idEmpresa, usuario.Login));
            LeyendaObligatoriaFilter filter = new LeyendaObligatoriaFilter();
            filter.IdEmpresa = idEmpresa;
            int total;
            ListaVM<LeyendaObligatoria> xs = new ListaVM<LeyendaObligatoria>();
            xs.rows =
            LeyendaObligatoria.GetWithFilterFirst(filter, tam, out total);
            // A null result becomes an empty list so the client always receives an array.
            if (xs.rows == null)
                xs.rows = new List<LeyendaObligatoria>();
            xs.total = total;
            return xs;
        }

        /// <summary>
        /// Later pages: total is left unset here, so only the initial call supplies the count.
        /// </summary>
        [AuthorizeApi(feature = Features.LEYENDAS_OBLIGATORIAS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<LeyendaObligatoria> GetLeyendasObligatorias(int tam, int page, int idEmpresa)
        {
            try
            {
                Autorizador.autorizarEmpresa(idEmpresa);
            }
            catch (Exception)
            {
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta ver LeyendasObligatorias por idEmpresa:{0}, con page {1}.\r\nusuario:{2}", idEmpresa, page, usuario.Login));
            LeyendaObligatoriaFilter filter = new LeyendaObligatoriaFilter();
            filter.IdEmpresa = idEmpresa;
            ListaVM<LeyendaObligatoria> xs = new ListaVM<LeyendaObligatoria>();
            xs.rows = LeyendaObligatoria.GetWithFilterPage(filter, tam, page);
            if (xs.rows == null)
                xs.rows = new List<LeyendaObligatoria>();
            return xs;            
        }

        public List<LeyendaObligatoria> GetLeyendasObligatorias(int idEmpresa, int tipoCampo)
        {
            try
            {
                Autorizador.autorizarEmpresa(idEmpresa);
            }
            catch (Exception)
            {
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            // Casting an int to an enum never throws in C#; the enum value is used only in the log
            // text, and the raw tipoCampo goes to the data layer.
            TipoCampoLeyendaObligatoria tipo = (TipoCampoLeyendaObligatoria)tipoCampo;
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta ver LeyendasObligatorias por idEmpresa:{0}, tipo: {1}.\r\nusuario:{2}", idEmpresa, tipo, usuario.Login));
            
            List<LeyendaObligatoria> xs = new List<LeyendaObligatoria>();
            // The result is returned as-is, without the null-to-empty replacement done by the
            // paged listings.
            xs = LeyendaObligatoria.GetLeyendasObligatorias(idEmpresa, tipoCampo);
            return xs;
        }

        [AuthorizeApi(feature = Features.LEYENDAS_OBLIGATORIAS)]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public LeyendaObligatoria GetLeyendaObligatoria(int id)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta ver LeyendasObligatorias por id:{0}.\r\nusuario:{1}", id, usuario.Login));
            // Loaded before authorization so the check uses the record's own company rather than
            // one sent by the client; a missing id makes itemVM.IdEmpresa throw inside the try, so
            // it also surfaces as SIN_AUTORIZACION.
            LeyendaObligatoria itemVM = LeyendaObligatoria.Get(id);
            try
            {
                Autorizador.autorizarEmpresa(itemVM.IdEmpresa);
            }
            catch (Exception)
            {
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            return itemVM;
        }

        [AuthorizeApi(feature = Features.MODIF_LEYENDAS_OBLIGATORIAS)]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public HttpResponseMessage DeleteLeyendaObligatoria(int id)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
                Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta eliminar LeyendaObligatoria con id:{0}.\r\nusuario:{1}", id, usuario.Login));
                LeyendaObligatoria itemVM = LeyendaObligatoria.Get(id);
                try
                {
                    Autorizador.autorizarEmpresa(itemVM.IdEmpresa);
                }
                catch (Exception)
                {
                    // This rethrow is caught by the outer catch (Exception) below, so a denied
                    // delete returns 400 with the generic message.
                    throw new Exception(Const.SIN_AUTORIZACION);
                }
                itemVM.Delete();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                // Service faults come back as an error body with status 200, so the client must
                // read the body, not the status, to detect them.
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.OK, ex.Message);
            }
            catch (Exception ex)
            {
                string mensaje = "Se produjo un error al eliminar leyenda obligatoria";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, mensaje);
            }
            // Success body is the literal string "{}", the same marker update and insert return.
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, "{}");
        }

        [AuthorizeApi(feature = Features.MODIF_LEYENDAS_OBLIGATORIAS)]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string UpdateLeyendaObligatoria(LeyendaObligatoria leyendaObligatoriaVM)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            // Logged before authorization, so denied attempts are also recorded.
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta editar LeyendaObligatoria con idEmpresa:{0}.\r\nusuario:{1}", leyendaObligatoriaVM.IdEmpresa, usuario.Login));
            try
            {
                // Authorization uses IdEmpresa from the posted object, and a denial propagates out
                // of the action instead of becoming a return string.
                Autorizador.autorizarEmpresa(leyendaObligatoriaVM.IdEmpresa);
            }
            catch (Exception)
            {
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            try
            {
                leyendaObligatoriaVM.Update();
                // Callers tell success from failure by comparing the result with "{}"; any other
                // value is an error message.
                return "{}";
            }
            catch (FaultException<ApplicationFault> ex)
            {
                // Service faults are logged as warnings here, while insert logs them as errors.
                Logger.Instance.Log(LogType.Warning, ex.Message, ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                string mensaje = "Se produjo un error al modificar leyenda obligatoria";
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                // The exception's own message is returned to the client, not the local mensaje
                // text.
                return ex.Message;
            }            
        }

        /// <summary>
        /// Same flow as UpdateLeyendaObligatoria: authorize against the posted company, then return
        /// "{}" or an error message.
        /// </summary>
        [AuthorizeApi(feature = Features.MODIF_LEYENDAS_OBLIGATORIAS)]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string InsertLeyendaObligatoria(LeyendaObligatoria leyendaObligatoriaVM)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[Const.usuario];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario intenta ingresar LeyendaObligatoria con idEmpresa:{0}.\r\nusuario:{1}", leyendaObligatoriaVM.IdEmpresa, usuario.Login));
            try
            {
                Autorizador.autorizarEmpresa(leyendaObligatoriaVM.IdEmpresa);
            }
            catch (Exception)
            {
                throw new Exception(Const.SIN_AUTORIZACION);
            }
            try
            {
                // Any insert failure is caught below and returned as text, so no exception from
                // the insert itself leaves this action.
                leyendaObligatoriaVM.Insert();
                return "{}";
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                string mensaje = "Se produjo un error al crear leyenda obligatoria";
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
        }


    }

}

/*
 * Serves the CAE ranges (RangoCae) over Web API: filtered listing, paging, fetching one range,
 * reserving a new range, deleting one and switching its emission type. Each action reads the
 * logged-in user from the session key "UsuarioLogueado" for its log line and calls
 * Utils.Autorizador to check the company that owns the data. The "Inicial" listings call
 * GetWithFilterFirst, which also returns a total count. The paged listings call GetWithFilterPage
 * and set no total, so a client takes the count from its first request and pages from there. The
 * write actions are bound to GET and report failure as an error response or as false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{

    /// <summary>
    /// These attributes apply to every action below.
    /// </summary>
    [GestionCFE.Utils.SessionExpireFilter]
    [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
    [GestionCFE.Utils.ExceptionHandling]
    public class RangoCAEController : ApiController
    {
        public RangoCAEController()
        {
        }

        /// <summary>
        /// Copies each optional query argument into a RangosCaeFilter. An argument that arrives as
        /// null is stored as null, or, for TipoCfe, not assigned at all. The method returns the
        /// first tam matching rows together with the total count of matches.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(features = new Features[] { Features.Taquilla, Features.ConsultaTimbrajes })]
        public GestionCFE.Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> GetRangoCAEsInicial(int tam, Nullable<int> asignadoCaja, Nullable<int> TipoCfe, string Serie, Nullable<int> Numero, Nullable<int> idEmpresa, Nullable<bool> totUtilizado, Nullable<bool> saltosNumeracion)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Se requieren los rangos de Caes con TipoCfe={0}, Serie={1}, Numero={2}, IdEmpresa={3}, Totalmente Utilizado={4}, con saltos de numeración={5}, por el usuario: {6}", TipoCfe, Serie, Numero, idEmpresa, totUtilizado, saltosNumeracion, u.Login));
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            RangosCaeFilter f = new RangosCaeFilter();
            f.AsignadoACaja = asignadoCaja;
            f.IdEmpresa = idEmpresa;
            f.Numero = Numero;
            // The int is cast to CfeTypes only when present, otherwise the filter keeps its own
            // default. C# accepts the cast even for a value with no named member.
            if (TipoCfe.HasValue) { f.TipoCfe = (CfeTypes)TipoCfe; }
            f.Serie = Serie;
            f.TotalmenteUtilizado = totUtilizado;
            f.HaySaltosDeNumeracion = saltosNumeracion;
            Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> lista = new Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae>();
            int total;
            // The total comes back through the out parameter in the same call that returns the
            // rows, so both describe the same filter.
            lista.rows = BelreVex.Cfe.Common.Entities.RangoCae.GetWithFilterFirst(f, tam, out total);
            // A null result becomes an empty list, so the client gets an empty rows array instead
            // of null.
            if (lista.rows == null) { lista.rows = new List<BelreVex.Cfe.Common.Entities.RangoCae>(); }
            lista.total = total;
            return lista;
        }

        /// <summary>
        /// Works like GetRangoCAEsInicial, but the only filter is the owning CAE.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(features = new Features[] { Features.Taquilla, Features.ConsultaTimbrajes })]
        public GestionCFE.Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> GetRangoCAEsInicialId(int tam, int idCae)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Se requieren los rangos de Caes con IdCae={0} por el usuario: {1}", idCae, u.Login));
            // There is no company argument here, so the check uses the company of the Cae loaded
            // by idCae. The two false flags are passed through as they stand.
            Utils.Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.Cae.Get(idCae, false, false).IdEmpresa);
            RangosCaeFilter f = new RangosCaeFilter();
            f.IdCae = idCae;
            Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> lista = new Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae>();
            int total;
            lista.rows = BelreVex.Cfe.Common.Entities.RangoCae.GetWithFilterFirst(f, tam, out total);
            if (lista.rows == null) { lista.rows = new List<BelreVex.Cfe.Common.Entities.RangoCae>(); }
            lista.total = total;
            return lista;
        }

        [GestionCFE.Utils.AuthorizeApi(features = new Features[] { Features.Taquilla, Features.ConsultaTimbrajes })]
        public BelreVex.Cfe.Common.Entities.RangoCae GetRangoCAE(int id)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Se requiere el rango de Cae con id: {0} por el usuario: {1}", id, u.Login));
            // The range is loaded before any check, because its IdEmpresa is what the check needs.
            BelreVex.Cfe.Common.Entities.RangoCae r = BelreVex.Cfe.Common.Entities.RangoCae.Get(id, true);
            try {
                // Access is tried twice: first by company id, then, if that throws, by the
                // company's Rut through autorizarEmpresas. If r is null, reading r.IdEmpresa
                // throws in both places, so a missing range ends in the same outer catch as a
                // refused one.
                try {
                    Utils.Autorizador.autorizarEmpresa(r.IdEmpresa);
                }
                catch (Exception) {
                    BelreVex.Cfe.Common.Entities.Empresa empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(r.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                }
            }
            catch (Exception) {
                // A refused range and a missing range are both turned into null, so both answer
                // 404 and the caller cannot tell them apart.
                r = null;
            }
            if (r == null) {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            return r;
        }

        /// <summary>
        /// Returns the page numbered page, of size tam, for one CAE. Unlike GetRangoCAEsInicialId
        /// it does not fill lista.total.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(features = new Features[] { Features.Taquilla, Features.ConsultaTimbrajes })]
        public GestionCFE.Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> GetRangoCAEsId(int tam, int page, int idCae)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Se requieren los rangos de Caes con IdCae={0} page={1} por el usuario: {2}", idCae, page, u.Login));
            Utils.Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.Cae.Get(idCae, false, false).IdEmpresa);
            RangosCaeFilter f = new RangosCaeFilter();
            f.IdCae = idCae;
            Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> lista = new Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae>();
            lista.rows = BelreVex.Cfe.Common.Entities.RangoCae.GetWithFilterPage(f, tam, page);
            if (lista.rows == null) { lista.rows = new List<BelreVex.Cfe.Common.Entities.RangoCae>(); }
            return lista;
        }

        /// <summary>
        /// Takes the same filter arguments as GetRangoCAEsInicial, plus page. It returns only that
        /// page's rows and leaves total unset.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(features = new Features[] { Features.Taquilla, Features.ConsultaTimbrajes })]
        public GestionCFE.Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> GetRangoCAEs(int tam, int page, Nullable<int> asignadoCaja, Nullable<int> TipoCfe, string Serie, Nullable<int> Numero, Nullable<int> idEmpresa, Nullable<bool> totUtilizado, Nullable<bool> saltosNumeracion)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Se requieren los rangos de Caes con TipoCfe={0}, Serie={1}, Numero={2}, IdEmpresa={3}, Totalmente Utilizado={4}, con saltos de numeración={5}, page={6}, por el usuario: {7}", TipoCfe, Serie, Numero, idEmpresa, totUtilizado, saltosNumeracion, page, u.Login));
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            RangosCaeFilter f = new RangosCaeFilter();
            f.AsignadoACaja = asignadoCaja;
            f.IdEmpresa = idEmpresa;
            f.Numero = Numero;
            if (TipoCfe.HasValue) { f.TipoCfe = (CfeTypes)TipoCfe; }
            f.Serie = Serie;
            f.TotalmenteUtilizado = totUtilizado;
            f.HaySaltosDeNumeracion = saltosNumeracion;
            Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae> lista = new Utils.ListaVM<BelreVex.Cfe.Common.Entities.RangoCae>();
            lista.rows = BelreVex.Cfe.Common.Entities.RangoCae.GetWithFilterPage(f, tam, page);
            if (lista.rows == null) { lista.rows = new List<BelreVex.Cfe.Common.Entities.RangoCae>(); }
            return lista;
        }

        /// <summary>
        /// Despite its name this action answers GET. It reserves a new range for the given company,
        /// branch, cash register and document type.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(feature = Features.ConfiguracionEmpresa)]
        [HttpGet]
        public HttpResponseMessage PostRangoCae(int idEmpresa, int idSucursal, string idCaja, int tipoCfe, DateTime fechaSolicitud)
        {
            // This check runs outside the try, so an exception from it skips the BadRequest
            // response below and goes up to the controller's attributes.
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            try {
                BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
                Logger.Instance.Log(LogType.Info, string.Format("Se requiere el RangoCae del tipo: {0} a la empresa: {1}, sucursal: {2} y caja: {3} con fecha {4} por el usuario: {5}", tipoCfe, idEmpresa, idSucursal, idCaja, fechaSolicitud, u.Login));
                BelreVex.Cfe.Common.Entities.Empresa empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(idEmpresa);
                BelreVex.Cfe.Common.Entities.Sucursal sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(idSucursal);
                BelreVex.Cfe.Common.Entities.Caja caja = BelreVex.Cfe.Common.Entities.Caja.Get(idCaja);
                // The size of the range is computed from the type and the three loaded entities
                // before the assignment that uses it as cantidad.
                int cantidad = BelreVex.Cfe.Common.Entities.RangoCae.GetCantidadAReservar((CfeTypes)tipoCfe, empresa, sucursal, caja);
                BelreVex.Cfe.Common.Entities.RangoCae registroRangoCae = BelreVex.Cfe.Common.Entities.RangoCae.AssignRangoCae(empresa, sucursal, caja, (CfeTypes)tipoCfe, fechaSolicitud, null, cantidad, false, true);
            }
            catch (Exception ex) {
                // The message is built from the request arguments, not from ex. The exception
                // details go only to the log.
                string msgError = "Error! No se le pudo asignar un RAngoCae a la empresa: " + idEmpresa.ToString() + ", sucursal: " + idSucursal.ToString() + ", caja: " + idCaja + ", tipo: " + tipoCfe.ToString() + ", fecha: " + fechaSolicitud.ToString();
                Logger.Instance.Log(LogType.Error, msgError, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msgError);
            }
            // On success the body is an empty string with status 200.
            return Request.CreateResponse<string>(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Loads the range only to find its owning company, checks access to that company, and then
        /// deletes by id.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(feature = Features.ConfiguracionEmpresa)]
        [HttpGet]
        public HttpResponseMessage DeleteRangoCae(int idRangoCae)
        {
            try {
                BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
                Logger.Instance.Log(LogType.Info, string.Format("Se eliminará el RangoCae con codigo: {0} por el usuario: {1}", idRangoCae, u.Login));
                BelreVex.Cfe.Common.Entities.RangoCae rangoCae = BelreVex.Cfe.Common.Entities.RangoCae.Get(idRangoCae, false);
                Utils.Autorizador.autorizarEmpresa(rangoCae.IdEmpresa);
                BelreVex.Cfe.Common.Entities.RangoCae.Delete(idRangoCae);
            }
            catch (Exception ex) {
                string mensaje = ex.Message;
                // Only messages that begin with "Error!" are logged and returned as 400. Any other
                // failure, including one from the access check or from the loads, comes back as an
                // error body with status 200 and is not logged. A client must therefore read the
                // body, not just the status.
                if (mensaje.StartsWith("Error!")) {
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
                }
                return Request.CreateErrorResponse(HttpStatusCode.OK, mensaje);
            }

            return Request.CreateResponse<string>(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Returns the result of ModificarTipoEmision. Any exception, whether from the load, the
        /// access check or the update, gives false.
        /// </summary>
        [GestionCFE.Utils.AuthorizeApi(feature = Features.ConfiguracionEmpresa)]
        [HttpGet]
        public bool CambiarEsParaEmisionBelreVex(int idRangoCae, bool esParaEmisionBelreVex, string comentarios)
        {
            try {
                BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["UsuarioLogueado"];
                Logger.Instance.Log(LogType.Info, string.Format("Se cambiará el tipo de emsión del rango Cae con id: {0} con comentarios {1} por el usuario: {2}", idRangoCae, comentarios, u.Login));
                BelreVex.Cfe.Common.Entities.RangoCae r = BelreVex.Cfe.Common.Entities.RangoCae.Get(idRangoCae, false);
                // The range is loaded first so that access can be checked against its company
                // before the change.
                Utils.Autorizador.autorizarEmpresa(r.IdEmpresa);

                return (BelreVex.Cfe.Common.Entities.RangoCae.ModificarTipoEmision(idRangoCae, esParaEmisionBelreVex, comentarios));
            }
            catch (Exception ex) {
                string msgError = string.Format("Error! No se pudo modificar el tipo de emisión de este rango Cae con id {0}.", idRangoCae);
                Logger.Instance.Log(LogType.Error, msgError, ex);
                // The caller sees only false, with no detail. The reason goes to the error log
                // only.
                return false;
            }
        }

    }
}

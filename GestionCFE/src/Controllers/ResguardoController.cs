/*
 * Web API controller for received resguardos. It loads one (or a blank new one), lists a client's
 * unpaid issued CFEs as movement rows, inserts a resguardo and annuls one. Every action reads the
 * logged-in Usuario from the session and logs a line. Before any existing record is touched, the
 * company is checked with Autorizador.autorizarEmpresa by id. If that throws, the check is retried
 * with autorizarEmpresas using the company's Rut, so access passes if either check succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Mvc;
using Cylarix.LibUcfe;
using System.Web.Routing;
using GestionCFE.Utils;
using static Cylarix.Ucfe.Inbox.Txt2Xml;
using System.Runtime.Caching;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]

    public class ResguardoController : ApiController
    {
        public ResguardoController() : base()
        {
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        public ResguardoRecibido GetResguardo(Int32 idResguardo)
        {

            Usuario usr = (Usuario)HttpContext.Current.Session[Constants.KEY_USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("El usuario {0}({1}) listó empresas."
                                        , usr.NombreFantasiaEmpresa
                                        , usr.Login));
            ResguardoRecibido r;
            // An id of 0 returns a blank resguardo dated today at 12:00. No company check runs
            // because no stored record is exposed.
            if (idResguardo == 0)
            {
                r = new ResguardoRecibido();
                r.Fecha = DateTime.Today.AddHours(12);
            }
            else
            {
                r = ResguardoRecibido.Get(idResguardo);
                // The outer catch turns a failure of both authorization checks into a null result.
                // Callers therefore get null, not an error, when the user may not see this
                // company's resguardo.
                try
                {
                    try
                    {
                        Utils.Autorizador.autorizarEmpresa(r.IdEmpresa);

                    }
                    catch (Exception)
                    {
                        Empresa empresa = Empresa.Get(r.IdEmpresa);
                        Utils.Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return r;
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public List<MovimientoCuentaCliente> GetPendientes(Int64 id, DateTime fecha, String moneda)
        {
            Usuario usr = (Usuario)HttpContext.Current.Session[Constants.KEY_USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("El usuario {0}({1}) listó empresas."
                                        , usr.NombreFantasiaEmpresa
                                        , usr.Login));
            List<MovimientoCuentaCliente> l = null;
            List<CfeEmitido> lp = null;
            try
            {
                // The client's company is authorized before the query. Any exception, including a
                // refused authorization or a missing client, is logged and leaves lp null, so the
                // method returns null.
                Utils.Autorizador.autorizarEmpresa(Cliente.Get(id).IdEmpresa);
                lp = CfeEmitido.GetCfeEmitidosPendientesDePago(id, fecha, moneda);
            }
            catch (Exception e)
            {
                String s = "Error al buscar comprobantes pendientesde pago";
                Logger.Instance.Log(LogType.Error, s, e);
            }
            if (lp!=null)
            {
                foreach(CfeEmitido c in lp)
                {
                    // Each pending CFE becomes an unsaved movement with Id 0. The description
                    // joins the CFE id, numeric CFE type, series and number with spaces: Id 57,
                    // type 111, series "A" and number 1234 give "57 111 A 1234".
                    MovimientoCuentaCliente movimiento = new MovimientoCuentaCliente
                    {
                        Id = 0,
                        MontoDebe = c.MontoTotalAPagar,
                        Moneda = c.TipoMoneda,
                        MontoSaldado = c.MontoSaldado,
                        Fecha = c.FechaComprobante,
                        Descripcion = c.Id.ToString() + " " + ((Int32)c.TipoCfe).ToString() + " " + c.Serie + " " + c.Numero.ToString()
                    };
                    // The list is created only when the first CFE arrives, so an empty pending
                    // list also yields null rather than an empty list.
                    if (l == null) l = new List<MovimientoCuentaCliente>();
                    l.Add(movimiento);
                }
            }

            // Rows are returned oldest first by comprobante date.
            return l == null ? null : l.OrderBy(t => t.Fecha).ToList();

        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]

        public String PostResguardo(ResguardoVM resguardoVM)
        {
            // Returns null on success and a message string on failure, so the client treats any
            // non-null response as an error to show.
            try
            {
                Usuario usr = (Usuario)HttpContext.Current.Session[Constants.KEY_USUARIO];
                Logger.Instance.Log(LogType.Info, String.Format("El resguardo {0} se guardo por el usuario {1}({2}) listó empresas."
                    ,resguardoVM.resguardo.Id
                    , usr.NombreFantasiaEmpresa
                    , usr.Login));
                try
                {
                    Utils.Autorizador.autorizarEmpresa(resguardoVM.resguardo.IdEmpresa);
                }
                catch (Exception)
                {
                    Empresa empresa = Empresa.Get(resguardoVM.resguardo.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                }
                // Before insert the resguardo is forced to not annulled. The series is normalized,
                // so " a " becomes "A", and the date is cut to midnight, so 15:30 becomes 00:00 of
                // the same day. A null series throws here and ends in the generic message.
                resguardoVM.resguardo.Anulado = false;
                resguardoVM.resguardo.Serie = resguardoVM.resguardo.Serie.ToUpper().Trim();
                resguardoVM.resguardo.Fecha = new DateTime(resguardoVM.resguardo.Fecha.Year, resguardoVM.resguardo.Fecha.Month, resguardoVM.resguardo.Fecha.Day, 0, 0, 0);
                resguardoVM.resguardo.Insert();
            }
            catch (Exception e)
            {
                String mensaje;
                // Errors naming the UQ_ResguardoRecibido constraint go back to the user verbatim
                // and unlogged, since they describe a duplicate. Every other error is logged and
                // replaced by a generic retry message.
                if (e.Message.Contains("UQ_ResguardoRecibido"))
                    mensaje = e.Message;

                else
                {
                    mensaje = "Ocurrió un error al intentar ingresar el resguardo. Por favor intente nuevamente luego de unos minutos.";
                    Logger.Instance.Log(LogType.Error, mensaje, e);
                }
                return mensaje;
            }
            return null;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.resguardo_anular)]
        [System.Web.Http.HttpGet]
        public HttpResponseMessage AnularResguardo(Int32 id)
        {
            try
            {
                Usuario usr = (Usuario)HttpContext.Current.Session[Constants.KEY_USUARIO];
                Logger.Instance.Log(LogType.Info, String.Format("El usuario {0}({1}) anuló un resguardo"
                                            , id
                                            , usr.Login));
                // The resguardo is loaded, its company is authorized, and only then is Anular
                // called. Any failure along the way is logged and answered with 400 Bad Request.
                var r = ResguardoRecibido.Get(id);
                try
                {
                    Utils.Autorizador.autorizarEmpresa(r.IdEmpresa);
                }
                catch (Exception)
                {
                    Empresa empresa = Empresa.Get(r.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                }
                r.Anular();
            }
            catch (Exception e)
            {
                String s = "Error al anular cfe.";
                Logger.Instance.Log(LogType.Error, s, e);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, s);
            }
            // Success answers 200 with the body "OK".
            return Request.CreateResponse(HttpStatusCode.OK, "OK");
        }

    }
    /// <summary>
    /// Wrapper for the POST body: the resguardo arrives under a property named resguardo.
    /// </summary>
    public class ResguardoVM
    {
        public ResguardoRecibido resguardo { get; set; }

    }
}

/*
 * Web API endpoints for ResguardoEmitido records: load one by id, list the pending received CFE
 * and CFNE documents for an id, date and currency, insert one, and annul one. When a stored
 * record's company is involved, access is checked first by company id and, if that throws, again
 * by the company's RUT. Only an exception from the second check counts as a denial. Each action
 * reports errors its own way: null, an error string, or an HTTP 400 response.
 */
using GestionCFE.Utils;
using Newtonsoft.Json.Linq;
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
using GestionCFE.Controllers;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class ResguardoEmitidoController : ApiController
    {
        
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ResguardoEmitido GetResguardo(int idResguardo)
        {
            // The session must hold a Usuario, because the log line reads its fields and a missing
            // session user throws here.
            var currentUser = (Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Control recibo de pago: iniciando inicio del módulo Reimpresión de Recibos, solicitado por empresa {0} por el usuario {1}.", currentUser.NombreFantasiaEmpresa, currentUser.Login));

            ResguardoEmitido _resguardo;

            // Id 0 means a new record, which is returned unsaved, dated today at 12:00, with no
            // access check.
            if (idResguardo == 0)
            {
                _resguardo = new ResguardoEmitido();
                _resguardo.Fecha = DateTime.Today.AddHours(12);
            } else
            {
                _resguardo = ResguardoEmitido.Get(idResguardo);

                // The inner catch retries authorization by the company's RUT. If that retry also
                // throws, the outer catch returns null, the same result the caller sees for a
                // denied request.
                try
                {                
                    try
                    {
                        Utils.Autorizador.autorizarEmpresa(_resguardo.IdEmpresa);
                    }
                    catch (Exception)
                    {
                        Empresa eiResguardo = Empresa.Get(_resguardo.IdEmpresa);
                        Utils.Autorizador.autorizarEmpresas(new string[] { eiResguardo.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return _resguardo;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public List<MovimientoCuentaProveedor> GetPendientes(long id, DateTime fecha, string moneda)
        {
            var currentUser = (Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Resguardo: iniciando inicio del módulo Resguardo a Emitir, solicitado por empresa {0} por el usuario {1}.", currentUser.NombreFantasiaEmpresa, currentUser.Login));

            // The list stays null until the first item is added, so the method returns null rather
            // than an empty list when nothing is pending or the queries fail.
            List<MovimientoCuentaProveedor> _lstPendientes = null;
            List<CfeRecibido> _lstCfeRecibidosPendientes = null;
            List<CfneRecibido> _lstCfneRecibidosPendientes = null;
            // Both queries share one try, so if the CFE query throws, the CFNE query is not run
            // and the error is only logged.
            try
            {
                _lstCfeRecibidosPendientes = CfeRecibido.GetCfeRecibidosPendientesDePago(id, fecha, moneda);
                _lstCfneRecibidosPendientes = CfneRecibido.GetCfneRecibidosPendientesDePago(id, fecha, moneda);
            }
            catch (Exception ex)
            {
                string _msg = "Resguardo: Error en el procesamiento del método GetPendientes(long id).";
                Logger.Instance.Log(LogType.Error, _msg, ex);
            }

            if (_lstCfeRecibidosPendientes != null)
            {
                foreach (var _item in _lstCfeRecibidosPendientes)
                {
                    MovimientoCuentaProveedor _mov = new MovimientoCuentaProveedor();
                    _mov.Id = 0;
                    _mov.MontoDebe = _item.MontoTotalAPagar;
                    _mov.Moneda = _item.TipoMoneda;
                    _mov.MontoSaldado = _item.MontoSaldado;
                    _mov.Fecha = _item.FechaComprobante;
                    // Descriptions start with the source document id: id 7, type 5, series A and
                    // number 25 give "7 Tipo CFE-5 Serie-A Número-25". CFNE items use "Tipo CFNE-"
                    // and NumeroCfne instead.
                    _mov.Descripcion = _item.Id + " Tipo CFE-" + ((int)_item.TipoCfe).ToString() +  " Serie-" + _item.Serie + " Número-" + _item.Numero;
                    if (_lstPendientes == null)
                        _lstPendientes = new List<MovimientoCuentaProveedor>();
                    _lstPendientes.Add(_mov);
                }
            }

            if (_lstCfneRecibidosPendientes != null)
            {
                foreach (var _item in _lstCfneRecibidosPendientes)
                {
                    MovimientoCuentaProveedor _mov = new MovimientoCuentaProveedor();
                    _mov.Id = 0;
                    _mov.MontoDebe = _item.MontoTotalAPagar;
                    _mov.Moneda = _item.TipoMoneda;
                    _mov.MontoSaldado = _item.MontoSaldado;
                    _mov.Fecha = _item.FechaComprobante;
                    _mov.Descripcion = _item.Id + " Tipo CFNE-" + ((int)_item.TipoCfe).ToString() + " Serie-" + _item.Serie + " Número-" + _item.NumeroCfne;
                    if (_lstPendientes == null)
                        _lstPendientes = new List<MovimientoCuentaProveedor>();
                    _lstPendientes.Add(_mov);
                }
            }

            // CFE and CFNE items are merged into one list sorted by date, earliest first.
            return (_lstPendientes != null) ? _lstPendientes.OrderBy(it => it.Fecha).ToList() : null;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string PostResguardo(ResguardoEmitidoVM resguardoVM)
        {
            // Returns null on success and an error message otherwise, so the caller checks the
            // string rather than an HTTP status.
            try
            {
                var currentUser = (Usuario)HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Resguardo a emitir {0} solicitado por empresa {1} por el usuario {2}.", resguardoVM.resguardo.Id, currentUser.NombreFantasiaEmpresa, currentUser.Login));

                try
                {
                    Utils.Autorizador.autorizarEmpresa(resguardoVM.resguardo.IdEmpresa);
                }
                catch (Exception)
                {
                    Empresa eiResguardo = Empresa.Get(resguardoVM.resguardo.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new string[] { eiResguardo.Rut });
                }

                // A new record is always stored as not annulled, whatever the client sent.
                resguardoVM.resguardo.Anulado = false;
                // Serie is upper-cased and trimmed, so " a " becomes "A". A null Serie throws and
                // ends in the generic error.
                resguardoVM.resguardo.Serie = resguardoVM.resguardo.Serie.ToUpper().Trim();
                // Rebuilding from Year, Month and Day drops the time part, so a time of 15:30
                // becomes 00:00 of the same day.
                resguardoVM.resguardo.Fecha = new DateTime(resguardoVM.resguardo.Fecha.Year, resguardoVM.resguardo.Fecha.Month, resguardoVM.resguardo.Fecha.Day);
                resguardoVM.resguardo.Fecha.AddHours(resguardoVM.resguardo.Fecha.Hour * -1);

                resguardoVM.resguardo.Insert();                    
            }
            catch (Exception ex)
            {
                string _error;
                // A message containing "ya existe" goes back to the user unchanged and unlogged.
                // Any other failure, including a denied access check, is logged and replaced by a
                // generic message.
                if (ex.Message.Contains("ya existe"))
                {
                    _error = ex.Message;
                }
                else
                {
                    _error = "Error al ingresar el Resguardo a Emitir.";
                    Logger.Instance.Log(LogType.Error, _error, ex);
                }
                return _error;
            }
            return null;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CobranzaResguardo)]
        [HttpGet]
        public HttpResponseMessage AnularResguardoEmitido(int id)
        {            
            // Any failure, including a denied access check or an error from Anular, becomes a 400
            // response with the same generic text. The detail goes only to the log.
            try
            {
                var currentUser = (Usuario)HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Anulando resguardo {0} de emitidos solicitado por empresa {1} por el usuario {2}.", id, currentUser.NombreFantasiaEmpresa, currentUser.Login));
                ResguardoEmitido _resE = ResguardoEmitido.Get(id);
                try
                {
                    Utils.Autorizador.autorizarEmpresa(_resE.IdEmpresa);
                }
                catch (Exception)
                {
                    Empresa eiResguardo = Empresa.Get(_resE.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new string[] { eiResguardo.Rut });
                }
                _resE.Anular();
            }
            catch (Exception ex)
            {
                string _error = "Anulando resguardo de emitidos: Error en el procesamiento en el método AnularResguardoEmitido.";
                Logger.Instance.Log(LogType.Error, _error, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, _error);
            }

            return Request.CreateResponse(HttpStatusCode.OK, "Resguardo de emitidos anulado.");
        }               
    }
    
    /// <summary>
    /// The POST body binds to this wrapper, and PostResguardo reads only its resguardo field. A
    /// body without that field throws inside the try and yields the generic error.
    /// </summary>
    public class ResguardoEmitidoVM
    {
        public ResguardoEmitido resguardo { get; set; }
        
        public ResguardoEmitidoVM()
        {
        }
    }
}

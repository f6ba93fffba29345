/*
 * Exposes HTTP API actions for listing, reading, creating, updating and flagging cash terminals
 * (Caja) that belong to a branch (Sucursal) of a company (Empresa). Most actions read the session
 * user for logging, resolve the terminal's branch to its company, and pass that company id to
 * Autorizador.autorizarEmpresa before touching data. Certificate passwords are masked with a fixed
 * placeholder on read; on update the placeholder means "keep the stored value". Inbox keys are
 * sent to the client as Base64 and decoded from Base64 before Password.Encrypt on write.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class CajaController : ApiController
    {
        /// <summary>
        /// Placeholder sent instead of real certificate passwords. PutCaja compares incoming values
        /// against it to tell "unchanged" from "new password", so GetCaja and PutCaja must use the
        /// same string.
        /// </summary>
        private string passwordFake = "************";

        public CajaController() { }

        [System.Web.Http.Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<CajaResumido> GetCajasForDropDownListBySucursal(int? idSucursal)
        {
            // The session user is only used for the log line below.
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.GetCajasForDropDownListBySucursal. idSucursal: {idSucursal}, Usuario: {usuario.Login}");

            // Null, 0 and -1 all mean "no branch selected", so an empty list is returned without
            // looking up the branch or checking authorization.
            if (!idSucursal.HasValue || idSucursal == 0 || idSucursal == -1)
                return new List<CajaResumido>();
            Autorizador.autorizarEmpresa(Sucursal.Get((int)idSucursal).IdEmpresa);
            var entities = Caja.GetBySucursal((int)idSucursal);
            // A null result from Caja.GetBySucursal is returned as null, not as an empty list.
            if (entities != null)
                entities = entities.OrderBy(v => v.CodigoTerminal).ToList();
            return entities;
        }

        [ValidateJsonAntiForgeryToken]
        [MvcApplication.ActionSessionState(System.Web.SessionState.SessionStateBehavior.ReadOnly)]
        [System.Web.Http.Authorize]
        public List<CajaResumido> GetCajasForDropDownListBySucursalEmision(int? idSucursal)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.GetCajasForDropDownListBySucursalEmision. idSucursal: {idSucursal}, Usuario: {usuario.Login}");

            // Same guard as GetCajasForDropDownListBySucursal: null, 0 or -1 yields an empty list.
            if (!idSucursal.HasValue || idSucursal == 0 || idSucursal == -1)
                return new List<CajaResumido>();
            Autorizador.autorizarEmpresa(Sucursal.Get((int)idSucursal).IdEmpresa);
            var entities = Caja.GetBySucursal((int)idSucursal);
            if (entities != null)
            {
                // Keeps only terminals whose PuedeSolicitarFirmaCfe is true, then sorts them by
                // terminal code.
                entities = entities.Where(o => o.PuedeSolicitarFirmaCfe).ToList();
                entities = entities.OrderBy(v => v.CodigoTerminal).ToList();
            }
            return entities;
        }

        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.AbmCaja)]
        public string CodigoDeTerminalDisponible(string codigoTerminal)
        {
            // Returns "1" when no terminal has this code (the code is free) and "0" when one
            // already exists.
            string permit = "0";
            var caja = Caja.Get(codigoTerminal);
            if (caja == null)
                permit = "1";
            return permit;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.AbmCaja)]
        public Caja GetCaja(int id)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.GetCaja. id:" + id + ", Usuario: " + usuario.Login);

            // Id 0 returns a new, empty Caja instead of a stored one.
            if (id != 0)
            {
                var caja = Caja.Get(id, true);
                // An unknown id ends the request with 404 before any authorization or branch
                // lookup.
                if (caja == null)
                    throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
                var sucursal = Sucursal.Get(caja.IdSucursal);

                // Authorization runs against the company of the terminal's stored branch, before
                // company and branch names are copied onto the result.
                Autorizador.autorizarEmpresa(sucursal.IdEmpresa);
                var empresa = Empresa.Get(sucursal.IdEmpresa);
                caja.NombreFantasiaEmpresa = empresa.NombreFantasia;
                caja.NombreSucursal = sucursal.Name;

                // Stored certificate passwords are replaced by the placeholder. A null value stays
                // null, so the client can tell "no password" from "password set".
                if (caja.ClaveCertificado != null)
                    caja.ClaveCertificado = passwordFake;
                if (caja.ClaveCertificadoAlternativo != null)
                    caja.ClaveCertificadoAlternativo = passwordFake;
                if (caja.ClaveInboxWs != null)
                {
                    var c = caja.PlainClaveInboxWs;
                    var b = caja.PlainVectorInicializacionInboxWs;

                    // Resizing forces the key and IV to exactly 16 bytes: longer arrays are cut to
                    // their first 16 bytes, shorter ones are padded with zeros. A 32-byte key
                    // keeps bytes 0–15, and an 8-byte IV gets 8 zero bytes added.
                    Array.Resize(ref c, 16);
                    Array.Resize(ref b, 16);

                    caja.ClaveInboxWs = Convert.ToBase64String(c);
                    caja.VectorInicializacionInboxWs = Convert.ToBase64String(b);
                }

                return caja;
            }
            return new Caja();
        }


        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CajaAccesModify)]
        public HttpResponseMessage PutCaja(Caja caja)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.PutCaja. CodigoTerminal:" + caja.CodigoTerminal + ", IdSucursal : " + caja.IdSucursal + ", Usuario: " + usuario.Login);

            try
            {
                // Authorization is checked twice: once for the company of the branch sent by the
                // client, and once for the company of the terminal's stored branch. A terminal can
                // only be moved between companies the user is authorized for in both. If Caja.Get
                // returns null, the next line throws and the outer catch answers 400.
                Autorizador.autorizarEmpresa(Sucursal.Get(caja.IdSucursal).IdEmpresa);
                var entity = Caja.Get(caja.Id);
                Autorizador.autorizarEmpresa(Sucursal.Get(entity.IdSucursal).IdEmpresa);
                // Three cases per password: a new value is encrypted; the placeholder is replaced
                // by the stored encrypted value; null stays null.
                if (caja.ClaveCertificado != null && caja.ClaveCertificado != passwordFake)
                    caja.ClaveCertificado = Password.Encrypt(caja.ClaveCertificado);
                else if (caja.ClaveCertificado != null)
                    caja.ClaveCertificado = entity.ClaveCertificado;
                if (caja.ClaveCertificadoAlternativo != null && caja.ClaveCertificadoAlternativo != passwordFake)
                    caja.ClaveCertificadoAlternativo = Password.Encrypt(caja.ClaveCertificadoAlternativo);
                else if (caja.ClaveCertificadoAlternativo != null)
                    caja.ClaveCertificadoAlternativo = entity.ClaveCertificadoAlternativo;

                try
                {
                    // Null or empty clears both inbox key and IV. Otherwise both are decoded from
                    // Base64 and encrypted. Invalid Base64, or a null IV next to a key, throws and
                    // is answered with 400 below.
                    if (!String.IsNullOrEmpty(caja.ClaveInboxWs))
                    {
                        caja.ClaveInboxWs = Password.Encrypt(Convert.FromBase64String(caja.ClaveInboxWs));

                        caja.VectorInicializacionInboxWs = Password.Encrypt(Convert.FromBase64String(caja.VectorInicializacionInboxWs));
                    }
                    else
                    {
                        caja.ClaveInboxWs = null;
                        caja.VectorInicializacionInboxWs = null;
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = "La contraseña para la descifrar el TXT es incorrecta.";
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
                }

                try
                {
                    // The flag is written only when the stored terminal was disabled and the
                    // incoming one is enabled, so this comparison must run before caja.Update()
                    // overwrites the stored state.
                    if (entity.Deshabilitada == true && caja.Deshabilitada == false)
                    {
                        Logger.Instance.Log(LogType.Info, "Caja Habilitada");
                        string clientRoute = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
                        Logger.Instance.Log(LogType.Debug, "Identificador del cliente = " + clientRoute);
                        BelreVex.Cfe.Common.MemoryMappedFileManager.writeBooleanValue(true, clientRoute + "-caja-modificada");
                    }
                }
                catch (Exception ex)
                {
                    // A failure writing the flag is only logged; the update below still runs.
                    string mensaje = "Error al encender caja modificada en memoria";
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                }

                caja.Update();
            }
            catch (Exception e)
            {
                // Any error in authorization, lookup or Update is returned as 400 with a fixed
                // message. The exception details go only to the log.
                var mensaje = string.Format("CajaController.PutCaja()");
                Logger.Instance.Log(LogType.Error, mensaje, e);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
            }
            return Request.CreateResponse(HttpStatusCode.OK, AppResources.RequestSuccess);
        }

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CajaAccesModify)]
        public HttpResponseMessage PostCaja(Caja caja)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.PostCaja. CodigoTerminal:" + caja.CodigoTerminal + ", IdSucursal : " + caja.IdSucursal + ", Usuario: " + usuario.Login);

            try
            {
                Autorizador.autorizarEmpresa(Sucursal.Get(caja.IdSucursal).IdEmpresa);
                // Unlike PutCaja, there is no placeholder check: any non-null password is
                // encrypted as sent.
                if (caja.ClaveCertificado != null)
                {
                    caja.ClaveCertificado = Password.Encrypt(caja.ClaveCertificado);
                }
                if (caja.ClaveCertificadoAlternativo != null)
                    caja.ClaveCertificadoAlternativo = Password.Encrypt(caja.ClaveCertificadoAlternativo);

                try
                {
                    // Only a null key skips this step. An empty string is decoded to an empty byte
                    // array and encrypted, where PutCaja would clear it.
                    if (caja.ClaveInboxWs != null)
                    {
                        caja.ClaveInboxWs = Password.Encrypt(Convert.FromBase64String(caja.ClaveInboxWs));

                        caja.VectorInicializacionInboxWs = Password.Encrypt(Convert.FromBase64String(caja.VectorInicializacionInboxWs));
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = "La contraseña para la descifrar el TXT es incorrecta.";
                    Logger.Instance.Log(LogType.Error, mensaje, ex);
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
                }

                caja.Insert();

                // 201 is returned only after Insert finishes. Any earlier exception falls through
                // to the generic 400 below.
                return Request.CreateResponse(HttpStatusCode.Created, AppResources.RequestSuccess);
            }
            catch (Exception e)
            {
                var mensaje = string.Format("Error al registrar una nueva Caja");
                Logger.Instance.Log(LogType.Error, mensaje, e);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
            }
        }


        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.AbmCaja)]
        public ListaVM<Caja> GetCajasInicial(int tam, String CodigoTerminal, int? IdEmpresa, int? IdSucursal, bool? habilitada, bool? TipoTerminal)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.GetCajasInicial. CodigoTearminal:{CodigoTerminal}, IdEmpresa:{IdEmpresa}, IdSucursal{IdSucursal}, " + " Deshabilitada: " + habilitada + ", Usuario: " + usuario.Login);

            // Authorization receives the nullable company filter as given, so a request without
            // IdEmpresa passes null.
            Autorizador.autorizarEmpresa(IdEmpresa);

            CajasFilter filter = new CajasFilter
            {
                CodigoTerminal = CodigoTerminal,
                IdEmpresa = IdEmpresa,
                IdSucursal = IdSucursal,
                Deshabilitada = habilitada.HasValue ? !(bool)habilitada : (bool?)null,
                UcfeCliente = TipoTerminal
            };

            ListaVM<Caja> resultado = new ListaVM<Caja>();

            // Fetches the first tam rows and, through the out parameter, the total number of
            // matching rows, which the grid uses for paging.
            resultado.rows = Caja.GetWithFilterFirst(filter, tam, out int cantidadFilas);

            // A null result becomes an empty list, so the client always gets an array.
            if (resultado.rows == null)
                resultado.rows = new List<Caja>();
            resultado.total = cantidadFilas;

            return resultado;
        }


        //Servicio para obtener cajas con x filtro
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.AbmCaja)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<Caja> GetCajas(int tam, int page, int rows, String CodigoTerminal, int? IdEmpresa, int? IdSucursal, bool? habilitada, bool? TipoTerminal)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            // Builds the same filter as GetCajasInicial, including the inverted enabled flag.
            Logger.Instance.Log(LogType.Info, $"CajaController.GetCajas. CodigoTearminal:{CodigoTerminal}, IdEmpresa:{IdEmpresa}, IdSucursal{IdSucursal}, " + " Deshabilitada: " + habilitada + "Page: " + page + ", Usuario: " + usuario.Login);
            Autorizador.autorizarEmpresa(IdEmpresa);

            CajasFilter filter = new CajasFilter
            {
                CodigoTerminal = CodigoTerminal,
                IdEmpresa = IdEmpresa,
                IdSucursal = IdSucursal,
                Deshabilitada = habilitada.HasValue ? !(bool)habilitada : (bool?)null,
                UcfeCliente = TipoTerminal
            };

            ListaVM<Caja> resultado = new ListaVM<Caja>();

            // Fetches page `page` with page size tam. Only rows is filled here; total is left at
            // the value ListaVM gives it.
            resultado.rows = Caja.GetWithFilterPage(filter, tam, page);
            if (resultado.rows == null)
                resultado.rows = new List<Caja>();

            return resultado;
        }

        //Servicio para obtener la bitacora de la caja por idCaja
        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        public List<BitacoraCaja> GetBitacoraCaja(int id)
        {
            // An unknown terminal gives 404; for a known one, authorization uses the company of
            // its branch before the log entries are read.
            var caja = Caja.Get(id);
            if (caja == null)
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            Autorizador.autorizarEmpresa(Sucursal.Get(caja.IdSucursal).IdEmpresa);
            return BitacoraCaja.GetByIdCaja(id);
        }

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CajaAccesModify)]
        public HttpResponseMessage MarcarParaEliminarUcfeCliente(int idCaja)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constantes.SCUSUARIO];

            Logger.Instance.Log(LogType.Info, $"CajaController.MarcarParaEliminarUcfeCliente. IdCaja:" + idCaja + ", Usuario: " + usuario.Login);

            try
            {
                // Terminal, branch and company are looked up in one chain. An unknown idCaja makes
                // it throw, and the catch turns that into a 400 response.
                Autorizador.autorizarEmpresa(Sucursal.Get(Caja.Get(idCaja).IdSucursal).IdEmpresa);
                Caja.MarcarParaEliminarUcfeCliente(idCaja);
            }
            catch (Exception e)
            {
                var mensaje = string.Format("CajaController.MarcarParaEliminarUcfeCliente() IdCAja: " + idCaja);
                Logger.Instance.Log(LogType.Error, mensaje, e);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, mensaje);
            }
            return Request.CreateResponse(HttpStatusCode.OK, AppResources.RequestSuccess);
        }
    }
}

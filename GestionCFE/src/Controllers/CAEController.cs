/*
 * Exposes Web API actions, tied to the user's session, for managing Cae records and ranges of
 * annulled or pending-annulment CFE numbers. They cover importing and saving contingency records,
 * filtered and paged listings, deleting, and annulling or undoing annulments. Most public actions
 * read the logged-in Usuario from Session["login"] and log the call. Many pass the target company
 * id to Autorizador before touching data, and Session["idEmpresaActual"] supplies the company when
 * a request omits one. Listings use two calls: an initial action returns the first tam rows plus
 * the total count, and a paging action returns later pages without a total. Errors are mostly
 * caught inside each action and returned as a string, a bool or an HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Web;
using System.Web.Http;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Utils;
using System.Web.Script.Serialization;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// The class-level attributes apply to every action below; each action also declares its own
    /// AuthorizeApi feature requirement, and most also carry ValidateJsonAntiForgeryToken.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    public class CAEController : ApiController
    {


        /// <summary>
        /// Imports a Cae from its Xml only when its IdEmpresa matches the company selected in the
        /// session. It returns an empty string on success and the exception message on any failure,
        /// including the mismatch check, so callers must treat any non-empty string as an error.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ABM_CAES)]
        [HttpPost]
        public string ImportCAE(BelreVex.Cfe.Common.Entities.Cae cae)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio ImportCAE invocado por {0}", user.Login));
            try
            {
                // The session value is unboxed to int, so a missing key throws here, and the catch
                // returns that exception's message instead of the contingency text.
                if (cae.IdEmpresa != (int)HttpContext.Current.Session["idEmpresaActual"])
                {
                    throw new Exception("Para importar este cae, debe de estar en modo contingencia para esta empresa.");
                }
                // Only the posted Xml reaches the import, with both other arguments null; the rest
                // of the posted Cae's fields are not read by this call.
                BelreVex.Cfe.Common.Entities.Cae.Import(cae.Xml, null, null);
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }




        /// <summary>
        /// Walks one DropDownListItem tree and inserts the same Cae instance once per leaf type,
        /// returning the inserted type codes as a comma-terminated string. An item whose Descrip
        /// contains "CFX" is skipped together with its whole subtree. A leaf is an item with Value
        /// above 200 and no ChildItems. Any other item is not inserted itself; its children, if
        /// any, are visited recursively and their results concatenated. Example: a parent with leaf
        /// children 201 and 211 returns "201,211,", and a childless item with Value 150 returns "".
        /// </summary>
        private string InsertacaeTiposCFE(BelreVex.Cfe.Common.Entities.Cae cae, DropDownListItem ti)
        {
            string lstDev = "";
            if (ti != null)
            {
                if (!ti.Descrip.Contains("CFX"))
                {
                    if (ti.Value > 200 && ti.ChildItems == null)
                    {
                        // TipoCfe is overwritten on the shared instance before each Insert, so
                        // after the walk the caller's cae holds the type of the last leaf visited.
                        cae.TipoCfe = (BelreVex.Cfe.Common.CfeTypes)ti.Value;
                        cae.Insert();
                        return ti.Value.ToString() + ",";
                    }
                    else
                    {
                        if (ti.ChildItems != null)
                        {
                            for (int i = 0; i < ti.ChildItems.Count; i++)
                            {
                                lstDev += InsertacaeTiposCFE(cae, ti.ChildItems[i]);
                            }
                        }
                        return lstDev;
                    }
                }
                else
                {
                    return lstDev;
                }
            }
            return lstDev;
        }


        /// <summary>
        /// Creates or updates a contingency Cae: an Id above zero means update, otherwise insert.
        /// It returns a comma-terminated list of the saved type codes, for example "201," for one
        /// type. Any exception is logged and returned as a string starting with "Error:".
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ABM_CAES)]
        [HttpPost]
        public string SaveCaeContingencia(BelreVex.Cfe.Common.Entities.Cae cae)
        {
            try
            {
                bool update = cae.Id > 0;
                Usuario user = (Usuario)HttpContext.Current.Session["login"];
                if (update)
                    Logger.Instance.Log(LogType.Info, string.Format(string.Format("Servicio Save Caes TipoCaeContingencia {0} para {1} especificado por el usuario {2}.", cae.TipoCfe, user.NombreFantasiaEmpresa, user.Login)));
                else
                  Logger.Instance.Log(LogType.Info, string.Format(string.Format("Servicio Save Caes contingencia Alta TipoCaeContingencia {0} para {1} especificado por el usuario {2}.", cae.TipoCfe, user.NombreFantasiaEmpresa, user.Login)));

                 

                // Read as a nullable int, so a missing key gives null here; on an insert,
                // empresa.Value then throws and the catch returns the "Error:" text.
                int? empresa = (int?)HttpContext.Current.Session["idEmpresaActual"];
 
                // On update, both the company sent in the request and the company of the stored
                // record must pass authorization; if either check throws, nothing is saved and the
                // error string is returned.
                if (update)
                {
                    Autorizador.autorizarEmpresa(cae.IdEmpresa);
                    Autorizador.autorizarEmpresa(Cae.Get(cae.Id, false, false).IdEmpresa);
                }
                else
                {
                    // New records take their company from the session, not from the request, and
                    // are stamped with the current local time and the fixed authorization type
                    // "ManualContingencia".
                    cae.FechaDeImportacion = DateTime.Now;
                    cae.TipoAutorizacion = "ManualContingencia";
                    cae.IdEmpresa = empresa.Value;
                }
                // Xml is set to the literal "X" on both insert and update, replacing whatever the
                // request carried.
                cae.Xml = "X";
                string lstRetorno = "";
                if (cae.TipoCfe == CfeTypes.TODOS_LOS_CFES)
                {
                    List<DropDownListItem> lstTiposCFE = new CFCController().GetTiposCFE(false,false);
                    foreach (var ti in lstTiposCFE)
                    {
                        lstRetorno += InsertacaeTiposCFE(cae, ti);
                    }
                    
                }
                else
                {
                    if (update)
                        cae.Update();
                    else
                        cae.Insert();
                    // The cast yields the numeric enum code, which the caller receives as a single
                    // comma-terminated entry.
                    lstRetorno = ((int)cae.TipoCfe).ToString() + ",";
                }
                return lstRetorno;
            }
            catch (Exception e)
            {
                string message = "Error al Guardar Contingencia ";
                Logger.Instance.Log(LogType.Error, message, e);
                return "Error:" + e.Message;
            }
        }


        /// <summary>
        /// Returns a Cae for viewing. Id 0 returns a new empty Cae with no lookup or authorization.
        /// Otherwise the stored record is returned only if the user is authorized for its company.
        /// A missing record also gives null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] { Features.VER_CAES, Features.VER_DETALLE_CAE })]
        public BelreVex.Cfe.Common.Entities.Cae GetCAE(int id)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetCAE con id {0} Invocado por {1}", id, user.Login));
            if (id == 0)
            {
                return new BelreVex.Cfe.Common.Entities.Cae();
            }
            else
            {
                BelreVex.Cfe.Common.Entities.Cae ret = BelreVex.Cfe.Common.Entities.Cae.Get(id, false, true);
                if (ret != null)
                {
                    try
                    {
                        // If authorization by company id throws, the company is loaded and
                        // authorization is retried through its Rut. Only when that also fails does
                        // the outer catch return null.
                        try{
                            Autorizador.autorizarEmpresa(ret.IdEmpresa);
                        }catch(Exception ex){
                            Empresa empresa = Empresa.Get(ret.IdEmpresa);

                            Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return ret;
            }
        }


        /// <summary>
        /// Loads the Cae to learn its company, authorizes that company, then passes id and
        /// idSucursal, which may be null, to Cae.ModificarSucursal. No exception is caught in this
        /// action.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ABM_CAES)]
        [HttpGet]
        public void ModificarSucursal(int id, int? idSucursal)
        {
            Cae cae = Cae.Get(id, false, false);
            Autorizador.autorizarEmpresa(cae.IdEmpresa);
            Cae.ModificarSucursal(id, idSucursal);
        }




        /// <summary>
        /// Returns the first page of the Cae list: builds a CaesFilter in which each null argument
        /// leaves that criterion unset, and returns up to tam rows plus the total match count.
        /// Later pages come from GetCAEs with the same filter values.
        /// </summary>
        [AuthorizeApi(features = new Features[] { Features.VER_CAES, Features.CONSULTA_CONTINGENCIA })]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<BelreVex.Cfe.Common.Entities.Cae> GetCAEsInicial(int tam, int? TipoCfe, string Serie, int? Numero, int? idEmpresa, bool? totUtilizado, bool? vencido)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetCAEsInicial {0} {1} {2} {3} {4} {5}", TipoCfe , Serie, Numero , idEmpresa , totUtilizado , vencido) + "  Invocado por " + user.Login);
            Autorizador.autorizarEmpresa(idEmpresa);
            CaesFilter filter = new CaesFilter();
            // A present TipoCfe is cast straight to CfeTypes, so any int is accepted, including
            // one that names no enum member.
            filter.TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.Serie = Serie;
            filter.Numero = Numero;
            filter.IdEmpresa = idEmpresa;
            filter.TotalmenteUtilizado = totUtilizado;
            filter.Vencido = vencido;
            int total;
            ListaVM<BelreVex.Cfe.Common.Entities.Cae> ret = new ListaVM<BelreVex.Cfe.Common.Entities.Cae>();
            ret.rows = BelreVex.Cfe.Common.Entities.Cae.GetWithFilterFirst(filter, tam, out total);
            // A null result from the data layer becomes an empty list, so rows is never null in
            // the response.
            if (ret.rows == null) ret.rows = new List<BelreVex.Cfe.Common.Entities.Cae>();
            ret.total = total;
            return ret;
        }

        /// <summary>
        /// Returns page number page, of tam rows each, for the same criteria as GetCAEsInicial.
        /// total is not assigned here; the count comes from the initial call.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<BelreVex.Cfe.Common.Entities.Cae> GetCAEs(int tam, int page, int? TipoCfe, string Serie, int? Numero, int? idEmpresa, bool? totUtilizado, bool? vencido)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetCAEs [{0} {1} {2} {3} {4} {5} ]",
                TipoCfe, Serie, Numero, idEmpresa, totUtilizado, vencido) + string.Format(" Pagina {0} Invocado por {1}", page, user.Login));
            Autorizador.autorizarEmpresa(idEmpresa);
            CaesFilter filter = new CaesFilter();
            filter.TipoCfe = TipoCfe ==null?(CfeTypes?)null: (CfeTypes)TipoCfe;
            filter.Serie = Serie;
            filter.Numero = Numero;
            filter.IdEmpresa = idEmpresa;
            filter.TotalmenteUtilizado = totUtilizado;
            filter.Vencido = vencido;
            ListaVM<BelreVex.Cfe.Common.Entities.Cae> ret = new ListaVM<BelreVex.Cfe.Common.Entities.Cae>();
            ret.rows = BelreVex.Cfe.Common.Entities.Cae.GetWithFilterPage(filter, tam, page);
            if (ret.rows == null) ret.rows = new List<BelreVex.Cfe.Common.Entities.Cae>();
            return ret;
        }


        /// <summary>
        /// Returns the first page like GetCAEsInicial, minus the Serie and Numero criteria and
        /// under the CONTINGENCIA feature; it returns up to tam rows and the total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CONTINGENCIA)]
        public ListaVM<BelreVex.Cfe.Common.Entities.Cae> GetCAEsContingencia(int tam, int ?TipoCfe, int? idEmpresa, bool? totUtilizado, bool? vencido)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetCAEsContingencia{0} que {1} para la porducción porque no se encuentra en modo contingencia {2}",TipoCfe, idEmpresa, totUtilizado,vencido, user.Login));
            Autorizador.autorizarEmpresa(idEmpresa);
            CaesFilter filter = new CaesFilter();
            filter.TipoCfe = TipoCfe ==null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.IdEmpresa = idEmpresa;
            filter.TotalmenteUtilizado = totUtilizado;
            filter.Vencido = vencido;
            int total;
            ListaVM<BelreVex.Cfe.Common.Entities.Cae> ret = new ListaVM<BelreVex.Cfe.Common.Entities.Cae>();
            ret.rows = BelreVex.Cfe.Common.Entities.Cae.GetWithFilterFirst(filter, tam, out total);
            if (ret.rows == null) ret.rows = new List<BelreVex.Cfe.Common.Entities.Cae>();
            ret.total = total;
            return ret;
        }

        /// <summary>
        /// Returns the first page of pending-annulment ranges for one required company. estado,
        /// when given, is cast to EstadoRangoCfePendienteAnulacion. It returns up to tam rows and
        /// the total count.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion> GetInicialRangoCfePendientes(int tam, int? TipoCfe,int idEmpresa, string serie, int? estado,int? numero)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetInicialRangoCfePendientes [{0} {1} {2} {3} {4}] Invocado por {5}", TipoCfe, idEmpresa, estado, serie, numero, user.Login));
            Autorizador.autorizarEmpresa(idEmpresa);
            RangoCfePendienteAnulacionFilter filter = new RangoCfePendienteAnulacionFilter();
            filter.TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.IdEmpresa = idEmpresa;
            filter.Estado = estado == null ? (EstadoRangoCfePendienteAnulacion?)null : (EstadoRangoCfePendienteAnulacion)estado;
            filter.Numero = numero;
            filter.Serie = serie;
            int total;
            ListaVM<BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion> ret = new ListaVM<RangoCfePendienteAnulacion>();
            ret.rows = BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion.GetWithFilterFirst(filter,tam,out total);
            if (ret.rows == null) ret.rows = new List<RangoCfePendienteAnulacion>();
            ret.total = total;
            return ret;
        }
        /// <summary>
        /// Returns later pages for the same pending-range criteria; only rows is filled and total
        /// is not assigned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion> GetPageRangoCfePendientes(int tam, int? TipoCfe, int idEmpresa, string serie, int? estado, int? numero, int page)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetInicialRangoCfePendientes [{0} {1} {2} {3} {4}] Pagina {5} Invocado por {6}", TipoCfe, idEmpresa, estado, serie, numero,page, user.Login));
            Autorizador.autorizarEmpresa(idEmpresa);
            RangoCfePendienteAnulacionFilter filter = new RangoCfePendienteAnulacionFilter();
            filter.TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.IdEmpresa = idEmpresa;
            filter.Estado = estado == null ? (EstadoRangoCfePendienteAnulacion?)null : (EstadoRangoCfePendienteAnulacion)estado;
            filter.Numero = numero;
            filter.Serie = serie;
            ListaVM<BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion> ret = new ListaVM<RangoCfePendienteAnulacion>();
            ret.rows = BelreVex.Cfe.Common.Entities.RangoCfePendienteAnulacion.GetWithFilterPage(filter, tam, page);
            if (ret.rows == null) ret.rows = new List<RangoCfePendienteAnulacion>();
            return ret;
        }

        /// <summary>
        /// Returns the first page of annulled ranges for one company, filtered by optional type,
        /// serie and numero, together with the total count.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<BelreVex.Cfe.Common.Entities.RangoCfeAnulado> GetInicialRangoCfeAnulados(int tam, int? TipoCfe,int idEmpresa, string serie, int? numero)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetInicialRangoCfeAnulados [{0} {1} {2} {3}] Invocado por {4}",TipoCfe , idEmpresa,  serie, numero, user.Login));
            Autorizador.autorizarEmpresa(idEmpresa);
            RangoCfeAnuladoFilter filter = new RangoCfeAnuladoFilter();
            filter.TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.IdEmpresa = idEmpresa;

            filter.Numero = numero;
            filter.Serie = serie;
            int total;
            ListaVM<BelreVex.Cfe.Common.Entities.RangoCfeAnulado> ret = new ListaVM<RangoCfeAnulado>();
            ret.rows = BelreVex.Cfe.Common.Entities.RangoCfeAnulado.GetWithFilterFirst(filter, tam, out total);
            if (ret.rows == null) ret.rows = new List<RangoCfeAnulado>();
            ret.total = total;
            return ret;
        }

        /// <summary>
        /// Returns later pages of annulled ranges for the same criteria; only rows is filled.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<BelreVex.Cfe.Common.Entities.RangoCfeAnulado> GetPageRangoCfeAnulados(int tam, int? TipoCfe, int idEmpresa, string serie, int? numero, int page)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetPageRangoCfeAnulados[{0} {1} {2} {3}] Pagina {4}  Invocado por {5}",TipoCfe, idEmpresa,  serie, numero, user.Login,page));
            Autorizador.autorizarEmpresa(idEmpresa);
            RangoCfeAnuladoFilter filter = new RangoCfeAnuladoFilter();
            filter.TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe;
            filter.IdEmpresa = idEmpresa;

            filter.Numero = numero;
            filter.Serie = serie;
            ListaVM<BelreVex.Cfe.Common.Entities.RangoCfeAnulado> ret = new ListaVM<RangoCfeAnulado>();
            ret.rows = BelreVex.Cfe.Common.Entities.RangoCfeAnulado.GetWithFilterPage(filter,tam,page);
            if (ret.rows == null) ret.rows = new List<RangoCfeAnulado>();
            return ret;
        }

        /// <summary>
        /// Passes the range id and the user's comment to RangoCfeAnulado.Desaprobar. It returns
        /// true on success and false after logging any exception, so the client gets no error text.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [HttpGet]
        public bool deshacerAnulacionRango(int id, string comentario)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio deshacerAnulacionRango para {0} Invocado por {1}", id, user.Login));
            try
            {
                RangoCfeAnulado.Desaprobar(id, comentario);
                return true;
            }catch (Exception e)
            {
                string message = "Error al deshacer rango CFE anulado";
                Logger.Instance.Log(LogType.Error, message, e);
                return false;
            }

          }

        /// <summary>
        /// Deletes a Cae after authorizing its company and reports the outcome through the HTTP
        /// status. An exception whose message starts with "No puede eliminar este CAE" is logged
        /// and answered with 400 and that message. Any other exception is answered with 200 and its
        /// message as the error body. Success is 200 with an empty string, so clients must check
        /// the body as well as the status.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ABM_CAES)]
        public HttpResponseMessage DeleteCae(int idCae)
        {
            try
            {
                Logger.Instance.Log(LogType.Info, string.Format("Servicio DeleteCae Eliminar Cae para {0}", idCae));
                Cae cae = Cae.Get(idCae,false, false);
                Autorizador.autorizarEmpresa(cae.IdEmpresa);
                cae.Delete();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // This branch depends on the exact wording of the delete error; if that text
                // changes, those errors fall through to the 200 response below.
                if (msg.StartsWith("No puede eliminar este CAE"))
                {
                    Logger.Instance.Log(LogType.Error, msg, ex);
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
                }

                return Request.CreateErrorResponse(HttpStatusCode.OK, msg);
            }

            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Annuls a whole Cae after authorizing its company and returns "" on success. A
        /// FaultException&lt;ApplicationFault&gt; passes its message through, while any other
        /// exception is logged and replaced by the fixed text "Error al anular Rango". The typed
        /// catch must stay ahead of the general one, because C# rejects a more specific catch after
        /// a broader one.
        /// </summary>
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [HttpGet]
        public string AnularCae(int idCae)
        {
            try
            {
                Logger.Instance.Log(LogType.Info, string.Format("Servicio AnularCae Anular cae para {0}", idCae));
                Cae cae = Cae.Get(idCae, false, false);
                Autorizador.autorizarEmpresa(cae.IdEmpresa);
                cae.Anular();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                string message = "Error al anular Rango";
                Logger.Instance.Log(LogType.Error, message, ex);
                return message;
            }


            return "";
        }

        /// <summary>
        /// Confirms annulment of all posted pending-range ids in one call to
        /// RangoCfePendienteAnulacion.Anular; returns true on success and false after logging any
        /// exception.
        /// </summary>
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public bool ConfirmarAnulacionPendientes(List<int> ids)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio ConfirmarAnulacionPendientes Invocado por {0}", user.Login));
            try
            {
                RangoCfePendienteAnulacion.Anular(ids);
                return true;
            }
            catch (Exception e)
            {
                string message = "Error al anular Rango";
                Logger.Instance.Log(LogType.Error, message, e);
                return false;
            }
            

        }

        /// <summary>
        /// Request body for DescartarAnulacionPendientes: the pending-range ids to discard and one
        /// comment shared by all of them.
        /// </summary>
        public class listasPendiete
        {
            public List<int> ids { get; set; }
            public string comentario {get; set;}

        }
        /// <summary>
        /// Discards the listed pending ranges with the shared comment. A null body makes p.ids
        /// throw, which is caught, logged and returned as false like any other failure.
        /// </summary>
        [HttpPost]
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [ValidateJsonAntiForgeryToken]
        public bool DescartarAnulacionPendientes(listasPendiete p)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio DescartarAnulacionPendientes Invocado por {0}", user.Login));
            try
            {
                RangoCfePendienteAnulacion.Descartar(p.ids,p.comentario);
                return true;
            }
            catch (Exception e)
            {
                string message = "Error al anular Rango";
                Logger.Instance.Log(LogType.Error, message, e);
                return false;
            }
           

        }

        /// <summary>
        /// Passes id and comentario to RangoCfePendienteAnulacion.MarcarComoPendiente; returns true
        /// on success and false after logging any failure.
        /// </summary>
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public bool MarcarComoPendiente(int id, string comentario)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio MarcarComoPendiente Invocado para anular {0} - {1} - por {2}",id,comentario, user.Login));
            try
            {
                RangoCfePendienteAnulacion.MarcarComoPendiente(id, comentario);
                return true;
            }
            catch (Exception e)
            {
                string message = "Error al anular Rango";
                Logger.Instance.Log(LogType.Error, message, e);
                return false;
            }
            

        }

        /// <summary>
        /// Records one annulled range, numeroDesde to numeroHasta, for a type and serie. When
        /// idEmpresa is omitted the session company is used and Autorizador is not called; when it
        /// is given, it must pass authorization first. Returns "" on success, the fault message for
        /// an ApplicationFault, or the fixed "Error al anular Rango" for anything else.
        /// </summary>
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string AnularRango(int TipoCfe, string serie, int numeroDesde, int numeroHasta, string comentarios, DateTime? fechaReporteIncluido, int? idEmpresa)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio Anular Rango {0} {1} {2} {3} {4} ",TipoCfe, serie,numeroDesde,numeroHasta,user.Login));
            try
            {
                if (idEmpresa==null)
                {
                   // A missing session key makes this unboxing throw, which ends in the generic
                   // error text.
                   idEmpresa = (int)HttpContext.Current.Session["idEmpresaActual"];
                }
                else {
                    Autorizador.autorizarEmpresa(idEmpresa);
                }
                RangoCfeAnulado anulado = new RangoCfeAnulado();
                // The int is cast straight to CfeTypes with no range check.
                anulado.TipoCfe = (CfeTypes) TipoCfe;
                anulado.Serie = serie;
                anulado.NumeroDesde = numeroDesde;
                anulado.NumeroHasta = numeroHasta;
                anulado.Comentarios = comentarios;
                anulado.FechaReporteIncluido = fechaReporteIncluido;
                anulado.IdEmpresa = idEmpresa.Value;
                anulado.Insert();
                
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                string message = "Error al anular Rango";
                Logger.Instance.Log(LogType.Error, message, ex);
                return message;
            }
            return "";
        }
        /// <summary>
        /// Carries the sub-ranges as a single JSON string in lista, which AnularListaRango
        /// deserializes itself.
        /// </summary>
        public class ListaSubRangoCaeAnularVM{

            public string lista {get; set;}
        }
        /// <summary>
        /// Annuls several sub-ranges posted as a JSON array of SubRangoCaeVM. Every company
        /// involved is authorized before any insert. Each item then becomes a RangoCfeAnulado,
        /// inserted in list order. Returns "" when all inserts succeed; otherwise the message names
        /// the serie and numbers of the last item sent to Insert.
        /// </summary>
        [AuthorizeApi(feature = Features.ANULACION_CFE)]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string AnularListaRango(ListaSubRangoCaeAnularVM request)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format(System.Reflection.MethodBase.GetCurrentMethod().Name));
            RangoCfeAnulado alanular = null;
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                List<SubRangoCaeVM> lista = serializer.Deserialize<List<SubRangoCaeVM> > (request.lista);
                // The first item picks the base company: its IdEmpresa when above zero, else the
                // session company; a null IdEmpresa compares as not above zero and also falls
                // back. An empty list makes lista[0] throw, which returns the generic error with
                // nothing inserted.
                int? empresa = 0;
                if (lista[0].IdEmpresa > 0)
                { 
                    empresa = lista[0].IdEmpresa;
                }
                else
                    empresa = (int)HttpContext.Current.Session["idEmpresaActual"];
                Autorizador.autorizarEmpresa(empresa);
                // Every other company named by an item is checked before the insert loop, so a
                // failed authorization stops the call with no row inserted.
                foreach (var item in lista)
                {
                    if (item.IdEmpresa > 0 && item.IdEmpresa != empresa)
                    {
                        Autorizador.autorizarEmpresa(item.IdEmpresa);
                    }
                }
                foreach (var item in lista)
                {
                    RangoCfeAnulado anulado = new RangoCfeAnulado();
                    anulado.TipoCfe = item.TipoCfe;
                    anulado.Serie = item.Serie;
                    anulado.NumeroDesde = item.Desde;
                    anulado.NumeroHasta = item.Hasta;
                    anulado.Comentarios = item.Comentarios;
                    anulado.FechaReporteIncluido = item.Reporte;
                    // Items with a null IdEmpresa use the session company; any non-null value is
                    // stored as given.
                    anulado.IdEmpresa = (item.IdEmpresa==null ? (int)HttpContext.Current.Session["idEmpresaActual"] : item.IdEmpresa.Value);
                    // Assigned before Insert so the catch blocks can name the item that failed.
                    // This method does not undo inserts made earlier in the loop.
                    alanular = anulado;
                    anulado.Insert();
                }
                return "";
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                string messageError = ex.Message;
                if (alanular != null)
                {
                    // The failing item is appended straight after the fault text in the form
                    // serie-desde-hasta, e.g. "A-1-50" for serie A, numbers 1 to 50.
                    messageError += string.Format("No se pudo Anular {0}-{1}-{2}",alanular.Serie,alanular.NumeroDesde,alanular.NumeroHasta);
                }
                return messageError;
            }
            catch (Exception ex)
            {
                string message = "Error al anular Rango";
                if (alanular != null)
                {
                    message += string.Format("No se pudo Anular {0}-{1}-{2}", alanular.Serie, alanular.NumeroDesde, alanular.NumeroHasta);
                }
                Logger.Instance.Log(LogType.Error, message, ex);
                return message;
            }


        }

        /// <summary>
        /// Lists the sub-ranges returned by Cae.ObtenerRangosNoInformados for the given Cae id,
        /// converting each SubRangoCae to a SubRangoCaeVM in list order. When the Cae exists, its
        /// company is authorized first.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(feature = Features.VER_CAES)]
        public ListaVM<SubRangoCaeVM> GetNoInformados(int id)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["login"];
            Logger.Instance.Log(LogType.Info, string.Format("Servicio GetNoInformados por poliza {0} Invocado por {1}", id, user.Login));
            Cae cae = Cae.Get(id, false, false);
            if (cae != null)
                Autorizador.autorizarEmpresa(cae.IdEmpresa);
            ListaVM<SubRangoCaeVM> ret = new ListaVM<SubRangoCaeVM>();
            // rows is created before the lookup, so a null or empty result still returns an empty
            // list. total is the node count, or 0 when the result is null.
            ret.rows = new List<SubRangoCaeVM>();
            LinkedList<SubRangoCae> ret_ = Cae.ObtenerRangosNoInformados(id);
            if (ret_ != null)
            {
                foreach (var subRangoCae in ret_)
                {
                    SubRangoCaeVM subvm = new SubRangoCaeVM(subRangoCae);
                    ret.rows.Add(subvm);

                }
            }
            ret.total = (ret_ == null ? 0 : ret_.Count);
            return ret;
        }

    }
}

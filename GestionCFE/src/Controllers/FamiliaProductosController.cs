/*
 * Serves a product-family tree for the company whose id is stored in session under
 * Const.empresaAbonadaseleccionada. Every action except ShowConfirmPopUpMove ends by rebuilding
 * the whole list through GetFamiliaProductos and rendering Const.ASSOCIATED_TREE, so the client
 * always redraws from current data. The session flag Const.FAMILIA_PRODUCTOS_EDIT_ADD is set by
 * AddFamiliaProductosNode and cleared by cancel, delete and a successful insert through
 * FamiliaProductosTreeUpdate. While the flag is set, a blank row is appended to the tree. Writes
 * first use PerteneceAEmpresa to check that the node and any target parent belong to the session
 * company, and failures are reported through ViewData keys instead of being thrown.
 */
using GestionCFE.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using System.ServiceModel;
using BelreVex.Cfe.Common.Services.Wcf;
using System.Net.Http;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    [AuthorizeUser(feature = Features.FAMILIA_PRODUCTOS)]
    public class FamiliaProductosController : Controller
    {
        public FamiliaProductosController()
        {
        }

        /// <summary>
        /// Initial render of the tree; the one-second output cache serves repeated loads within
        /// that second without rebuilding the list.
        /// </summary>
        [ValidateInput(false)]
        [OutputCache(Duration = 1)]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult FamiliaProductosTree()
        {
            List<FamiliaProductos> ds = GetFamiliaProductos();
            return PartialView(Const.ASSOCIATED_TREE, ds);
        }

        /// <summary>
        /// Maps the session company's entity rows onto view-model rows with the same five fields; a
        /// null result from GetAll yields an empty list rather than null.
        /// </summary>
        private List<FamiliaProductos> GetFamiliaProductos()
        {
            List<FamiliaProductos> ds = new List<FamiliaProductos>();

            // Unboxing the session value throws if the company key is missing, so every caller
            // needs a company already selected.
            int idEmpresa = (int)System.Web.HttpContext.Current.Session[Const.empresaAbonadaseleccionada];


            List<BelreVex.Cfe.Common.Entities.FamiliaProductos> listado = BelreVex.Cfe.Common.Entities.FamiliaProductos.GetAll(idEmpresa);
            if (listado != null)
            {
                foreach (BelreVex.Cfe.Common.Entities.FamiliaProductos itm in listado)
                {
                    BelreVex.Cfe.Common.Entities.FamiliaProductos nueva = itm;
                    ds.Add(new FamiliaProductos()
                    {
                        Id = nueva.Id,
                        IdFamilia = nueva.IdFamilia,
                        IdEmpresa = nueva.IdEmpresa,
                        Nombre = nueva.Nombre,
                        Descripcion = nueva.Descripcion
                    });
                }
            }
            // While an add is pending, a default-valued row is appended for the tree to show as
            // the editable new node; it comes back through FamiliaProductosTreeUpdate with Id 0
            // and takes the insert branch.
            if (System.Web.HttpContext.Current.Session[Const.FAMILIA_PRODUCTOS_EDIT_ADD] != null)
            {
                ds.Add(new FamiliaProductos());
            }


            return ds;
        }

        /// <summary>
        /// A null record counts as not belonging, so a missing id fails the same way as another
        /// company's id.
        /// </summary>
        private static bool PerteneceAEmpresa(BelreVex.Cfe.Common.Entities.FamiliaProductos famprod)
        {
            int idEmpresa = (int)System.Web.HttpContext.Current.Session[Const.empresaAbonadaseleccionada];
            return famprod != null && famprod.IdEmpresa == idEmpresa;
        }

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult FamiliaProductosTreeAddNew(FamiliaProductos item)
        {
            // An invalid model skips the write entirely and just returns the unchanged tree with
            // no error flag.
            if (ModelState.IsValid)
            {
                try
                {
                    int idEmpresa = (int)System.Web.HttpContext.Current.Session[Const.empresaAbonadaseleccionada];
                    // A null or zero parent means a root node and skips the ownership check; any
                    // other parent must belong to the session company.
                    if (item.IdFamilia != null && item.IdFamilia != 0 && !PerteneceAEmpresa(BelreVex.Cfe.Common.Entities.FamiliaProductos.Get((int)item.IdFamilia)))
                    {
                        throw new Exception(Const.SIN_AUTORIZACION);
                    }
                    // The company comes from session, never from the posted item, so a new node
                    // cannot be placed under another company.
                    BelreVex.Cfe.Common.Entities.FamiliaProductos o = new BelreVex.Cfe.Common.Entities.FamiliaProductos()
                    {
                        IdEmpresa = idEmpresa,
                        IdFamilia = item.IdFamilia,
                        Nombre = item.Nombre,
                        Descripcion = item.Descripcion
                    };
                    o.Insert();
                }
                catch (Exception)
                {
                    // Any failure while adding a root with IdFamilia 0 is shown as the
                    // root-already-exists message; a null or nonzero parent gets the generic
                    // error.
                    if (item.IdFamilia == 0)
                    {
                        ViewData[Const.RESULTADO] = Const.MENSAJE_NODO_RAIZ_EXISTENTE;
                    }
                    else
                    {
                        ViewData[Const.RESULTADO] = Const.ERROR;
                    }                    
                }
            }
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }


        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [ValidateInput(false)]
        public ActionResult FamiliaProductosTreeUpdate(FamiliaProductos item)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    // Strips one pair of surrounding double quotes, e.g. "\"Bebidas\"" becomes
                    // "Bebidas"; inner quotes are kept, so "\"a\"b\"" becomes a"b.
                    if (item.Descripcion != null && item.Descripcion != "")
                    {
                        if (item.Descripcion.IndexOf('\"') == 0 && item.Descripcion.LastIndexOf('\"') == item.Descripcion.Length - 1)
                        {
                            item.Descripcion = item.Descripcion.Substring(1, item.Descripcion.Length - 2);
                        }
                    }
                    if (item.Nombre!=null && item.Nombre != "")
                    {
                        if (item.Nombre.IndexOf('\"') == 0 && item.Nombre.LastIndexOf('\"') == item.Nombre.Length - 1)
                        {
                            item.Nombre = item.Nombre.Substring(1, item.Nombre.Length - 2);
                        }
                    }
                    // Nonzero Id edits an existing node: only Nombre and Descripcion are copied,
                    // so the stored parent and company stay unchanged.
                    if (item.Id != 0)
                    {
                        BelreVex.Cfe.Common.Entities.FamiliaProductos famprod = BelreVex.Cfe.Common.Entities.FamiliaProductos.Get((int)item.Id);
                        if (!PerteneceAEmpresa(famprod))
                        {
                            throw new Exception(Const.SIN_AUTORIZACION);
                        }
                        famprod.Nombre = item.Nombre;
                        famprod.Descripcion = item.Descripcion;
                       
                        famprod.Update();
                    }
                    else
                    {
                        // Insert path mirrors FamiliaProductosTreeAddNew, with the same parent
                        // check and the company taken from session.
                        int idEmpresa = (int)System.Web.HttpContext.Current.Session[Const.empresaAbonadaseleccionada];
                        if (item.IdFamilia != null && item.IdFamilia != 0 && !PerteneceAEmpresa(BelreVex.Cfe.Common.Entities.FamiliaProductos.Get((int)item.IdFamilia)))
                        {
                            throw new Exception(Const.SIN_AUTORIZACION);
                        }
                        BelreVex.Cfe.Common.Entities.FamiliaProductos famprod = new BelreVex.Cfe.Common.Entities.FamiliaProductos() 
                        { 
                            IdEmpresa = idEmpresa, 
                            IdFamilia = item.IdFamilia, 
                            Nombre = item.Nombre,
                            Descripcion = item.Descripcion                          
                        };
                        famprod.Insert();

                        // Cleared only after Insert returns, so a failed insert leaves the blank
                        // row in place for another attempt.
                        System.Web.HttpContext.Current.Session[Const.FAMILIA_PRODUCTOS_EDIT_ADD] = null;
                    }
                    
                }
                catch (Exception)
                {
                    ViewData[Const.RESULTADO] = Const.ERROR;
                }
            }
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }


        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        [ValidateInput(false)]
        public ActionResult FamiliaProductosTreeDelete(int Id, bool reasignarAlPadre)
        {
            try
            {
                // Cleared before anything else so a pending add is dropped even when the delete
                // fails.
                System.Web.HttpContext.Current.Session[Const.FAMILIA_PRODUCTOS_EDIT_ADD] = null;
                BelreVex.Cfe.Common.Entities.FamiliaProductos item = BelreVex.Cfe.Common.Entities.FamiliaProductos.Get(Id);
                
                // A missing or foreign node is ignored without setting any error; reasignarAlPadre
                // is passed through to the entity's Delete unchanged.
                if (item != null && PerteneceAEmpresa(item))
                {
                    item.Delete(reasignarAlPadre);
                }
            }
            catch (Exception)
            {
                // Delete failures use their own ViewData key, Const.RESULTADO_ELIMINAR, separate
                // from Const.RESULTADO.
                ViewData[Const.RESULTADO_ELIMINAR] = Const.ERROR;
            }
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult FamiliaProductosTreeMove(int Id, int? IdFamilia)
        {
            try
            {
                BelreVex.Cfe.Common.Entities.FamiliaProductos famprod = BelreVex.Cfe.Common.Entities.FamiliaProductos.Get(Id);
                if (!PerteneceAEmpresa(famprod))
                {
                    throw new Exception(Const.SIN_AUTORIZACION);
                }
                // A null target moves the node to the root and skips the parent check.
                if (IdFamilia != null && !PerteneceAEmpresa(BelreVex.Cfe.Common.Entities.FamiliaProductos.Get(IdFamilia.Value)))
                {
                    throw new Exception(Const.SIN_AUTORIZACION);
                }
                
                // Hijos is a '|'-separated list of ids; if the target is listed the move is
                // silently skipped. With Hijos "4|17", target 17 is skipped while target 7 moves,
                // since Split compares whole tokens.
                if (IdFamilia==null || (famprod.Hijos == null || !famprod.Hijos.Split('|').Contains(IdFamilia.ToString())))
                {
                    famprod.IdFamilia = IdFamilia;
                    famprod.Update();
                }                
            }
            catch (Exception)
            {
                ViewData[Const.RESULTADO] = Const.ERROR;
            }
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }


        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult AddFamiliaProductosNode()
        {
            // Sets the flag read by GetFamiliaProductos so the returned tree contains the blank
            // row.
            System.Web.HttpContext.Current.Session[Const.FAMILIA_PRODUCTOS_EDIT_ADD] = true;
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult FamiliaProductosCancelAdd()
        {
            // Clearing the flag drops the blank row from the next render without touching stored
            // data.
            System.Web.HttpContext.Current.Session[Const.FAMILIA_PRODUCTOS_EDIT_ADD] = null;
            return PartialView(Const.ASSOCIATED_TREE, GetFamiliaProductos());
        }


        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult ShowConfirmPopUpMove(int Id, int? IdFamilia)
        {
            // Returns the fixed move-confirmation text as plain content for the client to show
            // before calling FamiliaProductosTreeMove.
            string resultado = null;
            
            try
            {       
                resultado = CfeConstants.MENSAJE_CONFIRMA_MOVER_NODO;                       
            }
            catch (Exception)
            {
                ViewData[Const.RESULTADO] = Const.ERROR;
            }

            return Content(resultado);
        }

    }

}

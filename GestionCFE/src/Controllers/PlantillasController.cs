/*
 * Web API endpoints for mail templates, all working from the ASP.NET session.
 * GuardarAtributosPlantilla builds a PlantillaCorreo from posted fields and stores it in the
 * session under "plantillaActual" without touching storage. The other endpoints read the logged-in
 * user from "UserLogueado" for logging and company checks, then fetch, delete or list templates
 * through PlantillaCorreo's static methods. Listing is split into a first call that also returns a
 * total count and later page calls that do not. Errors surface differently per endpoint: "error",
 * null, the exception message, or nothing caught locally.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class PlantillasController : ApiController
    {
        /// <summary>
        /// Posted JSON body for GuardarAtributosPlantilla; tipo is later cast to
        /// TipoPlantillaCorreo and also decides which attachment flags are copied.
        /// </summary>
        public class GuardarPlantillaWrapper
        {
            public bool adjuntarXML { set; get; }
            public bool adjuntarPDF { set; get; }
            public bool adjuntarExcel { set; get; }
            public string parametros { set; get; }
            public string nombre { set; get; }
            public int tipo { set; get; }
            public int idPlantilla { set; get; }
            public string asuntoPlantilla { set; get; }
            public int idEmpresa { set; get; }
        }

        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = Features.TemplateMailMgr)]
        [HttpPost]
        public string GuardarAtributosPlantilla(GuardarPlantillaWrapper wrapper)
        {
            try
            {
                PlantillaCorreo p = new PlantillaCorreo();

                // Attachment flags depend on tipo. For example, tipo 1 copies the Excel and PDF
                // flags, tipo 0 copies XML and PDF, and tipo 2 copies none, so those properties
                // keep PlantillaCorreo's defaults.
                if (wrapper.tipo == 0)
                {
                    p.AdjuntarXml = wrapper.adjuntarXML;
                }
                if (wrapper.tipo == 1)
                {
                    p.AdjuntarExcel = wrapper.adjuntarExcel;
                }
                if (wrapper.tipo != 2)
                {
                    p.AdjuntarPdf = wrapper.adjuntarPDF;
                }

                p.Parametros = wrapper.parametros;                
                p.IdEmpresa = wrapper.idEmpresa;
                p.Id = wrapper.idPlantilla;
                p.Nombre = wrapper.nombre;
                // The cast does no range check, so any integer sent as tipo is stored.
                p.Tipo = (TipoPlantillaCorreo)wrapper.tipo;
                string a = wrapper.asuntoPlantilla;
                // Decodes only these three entities in the subject. For example, "Factura
                // &lt;n&gt;" becomes "Factura <n>". &quot; turns into a single quote, not a double
                // quote. A null subject throws here, so the method returns "error".
                a = a.Replace("&lt;", "<");
                a = a.Replace("&gt;", ">");
                a = a.Replace("&quot;", "'");
                p.Asunto = a;
                // Replaces whatever template this session held under the key; nothing is saved to
                // storage here.
                HttpContext.Current.Session["plantillaActual"] = p;

                return "ok";
            }
            catch (Exception e)
            {
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Error guardando atributos de plantilla actual en sesión", e);
                return "error";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.TemplateMailMgr)]
        [HttpGet]
        public PlantillaCorreo GetPlantillaCorreo(int id)
        {
            // The session user is read before the try, so only failures in the lookup or the
            // company check are caught below.
            Usuario usuario = (Usuario)HttpContext.Current.Session["UserLogueado"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Obtener plantilla por id {0} para el usuario {1}", id, usuario.Login));
            try
            {
                PlantillaCorreo r = PlantillaCorreo.Get(id);
                // A missing template returns null without any company check, and SysParam users
                // skip the check entirely. Any exception from Get or the check is logged and also
                // yields null.
                if (r != null && usuario.Tipo != TipoUsuario.SysParam)
                    Utils.Autorizador.autorizarEmpresa(r.IdEmpresa);
                return r;
            }
            catch (Exception e)
            {
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Error obteniendo plantilla por id", e);
                return null;
            }
        }

        [ValidateJsonAntiForgeryToken()]
        [AuthorizeApi(feature = Features.TemplateMailMgr)]
        [HttpGet]
        public String EliminarPlantillaCorreo(int id)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["UserLogueado"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Eliminar plantilla por id {0} para el usuario {1}", id, usuario.Login));
            try
            {
                // There is no null check here: if the id does not exist, reading IdEmpresa or
                // calling Delete throws, and the catch sends that exception's message back as the
                // result.
                PlantillaCorreo p = PlantillaCorreo.Get(id);
                if (usuario.Tipo != TipoUsuario.SysParam) 
                    Utils.Autorizador.autorizarEmpresa(p.IdEmpresa);
                p.Delete();
                return "ok";

            }
            catch (Exception e)
            {
                Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Error Eliminar plantilla por id", e);
                // Unlike GuardarAtributosPlantilla, this returns the raw exception text instead of
                // a fixed "error".
                return e.Message;
            }
        }



       [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [HttpGet]
        public ListaVM<PlantillaCorreo> GetPlantillasInicial(int tam, string nombre, int? tipo, int idEmpresa){
            // A company id of 0 skips the company check, and so does passing autorizarRol(1).
            if (idEmpresa != 0 && !Utils.Autorizador.autorizarRol(1))            
                Utils.Autorizador.autorizarEmpresa(idEmpresa);
            Usuario usuario = (Usuario)HttpContext.Current.Session["UserLogueado"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Obtener plantillas nombre {0} para el usuario {1} empresa {2}", nombre, usuario.Login, idEmpresa));
            PlantillaCorreoFilter filter = new PlantillaCorreoFilter();
            // An empty name becomes null, so "" and a missing name give the same filter.
            filter.Nombre = nombre == "" ? null : nombre;
            filter.IdEmpresa = idEmpresa;
            
            // The type filter is set only when tipo is supplied; otherwise the filter keeps its
            // default.
            if(tipo != null){
                filter.Tipo = (TipoPlantillaCorreo)tipo;
            }
            int total = 0;
            ListaVM<PlantillaCorreo> r = new ListaVM<PlantillaCorreo>();
            // Fetches the first tam rows and returns the overall match count through total.
            r.rows = PlantillaCorreo.GetWithFilterFirst(filter, tam, out total);
            r.total = total;

            // Replaces a null result with an empty list so the response always carries a rows
            // array.
            if (r.rows == null)
            {
                r.rows = new List<PlantillaCorreo>();

            }

            return r;
        }


        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.TemplateMailMgr)]
        [HttpGet]
        public ListaVM<PlantillaCorreo> GetPlantillasPage(int tam, int page, string nombre, int? tipo, int idEmpresa)
        {
            // Here any non-zero company id is checked regardless of role, unlike
            // GetPlantillasInicial.
            if(idEmpresa!=0)
                Utils.Autorizador.autorizarEmpresa(idEmpresa);
            Usuario usuario = (Usuario)HttpContext.Current.Session["UserLogueado"];
            Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Obtener plantillas nombre {0} para el page {1} para el usuario {2} empresa {3}", nombre, page, usuario.Login, idEmpresa));

            PlantillaCorreoFilter filter = new PlantillaCorreoFilter();
            filter.Nombre = nombre == "" ? null : nombre;
            filter.IdEmpresa = idEmpresa;
            
            if(tipo != null){
                filter.Tipo = (TipoPlantillaCorreo)tipo;
            }
            int total = 0;
            ListaVM<PlantillaCorreo> r = new ListaVM<PlantillaCorreo>();
            r.rows = PlantillaCorreo.GetWithFilterPage(filter, tam, page);
            // total is still 0 because GetWithFilterPage reports no count, so this response's
            // total is always 0.
            r.total = total;

            if (r.rows == null)
            {
                r.rows = new List<PlantillaCorreo>();
            }

            return r;
        }


     

    }
}

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Xml.Linq;
using GestionCFE.Utils;
using System.ServiceModel;
using DevExpress.DashboardWeb.Mvc;
using System.Linq.Expressions;
using System.Web.SessionState;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class IndicadoresController : RestrictedDashboardController
    {
        public IndicadoresController()
        {
        }

        /// <summary>
        /// metodo para devolver la vista con el listado de los indicadores
        /// </summary>
        /// <returns>vista parcial con la pantalla de Indicadores</returns>
        public ActionResult IndicadoresTab()
        {
            // The indicator list for the tab comes from the shared cache and not straight from
            // Indicador.GetAll.
            ViewBag.indicadores = Indicadores();
            return PartialView("IndicadoresTab");
        }

        /// <summary>
        /// metodo para devolver la vista de los indicadores dashboard
        /// </summary>
        /// <returns>vista parcial con la pantalla de Indicadores con su capa de dashboard con los datos para verlo</returns>
        public ActionResult IndicadoresViewer()
        {
            return PartialView("IndicadoresViewer");
        }

        /// <summary>
        /// Metodo para setear en session el indicador a cargar en el dashboard
        /// </summary>
        /// <param name="indicador">clave del indicador a ivisualizar</param>
        /// <returns>Resultado en json del metodo</returns>
        [AuthorizeApi(feature = Features.FE_Reportes_Indicadores)]
        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult SetIndicador(string indicador)
        {
            // The user is read from the session before the try block, so a failure here or in
            // usu.Login does not produce the RESULT_ERRO JSON reply.
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session[Constants.GCFE_USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se quiere cargar el indicador {indicador} para el usuario {usu.Login}");
            try
            {
                // LoadDashboard in MyDashboardInMemoryStorage reads this value on the next
                // dashboard request. It is stored as received, and nothing here checks that it
                // names an existing indicator.
                this.Session[Constants.GCFE_INDICADOR] = indicador;
                return Json("ok");
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, $"Error en la consulta por los indicadores ", ex);
                return Json(Constants.RESULT_ERRO);
            }
        }
        /// <summary>
        /// Metodo para consultar indicadores
        /// </summary>
        /// <returns>lista de indicadores en json</returns>
        [AuthorizeApi(feature = Features.FE_Reportes_Indicadores)]
        [HttpGet]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult getIndicadores()
        {
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session[Constants.GCFE_USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se consulta por los indicadores para el usuario {usu.Login}");
            try
            {
                // This reads the list fresh on each call and does not use the cached copy that
                // IndicadoresTab uses.
                List<Indicador> indicadores = Indicador.GetAll(false);
                return Json(indicadores, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, $"Error en la consulta por los indicadores ", ex);
                return Json(Constants.RESULT_ERRO, JsonRequestBehavior.AllowGet);
            }

        }
        /// <summary>
        /// Metodo para consultar el resultado del cálculo de indicadores por actualizar.
        /// </summary>
        /// <returns>lista de indicadores a actualizar en json</returns>
        [AuthorizeApi(feature = Features.FE_Reportes_Indicadores)]
        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult getIndicadoresPorActualizar(EntidadIndicador tipo)
        {
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session[Constants.GCFE_USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se consulta por la cantidad de indicadores a actualizar por el usuario {usu.Login} para la entidad {tipo}");
            try
            {
                // This expects the session to hold a boxed int under GCFE_ID_INDICADOR, because
                // the cast unboxes and does not convert. Any exception this raises is caught below
                // and answered with RESULT_ERRO.
                IndicadorPorActualizar valor = Indicador.GetPorActualizar((int)System.Web.HttpContext.Current.Session[Constants.GCFE_ID_INDICADOR], tipo);
                return Json(valor);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, $"Error en la consulta por la cantidad de indicadores a actualizar", ex);
                return Json(Constants.RESULT_ERRO);
            }

        }
        /// <summary>
        /// Metodo para actualizar el resultado del cálculo de indicadores por actualizar.
        /// </summary>
        /// <returns>Resultado de la operación en json</returns>
        [AuthorizeApi(feature = Features.FE_Reportes_Indicadores)]
        [HttpPost]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult ActualizarIndicador(EntidadIndicador tipo, int cantidad)
        {
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session[Constants.GCFE_USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se quiere actualizar la cantidad de indicadores del usuario {usu.Login} para la entidad {tipo} por la cantidad {cantidad}");
            try
            {
                // Like getIndicadoresPorActualizar, this needs an int stored in the session under
                // GCFE_ID_INDICADOR. The count is passed through without any range check here.
                Indicador.ActualizarDatos((int)System.Web.HttpContext.Current.Session[Constants.GCFE_ID_INDICADOR], tipo, cantidad);
                return Json(Constants.RESULT_OK);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, $"Error en la consulta por los indicadores ", ex);
                return Json(Constants.RESULT_ERRO);
            }

        }

        /// <summary>
        /// Metodo privado para consultar los indicadores en caso de que no esten en el cache
        /// </summary>
        /// <returns>lita de indicadores</returns>
        private List<Indicador> Indicadores()
        {
            // The application Cache is shared by every user and session. The first request that
            // finds the entry missing fills it, and later requests get the same list instance.
            if (System.Web.HttpContext.Current.Cache[Constants.GCFE_INDICADORES] == null)
            {
                // This uses the same GetAll(false) query as getIndicadores, so the tab and the
                // JSON list start from the same data.
                System.Web.HttpContext.Current.Cache[Constants.GCFE_INDICADORES] = Indicador.GetAll(false);
                return (List<Indicador>)System.Web.HttpContext.Current.Cache[Constants.GCFE_INDICADORES];
            }
            else
            {
                return (List<Indicador>)System.Web.HttpContext.Current.Cache[Constants.GCFE_INDICADORES];
            }
        }
    }

    /// <summary>
    /// Dashboard storage that loads the layout XML of the indicator chosen in the current session.
    /// It depends on HttpContext.Current, so it only works inside a web request.
    /// </summary>
    public class MyDashboardInMemoryStorage : DashboardInMemoryStorage
    {
        public MyDashboardInMemoryStorage() : base()
        {
        }

        /// <summary>
        /// metodo para sobreescribir para que busque el indicador que se indica comola visualizacion
        /// </summary>
        /// <param name="dashboardID">clave del indicador</param>
        /// <returns>retorna el documento xml del indicador</returns>
        protected override XDocument LoadDashboard(string dashboardID)
        {
            // The dashboardID argument is not used. The indicator key comes from the session value
            // written by SetIndicador, and when that value is absent the key falls back to
            // "Mockup".
            var dashboardId = System.Web.HttpContext.Current.Session[Constants.GCFE_INDICADOR] != null ? (string)System.Web.HttpContext.Current.Session[Constants.GCFE_INDICADOR] : "Mockup";
            string output = null;
            if (dashboardId != "Mockup")
            {
                int indicadorID;
                // Only a key that parses as an int is looked up. For "Mockup", a non-numeric key
                // or an unknown indicator, output stays null and an empty dashboard is loaded.
                if (int.TryParse(dashboardId, out indicadorID))
                {
                    output = Indicador.GetById(indicadorID)?.Xml;
                }
            }
            return XDocument.Parse(output ?? "<Dashboard />");
        }
    }
}

/*
 * Web API controller that returns the predefined addenda for the company held in the current
 * session. The list is always headed by an extra entry named "Adenda vacía" with an empty value,
 * so it offers a blank choice.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe.Entities;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using System.Xml.XPath;
using GestionCFE.Utils;
using static GestionCFE.Utils.Constantes;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class LeyendasController : ApiController
    {
        // Constructor
        public LeyendasController()
        {

        }

        [HttpGet]
        [AuthorizeApi(features = new Features[] { Features.Configuracion_General, Features.LoteCFE})]
        [ValidateJsonAntiForgeryToken]
        public List<AdendaPredefinida> ListarLeyendas()
        {
            // Expects the session to hold a Usuario; its login is used only in the log line.
            var usu = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("LeyendasController.ListarLeyendas(). Inicio, usuario: {0}.", usu.Login));
           
            List<AdendaPredefinida> retVal = new List<AdendaPredefinida>() { new AdendaPredefinida() { Nombre = "Adenda vacía", Valor="" } };
            // The session's IdEmpresa is unboxed to int, which throws if the entry is missing. A
            // null result from GetAll is replaced by an empty list, so the blank entry is still
            // returned.
            retVal.AddRange(AdendaPredefinida.GetAll(((int)HttpContext.Current.Session["IdEmpresa"])) ?? new List<AdendaPredefinida>());
            return retVal;
        }
    }
}

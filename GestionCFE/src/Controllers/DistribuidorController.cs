/*
 * Web API actions that let a user with the GestionCFE feature search, read, delete, update and
 * create distributors. Every action reads the Usuario stored in session under Defines.USER and
 * logs its Login. It then hands the work to static or instance methods of Distribuidor. Search
 * results are wrapped in ListaVM, and writes report success as Defines.OK or pass back the text of
 * a service fault.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using System.ServiceModel;
using System.Web.Script.Serialization;
using GestionCFE.Utils;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;

namespace GestionCFE.Controllers
{
    public class DistribuidorController : ApiController
    {
        public DistribuidorController() { }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public ListaVM<Distribuidor> GetDistribuidoresInicial(int tam, string rut, string razonSocial)
        {
            // Expects the session to hold a Usuario; user.Login below is read without a null
            // check.
            var user = (Usuario)HttpContext.Current.Session[Defines.USER];

            Logger.Instance.Log(LogType.Info, String.Format("Distribuidor GetDistribuidoresInicial {0} {1} Usuario {2}", rut, razonSocial, user.Login));

            DistribuidoresFilter fil = new DistribuidoresFilter();
            fil.Rut = rut;
            fil.RazonSocial = razonSocial;
            // Filled through the out parameter of GetWithFilterFirst, which returns the first tam
            // rows together with the full match count for paging.
            int total = 0;
            ListaVM<Distribuidor> vm = new ListaVM<Distribuidor>();
            vm.rows = Distribuidor.GetWithFilterFirst(fil, tam, out total);
            // A null result becomes an empty list, so the client always gets an array in rows.
            if (vm.rows == null)
                vm.rows = new List<Distribuidor>();
            vm.total = total;

            return vm;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public ListaVM<Distribuidor> GetDistribuidores(int tam, int page, string rut, string razonSocial)
        {
            var user = (Usuario)HttpContext.Current.Session[Defines.USER];

            Logger.Instance.Log(LogType.Info, String.Format("Distribuidor GetDistribuidores {0} {1} Page {2} Usuario {3}", rut, razonSocial, page, user.Login));

            DistribuidoresFilter fil = new DistribuidoresFilter();
            fil.Rut = rut;
            fil.RazonSocial = razonSocial;

            ListaVM<Distribuidor> vm = new ListaVM<Distribuidor>();
            // Unlike the initial query, this call gives no count and vm.total is left unset, so
            // only the rows for the given page and size are returned.
            vm.rows = Distribuidor.GetWithFilterPage(fil, tam, page);
            if (vm.rows == null)
                vm.rows = new List<Distribuidor>();

            return vm;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public Distribuidor GetDistribuidor(int id)
        {
            var user = (Usuario)HttpContext.Current.Session[Defines.USER];

            Logger.Instance.Log(LogType.Info, String.Format("Distribuidor Get Id {0} Usuario {1}", id, user.Login));

            // Returns whatever Distribuidor.Get yields for the id, with no extra handling here.
            return Distribuidor.Get(id);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public HttpResponseMessage DeleteDistribuidor(int id)
        {
            try
            {
                var user = (Usuario)HttpContext.Current.Session[Defines.USER];

                Logger.Instance.Log(LogType.Info, String.Format("Distribuidor Delete {0} Usuario {1}", id, user.Login));

                // The entity is loaded first because Delete is an instance method.
                Distribuidor distribuidor = Distribuidor.Get(id);

                distribuidor.Delete();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                // Service faults carry a message meant for the user, so they go back with status
                // 200 and that message rather than as an HTTP failure.
                return Request.CreateErrorResponse(HttpStatusCode.OK, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full but reaches the client only as this fixed
                // text with status 400.
                string msg = "Ocurrió un error al eliminar el distribuidor";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
            }
            // Success is signalled by the Defines.OK value in the body.
            return Request.CreateResponse(HttpStatusCode.OK, Defines.OK);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public String EditDistribuidor(Distribuidor distribuidorVM)
        {
            var user = (Usuario)HttpContext.Current.Session[Defines.USER];

            Logger.Instance.Log(LogType.Info, String.Format("Distribuidor Update {0} Usuario {1}", distribuidorVM.Rut, user.Login));

            try
            {
                // The posted model is sent as is; only FaultException<ApplicationFault> is caught,
                // so other exceptions propagate out of the action.
                distribuidorVM.Update();

                // Callers tell success from failure by comparing the returned string with
                // Defines.OK, since a fault message comes back in the same form.
                return Defines.OK;
            }
            catch (FaultException<ApplicationFault> ex)
            {
                string msg = "Ocurrió un error al editar el distribuidor";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.GestionCFE)]
        public String InsertDistribuidor(Distribuidor distribuidorVM)
        {
            var user = (Usuario)HttpContext.Current.Session[Defines.USER];

            Logger.Instance.Log(LogType.Info, String.Format("Distribuidor Insert {0} Usuario {1}", distribuidorVM.Rut, user.Login));

            try
            {
                // Same contract as EditDistribuidor: Defines.OK on success, the fault text on a
                // service fault, and any other exception propagates.
                distribuidorVM.Insert();

                return Defines.OK;
            }
            catch (FaultException<ApplicationFault> ex)
            {
                string msg = "Ocurrió un error al crear el distribuidor";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return ex.Message;
            }
        }
    }
}

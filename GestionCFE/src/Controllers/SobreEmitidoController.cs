/*
 * Web API controller for emitted envelopes (SobreEmitido). It serves an envelope's detail, stored
 * XML and rejection reasons, paged and filtered lists, and a per-CFE QR check. It also runs
 * state-changing actions: resend, re-envelope, discard and manual confirmation, one envelope at a
 * time or in batches. Most single-envelope actions follow the same order: read the session user,
 * log, load the envelope, answer 404 if it is missing, authorize its company, then act. The
 * single-envelope actions that change state end by calling GetSobreEmitido, so the response
 * reflects the envelope after the change. List and QR endpoints come in pairs: an "Inicial" call
 * that also returns a row count, and a page call that does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using GestionCFE.Utils;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;

using Cylarix.GestionUcfe.Logging;
using System.Net.Http.Headers;
using System.Web.Script.Serialization;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Every action below casts Session["Usuario"] to Usuario and reads its Login with no null
    /// check, so each request needs a Usuario in that session slot.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class SobreEmitidoController : ApiController
    {
        public SobreEmitidoController() { }

        /// <summary>
        /// Builds the detail view model for one envelope. The state-changing single-envelope
        /// actions also call it to produce their response, which repeats the logging, the load and
        /// the company check with a fresh read.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public SobreEmitidoVM GetSobreEmitido(int id)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"SobreEmitido - id = {id}, usuario = {usuario.Login}");

            // The flag pair passed here differs from the pair used by the XML endpoint, which is
            // the one that reads the Xml properties.
            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(id, false, true);
            if (null == sobre)
            {
                // A missing envelope gets a 404 before any company check runs.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            // Authorization uses the company stored on the envelope, not a value from the request,
            // and runs before anything is loaded into or derived from it.
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            // Rejection reasons are loaded onto the entity before it is wrapped in the view model
            // below.
            sobre.LoadMotivoRechazo();

            // The company returned here is dereferenced two lines down without a null check, so
            // every envelope's IdEmpresa must resolve to a company.
            Empresa empresa = Empresa.Get(sobre.IdEmpresa);
            EmisorReceptor er = EmisorReceptor.Get(sobre.RutReceptor);
            // The receptor RUT is only suffixed when a matching EmisorReceptor exists. For
            // example, RUT "X" with trade name "T" becomes "X--T", and an unknown RUT stays "X".
            if (er != null)
                sobre.RutReceptor = sobre.RutReceptor + "--" + er.NombreFantasia;
            // The emitter RUC is always suffixed with the company's trade name. These display
            // strings are written onto the loaded object just before it is wrapped.
            sobre.RucEmisor = sobre.RucEmisor + "--" + empresa.NombreFantasia;

            SobreEmitidoVM sobreVM = new SobreEmitidoVM(sobre);
            // The log history (bitacora) is fetched separately by envelope id and attached to the
            // view model, not to the entity.
            sobreVM.Bitacora = BitacoraSobreEmitido.GetByIdSobreEmitido(id);

            // Encolado is only computed for envelopes sent to DGI; for the others it keeps the
            // view model's default.
            if (sobre.EsEnvioADgi)
            {
                sobreVM.Encolado = sobre.Encolado();
            }
            return sobreVM;
        }

        /// <summary>
        /// Returns one of three stored XML texts chosen by the xml code: 1 is the envelope XML, 2
        /// is the response (or its error), 3 is the second response (or its error). Any other code
        /// returns the literal message string with a normal success status, not an error response.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public string GetSobreEmitidoXML(int id, int xml)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSobreEmitidoXml - id = {id}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre =
                BelreVex.Cfe.Common.Entities.SobreEmitido.Get(id, true, false);
            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            if (xml == 1)
                return sobre.Xml;
            if (xml == 2)
                return sobre.XmlOErrorRespuestaSobre;
            if (xml == 3)
                return sobre.XmlOErrorSegundaRespuesta;

            return "Tipo de xml no implementado";
        }

        /// <summary>
        /// A GET that changes state. After the change it returns the refreshed detail through
        /// GetSobreEmitido.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public SobreEmitidoVM ReenviarSobre(int idSobre)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"ReenviarSobre - id = {idSobre}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            // Only a DGI send in state RechazadoAdenda takes the rejected-resend path. Every other
            // combination, including non-DGI envelopes, goes through
            // PasarEstadoErrorAEnEsperaDeEnvio, and that method decides whether the current state
            // allows it.
            if (sobre.EsEnvioADgi && sobre.Estado == BelreVex.Cfe.Common.EstadoSobreEmitido.RechazadoAdenda)
            {
                sobre.VolverAEnviarSobreRechazadoDgi();
            }
            else
            {
                sobre.PasarEstadoErrorAEnEsperaDeEnvio();
            }
            return this.GetSobreEmitido(idSobre);
        }

        /// <summary>
        /// Batch resend. Ids is a JSON array text whose elements must be strings: each element is
        /// cast to string before int.Parse. For example, "[\"12\",\"15\"]" yields [12, 15].
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public void ReenviarSobres(IdsSobresIdEmpresaRequest request)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format($"ReenviarSobres - ids = {request.Ids}, usuario = {usuario.Login}, IdEmpresa={request.IdEmpresa}", Array.Empty<object>()));
            var serializer = new JavaScriptSerializer();
            object[] objs = (object[])serializer.DeserializeObject(request.Ids);
            List<int> ids = objs.Select(id => int.Parse((string)id)).ToList();
            // Only the company from the request is authorized; the ids are handed to the batch
            // method together with that company rather than being loaded and checked one by one
            // here.
            Autorizador.autorizarEmpresa(request.IdEmpresa);
            BelreVex.Cfe.Common.Entities.SobreEmitido.VolverAEnviarMultiplesSobres(ids, request.IdEmpresa);
        }

        /// <summary>
        /// A GET that marks the envelope as confirmed manually with DGI, then returns its refreshed
        /// detail.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public SobreEmitidoVM ConfirmarManualmente(int idSobre)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"ConfirmarManualmente - id = {idSobre}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);
            sobre.ConfirmarManualmenteSobreDgi();
            return GetSobreEmitido(idSobre);
        }

        /// <summary>
        /// Starts a one-by-one QR check over the envelope's CFEs. A page size of 1 returns only the
        /// first CFE, and totalRows carries the total count the caller can page through with
        /// EjecutarConsulta.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public ResultadoConsultaQrVm EjecutarConsultaInicial(int idSobre)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"EjecutarConsulta - id = {idSobre}, usuario = {usuario.Login}");                       
            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (sobre != null)
            {
                Autorizador.autorizarEmpresa(sobre.IdEmpresa);
            }
            int totalRows;
            var cfes = CfeEmitido.GetByIdSobreEmitidoFirst(idSobre, 1, out totalRows);
            // A non-null result is indexed at [0], so the lookup must return either null or a
            // non-empty list. A null result makes the action return null.
            if (cfes != null)
            {
                return new ResultadoConsultaQrVm(cfes[0], cfes[0].EjecutarConsultaQr()) { TotalRows = totalRows };
            }
            else
                return null;
        }

        /// <summary>
        /// Fetches the CFE at position page with page size 1 and runs its QR check. TotalRows is
        /// not set in this result, so it stays 0; only the initial call reports the count.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public ResultadoConsultaQrVm EjecutarConsulta(int idSobre, int page, int totalPages)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"EjecutarConsulta - id = {idSobre}, page ={page}, usuario = {usuario.Login}");            
            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (sobre != null)
            {
                Autorizador.autorizarEmpresa(sobre.IdEmpresa);
            }
            var cfes = CfeEmitido.GetByIdSobreEmitidoPage(idSobre, 1, page);
            if (cfes != null)
            {
                return new ResultadoConsultaQrVm(cfes[0], cfes[0].EjecutarConsultaQr());
            }
            else
                return null;
        }

        /// <summary>
        /// A GET that re-envelopes the CFEs of a rejected envelope. The response is the detail of
        /// the same idSobre after the operation, not of any new envelope.
        /// </summary>
        [ValidateJsonAntiForgeryToken][HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public SobreEmitidoVM ReensobrarSobre(int idSobre)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"ReensobrarSobre - id = {idSobre}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);
            sobre.ReensobrarCfesSobreRechazado();
            
            return this.GetSobreEmitido(idSobre);
        }
        
        /// <summary>
        /// Batch re-envelope. It uses the same Ids text format and the same single company check as
        /// ReenviarSobres.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public void ReensobrarSobres(IdsSobresIdEmpresaRequest request)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format($"ReensobrarSobres - ids = {request.Ids}, usuario = {usuario.Login}, IdEmpresa={request.IdEmpresa}", Array.Empty<object>()));
            var serializer = new JavaScriptSerializer();
            object[] objs = (object[])serializer.DeserializeObject(request.Ids);
            List<int> ids = objs.Select(id => int.Parse((string)id)).ToList();

            Autorizador.autorizarEmpresa(request.IdEmpresa);
            BelreVex.Cfe.Common.Entities.SobreEmitido.ReensobrarCfesMultiplesSobresRechazados(ids, request.IdEmpresa);
        }

        /// <summary>
        /// A GET that discards the envelope on the receptor side and returns its refreshed detail.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public SobreEmitidoVM DescartarSobre(int idSobre)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"EjecutarConsulta - id = {idSobre}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre = BelreVex.Cfe.Common.Entities.SobreEmitido.Get(idSobre, false, false);
            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
            Autorizador.autorizarEmpresa(sobre.IdEmpresa);
            sobre.DescartarSobreReceptor();
            return this.GetSobreEmitido(idSobre);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.SobresEmitidosEmisor)]
        public void DescartarSobres(IdsSobresIdEmpresaRequest request)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format($"DescartarSobres - ids = {request.Ids}, usuario = {usuario.Login}, IdEmpresa={request.IdEmpresa}", Array.Empty<object>()));
            var serializer = new JavaScriptSerializer();
            // Same parsing as the other batch actions: a JSON array of numeric strings becomes a
            // list of ints, and the array must hold strings.
            List<int> ids = ((object[])serializer.DeserializeObject(request.Ids))
                .Select(id => int.Parse((string)id)).ToList();
            Autorizador.autorizarEmpresa(request.IdEmpresa);
            BelreVex.Cfe.Common.Entities.SobreEmitido.DescartarMultiplesSobresReceptor(ids, request.IdEmpresa);
        }
        /// <summary>
        /// Returns only the rejection reasons, loading the envelope with both Get flags off. The
        /// detail endpoint also loads these same reasons into its view model.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public List<MotivoRechazoSobreEmitido> GetMotRechazoSobreEmitido(int id)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetMotRechazoSobreEmitido - id = {id}, usuario = {usuario.Login}");

            BelreVex.Cfe.Common.Entities.SobreEmitido sobre =
                BelreVex.Cfe.Common.Entities.SobreEmitido.Get(id, false, false);

            if (null == sobre)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

            Autorizador.autorizarEmpresa(sobre.IdEmpresa);

            sobre.LoadMotivoRechazo();
            return sobre.MotivosRechazo;
        }

        /// <summary>
        /// First page of a filtered list plus the total row count. The filter code selects one of
        /// four query kinds, and each kind reads .Value on the nullable arguments it requires, so
        /// those must be sent for that filter.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public ListaVM<SobreEmitidoVM> GetSobresEmitidosInicial(int tam, int filter, bool? esEnvioADgi, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutReceptor)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSobresEmitidosPage: filtro = {filter}, empresa = {idEmpresa}, from = {fechaFrom}, to = {fechaTo}, estado = {estado},  esEnvioADgi={esEnvioADgi}, rutReceptor={rutReceptor}, usuario = {usuario.Login}");
            // idEmpresa may be null here, and that null is passed to the authorizer unchanged.
            Autorizador.autorizarEmpresa(idEmpresa);
            ListaVM<SobreEmitidoVM> lista = new ListaVM<SobreEmitidoVM>();
            List<BelreVex.Cfe.Common.Entities.SobreEmitido> sobres = null;
            int totalRows = 0;
            switch (filter)
            {
                // Filter by date needs idEmpresa, fechaFrom and fechaTo. Estado is optional: null
                // leaves the filter's state empty, and for example 3 becomes
                // (EstadoSobreEmitido)3.
                case (int)FilterType.FilterByFecha:
                    SobreEmitidoFilterByDate sobreEmitidoFilterByDate = new SobreEmitidoFilterByDate();
                    sobreEmitidoFilterByDate.IdEmpresa = idEmpresa.Value;
                    sobreEmitidoFilterByDate.EsEnvioADgi = esEnvioADgi;
                    sobreEmitidoFilterByDate.Estado = ((estado != null)
                        ? (BelreVex.Cfe.Common.EstadoSobreEmitido)estado.GetValueOrDefault()
                        : new BelreVex.Cfe.Common.EstadoSobreEmitido?());
                    sobreEmitidoFilterByDate.FechaSobreFrom = fechaFrom.Value;
                    sobreEmitidoFilterByDate.FechaSobreTo = fechaTo.Value;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByDateFirst(sobreEmitidoFilterByDate, tam, out totalRows);
                    break;
                // Filter by state needs estado. The company is passed as nullable, so it may be
                // omitted.
                case (int)FilterType.FilterByEstado:
                    SobreEmitidoFilterByEstado sobreEmitidoFilterByEstado = new SobreEmitidoFilterByEstado();
                    sobreEmitidoFilterByEstado.Estado = (BelreVex.Cfe.Common.EstadoSobreEmitido)estado.Value;
                    sobreEmitidoFilterByEstado.IdEmpresa = idEmpresa;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByEstadoFirst(sobreEmitidoFilterByEstado, tam, out totalRows);
                    break;
                // Filter by receptor RUT needs both dates and idEmpresa. rutReceptor is passed as
                // given, null included.
                case (int)FilterType.FilterByRutReceptor:
                    SobreEmitidoFilterByRutReceptor sobreFilterByRut = new SobreEmitidoFilterByRutReceptor();
                    sobreFilterByRut.FechaSobreFrom = fechaFrom.Value;
                    sobreFilterByRut.FechaSobreTo = fechaTo.Value;
                    sobreFilterByRut.IdEmpresa = idEmpresa.Value;
                    sobreFilterByRut.RutReceptor = rutReceptor;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByRutReceptorFirst(sobreFilterByRut,tam, out totalRows);
                    break;
                // Filter by queued status needs esEnvioADgi. The company is passed as nullable.
                case (int)FilterType.FilterByEncolado:
                    SobreEmitidoFilterByEncolado sobreEmitidoFilterByEncolado = new SobreEmitidoFilterByEncolado();
                    sobreEmitidoFilterByEncolado.IdEmpresa = idEmpresa;
                    sobreEmitidoFilterByEncolado.EsEnvioADgi = esEnvioADgi.Value;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByEncoladoFirst(sobreEmitidoFilterByEncolado, tam,out totalRows);
                    break;
            }
            // A filter code matching no case leaves sobres null, so the response has an empty rows
            // list and total 0 instead of null rows.
            if (sobres == null)
                lista.rows = new List<SobreEmitidoVM>();
            else
            {
                List<SobreEmitidoVM> sobresVM = new List<SobreEmitidoVM>();
                
                foreach (BelreVex.Cfe.Common.Entities.SobreEmitido item in sobres)
                {
                    sobresVM.Add(new SobreEmitidoVM(item));
                }
                lista.rows = sobresVM;
            }
            // The count comes from the out parameter of the "First" query and is the figure a
            // caller can use to work out the number of pages.
            lista.total = totalRows;
            return lista;
        }
        
        /// <summary>
        /// Same filters and requirements as GetSobresEmitidosInicial, but it fetches page number
        /// page with size tam through the "Page" queries.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SobresEmitidosLectura)]
        public ListaVM<SobreEmitidoVM> GetSobresEmitidos(int tam, int page, int filter, bool? esEnvioADgi, int? idEmpresa, int? estado, DateTime? fechaFrom, DateTime? fechaTo, string rutReceptor)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSobresEmitidosPage: filtro = {filter}, empresa = {idEmpresa}, from = {fechaFrom}, to = {fechaTo}, estado = {estado},  esEnvioADgi={esEnvioADgi}, rutReceptor={rutReceptor}, page={page}, usuario = {usuario.Login}");
            Autorizador.autorizarEmpresa(idEmpresa);
            ListaVM<SobreEmitidoVM> lista = new ListaVM<SobreEmitidoVM>();
            List<BelreVex.Cfe.Common.Entities.SobreEmitido> sobres = null;
            switch (filter)
            {
                case (int)FilterType.FilterByFecha:
                    SobreEmitidoFilterByDate sobreEmitidoFilterByDate = new SobreEmitidoFilterByDate();
                    sobreEmitidoFilterByDate.IdEmpresa = idEmpresa.Value;
                    sobreEmitidoFilterByDate.EsEnvioADgi = esEnvioADgi;
                    sobreEmitidoFilterByDate.Estado = ((estado != null)
                        ? (BelreVex.Cfe.Common.EstadoSobreEmitido)estado.GetValueOrDefault()
                        : new BelreVex.Cfe.Common.EstadoSobreEmitido?());
                    sobreEmitidoFilterByDate.FechaSobreFrom = fechaFrom.Value;
                    sobreEmitidoFilterByDate.FechaSobreTo = fechaTo.Value;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByDatePage(sobreEmitidoFilterByDate, tam, page);
                    break;
                case (int)FilterType.FilterByEstado:
                    SobreEmitidoFilterByEstado sobreEmitidoFilterByEstado = new SobreEmitidoFilterByEstado();
                    sobreEmitidoFilterByEstado.Estado = (BelreVex.Cfe.Common.EstadoSobreEmitido)estado.Value;
                    sobreEmitidoFilterByEstado.IdEmpresa = idEmpresa;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByEstadoPage(sobreEmitidoFilterByEstado, tam, page);
                    break;
                case (int)FilterType.FilterByRutReceptor:
                    SobreEmitidoFilterByRutReceptor sobreFilterByRut = new SobreEmitidoFilterByRutReceptor();
                    sobreFilterByRut.FechaSobreFrom = fechaFrom.Value;
                    sobreFilterByRut.FechaSobreTo = fechaTo.Value;
                    sobreFilterByRut.IdEmpresa = idEmpresa.Value;
                    sobreFilterByRut.RutReceptor = rutReceptor;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByRutReceptorPage(sobreFilterByRut, tam, page);
                    break;
                case (int)FilterType.FilterByEncolado:
                    SobreEmitidoFilterByEncolado sobreEmitidoFilterByEncolado = new SobreEmitidoFilterByEncolado();
                    sobreEmitidoFilterByEncolado.IdEmpresa = idEmpresa;
                    sobreEmitidoFilterByEncolado.EsEnvioADgi = esEnvioADgi.Value;
                    sobres = BelreVex.Cfe.Common.Entities.SobreEmitido.GetWithFilterByEncoladoPage(sobreEmitidoFilterByEncolado, tam, page);
                    break;
            }
            if (sobres == null)
                lista.rows = new List<SobreEmitidoVM>();
            else
            {
                List<SobreEmitidoVM> sobresVM = new List<SobreEmitidoVM>();

                foreach (BelreVex.Cfe.Common.Entities.SobreEmitido item in sobres)
                {
                    sobresVM.Add(new SobreEmitidoVM(item));
                }
                lista.rows = sobresVM;
            }            
            // total is not assigned here, so it stays at ListaVM's default; only the initial call
            // fills it.
            return lista;
        }

        /// <summary>
        /// Flattens one CFE and its QR check into display fields for the client.
        /// </summary>
        public class ResultadoConsultaQrVm
        {
            public ResultadoConsultaQrVm(CfeEmitido cfe, ResultadoConsultaQr consultaQr)
            {
                // Builds a label from type, series and number. For example, type "T", series "A"
                // and number 25 give "T Serie:A Nro.:25".
                Comprobante = cfe.TipoCfe.ToString() + " Serie:" + cfe.Serie + " Nro.:" + cfe.Numero.ToString();

                // The same Ok flag is exposed twice, as "Ok" or "Error" text here and as the
                // EsOkConsultaQr boolean below.
                ConsultaQr = consultaQr.Ok ? "Ok" : "Error";
                Comentario = consultaQr.Mensaje;
                EsOkConsultaQr = consultaQr.Ok;
            }
            public string Comprobante { get; set; }
            public string ConsultaQr { get; set; }
            public string Comentario { get; set; }
            
            public bool EsOkConsultaQr { get; set; }

            /// <summary>
            /// Only set by EjecutarConsultaInicial; results from EjecutarConsulta leave it at 0.
            /// </summary>
            public int TotalRows { get; set; }
        }

        /// <summary>
        /// Request body for the batch actions. Ids holds JSON array text, not a list, and is parsed
        /// inside each action. IdEmpresa is the single company checked for the whole batch.
        /// </summary>
        public class IdsSobresIdEmpresaRequest
        {
            public string Ids { get; set; }

            public int? IdEmpresa { get; set; }
        }
    }
}

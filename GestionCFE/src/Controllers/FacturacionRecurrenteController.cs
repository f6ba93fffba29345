/*
 * Serves the Web API endpoints for recurring invoicing: scheduled runs, templates, executed
 * processes and their generated vouchers, per-client variable assignments, groups and Excel
 * exports. Most actions read the logged-in user and the company id from the ASP.NET session. They
 * usually call Autorizador.autorizarEmpresa with the company that owns the target record, then
 * hand the work to static Get, Insert, Update, Delete or query methods on the domain entities.
 * Many actions report their outcome as a string: Constantes.No_hay_error on success, otherwise a
 * message. The controller keeps no state of its own, so each request takes its context from the
 * session and its parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Because the attribute sits on the class, it applies to every action below, gating them all
    /// behind the recurring-invoicing feature.
    /// </summary>
    [AuthorizeApi(feature = Features.FACTURACION_RECURRENTE)]
    public class FacturacionRecurrenteController : ApiController
    {
        /// <summary>
        /// Request body for EliminarPlantilla, so the POST can carry the id as a JSON object with a
        /// single id property.
        /// </summary>
        public class IdPlantilla
        {
            public int id { get; set; }
        }
        /// <summary>
        /// Request body for UpdateInsertGrupos. Grupos is a public field that stays null when the
        /// posted JSON lacks it, and the action checks for that case.
        /// </summary>
        public class WrapperGruposRecurrente
        {
            public List<GrupoFacturacionRecurrente> Grupos;
        }
        /// <summary>
        /// Result of Asignaciones. It holds the template's variable names, the clients attached to
        /// a scheduled run, and, for each client id, a map from variable name to value.
        /// </summary>
        public class TablaAsignacion
        {
            public string[] Variables { get; set; }
            public List<Cliente> Clientes { get; set; }
            // cliente.id, <variable, valor>
            public Dictionary<long, Dictionary<string,string>> Asignaciones { get; set; }
        }

        /// <summary>
        /// Loads the scheduled run, authorizes against its own company, and executes it for the
        /// requested date. Loading, authorization and execution all sit inside the try, so any
        /// exception from them is caught and its message is returned as the response text instead
        /// of propagating.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public string EjecutarPlanificada(int id, DateTime fechaEjecucion)
        {
            try
            {
                var facturacionRecurrentePlanificada = FacturacionRecurrentePlanificada.Get(id);
                Autorizador.autorizarEmpresa(facturacionRecurrentePlanificada.IdEmpresa);
                facturacionRecurrentePlanificada.Ejecutar(fechaEjecucion);
                return Constantes.No_hay_error;
            }catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the first page of scheduled runs together with the total match count, which the
        /// client needs to size its paging. The filter built here is field for field the same as in
        /// PlanificacionesPagina, so any filter change must be made in both.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public ListaVM<FacturacionRecurrentePlanificada> PlanificacionesInicial(int rows, string nombre, bool? habilitada, DateTime? ejecucionDesde, DateTime? ejecucionHasta, int? idGrupo, FacturacionRecurrentePlanificadaOrder? orden, int? idEmpresa)
        {
            // An explicit idEmpresa takes priority over the session company, and it is still
            // authorized below. If the session entry is missing, unboxing it to int throws.
            if (!idEmpresa.HasValue) idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Autorizador.autorizarEmpresa(idEmpresa);
            var filter = new FacturacionRecurrentePlanificadaFilter()
            {
                IdEmpresa = idEmpresa.Value,
                Nombre = nombre,
                Habilitada = habilitada,
                FechaEjecucionDesde = ejecucionDesde,
                FechaEjecucionHasta = ejecucionHasta,
                IdGrupo = idGrupo,
                Order = orden
            };

            int totalCount;
            // GetWithFilterFirst returns at most rows entries and reports the full match count
            // through the out parameter.
            var planificaciones = FacturacionRecurrentePlanificada.GetWithFilterFirst(filter, rows, out totalCount);
            return new ListaVM<FacturacionRecurrentePlanificada>() { rows = planificaciones, total = totalCount };
        }

        /// <summary>
        /// Returns a later page for the same filter as PlanificacionesInicial. It returns no count,
        /// because the client already has the total from the first call.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public IEnumerable<FacturacionRecurrentePlanificada> PlanificacionesPagina(int rows, string nombre, bool? habilitada, int page, DateTime? ejecucionDesde, DateTime? ejecucionHasta, int? idGrupo, FacturacionRecurrentePlanificadaOrder? orden, int? idEmpresa)
        {
            if (!idEmpresa.HasValue) idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Autorizador.autorizarEmpresa(idEmpresa);
            var filter = new FacturacionRecurrentePlanificadaFilter()
            {
                IdEmpresa = idEmpresa.Value,
                Nombre = nombre,
                Habilitada = habilitada,
                FechaEjecucionDesde = ejecucionDesde,
                FechaEjecucionHasta = ejecucionHasta,
                IdGrupo = idGrupo,
                Order = orden
            };

            return FacturacionRecurrentePlanificada.GetWithFilterPage(filter, rows, page);
        }

        /// <summary>
        /// Changes a process's state. The session company is authorized first, an optional password
        /// is checked against the logged-in user, and then the company that owns the process is
        /// authorized before the update.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string CambiarEstado(int idProceso, EstadoFacturacionRecurrente nuevoEstado, string passwordAdenda, DateTime? fechaDiferida = null)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            var idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Logger.Instance.Log(LogType.Info, $"Se va a cambiar el estado de la facturacion recurrente. idProceso: {idProceso}, idEmpresa: {idEmpresa}, Login: {usuario.Login}");
            Autorizador.autorizarEmpresa(idEmpresa);

            // With an empty password the check is skipped. With a non-empty password that fails
            // validation, the method returns a message and leaves the state unchanged.
            if (!string.IsNullOrEmpty(passwordAdenda)&& !Usuario.ValidarUsuarioLogueado(usuario.Login, passwordAdenda, idEmpresa))
            {
                return "Contraseña de adenda incorrecta.";
            }
            var facturacionRecurrente = FacturacionRecurrente.Get(idProceso);
            Autorizador.autorizarEmpresa(facturacionRecurrente.IdEmpresa);
            // The second argument is true only when a password was supplied and passed validation
            // above. fechaDiferida is passed through as given and may be null.
            facturacionRecurrente.UpdateEstado(nuevoEstado, !string.IsNullOrEmpty(passwordAdenda), fechaDiferida);
            return Constantes.No_hay_error;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<FacturacionRecurrenteCfe> ComprobantesGenerados(int idProceso, EstadoFacturacionRecurrenteCfe? estado)
        {
            // The null-conditional passes a null company id to the authorizer when the process is
            // not found.
            Autorizador.autorizarEmpresa(FacturacionRecurrente.Get(idProceso)?.IdEmpresa);
            List<FacturacionRecurrenteCfe> result = FacturacionRecurrenteCfe.GetByRecurrente(idProceso, estado, false, false);
            // A null result is replaced by an empty list, so the client always receives an array
            // for this action.
            return result ?? (new List<FacturacionRecurrenteCfe>());
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string XML(string uuid)
        {
            // The voucher is looked up by uuid, and authorization uses the company of its parent
            // recurring process, because the voucher itself carries only that process id.
            var facturacionRecurrenteCfe = FacturacionRecurrenteCfe.Get(uuid, true);
            Autorizador.autorizarEmpresa(FacturacionRecurrente.Get(facturacionRecurrenteCfe.IdFacturacionRecurrente).IdEmpresa);
            return facturacionRecurrenteCfe.Xml;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string Adenda(string uuid)
        {
            // Same lookup and authorization path as XML, but with different Get flags, and it
            // returns the addendum text.
            var facturacionRecurrenteCfe = FacturacionRecurrenteCfe.Get(uuid, false, true);
            Autorizador.autorizarEmpresa(FacturacionRecurrente.Get(facturacionRecurrenteCfe.IdFacturacionRecurrente).IdEmpresa);
            return facturacionRecurrenteCfe.Adenda;
        }

        /// <summary>
        /// Saves a template after checking that no other template of the session company has the
        /// same name. For example, template 5 named A can be re-saved as A, but a new template (Id
        /// 0) named A is rejected. Any exception is logged and a generic error string is returned.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string GuardarPlantilla(FacturacionRecurrentePlantilla plantilla)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se va a guardar una plantilla recurrente. TipoCfe: {plantilla.TipoCfe}, Login: {usuario.Login}");
            try
            {
                var plantillas = FacturacionRecurrentePlantilla.GetByIdEmpresa((int) HttpContext.Current.Session[SessionConstant.EMPRESA_ID]);
                // The p.Id != plantilla.Id condition excludes the template being edited, so saving
                // it without renaming does not count as a duplicate.
                if (plantillas != null && plantillas.Exists(p => p.Id != plantilla.Id && p.Nombre == plantilla.Nombre))
                {
                    return "Los emisores se repiten";
                }
                // Id 0 marks a new template. It takes its company from the session, whatever
                // IdEmpresa was posted.
                if (plantilla.Id == 0)
                {
                    plantilla.IdEmpresa = (int) HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
                    plantilla.Insert();
                }
                else
                {
                    var plantillaExistente = FacturacionRecurrentePlantilla.Get(plantilla.Id);
                    Autorizador.autorizarEmpresa(plantillaExistente.IdEmpresa);
                    // For an existing template, IdEmpresa is overwritten with the stored value
                    // after authorization, so the posted value cannot move the template to another
                    // company.
                    plantilla.IdEmpresa = plantillaExistente.IdEmpresa;
                    plantilla.Update();
                }
                return Constantes.No_hay_error;
            }
            catch (Exception e)
            {
                const string error = "Se produjo un error al grabar";
                Logger.Instance.Log(LogType.Error, error, e);
                return Constantes.Hubo_un_error;
            }
        }

        /// <summary>
        /// Deletes a template after authorizing its company. Unlike GuardarPlantilla, a failure
        /// returns the exception's own message rather than the generic error constant.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string EliminarPlantilla(IdPlantilla plantillaId)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se va a eliminar una plantilla recurrente. Id: {plantillaId.id}, Login: {usuario.Login}");
            try
            {
                var plantilla = FacturacionRecurrentePlantilla.Get(plantillaId.id);
                Autorizador.autorizarEmpresa(plantilla.IdEmpresa);
                plantilla.Delete();
                return Constantes.No_hay_error;
            }
            catch (Exception e)
            {
                const string error = "Se produjo un error al grabar";
                Logger.Instance.Log(LogType.Error, error, e);
                return e.Message;
            }
        }

        /// <summary>
        /// Returns a template for editing. Id 0 yields a fresh unsaved instance with no lookup and
        /// no authorization. On any exception the error is logged and null is returned.
        /// Asignaciones reuses this method.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public FacturacionRecurrentePlantilla CargarPlantilla(int id)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se va a cargar una plantilla. Id: {id}, Login: {usuario.Login}");
            try
            {
                var plantilla = id != 0 ? FacturacionRecurrentePlantilla.Get(id) : new FacturacionRecurrentePlantilla();

                if (id != 0)
                {
                    Autorizador.autorizarEmpresa(plantilla.IdEmpresa);
                }
                return plantilla;
            }
            catch (Exception e)
            {
                const string error = "Se produjo un error al grabar";
                Logger.Instance.Log(LogType.Error, error, e);
                return null;
            }
        }

        /// <summary>
        /// Lists summaries of every template of the session company. On any exception the error is
        /// logged and null is returned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<FacturacionRecurrentePlantillaResumida> getAllPlantillasRecurrentes()
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info,
                $"Se va a cargar una todas las plantillas. Login: {usuario.Login}, IdEmpresa: {(int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID]}");
            try
            {
                return FacturacionRecurrentePlantilla.GetByIdEmpresa((int) HttpContext.Current.Session[SessionConstant.EMPRESA_ID]);
            }
            catch (Exception e)
            {
                const string error = "Se produjo un error al grabar";
                Logger.Instance.Log(LogType.Error, error, e);
                return null;
            }
        }

        /// <summary>
        /// Deletes a generated voucher after authorizing the company of its parent process. This
        /// action has no try/catch, so exceptions propagate to the framework.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public void EliminarComprobante(string uuid)
        {
            FacturacionRecurrenteCfe facturacionRecurrenteCfe = FacturacionRecurrenteCfe.Get(uuid);
            Autorizador.autorizarEmpresa(FacturacionRecurrente.Get(facturacionRecurrenteCfe.IdFacturacionRecurrente).IdEmpresa);
            facturacionRecurrenteCfe.Delete();
        }

        /// <summary>
        /// Saves a scheduled run under the session company, overwriting any posted IdEmpresa. It
        /// returns false when another run of that company already has the same name, otherwise it
        /// inserts (Id 0) or updates and returns true.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public bool GuardarPlanificada(FacturacionRecurrentePlanificada planificada)
        {
            planificada.IdEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            var planificadas =
                FacturacionRecurrentePlanificada.GetByIdEmpresa(
                    planificada.IdEmpresa);
            if (planificadas != null &&
                planificadas.Exists(p => p.Id != planificada.Id && p.Nombre == planificada.Nombre))
            {
                return false;
            }

            if (planificada.Id == 0)
                planificada.Insert();
            else
                planificada.Update();
            return true;
        }

        /// <summary>
        /// Deletes a scheduled run after authorizing its company, and returns the exception message
        /// on any failure.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string EliminarPlanificada(int id)
        {
            try
            {
                var planificada = FacturacionRecurrentePlanificada.Get(id);
                Autorizador.autorizarEmpresa(planificada.IdEmpresa);
                planificada.Delete();
                return Constantes.No_hay_error;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Lists the scheduled runs of the requested company, or of the session company when none
        /// is given, after authorizing the resolved id.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<FacturacionRecurrentePlanificada> GetPlanificadas(int? idEmpresa)
        {
            if (!idEmpresa.HasValue) idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Autorizador.autorizarEmpresa(idEmpresa);
            return FacturacionRecurrentePlanificada.GetByIdEmpresa(idEmpresa.Value);
        }

        /// <summary>
        /// Pass-through that returns the log entries for a template id.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraPlantilla(int id)
        {
            return BitacoraFacturacionRecurrentePlantilla.GetByIdFacturacionRecurrentePlantilla(id);
        }

        /// <summary>
        /// Pass-through that returns the log entries for a scheduled run id.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraPlanificada(int id)
        {
            return BitacoraFacturacionRecurrentePlanificada.GetByIdFacturacionRecurrentePlanificada(id);
        }

        /// <summary>
        /// Pass-through that returns the log entries for an executed process id.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraEjecutada(int id)
        {
            return BitacoraFacturacionRecurrenteEjecutada.GetByIdFacturacionRecurrenteEjecutada(id);
        }

        /// <summary>
        /// Builds the assignment table for a scheduled run: the clients attached to it, each
        /// client's variable values decoded from pipe-separated strings, and the variable names
        /// declared by the template.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public TablaAsignacion Asignaciones(int idPlanificada, int idPlantilla)
        {
            // A null client list is treated as empty, so the loop and the ToList below always have
            // a list to work on.
            List<Cliente> clientes = Cliente.GetByIdFacturacionRecurrentePlanificada(idPlanificada) ?? new List<Cliente>();

            Dictionary<long, Dictionary<string, string>> asignaciones = new Dictionary<long, Dictionary<string, string>>();
            foreach (Cliente cliente in clientes)
            {
                Dictionary<string, string> variables = new Dictionary<string, string>();
                // A client with no variable records still gets an empty map, so every listed
                // client id appears as a key in Asignaciones.
                if(cliente.VariablesFacturacionRecurrente!= null && cliente.VariablesFacturacionRecurrente.Count > 0)
                {
                    // Only the first variable record of the client is read.
                    var v = cliente.VariablesFacturacionRecurrente.First();
                    if(v.NombreVariables != null && v.ValorVariables != null)
                    {
                        // StringSplitOptions.None keeps empty entries, so names and values stay
                        // aligned by position. For example, "A||C" with "1|2|3" maps A to 1, the
                        // empty name to 2, and C to 3.
                        var nombreVariables = v.NombreVariables.Split(new[] { "|" }, StringSplitOptions.None);
                        var valorVariables = v.ValorVariables.Split(new[] { "|" }, StringSplitOptions.None);
                        // Pairs are taken only up to the shorter array, so names without a value
                        // are dropped. For example, "A|B|C" with "1|2" yields A=1 and B=2.
                        for (int i = 0; i < Math.Min(nombreVariables.Length, valorVariables.Length); i++)
                        {
                            // Assigning through the indexer means a repeated name keeps the value
                            // from its later position instead of throwing.
                            variables[nombreVariables[i]] = valorVariables[i];
                        }
                    }             
                }
                asignaciones[cliente.Id] = variables;
            }
            // Reusing CargarPlantilla brings its company authorization and its id-0 behaviour,
            // which returns a blank template.
            var plantilla = this.CargarPlantilla(idPlantilla);

            TablaAsignacion result = new TablaAsignacion();
            result.Clientes = clientes.ToList();
            // Unlike the client values, template names drop empty entries, so "A||B" becomes two
            // names. A null Variables string yields a null array.
            result.Variables = plantilla.Variables == null ? null : plantilla.Variables.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            result.Asignaciones = asignaciones;

            return result;
        }

        /// <summary>
        /// Passes the posted assignments and the sinVariables flag straight to GuardarClientes. A
        /// failure is logged and reported as the generic error string.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public string GuardarAsignaciones(int idPlanificada, List<Tuple<int, string>> asignaciones, bool sinVariables)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se van a guardar las asignaciones de una planificada. IdPlanificada: {idPlanificada}, login: {user.Login}");
            try
            {
                FacturacionRecurrentePlanificada.GuardarClientes(idPlanificada, asignaciones, sinVariables);
                return Constantes.No_hay_error;
            }
            catch (Exception e)
            {
                string error = "Se produjo un error al guardar";
                Logger.Instance.Log(LogType.Error, error, e);
                return Constantes.Hubo_un_error;
            }
        }

        /// <summary>
        /// Streams an Excel file of the clients attached to a scheduled run. It loads the column
        /// configuration saved for clients, starts the export, blocks until it finishes, and
        /// decompresses the result into memory.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ExportarClientes(int idPlanificada)
        {
            ExportacionExcelController exportacionExcelController = new ExportacionExcelController();
            ClienteColumnasReporte columnasDefinidas = (ClienteColumnasReporte)exportacionExcelController.LoadConfigurationClienteProveedor("Cliente", true);

            // The export is started here, but the file is only ready after
            // EsperarPorExportacionFinalizada returns below.
            ResultadoExportacion resultadoExportacion = Cliente.ExportarExcelByIdFacturacionRecurrentePlanificada(columnasDefinidas, idPlanificada);

            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);

            // The cast throws InvalidCastException if the finished export is not a compressed
            // Excel result.
            ResultadoExportacionComprimidaExcel resultadoExportacionComprimida =
                (ResultadoExportacionComprimidaExcel) Exportacion.EsperarPorExportacionFinalizada(resultadoExportacion);

            // The whole decompressed workbook is held in memory and becomes the response body.
            MemoryStream ms = new MemoryStream(resultadoExportacionComprimida.Descomprimir());

            response.Content = new StreamContent(ms);
            // The attachment disposition with a fixed file name makes the browser save the
            // response as a download instead of displaying it.
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            response.Content.Headers.ContentDisposition.FileName = @"Clientes.xlsx";
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/force-download");
       
            return response;
        }

        /// <summary>
        /// Same export flow as ExportarClientes, for the vouchers of one process filtered by state,
        /// after authorizing the company that owns the process.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ExportarComprobantes(int idRecurrente, EstadoFacturacionRecurrenteCfe estado)
        {
            ExportacionExcelController exportacionExcelController = new ExportacionExcelController();
            
            // The null-conditional passes a null company id to the authorizer when the process is
            // not found.
            Autorizador.autorizarEmpresa(FacturacionRecurrente.Get(idRecurrente)?.IdEmpresa);
            ResultadoExportacion resultadoExportacion = FacturacionRecurrenteCfe.ExportarExcelByRecurrente(idRecurrente, estado);

            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);

            ResultadoExportacionComprimidaExcel resultadoExportacionComprimida =
                (ResultadoExportacionComprimidaExcel) Exportacion.EsperarPorExportacionFinalizada(resultadoExportacion);

            MemoryStream ms = new MemoryStream(resultadoExportacionComprimida.Descomprimir());

            response.Content = new StreamContent(ms);
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            response.Content.Headers.ContentDisposition.FileName = $@"Comprobantes.xlsx";
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/force-download");
       
            return response;
        }

        /// <summary>
        /// Returns the clients attached to a scheduled run. A null result becomes an empty list,
        /// and any exception is logged and returns null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<Cliente> getClientesPlantillaPlanificada(int idPlanificada)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se va a cargar los clientes de una plantilla planificada recurrente. IdPlanificada: {idPlanificada}, Login: {usuario.Login}");
            try
            {
                var plantilla = Cliente.GetByIdFacturacionRecurrentePlanificada(idPlanificada);
                return plantilla ?? new List<Cliente>();
            }
            catch (Exception e)
            {
                const string error = "Se produjo un error al obtener la plantilla planificada recurrente";
                Logger.Instance.Log(LogType.Error, error, e);
                return null;
            }
        }

        /// <summary>
        /// Returns the groups of the company id given in the request, logging the requesting user.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<GrupoFacturacionRecurrente> GetGrupos(int idEmpresa)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            Logger.Instance.Log(LogType.Info, $"Se van a obtener los grupos de una facturacion recurrente. IdEmpresa: {idEmpresa}, Login: {usuario.Login}");
            return GrupoFacturacionRecurrente.GetByIdEmpresa(idEmpresa);
        }

        /// <summary>
        /// Inserts or updates the posted groups for the session company, then re-reads the full
        /// list so the response reflects what is stored. It returns null when Grupos is missing or
        /// when the save throws, after logging the error.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public List<GrupoFacturacionRecurrente> UpdateInsertGrupos(WrapperGruposRecurrente wrapper)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            int idEmpresa = (int) HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Logger.Instance.Log(LogType.Info, $"Se van a crear/actualizar grupos de facturacion recurrente. Login: {usuario.Login}, IdEmpresa: {idEmpresa}");
            if (wrapper.Grupos != null)
            {
                try
                {
                    GrupoFacturacionRecurrente.InsertUpdate(wrapper.Grupos, idEmpresa);

                    return GrupoFacturacionRecurrente.GetByIdEmpresa(idEmpresa);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogType.Error, ex.Message, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks which of the company's required legends are absent from the process's template.
        /// It returns only the missing ones, or null when none are missing, when the company has no
        /// such parameter, or when the process has no template. For example, with a parameter of
        /// "IVA|EXENTO" and an Adenda of "incluye iva", it returns just EXENTO.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<string> RevisarPlantillaLeyendasObligatorias(int idProceso)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            var idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Logger.Instance.Log(LogType.Info, $"Se van a revisar leyendas en plantilla recurrente. idProceso: {idProceso}, idEmpresa: {idEmpresa}, Login: {usuario.Login}");

            var parametroLR = ParametroNvDeEmpresa.Get(idEmpresa, ParametroNv.LEYENDAS_REQUERIDAS);
            string parametroLRValor = parametroLR?.Valor;
            // A missing parameter or value means the company requires no legends, which is
            // reported as null.
            if (parametroLRValor == null) return null;

            FacturacionRecurrente facturacionRecurrente = BelreVex.Cfe.Common.FacturacionRecurrente.FacturacionRecurrente.Get(idProceso);
            if (!facturacionRecurrente.IdPlantillaFacturacionRecurrente.HasValue) return null;
            FacturacionRecurrentePlantilla plantilla = FacturacionRecurrentePlantilla.Get(facturacionRecurrente.IdPlantillaFacturacionRecurrente.Value);

            string adendaPredefinida = null;
            // The predefined addendum's text is checked in addition to the template's own Adenda,
            // so a legend found in either one counts as present.
            if (plantilla.IdAdendaPredefinida != null)
                adendaPredefinida = AdendaPredefinida.Get(plantilla.IdAdendaPredefinida.Value).Valor;

            // The split keeps empty entries. An empty legend counts as present whenever either
            // addendum is non-empty, because Contains of an empty string is true.
            var leyendas = parametroLRValor.Split(new[] {'|'});
            List<string> leyendasQueFaltan = null;
            foreach (var leyenda in leyendas)
            {
                // Both sides are upper-cased before Contains, which makes the match
                // case-insensitive under the current culture.
                if (!String.IsNullOrEmpty(plantilla.Adenda) && plantilla.Adenda.ToUpper().Contains(leyenda.ToUpper()))
                {
                    continue;
                }
                if (!String.IsNullOrEmpty(adendaPredefinida) &&
                    adendaPredefinida.ToUpper().Contains(leyenda.ToUpper()))
                {
                    continue;
                }
                // The list is created only when the first legend is missing, so a null return also
                // means that every legend was found.
                if (leyendasQueFaltan == null) leyendasQueFaltan = new List<string>();
                leyendasQueFaltan.Add(leyenda);
            }

            return leyendasQueFaltan;
        }

        /// <summary>
        /// Collects warnings to show before emitting a process's vouchers. It returns null when
        /// there is nothing to warn about or when the process has no voucher date.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<string> MensajesAdicionales(int idProceso)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionConstant.USUARIO];
            var idEmpresa = (int)HttpContext.Current.Session[SessionConstant.EMPRESA_ID];
            Logger.Instance.Log(LogType.Info, $"Se van a revisar los mensajes adicionales. idProceso: {idProceso}, idEmpresa: {idEmpresa}, Login: {usuario.Login}");

            FacturacionRecurrente facturacionRecurrente = BelreVex.Cfe.Common.FacturacionRecurrente.FacturacionRecurrente.Get(idProceso);

            List<string> mensajesAdicionales = null;
            if (facturacionRecurrente.FechaComprobante != null)
            {
                Empresa empresa = Empresa.Get(idEmpresa);
                // The first-send warning applies only when the company enables it and no voucher
                // has been emitted yet in the same month and year as the process's voucher date.
                if (empresa.HabilitarAlertaPrimerEnvio && !CfeEmitido.ExisteComprobanteEmitidoEnElMes(
                        idEmpresa,
                        facturacionRecurrente.FechaComprobante.Value.Month,
                        facturacionRecurrente.FechaComprobante.Value.Year,
                        false))
                {
                    mensajesAdicionales = new List<string>();
                    mensajesAdicionales.Add(
                        "Es el primer envío en el mes en la tabla interna UCFE para el fin " + 
                        facturacionRecurrente.FechaComprobante.Value.ToString("yyyyMM", CultureInfo.CreateSpecificCulture("en-EN")) +
                        ".");
                }

                // The date check runs unless the company has turned it off.
                if (!empresa.DeshabilitarAlertaFecha)
                {
                    CfeEmitido cfeEmitido = CfeEmitido.GetUltimoComprobanteEmitido(idEmpresa);

                    var fechaCfeEmitido = cfeEmitido?.FechaComprobante;

                    // Comparing with a nullable date is false when no voucher has been emitted, so
                    // no warning is added then. The strict greater-than means a voucher on the
                    // same date does not warn either.
                    if (fechaCfeEmitido > facturacionRecurrente.FechaComprobante.Value)
                    {
                        if (mensajesAdicionales == null) mensajesAdicionales = new List<string>();
                        mensajesAdicionales.Add("El siguiente comprobante es anterior al último emitido " + $"({fechaCfeEmitido:dd/MM/yyyy})" + ".");
                    }
                }
            }
            return mensajesAdicionales;
        }
    }
}

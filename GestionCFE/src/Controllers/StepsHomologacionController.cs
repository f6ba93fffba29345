/*
 * Exposes a company's homologation process over Web API: starting it, moving it between states,
 * editing its application data, hiding, showing and cancelling it, and reading it back. Each
 * action takes the logged-in user from the session and logs the call. Most actions then check a
 * session flag and the user's right over the company before calling the static ProcesoHomologacion
 * methods that do the work. Exceptions raised inside an action's try block are logged and turned
 * into a null result. DGI passwords arrive as plain text and are passed to Password.Encrypt; a
 * DUMMY_STRING value means the stored encrypted password is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Web.Http;

using System.Web;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Http.Results;
using System.Web.Http.Hosting;
using System.Web.Security;
using GestionCFE.Utils;
using System.Web.UI;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using DevExpress.Dashboard.Server;
using System.Web.Routing;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// A null return can mean an exception was logged, an unmatched state, or a process id missing
    /// from the company's list, so callers cannot tell these apart. Checks placed before an
    /// action's try block are not caught by that action's catch.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    public class StepsHomologacionController : ApiController
    {
        /// <summary>
        /// Request body for most actions. Each action reads only the fields it needs, and the rest
        /// may stay at their defaults.
        /// </summary>
        public class WrapperHomologacion
        {
            public int idProceso { get; set; }
            public int idEmpresa { get; set; }
            public DateTime? FechaDeclaracionDeCumplimiento { get; set; }
            public DateTime fechaHomologacion { get; set; }
            public DateTime? fechaPostulacion { get; set; }
            public DateTime fechaPostulacionEfectiva { get; set; }
            public DateTime? fechaEmisor { get; set; }
            /// <summary>
            /// The state the client has just completed. actualizarEstadoCompletado uses it to
            /// choose the next transition, and other actions only log it.
            /// </summary>
            public EstadoProcesoHomologacion estadoCompletado { get; set; }
            public string URLprueba { get; set; }
            public string nroResolucion { get; set; }
            /// <summary>
            /// Read only by actualizarEstadoCompletadoCertificado, which authorizes and advances
            /// every process id in the list.
            /// </summary>
            public List<int> listIdsProcesos { get; set; }
            /// <summary>
            /// Plain text as received. It is encrypted before use, or equals DUMMY_STRING to keep
            /// the stored password.
            /// </summary>
            public string passwordDGI { get; set; }
            public string usuarioDGI { get; set; }
            public bool Boleta { get; set; }
            public bool CuentaAjena { get; set; }
            public bool Exportacion { get; set; }
            public bool SetBasico { get; set; }
            public bool Remito { get; set; }
            public bool Resguardo { get; set; }
            public bool EsProveedorResponsable { get; set; }
        }

        /// <summary>
        /// Creates the process for a company from its application date, the selected document sets
        /// and optional DGI credentials, and returns the created process or null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion iniciarProceso(WrapperHomologacion h)
        {
            // Casts the session user before the try block, so a missing user fails before the
            // catch can log it.
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Iniciar Proceso con Id empresa {0} y Login {1}", h.idEmpresa, usuario.Login));

            try
            {
                // A missing session value makes the unboxing cast throw. That happens inside the
                // try, so the client gets null.
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                // ADMINISTRADOR_TRX users skip the per-company check, and everyone else must be
                // authorized for idEmpresa.
                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                    Autorizador.autorizarEmpresa(h.idEmpresa);

                ProcesoHomologacion procesoHomologacion;
                // fechaPostulacion is nullable, and .Value throws when the client omits it, which
                // ends in the catch and a null result. A null password is passed on as null
                // instead of being encrypted.
                procesoHomologacion = ProcesoHomologacion.IniciarProceso(h.idEmpresa, h.fechaPostulacion.Value,
                                h.SetBasico, h.Exportacion, h.Remito, h.Resguardo, h.CuentaAjena, h.Boleta,
                                h.usuarioDGI, h.passwordDGI != null ? Password.Encrypt(h.passwordDGI) : null, h.EsProveedorResponsable);
                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al iniciar el proceso";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Advances a process one step based on which state the client reports as completed, and
        /// returns the process after the transition. States not listed below leave the result null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion actualizarEstadoCompletado(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Actualizar Estado de Proceso con id proceso {0}, Id empresa {1} y Login {2}", h.estadoCompletado, h.idEmpresa, usuario.Login));

            // Authorization is outside the try block, so its exceptions are not logged here and do
            // not become null.
            if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
            {
                Autorizador.autorizarEmpresa(h.idEmpresa);
            }

            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                ProcesoHomologacion procesoHomologacion = null;
                // The checks are separate ifs, not else-ifs. Only one can match because
                // estadoCompletado holds one value, so the order of the blocks does not matter.
                if (h.estadoCompletado == EstadoProcesoHomologacion.POSTULACION_3)
                {                    
                    procesoHomologacion = ProcesoHomologacion.PasarAHomologacion1(h.idProceso);               
                }
                // Two steps run here: the process first moves to the second homologation step. If
                // the declaration date came with the request, it moves straight on to the first
                // emitter state, and the method returns the later result.
                if (h.estadoCompletado == EstadoProcesoHomologacion.POSTULACION_2_PROCESO)
                {
                    procesoHomologacion = ProcesoHomologacion.PasarAHomologacion2(h.idProceso);

                    if (h.FechaDeclaracionDeCumplimiento != null)
                        procesoHomologacion = ProcesoHomologacion.PasarAEmisor1(h.idProceso, h.FechaDeclaracionDeCumplimiento.Value);
                }
                if (h.estadoCompletado == EstadoProcesoHomologacion.HOMOLOGACION_1)
                {
                    // Unlike the branch above, the declaration date is required here. A null date
                    // throws on .Value, and the client gets null.
                    procesoHomologacion = ProcesoHomologacion.PasarAEmisor1(h.idProceso, h.FechaDeclaracionDeCumplimiento.Value);
                }
                // The resolution number is saved on the company, not on the process. The result is
                // a new, empty ProcesoHomologacion, not the stored process.
                if (h.estadoCompletado == EstadoProcesoHomologacion.EMISOR_ELECTRONICO_1)
                {
                    Empresa empresa = Empresa.Get(h.idEmpresa);
                    empresa.ResolucionDgi = h.nroResolucion;
                    empresa.Update();
                    procesoHomologacion = new ProcesoHomologacion();
                }
                if (h.estadoCompletado == EstadoProcesoHomologacion.POSTULACION_1)
                {
                    // Stores the DGI user and the encrypted password and moves the process to the
                    // second application step.
                    procesoHomologacion = ProcesoHomologacion.PasarAPostulacion2(h.idProceso, h.usuarioDGI, Password.Encrypt(h.passwordDGI));
                }
                if (h.estadoCompletado == EstadoProcesoHomologacion.POSTULACION_2)
                {                    
                    string nuevaDgi;
                    // The client sends DUMMY_STRING when the password field was left unchanged. In
                    // that case the encrypted password already stored on the process is reused, so
                    // it is never encrypted a second time.
                    if (h.passwordDGI != MvcApplication.DUMMY_STRING) nuevaDgi = Password.Encrypt(h.passwordDGI);
                    else
                    {
                        var todosProcesos = ProcesoHomologacion.Get(h.idEmpresa, false);
                        // Find returns null when idProceso does not belong to idEmpresa. The next
                        // line then throws, and the client gets null.
                        var m = todosProcesos.Find(delegate (ProcesoHomologacion p) { return p.Id == h.idProceso; });
                        nuevaDgi = m.PasswordDgi;
                    }
                    // The application data is saved first and the transition to the
                    // digital-certificate step runs after it. The returned value is the one from
                    // the second call.
                    procesoHomologacion = ProcesoHomologacion.ModificarDatosPostulacion(
                        h.idProceso, h.usuarioDGI, nuevaDgi, h.fechaPostulacionEfectiva, h.fechaHomologacion,
                        h.SetBasico, h.Exportacion, h.Remito, h.Resguardo, h.CuentaAjena, h.Boleta);
                    procesoHomologacion = ProcesoHomologacion.PasarACertificadoDigital(h.idProceso);
                }
                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al actualizar el estado";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Hides a process. The user must be authorized for the company in the request and also for
        /// the company that actually owns the process, so a process id from another company is
        /// checked by its real owner.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion ocultarProceso(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Ocultar Proceso con estado {0}, Id Proceso {1} y Login {2}", h.estadoCompletado, h.idEmpresa, usuario.Login));
            if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
            {
                Autorizador.autorizarEmpresa(h.idEmpresa);
                // GetById runs outside the try block, so an unknown process id fails here without
                // being logged by this method.
                Autorizador.autorizarEmpresa(ProcesoHomologacion.GetById(h.idProceso, false).IdEmpresa);
            }

            try
            {
                ProcesoHomologacion procesoHomologacion = null;
                procesoHomologacion = ProcesoHomologacion.PasarAOculto(h.idProceso);
                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al ocultar el proceso";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Makes a hidden process visible again. Only the company id from the request is checked,
        /// not the company that owns idProceso.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion MostrarProceso(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Mostrar Proceso con estado {0}, Id Proceso {1} y Login {2}", h.estadoCompletado, h.idEmpresa, usuario.Login));
            if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
            {
                Autorizador.autorizarEmpresa(h.idEmpresa);
            }

            try
            {
                ProcesoHomologacion procesoHomologacion = null;
                procesoHomologacion = ProcesoHomologacion.VolverAMostrar(h.idProceso);
                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al mostrar el proceso";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Updates the DGI credentials, dates and document sets of a process without changing its
        /// state. It returns the result of ModificarDatosPostulacion.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion modificarDatosPostulacion(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Modificar datos de postulación {0}, idEmpresa {1} y Login {2}", h.usuarioDGI, h.idEmpresa, usuario.Login));
            
            try
            {
                // Company authorization runs for every user type here, including
                // ADMINISTRADOR_TRX, and it runs inside the try, so a refusal becomes a logged
                // null.
                Autorizador.autorizarEmpresa(h.idEmpresa);
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                string nuevaDgi;
                ProcesoHomologacion procesoHomologacion;

                // Same DUMMY_STRING rule as in actualizarEstadoCompletado: an unchanged password
                // field keeps the stored encrypted value.
                if (h.passwordDGI != MvcApplication.DUMMY_STRING) nuevaDgi = Password.Encrypt(h.passwordDGI);
                else
                {
                    var todosProcesos = ProcesoHomologacion.Get(h.idEmpresa, false);
                    var m = todosProcesos.Find(delegate (ProcesoHomologacion p) { return p.Id == h.idProceso; });
                    nuevaDgi = m.PasswordDgi;
                }

                procesoHomologacion = new ProcesoHomologacion();
                procesoHomologacion = ProcesoHomologacion.ModificarDatosPostulacion(
                    h.idProceso, h.usuarioDGI, nuevaDgi, h.fechaPostulacionEfectiva, h.fechaHomologacion,
                    h.SetBasico, h.Exportacion, h.Remito, h.Resguardo, h.CuentaAjena, h.Boleta);

                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al modificar datos de postulacion";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Sets or clears the electronic-emitter date of one process. A null fechaEmisor clears it.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion actualizarFechaEmisor(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Actualizar fecha Emisor Electronico Proceso con id {0}, Id Empresa {1} y Login {2}", h.idProceso, h.idEmpresa, usuario.Login));
            // Runs for every user type and sits before the try block, so a refusal is not turned
            // into null.
            Autorizador.autorizarEmpresa(h.idEmpresa);

            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                var proceso = ProcesoHomologacion.Get(h.idEmpresa, false);
                // The process is looked up inside the company's own list, so an id from another
                // company is not found. The next line then throws, and the client gets null.
                var procesoModificar = proceso.Find(delegate (ProcesoHomologacion p) { return p.Id == h.idProceso; });
                procesoModificar.FechaEmisorElectronico = h.fechaEmisor;
                // The object changed in memory is saved and then returned as it is, without being
                // read again.
                procesoModificar.Update();

                return procesoModificar;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al actualizar la fecha del emisor";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Batch version of the POSTULACION_3 step: every listed process moves to the first
        /// homologation state. The result lists the processes in the same order as listIdsProcesos.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public List<ProcesoHomologacion> actualizarEstadoCompletadoCertificado(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Actualizar Estado de Proceso con id proceso {0}, Id empresa {1} y Login {2}", h.estadoCompletado, h.idEmpresa, usuario.Login));
            
            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                List<ProcesoHomologacion> listaProcesoHomologacion = new List<ProcesoHomologacion>();

                // The whole authorization loop finishes before any transition, so an exception
                // during the checks stops the batch before any process changes state.
                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                    foreach (int idItem in h.listIdsProcesos)
                        Autorizador.autorizarEmpresa(ProcesoHomologacion.GetById(idItem, false).IdEmpresa);

                // A failure partway through leaves the earlier processes already advanced, while
                // the client receives null for the whole batch.
                foreach (int idItem in h.listIdsProcesos)
                {
                    listaProcesoHomologacion.Add(ProcesoHomologacion.PasarAHomologacion1(idItem));
                }

                return listaProcesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al actualizar el estado";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Saves a full process edited by the client and, from the dates supplied and the stored
        /// state, decides whether to also move it to the next state.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion actualizarProcesoHomologacion(ProcesoHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Actualizar Proceso de Homologacion con id {0}, Id Empresa {1} y Login {2}", h.Id, h.IdEmpresa, usuario.Login));

            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                    Autorizador.autorizarEmpresa(h.IdEmpresa);

                // The stored copy is taken from the company's list and then changed. Estado is
                // never copied from the request, so the state changes only through the rules
                // below.
                var procesos = ProcesoHomologacion.Get(h.IdEmpresa, true);
                var procesoModificar = procesos.Find(delegate (ProcesoHomologacion p) { return p.Id == h.Id; });

                // Outcomes of the state rules. They are worked out from the stored state before
                // any field is overwritten, and they are acted on only after Update.
                bool certificacionAprobada = false;
                bool emisorAprobado = false;
                bool emisorGenerado = false;
                bool emisorDeclinado = false;

                // A stored POSTULACION_2 with an effective application date means the certificate
                // step is approved.
                if (procesoModificar.Estado == EstadoProcesoHomologacion.POSTULACION_2 && h.FechaPostulacionEfectiva != null)
                {
                    certificacionAprobada = true;
                }
                else if (procesoModificar.Estado == EstadoProcesoHomologacion.HOMOLOGACION_1 && h.FechaDeclaracionDeCumplimiento != null)
                {
                    emisorAprobado = true;
                }

                // For HOMOLOGACION_1, an emitter date of now or later also approves the emitter
                // step. A past emitter date ends the process at once, as EMISOR_ELECTRONICO_2 or
                // EMISOR_ELECTRONICO_4.
                if (procesoModificar.Estado == EstadoProcesoHomologacion.HOMOLOGACION_1 && h.FechaEmisorElectronico != null && ((DateTime)h.FechaEmisorElectronico) >= DateTime.Now)
                {
                    emisorAprobado = true;
                }
                else if (procesoModificar.Estado == EstadoProcesoHomologacion.HOMOLOGACION_1 && h.FechaEmisorElectronico != null && ((DateTime)h.FechaEmisorElectronico) < DateTime.Now)
                {
                    // Reads the stored SetBasico before it is overwritten with the request value
                    // further down. If it was stored true and the emitter date is past, the state
                    // becomes EMISOR_ELECTRONICO_2.
                    if (procesoModificar.SetBasico)
                    {
                        procesoModificar.Estado = EstadoProcesoHomologacion.EMISOR_ELECTRONICO_2;
                        emisorGenerado = true;
                    }
                    else
                    {
                        procesoModificar.Estado = EstadoProcesoHomologacion.EMISOR_ELECTRONICO_4;
                        emisorDeclinado = true;
                    }                    
                }

                // Copies the editable fields from the request onto the stored object, overwriting
                // them even when the request holds null.
                procesoModificar.Boleta = h.Boleta;
                procesoModificar.SetBasico = h.SetBasico;
                procesoModificar.Exportacion = h.Exportacion;
                procesoModificar.CuentaAjena = h.CuentaAjena;
                procesoModificar.Remito = h.Remito;
                procesoModificar.Resguardo = h.Resguardo;
                procesoModificar.EsProveedorResponsable = h.EsProveedorResponsable;
                procesoModificar.UrlPruebas = h.UrlPruebas;
                procesoModificar.UsuarioDgi = h.UsuarioDgi;
                procesoModificar.FechaEmisorElectronico = h.FechaEmisorElectronico;
                procesoModificar.FechaHomologacionPlanificada = h.FechaHomologacionPlanificada;
                procesoModificar.FechaHomologacion = h.FechaHomologacion;
                procesoModificar.FechaPostulacion = h.FechaPostulacion;
                procesoModificar.FechaPostulacionEfectiva = h.FechaPostulacionEfectiva;
                procesoModificar.FechaDeclaracionDeCumplimiento = h.FechaDeclaracionDeCumplimiento;

                // A null plain password keeps the stored encrypted password, and any other value
                // replaces it after encryption.
                if (h.PlainPasswordDgi != null) procesoModificar.PasswordDgi = Password.Encrypt(h.PlainPasswordDgi);
                // Saves the copied fields, and any EMISOR_ELECTRONICO_2 or EMISOR_ELECTRONICO_4
                // state set above, before the transition calls below read the process.
                procesoModificar.Update();

                if (certificacionAprobada)
                {
                    // Example: stored POSTULACION_2 and an effective date sent, so after the save
                    // the process moves to the digital-certificate step and that result is
                    // returned.
                    procesoModificar = ProcesoHomologacion.PasarACertificadoDigital(procesoModificar.Id);
                }
                else if (emisorAprobado && !emisorGenerado && !emisorDeclinado && procesoModificar.FechaDeclaracionDeCumplimiento != null)
                {
                    // Example: stored HOMOLOGACION_1, declaration date set, emitter date tomorrow,
                    // so the transition to EMISOR_ELECTRONICO_1 runs with the declaration date. If
                    // the emitter date were yesterday, the generated or declined flag would block
                    // this transition, and the state set earlier would stand.
                    procesoModificar = ProcesoHomologacion.PasarAEmisor1(procesoModificar.Id, (DateTime)procesoModificar.FechaDeclaracionDeCumplimiento);
                }

                return procesoModificar;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al actualizar el proceso";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Cancels the process idProceso and returns what ProcesoHomologacion.Cancel gives back.
        /// The authorization check covers only the company id sent in the request.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpPost]
        public ProcesoHomologacion cancelarProcesoHomologacion(WrapperHomologacion h)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Actualizar Estado de Proceso con id proceso {0}, Id empresa {1} y Login {2}", h.idProceso, h.idEmpresa, usuario.Login));

            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                {
                    Autorizador.autorizarEmpresa(h.idEmpresa);
                }

                return ProcesoHomologacion.Cancelar(h.idProceso);
            }
            catch (Exception ex)
            {
                string msgExc = "Error al cancelar el proceso";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Lists a company's processes, calling Get with true, as actualizarProcesoHomologacion
        /// does.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpGet]
        public List<ProcesoHomologacion> getProcesosEmpresa(int idEmpresa)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Obtener procesos empresa con id {0} y Login {1}", idEmpresa, usuario.Login));
            
            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                    Autorizador.autorizarEmpresa(idEmpresa);

                return ProcesoHomologacion.Get(idEmpresa, true);
            }
            catch (Exception ex)
            {
                string msgExc = "Error al obtener procesos de homologación";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns one process from the company's list. A process id that does not belong to
        /// idEmpresa gives null, the same result as an error.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpGet]
        public ProcesoHomologacion getProcesoEmpresa(int idEmpresa, int idProceso)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Obtener procesos empresa con id {0}, Id Proceso {1} y Login {2}", idEmpresa, idProceso, usuario.Login));

            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                if (usuario.Tipo != TipoUsuario.ADMINISTRADOR_TRX)
                    Autorizador.autorizarEmpresa(idEmpresa);

                List<ProcesoHomologacion> procesosHomologacion = ProcesoHomologacion.Get(idEmpresa, true);
                // Find returns null when no process matches, so the client receives null without
                // any error being logged.
                return procesosHomologacion.Find(delegate (ProcesoHomologacion p) { return p.Id == idProceso; });
            }
            catch (Exception ex)
            {
                string msgExc = "Error al obtener procesos de homologación";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }

        /// <summary>
        /// Looks up a process by its id alone. The action is open to either of the two features
        /// listed, and the owning company is resolved from the process itself.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.HOMOLOGACION, Features.HOMOLOGACIONIDPROCESO })]
        [HttpGet]
        public ProcesoHomologacion getProcesoPorIdEmpresa(int idProceso)
        {
            var usuario = (Usuario)HttpContext.Current.Session[MvcApplication.SESSION_USUARIO_ACTIVO];
            Logger.Instance.Log(LogType.Info, string.Format("Obtener procesos empresa con Id Proceso {0} y Login {1}", idProceso, usuario.Login));
            var rutsAutorizados = new List<string>();
            try
            {
                if (!(bool)HttpContext.Current.Session[MvcApplication.SESSION_TRATAMIENTO_ACTIVO])
                    throw new ApplicationException("La persona que ha iniciado sesión no tiene permiso para realizar esta acción");

                // GetById runs before any company check because the company id is only known after
                // loading the process.
                var procesoHomologacion = ProcesoHomologacion.GetById(idProceso, false);

                // The check by company id is tried first. If it throws anything, the check by the
                // company's Rut is tried next. Only an exception from that second check reaches
                // the outer catch and gives null.
                try
                {
                    Autorizador.autorizarEmpresa(procesoHomologacion.IdEmpresa);
                }
                catch (Exception)
                {
                    Autorizador.autorizarEmpresas(new[] { Empresa.Get(procesoHomologacion.IdEmpresa).Rut});
                }                

                return procesoHomologacion;
            }
            catch (Exception ex)
            {
                string msgExc = "Error al obtener procesos de homologación";
                Logger.Instance.Log(LogType.Error, msgExc, ex);
                return null;
            }
        }
    }
}

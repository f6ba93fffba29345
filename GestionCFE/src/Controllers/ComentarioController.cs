/*
 * Serves the comments attached to emitted CFEs, received CFEs and debtor clients as Web API
 * actions for signed-in users. Each read action loads the rows for one id through the entity's
 * static lookup and wraps them with their count in a ListaVM. A failure there is logged, and the
 * action still returns whatever the result held by then. Each write action builds a new entity
 * stamped with the current time and the login of the user kept in session under "VYyFA", then
 * inserts it; failures there are logged and rethrown. Every action except the debtor listing reads
 * that session user.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

using CaptchaMvc.HtmlHelpers;
using log4net;
using BelreVex.Cfe;
using LIBUCFE = Cylarix.LibUcfe;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;

using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Exception handling and session-expiry filters apply to every action here, in addition to
    /// each action's own antiforgery and authorization attributes.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ComentarioController : ApiController
    {
        public ComentarioController()
        {

        }


        /// <summary>
        /// Answers both GET and POST; idCfe selects the emitted CFE whose comments are returned.
        /// </summary>
        [HttpGet()]
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        [AcceptVerbs("GET", "POST")]
        public ListaVM<ComentarioCfeEmitido> GetComentariosCfeEmitidos(long idCfe)
        {
            var result = new ListaVM<ComentarioCfeEmitido>();

            try
            {
                // The session entry holds the logged-in Usuario; if it is missing, reading Login
                // on the next line throws and the catch returns the still-empty result.
                Usuario usuario = (Usuario)HttpContext.Current.Session["VYyFA"];

                Logger.Instance.Log(LogType.Info, string.Format("SEC006-Se listan los comentarios de la CFE emitida {0}. Usuario: {1}", idCfe, usuario.Login));

                List<ComentarioCfeEmitido> list = ComentarioCfeEmitido.GetByIdCfeEmitido(idCfe);
                result.rows = list;
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("SEC007-Error al listar los comentarios por id de cfe emitido");
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
            }

            // On error the result is returned without throwing, so the client gets a normal
            // response whose rows and total stay as they were when the exception hit.
            return result;
        }

        [HttpGet()]
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        [AcceptVerbs("GET", "POST")]
        public ListaVM<ComentarioCfeRecibido> GetComentariosCfeRecibidos(long idCfe)
        {
            var result = new ListaVM<ComentarioCfeRecibido>();

            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session["VYyFA"];

                Logger.Instance.Log(LogType.Info, string.Format("SEC008-Se listan los comentarios de la CFE recibida {0}. Usuario: {1}", idCfe, usuario.Login));

                List<ComentarioCfeRecibido> list = ComentarioCfeRecibido.GetByIdCfeRecibido(idCfe);
                result.rows = list;
                // A null list from the lookup gives a total of 0 instead of throwing, while rows
                // is set to null.
                result.total = list?.Count ?? 0;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("SEC009-Error al listar los comentarios por id de cfe recibido");
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
            }

            return result;
        }

        [HttpGet()]
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        [AcceptVerbs("GET", "POST")]
        public ListaVM<ComentarioDeudor> GetComentariosDeudores(long idCliente)
        {
            var result = new ListaVM<ComentarioDeudor>();

            try
            {
                // Unlike the CFE listings, this one reads no session user and writes no info log;
                // idCliente selects the debtor client.
                List<ComentarioDeudor> list = ComentarioDeudor.GetByIdCliente(idCliente);
                result.rows = list;
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("SEC007-Error al listar los comentarios por id de cfe emitido");
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
            }

            return result;
        }



        /// <summary>
        /// Agregar un comentario.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost()]
        [Authorize]
        public void AgregarComentario(long idCfe, string comentario, bool esEmitido)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session["VYyFA"];
                // esEmitido picks the entity: true stores a ComentarioCfeEmitido keyed by
                // IdCfeEmitido, false a ComentarioCfeRecibido keyed by IdCfeRecibido, both with
                // the same text, time and login.
                if (esEmitido)
                {
                    Logger.Instance.Log(LogType.Info, string.Format("SEC009-Se está registrando un nuevo comentario de CFE emitida. Id: {0} Usuario: {1}", idCfe, usuario.Login));
                    ComentarioCfeEmitido c = new ComentarioCfeEmitido();
                    c.IdCfeEmitido = idCfe;
                    // FechaEntrada takes the server's local clock, not UTC, at the moment the
                    // comment is built.
                    c.FechaEntrada = DateTime.Now;
                    c.Comentario = comentario;
                    c.Usuario = usuario.Login;
                    c.Insert();
                }
                else
                {
                    Logger.Instance.Log(LogType.Info, string.Format("SEC010-Se está registrando un nuevo comentario de CFE recibida. Id: {0} Usuario: {1}", idCfe, usuario.Login));
                    ComentarioCfeRecibido c = new ComentarioCfeRecibido();
                    c.IdCfeRecibido = idCfe;
                    c.FechaEntrada = DateTime.Now;
                    c.Comentario = comentario;
                    c.Usuario = usuario.Login;
                    c.Insert();
                }

            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("SEC011-Error al registrar un nuevo comentario",
                    ex.Message);
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                // Rethrowing after logging passes the failure on to the caller instead of
                // returning normally, unlike the listing actions.
                throw;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost()]
        [Authorize]
        public void AgregarComentarioDeudores(long idCliente, string comentario)
        {
            try
            {
                // The author recorded on the debtor comment is the session user's login, as in
                // AgregarComentario; a missing session user makes the insert fail and rethrow.
                Usuario usuario = (Usuario)HttpContext.Current.Session["VYyFA"];
             
                ComentarioDeudor c = new ComentarioDeudor();
                c.IdCliente = idCliente;
                c.FechaEntrada = DateTime.Now;
                c.Comentario = comentario;
                c.Usuario = usuario.Login;
                c.Insert();


            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("SEC011-Error al registrar un nuevo comentario",
                    ex.Message);
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Holds one emitted and one received CFE comment side by side as plain settable properties.
    /// </summary>
    public class ComentarioVM
    {
        public ComentarioCfeEmitido ComentarioCfeEmitido { get; set; }
        public ComentarioCfeRecibido ComentarioCfeRecibido { get; set; }
    }
}

/*
 * A Web API exception filter that logs the exception an action left unhandled. It then replaces
 * the exception with a 400 Bad Request whose body is a fixed Spanish message asking the user to
 * retry and to contact support.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Filters;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Utils
{
    /// <summary>
    /// ExceptionHandlingAttribute
    /// </summary>
    /// <seealso cref="System.Web.Http.Filters.ExceptionFilterAttribute" />
    public class ExceptionHandlingAttribute : ExceptionFilterAttribute
    {
        /// <summary>
        /// Raises the exception event.
        /// </summary>
        /// <param name="actionExecutedContext">The context for the action.</param>
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            try
            {
                Logger.Instance.Log(LogType.Error, actionExecutedContext.Exception.Message, actionExecutedContext.Exception);
            }
            finally
            {
                // Because this throw sits in finally, the 400 response goes out even if logging
                // throws, and the logging exception is dropped. The client never sees the original
                // exception's details.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.BadRequest)
                {
                    Content = new StringContent("Se produjo un error. Reintente la acción y si el error persiste contacte a Soporte Técnico."),
                    ReasonPhrase = "Error"
                });
            }        

        }
    }
}

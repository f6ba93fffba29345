/*
 * Both pipelines share the Expirada test: the MVC override swaps the action's result for a
 * redirect, and the Web API method answers 401 instead of calling the continuation, so the action
 * never runs.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Mvc;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Sends a request whose session has expired (a session cookie came, but the session is new)
    /// to the login page; on Web API actions it answers 401.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method, AllowMultiple = true)]
    public class SessionExpireFilter : ActionFilterAttribute, System.Web.Http.Filters.IActionFilter
    {
        static bool Expirada(HttpContextBase ctx)
        {
            var cookie = ctx.Request.Headers["Cookie"];
            // A first visit also gets a new session but sends no session cookie, so it passes; the
            // cookie check is a substring match on the whole header.
            return ctx.Session != null && ctx.Session.IsNewSession && cookie != null && cookie.Contains("ASP.NET_SessionId");
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Expirada(filterContext.HttpContext))
                filterContext.Result = new RedirectResult("~/Usuario/Login");
        }

        public Task<HttpResponseMessage> ExecuteActionFilterAsync(HttpActionContext actionContext, CancellationToken cancellationToken, System.Func<Task<HttpResponseMessage>> continuation)
        {
            // Web API supplies no HttpContextBase, so the current context is wrapped; without one
            // the request always continues.
            if (HttpContext.Current != null && Expirada(new HttpContextWrapper(HttpContext.Current)))
                return Task.FromResult(actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized));
            return continuation();
        }
    }
}

using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Helpers;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Validate Json Anti Forgery TokenAttribute
    /// </summary>
    public class ValidateJsonAntiForgeryTokenAttribute : ActionFilterAttribute
    {
        #region methods

        /// <summary>
        /// Validates the specified action context.
        /// </summary>
        /// <param name="actionContext">The action context.</param>
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // Web API filter: the token must come in a request header, and its pair in the
            // antiforgery cookie. Under fastcgi-mono-server4 the header's underscores arrive as dashes.
            var headers = actionContext.Request.Headers;
            var tokenHeaders = headers.Where(h => h.Key.Replace('-', '_').Equals("__RequestVerificationToken", System.StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).SelectMany(tokens => tokens).FirstOrDefault();
            // Takes the first cookie header carrying the antiforgery cookie name; a null state
            // means none does.
            var tokenCookie = headers.GetCookies().Select(c => c[AntiForgeryConfig.CookieName]).FirstOrDefault();

            // Setting Response short-circuits the pipeline, so the action is never run.
            if (tokenCookie == null || tokenHeaders == null)
            {
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.ExpectationFailed);
                actionContext.Response.ReasonPhrase = "Los encabezados del formulario o cookies no son válidos. El campos CSRF debe estar presente en el Headers";
            }
            else
            {
                // Any validation failure becomes a 417 reply instead of an unhandled exception.
                try
                {
                    AntiForgery.Validate(tokenCookie.Value, tokenHeaders);
                }
                catch
                {
                    actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.ExpectationFailed);
                    actionContext.Response.ReasonPhrase = "CSRF no válido.";

                    // Return here so base processing is skipped once a response has been set.
                    return;
                }

                base.OnActionExecuting(actionContext);
            }
        }

        #endregion methods
    }
}

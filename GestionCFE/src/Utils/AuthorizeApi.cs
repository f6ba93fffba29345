using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Mvc;
using BelreVex.Cfe.Common;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Web API counterpart of AuthorizeUser: the action runs only for a logged user holding the
    /// feature (or one of features); others get 401. It is also put on MVC actions,
    /// which are refused the same way.
    /// </summary>
    public class AuthorizeApiAttribute : FilterAttribute, IAuthorizationFilter, System.Web.Http.Filters.IAuthorizationFilter
    {
        public Features feature { get; set; }
        public Features[] features { get; set; }

        bool Autorizado()
        {
            var ctx = HttpContext.Current;
            return ctx?.Session != null && AuthorizeUser.TienePermiso(new HttpSessionStateWrapper(ctx.Session), feature, features);
        }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (Autorizado()) return;
            // Web API keeps forms authentication from turning its 401 into a redirect to the login; so does this.
            filterContext.HttpContext.Response.SuppressFormsAuthenticationRedirect = true;
            filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Unauthorized);
        }

        public Task<HttpResponseMessage> ExecuteAuthorizationFilterAsync(HttpActionContext actionContext, CancellationToken cancellationToken, Func<Task<HttpResponseMessage>> continuation)
        {
            return Autorizado() ? continuation() : Task.FromResult(actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized));
        }
    }
}

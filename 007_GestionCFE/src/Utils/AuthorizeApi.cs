using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using BelreVex.Cfe.Common;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Web API counterpart of AuthorizeUser: the action runs only for a logged user holding the
    /// feature (or one of features); others get 401.
    /// </summary>
    public class AuthorizeApiAttribute : AuthorizeAttribute
    {
        public Features feature { get; set; }
        public Features[] features { get; set; }

        protected override bool IsAuthorized(HttpActionContext actionContext)
        {
            var ctx = HttpContext.Current;
            return ctx?.Session != null && AuthorizeUser.TienePermiso(new HttpSessionStateWrapper(ctx.Session), feature, features);
        }
    }
}

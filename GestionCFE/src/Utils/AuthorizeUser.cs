using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Lets an MVC action run only for a logged user whose permissions (kept in session at login)
    /// hold the feature, or one of the features, named on the attribute; others go to the login page.
    /// </summary>
    public class AuthorizeUser : AuthorizeAttribute
    {
        public Features feature { get; set; }
        public Features[] features { get; set; }

        /// <summary>True when the session's user holds the feature, or any of features.</summary>
        internal static bool TienePermiso(HttpSessionStateBase session, Features feature, Features[] features)
        {
            var permisos = session?[Constants.SessionPermisos] as IEnumerable<Features>;
            if (session?[Constants.SessionUsuario] == null || permisos == null) return false;
            return features != null ? features.Any(permisos.Contains) : permisos.Contains(feature);
        }

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            return TienePermiso(httpContext.Session, feature, features);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = new RedirectResult("~/Usuario/Login");
        }
    }
}

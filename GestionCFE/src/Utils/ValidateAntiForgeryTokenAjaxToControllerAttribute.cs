/*
 * An MVC authorization filter for AJAX calls that passes the antiforgery cookie and a header token
 * to AntiForgery.Validate. Validate throws on a mismatch, so the action never runs.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace GestionCFE.Utils
{
    /// <summary>
    /// ValidateAntiForgeryTokenAjaxToControllerAttribute
    /// </summary>
    /// <seealso cref="System.Web.Mvc.FilterAttribute" />
    /// <seealso cref="System.Web.Mvc.IAuthorizationFilter" />
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ValidateAntiForgeryTokenAjaxToControllerAttribute : FilterAttribute, IAuthorizationFilter
    {
        #region methods

        private void ValidateRequestHeader(HttpContextBase request)
        {
            // Under fastcgi-mono-server4 the header's underscores arrive as dashes.
            string cookieToken = request.Request.Headers["__RequestVerificationToken"] ?? request.Request.Headers["--RequestVerificationToken"];
            // Despite the names, formToken holds the cookie and cookieToken holds the header
            // value. Validate takes the cookie token first.
            HttpCookie formToken = request.Request.Cookies[AntiForgeryConfig.CookieName];

            AntiForgery.Validate(formToken.Value, cookieToken);
        }

        /// <summary>
        /// Called when [authorization].
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public void OnAuthorization(AuthorizationContext filterContext)
        {
            ValidateRequestHeader(filterContext.HttpContext);
        }

        #endregion methods
    }
}

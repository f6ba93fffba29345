/*
 * An MVC authorization filter that takes the antiforgery token from Request.Params and validates
 * it against the antiforgery cookie. AntiForgery.Validate throws on a mismatch and blocks the
 * action.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace GestionCFE.Utils
{
    /// <summary>
    /// ValidateAntiForgeryTokenPDF
    /// </summary>
    /// <seealso cref="System.Web.Mvc.FilterAttribute" />
    /// <seealso cref="System.Web.Mvc.IAuthorizationFilter" />
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ValidateAntiForgeryTokenPDFAttribute : FilterAttribute, IAuthorizationFilter
    {
        #region methods

        private void ValidateRequestHeader(HttpContextBase request)
        {
            // Params merges query string, form, cookies and server variables in that order.
            // GetValues returns every match, and only the first is checked, so a query-string
            // value wins over a form field with the same name.
            string cookieToken = request.Request.Params.GetValues("__RequestVerificationToken").FirstOrDefault(); 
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

/*
 * An MVC authorization filter for ordinary form posts. It calls the parameterless
 * AntiForgery.Validate, which compares the posted form token with the antiforgery cookie and
 * throws on a mismatch, so the action never runs.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace GestionCFE.Utils
{
    /// <summary>
    /// ValidateAntiForgeryTokenForm
    /// </summary>
    /// <seealso cref="System.Web.Mvc.FilterAttribute" />
    /// <seealso cref="System.Web.Mvc.IAuthorizationFilter" />
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ValidateAntiForgeryTokenForm : FilterAttribute, IAuthorizationFilter
    {
        #region methods

        private void ValidateRequestHeader(HttpContextBase request)
        {

            // This overload reads HttpContext.Current, so it only works during a live request.
            AntiForgery.Validate();
            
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

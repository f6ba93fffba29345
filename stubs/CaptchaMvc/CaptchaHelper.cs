// Stand-in for CaptchaMvc (CaptchaMvc.HtmlHelpers): a plain arithmetic challenge, not the library's
// image captcha. Its answer is kept in the application's cache under a random key that the form
// carries (the login clears the session before it checks the answer). Only the members the portal calls.
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Mvc;

namespace CaptchaMvc.HtmlHelpers
{
    public static class CaptchaHelper
    {
        const string KeyName = "CaptchaDeText";
        const string InputName = "CaptchaInputText";

        /// <summary>Renders a new challenge ("a + b =") with its answer field and the hidden key of its answer.</summary>
        public static IHtmlString Captcha(this HtmlHelper html)
        {
            var random = new Random();
            int a = random.Next(1, 10), b = random.Next(1, 10);
            var clave = Guid.NewGuid().ToString("N");
            HttpRuntime.Cache.Insert(KeyName + clave, (a + b).ToString(), null, DateTime.UtcNow.AddMinutes(20), Cache.NoSlidingExpiration);
            return new HtmlString($"<input type=\"hidden\" name=\"{KeyName}\" value=\"{clave}\" /><label for=\"{InputName}\">{a} + {b} =</label> <input type=\"text\" id=\"{InputName}\" name=\"{InputName}\" autocomplete=\"off\" />");
        }

        /// <summary>True when the posted answer matches the posted key's challenge; else adds errorText to the model state. A challenge is used once.</summary>
        public static bool IsCaptchaValid(this ControllerBase controller, string errorText)
        {
            var form = controller.ControllerContext.HttpContext.Request.Form;
            var esperado = HttpRuntime.Cache.Remove(KeyName + form[KeyName]) as string;
            bool valido = esperado != null && esperado == (form[InputName] ?? "").Trim();
            if (!valido) controller.ViewData.ModelState.AddModelError(InputName, errorText);
            return valido;
        }
    }
}

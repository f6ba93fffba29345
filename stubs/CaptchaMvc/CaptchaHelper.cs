// Stand-in for CaptchaMvc (CaptchaMvc.HtmlHelpers): a plain arithmetic challenge kept in session,
// not the library's image captcha. Only the members the portal calls.
using System;
using System.Web;
using System.Web.Mvc;

namespace CaptchaMvc.HtmlHelpers
{
    public static class CaptchaHelper
    {
        const string SessionKey = "CaptchaMvc.Answer";
        const string InputName = "CaptchaInputText";

        /// <summary>Renders a new challenge ("a + b =") with its answer field; the answer stays in session.</summary>
        public static IHtmlString Captcha(this HtmlHelper html)
        {
            var random = new Random();
            int a = random.Next(1, 10), b = random.Next(1, 10);
            html.ViewContext.HttpContext.Session[SessionKey] = (a + b).ToString();
            return new HtmlString($"<label for=\"{InputName}\">{a} + {b} =</label> <input type=\"text\" id=\"{InputName}\" name=\"{InputName}\" autocomplete=\"off\" />");
        }

        /// <summary>True when the posted answer matches the session's challenge; else adds errorText to the model state. A challenge is used once.</summary>
        public static bool IsCaptchaValid(this ControllerBase controller, string errorText)
        {
            var ctx = controller.ControllerContext.HttpContext;
            var esperado = ctx.Session[SessionKey] as string;
            ctx.Session.Remove(SessionKey);
            bool valido = esperado != null && esperado == (ctx.Request.Form[InputName] ?? "").Trim();
            if (!valido) controller.ViewData.ModelState.AddModelError(InputName, errorText);
            return valido;
        }
    }
}

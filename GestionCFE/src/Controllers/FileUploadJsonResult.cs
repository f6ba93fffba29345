/*
 * Sends a JSON result as text/html, writing an opening textarea tag before the serialized JSON and
 * a closing tag after it.
 */
using System.Web;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
    public class FileUploadJsonResult : JsonResult
    {
        public override void ExecuteResult(ControllerContext context)
        {
            // This is set before base.ExecuteResult, which writes this property to the response
            // content type.
            ContentType = "text/html";
            context.HttpContext.Response.Write("<textarea>");
            base.ExecuteResult(context);
            context.HttpContext.Response.Write("</textarea>");
        }
    }
}

/*
 * Declares an ASP.NET Web API controller with no actions, only an empty constructor and two
 * class-level attributes.
 */
using System.Web.Http;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class TipoCambioController : ApiController
    {
        public TipoCambioController()
        {
        }
    }
}

using System.Web.Mvc;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class HomeController : Controller
    {

        /// <summary>
        /// Fixed session timeout value, in minutes per the header.
        /// </summary>
        const int TIMEOUT_SESSION = 5;

        /// <summary>
        /// The home page, where login leads; without a logged user forms authentication sends
        /// the request to the login page.
        /// </summary>
        [Authorize]
        public ActionResult Index()
        {
            return View();
        }
    }
}

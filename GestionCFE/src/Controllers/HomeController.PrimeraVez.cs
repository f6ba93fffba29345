/*
 * Stores a client-sent first-time flag in the user's session, only for authenticated,
 * token-checked requests.
 */
using Common;
using GestionCFE.Utils;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
    public partial class HomeController : Controller
    {
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public void SetPrimeraVez(bool primeraVez)
        {
            // Overwrites any earlier value for this session.
            Session[SesionKey.PrimeraVez] = primeraVez;
        }
    }
}

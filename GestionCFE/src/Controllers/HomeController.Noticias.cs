using System.Web.Mvc;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    // The news helper the logout (UsuarioController.Logout) calls.
    public partial class HomeController : Controller
    {
        /// <summary>On logout: the cached news feed (GetNoticias) is marked as seen.</summary>
        public void UpdateLastNews()
        {
            var noticias = System.Web.HttpContext.Current?.Cache[Constantes.NoticiasDesdePublicidadFeedUrl] as NewsModel;
            if (noticias?.Feeds == null)
                return;
            foreach (Rss it in noticias.Feeds) { it.New = false; }
        }
    }
}

using BelreVex.Cfe.Common;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Session keys the login leaves (the signed-in user and the chosen company), under the names
    /// AllowIntroduceHTMLController reads them by.
    /// </summary>
    public static class LoginController
    {
        public const string _sesLoginUsuario = Constants.SessionUsuario;
        public const string _sesIdEmpresa = Constants.ViewBagIdEmpresa;
    }
}

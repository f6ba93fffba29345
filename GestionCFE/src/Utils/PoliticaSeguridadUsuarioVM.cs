using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>The password policy a screen posts, with the entity it is for (a company id, or a user's login).</summary>
    public class PoliticaSeguridadUsuarioVM
    {
        public string Entidad { get; set; }
        public PoliticaSeguridadUsuario Politica { get; set; }
    }
}

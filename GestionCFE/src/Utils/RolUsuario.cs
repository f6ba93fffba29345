using BelreVex.Cfe.Common;

namespace BelreVex.Common
{
    /// <summary>User roles by the code Autorizador.autorizarRol checks (the TipoUsuario code).</summary>
    public enum RolUsuario
    {
        /// <summary>A plain company user: the company's operator.</summary>
        Usuario = TipoUsuario.OperadorDeEmpresa,
    }
}

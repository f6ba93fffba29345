using log4net;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Connection state of the server session, with a flag that shows whether the certificate
    /// password must be supplied before going on.
    /// </summary>
    public class EstadoConexionServidorUcfe
    {
        /// <summary>
        /// Indica si la sesión está activa.
        /// </summary>
        public bool Conectado { get; set; }

        /// <summary>
        /// Indica si se requiere ingresar la clave del certificado.
        /// </summary>
        public bool RequiereClaveCertificado { get; set; }
    }
}

using System;

namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// A web session as stored by the DAL: its key, the user's login, the installation that
    /// opened it, when it was created and expires, and when it was discarded, if it was.
    /// </summary>
    public class RegistroSesion
    {
        public string LlaveSesion { get; set; }
        public string Login { get; set; }
        public string IdInstalacionUcfe { get; set; }
        public DateTime FechaAlta { get; set; }
        public DateTime Expiracion { get; set; }
        public DateTime? Descartada { get; set; }
    }
}

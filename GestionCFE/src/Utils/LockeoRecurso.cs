using System;

namespace GestionCFE.Utils
{
    /// <summary>The lock state of one resource in LockeoMgr.</summary>
    public class LockeoRecurso
    {
        public bool EstaBloqueado { get; set; }
        public DateTime FechaHoraUltimoEstadoBloqueado { get; set; }
    }
}

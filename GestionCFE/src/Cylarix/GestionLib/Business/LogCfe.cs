/*
 * Holds one log entry for a saved CFE, with its user, comment and entry time shown as
 * culture-dependent general short date-time text.
 */
using System;

namespace Cylarix.GestionLib.Business
{
    public class LogCfe
    {
        public LogCfe()
        {
        }

        public Int64 Id { get; set; }
        public Int64 IdCfeGuardado { get; set; }
        public DateTime FechaEntrada { get; set; }
        public string Usuario { get; set; }
        public string Comentario { get; set; }

        public string DescripcionFecha {
            get {
                return FechaEntrada.ToString("g");
            }
        }
    }
}

using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>A daily report as the report screen shows it: the report, its current version, how many versions it has and its log.</summary>
    public class ReporteVM
    {
        public Reporte reporte { get; set; }
        public VersionReporte versionReporte { get; set; }
        public int cantVersiones { get; set; }
        public List<BitacoraReporteDiario> bitacora { get; set; }
    }
}

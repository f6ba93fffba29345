/*
 * Exposes the ReporteCierreDeOperaciones export as one static call that passes the format and
 * filter to EntityBase.EntityServices and returns its ResultadoExportacion unchanged.
 */
using System.Data.SqlClient;

namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class ReporteCierreDeOperaciones : EntityBase
    {
        public static BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte formato, ReporteCierreDeOperacionesFiltro filtro)
        {
            return EntityBase.EntityServices.ExportarReporteDeCierreDeOperaciones(formato, filtro);
        }
    }
}

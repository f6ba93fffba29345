/*
 * Wraps an export record in a view model for a list of recent exports. It copies the record's
 * fields and then derives display strings: the type label, the short export date, a readable
 * period, a Spanish status text, the cleaned information text and a download icon. GetPeriodo
 * condenses the From–To range into a single date, a month, a year or an explicit range. The file
 * also holds a static dictionary of planned export lists keyed by string, which lives as long as
 * the application domain.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Runtime.Serialization;

namespace GestionCFE.Controllers
{
    [AuthorizeApi(feature = Features.ExportacionCFE)]
    public class ExportacionCFERecienteVm : ExportacionXml
    {
        public ExportacionCFERecienteVm(ExportacionXml exportacion)
        {
            Id = exportacion.Id;
            Tipo = exportacion.Tipo;
            Estado = exportacion.Estado;
            Informacion = exportacion.Informacion;
            FechaExportacion = exportacion.FechaExportacion;
            FechaFrom = exportacion.FechaFrom;
            FechaTo = exportacion.FechaTo;
            LinkDescarga= exportacion.LinkDescarga;
            AccionesHtml = "";
            // Null information becomes an empty string. Otherwise each *ADVERTENCIAS* marker is
            // replaced by a space, and the result is what AccionesHtml carries.
            var informacion = "";
            if (exportacion.Informacion != null)
            {
                informacion = exportacion.Informacion.Replace("*ADVERTENCIAS*", " ");
            }
            AccionesHtml = informacion;
            TipoHtml = GetTipoStr(exportacion.Tipo);
            // ToShortDateString formats with the thread's current culture, so this text depends on
            // the server's culture settings.
            FechaExpo = FechaExportacion.ToShortDateString();
            Periodo = GetPeriodo();
            EstadoExp = GetEstadoExportacion(Estado);
            LinkHtml = "";
            // The download icon appears only when a link exists. The link is placed inside a
            // single-quoted argument of descargarExportacionArchivo in the onclick attribute.
            if (LinkDescarga != null)
                LinkHtml = "<i class=\"btn-icon-clickeable fa-solid fa-download\" onclick=\"descargarExportacionArchivo('" + LinkDescarga + "');\" title=\"Descargar exportación\" data-toggle=\"popover\" data-trigger=\"hover\" data-placement=\"bottom\" data-content=\"Descarga el archivo de exportación. Puede continuar trabajando mientras descarga. Volver cuando recibe la notificación de finalización.\"></i>";

        }
        [DataMemberAttribute]
        public string TipoHtml { get; set; }
        [DataMemberAttribute]
        public string LinkHtml { get; set; }
        [DataMemberAttribute]
        public string AccionesHtml { get; set; }
        [DataMemberAttribute]
        public string Periodo { get; set; }
        [DataMemberAttribute]
        public string EstadoExp { get; set; }
        [DataMemberAttribute]
        public string FechaExpo { get; set; }
        /// <summary>
        /// Maps each export state to a Spanish label. Any state outside the seven listed reads "Sin
        /// determinar".
        /// </summary>
        private string GetEstadoExportacion(EstadoExportacionXml estado)
        {
            switch(estado)
            {
                case EstadoExportacionXml.Inicialización:
                    return "Inicializando";
                case EstadoExportacionXml.Exportación_Datos:
                    return "Exportación de datos";
                case EstadoExportacionXml.Generando_XML:
                    return "Generación de archivos";
                case EstadoExportacionXml.Generando_Lote:
                    return "Generación de lote";
                case EstadoExportacionXml.Finalizado_Ok:
                    return "Finalizado satisfactoriamente";
                case EstadoExportacionXml.Finalizado_Con_Advertencia_Y_Link_Descarga:
                    return "Finalizada con advertencias";
                case EstadoExportacionXml.Error:
                    return "Error";
                default:
                    return "Sin determinar";
            }
        }
        /// <summary>
        /// Same mapping as GetTipoStr in the planned-export view model. Unlisted types fall back to
        /// "CFE".
        /// </summary>
        private string GetTipoStr(TipoExportacionXml tipo)
        {
            switch (tipo)
            {
                case TipoExportacionXml.cfe:
                    return "CFE";
                case TipoExportacionXml.cfe_csv:
                    return "CSV";
                case TipoExportacionXml.csv_efactura:
                    return "CSV eFactura electrónica";
                case TipoExportacionXml.ce_sae:
                    return "CFE para SAE.Línea";
                case TipoExportacionXml.ce_biller:
                    return "CFE para BillerPos";
                case TipoExportacionXml.cfe_csv_efactura:
                    return "CFE CSV eFactura específico";
                default:
                    return "CFE";
            }
        }
        private string GetPeriodo()
        {
            // Equals compares the full DateTime, including time of day. Two instants on the same
            // day at different times skip this branch and print as a range of the same date twice.
            if (FechaFrom.Equals(FechaTo))
                return FechaFrom.ToShortDateString();
            //mismo mes y año, desde 1 hasta fin de mes devuelvo el nombre del mes y año
            if (FechaFrom.Year == FechaTo.Year && FechaFrom.Month == FechaTo.Month && FechaFrom.Day == 1 && FechaTo.Day == DateTime.DaysInMonth(FechaTo.Year, FechaTo.Month))
                return GetMonthToString(FechaFrom.Month) + " de " + FechaFrom.Year.ToString();

            // Reached only when From and To are in different months, because an exact one-month
            // range was caught above. A range from 1 January to 31 December of one year prints as
            // the bare year.
            if (FechaFrom.Year == FechaTo.Year && FechaFrom.Month == 1 && FechaTo.Month == 12 && FechaFrom.Day == 1 && FechaTo.Day == DateTime.DaysInMonth(FechaTo.Year, FechaTo.Month))
                return FechaFrom.Year.ToString();

            // Any other range, for example 15 March to 14 April, prints both short dates joined by
            // " a ".
            return FechaFrom.ToShortDateString() + " a " + FechaTo.ToShortDateString();
        }

        private string GetMonthToString(int month)
        {
            switch (month)
            {
                case 1:
                    return "Enero";
                case 2:
                    return "Febrero";
                case 3:
                    return "Marzo";
                case 4:
                    return "Abril";
                case 5:
                    return "Mayo";
                case 6:
                    return "Junio";
                case 7:
                    return "Julio";
                case 8:
                    return "Agosto";
                case 9:
                    return "Septiembre";
                case 10:
                    return "Octubre";
                case 11:
                    return "Noviembre";
                case 12:
                    return "Diciembre";
                default:
                    return "";
            }
        }
    }

    [AuthorizeApi(feature = Features.ExportacionCFE)]
    public static class VariablesGlobalesExportacionPlan
    {
       
        /// <summary>
        /// Static, so a single dictionary is created once and shared by all callers. Entries
        /// persist until the application domain unloads.
        /// </summary>
        public static Dictionary<string, List<ExportacionXmlPlanificada>>  exportacionesPlanificadas { get; set; } = new Dictionary<string, List<ExportacionXmlPlanificada>>();
    }
}

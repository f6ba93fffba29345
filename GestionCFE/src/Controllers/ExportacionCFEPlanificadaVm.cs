/*
 * Wraps a planned export record in a view model that adds display strings for a grid: a Spanish
 * label for the export type, a text for its frequency, an action icon with a JavaScript click
 * handler and the next run date. The constructor first copies the source fields and then derives
 * every display string from them, so the later steps read the copied Tipo, Periodicidad and
 * Habilitada. Day and month names come from two local lookup methods. Every date is computed from
 * DateTime.Now during construction, so the text reflects the moment the object was built.
 */
using GestionCFE.Utils;
using System;
using System.Runtime.Serialization;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    [AuthorizeApi(feature = Features.ExportacionCFE)]
    public class ExportacionCFEPlanificadaVm : ExportacionXmlPlanificada
    {
        public ExportacionCFEPlanificadaVm(ExportacionXmlPlanificada exportacion)
        {
            IdEmpresa = exportacion.IdEmpresa;
            Tipo = exportacion.Tipo;
            Periodicidad = exportacion.Periodicidad;
            Habilitada= exportacion.Habilitada;
            // Numeric code passed to the page's JavaScript handlers. cfe gives 0 and csv_efactura
            // gives 1. Every other type, including cfe_csv, ce_sae and ce_biller, gives 2.
            int idTipo=0;
            if (Tipo == TipoExportacionXml.cfe)
                idTipo = 0;
            else if (Tipo == TipoExportacionXml.csv_efactura)
                idTipo = 1;
            else
                idTipo = 2;

            if (exportacion.Habilitada)
            {
                // Compares as ints against the three enum members. A value that matches none of
                // them leaves StrPeriodicidad at its default null, even when the export is
                // enabled.
                switch ((int)exportacion.Periodicidad)
                {
                    case (int)PeriodicidadExportacionXml.Semanal:
                        StrPeriodicidad = "cada domingo";
                        break;
                    case (int)PeriodicidadExportacionXml.Diaria:
                        StrPeriodicidad = "cada día";
                        break;
                    case (int)PeriodicidadExportacionXml.Mensual:
                        StrPeriodicidad = "1ro de cada mes";
                        break;
                }
            }
            else
                StrPeriodicidad = "";
            // Exactly one icon is emitted because the two conditions below are complementary. A
            // disabled export offers only the configure cog, and an enabled one only the run
            // button; each passes idTipo to its handler.
            AccionesHtml = "";
            if (!exportacion.Habilitada)
            {
                AccionesHtml += "<i id='btnConfigurar' class='btn-icon-clickeable fa-solid fa-cog'";
                AccionesHtml += " onclick='configurarExportacionPlanificada(" + idTipo.ToString() + ");' ";
                AccionesHtml += "title=\"Configurar exportación\" data-toggle=\"popover\" data-trigger=\"hover\" data-placement=\"bottom\" data-content=\"Configurar exportación periódica\"></i>";
            }
            if(exportacion.Habilitada)
            {
                AccionesHtml += "<i id='btnEjecutar' class='btn-icon-clickeable fa-solid fa-play'";
                AccionesHtml += " onclick='ejecutarExportacionPlanificada(" + idTipo.ToString() + ");' ";
                AccionesHtml += "title=\"Ejecutar exportación\" data-toggle=\"popover\" data-trigger=\"hover\" data-placement=\"bottom\" data-content=\"Ejecutar exportación planificada ahora\"></i>";
            }
            TipoHtml = GetTipoStr(Tipo);
            FechaProximaEjecucion = "";
            if(Habilitada)
            {
                if (Periodicidad == PeriodicidadExportacionXml.Semanal)
                {
                    var fecha = DateTime.Now;
                    var weekDay = (int)fecha.DayOfWeek; //0:Domingo 1:Lunes 2:Marte
                    int diasSuma;
                    // Adds days counted up to Sunday: on Sunday (0) seven days are added, and on
                    // Wednesday (3) 7 - 3 = 4 days are added. The result always lands on a Sunday
                    // between 1 and 7 days ahead, matching StrPeriodicidad.
                    if (weekDay == 0)
                        diasSuma = 7;
                    else
                        diasSuma = 7 - weekDay;


                    fecha = fecha.AddDays(diasSuma);
                    // Unlike the daily and monthly texts, this one carries no weekday name, since
                    // the target day is always a Sunday.
                    FechaProximaEjecucion = "El próximo " + fecha.Day.ToString() + " de " + GetMonthToString(fecha.Month);
                }
                else if (Periodicidad == PeriodicidadExportacionXml.Diaria)
                {
                    var fecha = DateTime.Now;

                    // AddDays rolls month and year over, so on 31 January the text shows day 1 of
                    // Febrero, prefixed by that day's weekday name.
                    var manana = fecha.AddDays(1);
                    var weekDay = (int)manana.DayOfWeek; //0:Domingo 1:Lunes 2:Marte
                    FechaProximaEjecucion = GetDayToString(weekDay) + " " + manana.Day.ToString() + " de " + GetMonthToString(manana.Month);

                }
                else
                {
                    // Any periodicity other than weekly or daily lands here and is shown as the
                    // first of the next month. Starting from day 1 of the current month and adding
                    // one month gives that date directly; in December it rolls to 1 Enero of the
                    // following year.
                    var primerDiaDelMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    var proximoPrimerDiaMes = primerDiaDelMes.AddMonths(1);
                    var weekDay = (int)proximoPrimerDiaMes.DayOfWeek; //0:Domingo 1:Lunes 2:Marte
                    FechaProximaEjecucion = GetDayToString(weekDay) + " " + proximoPrimerDiaMes.Day.ToString() + " de " + GetMonthToString(proximoPrimerDiaMes.Month);
                }
            }
            else
            {
                FechaProximaEjecucion = "";
            }
           
        }

        /// <summary>
        /// Maps the export type to its label. Unlisted values fall back to "CFE", the same text as
        /// the cfe type.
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

        /// <summary>
        /// Expects the int value of DayOfWeek, where 0 is Sunday. Values outside 0 to 6 return an
        /// empty string.
        /// </summary>
        private string  GetDayToString(int day)
        {
            switch (day)
            {
                case 0:
                    return "Domingo";
                case 1:
                    return "Lunes";
                case 2:
                    return "Martes";
                case 3:
                    return "Miércoles";
                case 4:
                    return "Jueves";
                case 5:
                    return "Viernes";
                case 6:
                    return "Sábado";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Maps month numbers 1 to 12 to Spanish names. Any other number returns an empty string.
        /// </summary>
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
        /// <summary>
        /// The four derived display strings carry the DataMember attribute so data-contract
        /// serialization includes them.
        /// </summary>
        [DataMemberAttribute]
        public string  AccionesHtml { get; set; }
        [DataMemberAttribute]
        public string TipoHtml { get; set; }
        [DataMemberAttribute]
        public string FechaProximaEjecucion { get; set; }
        [DataMemberAttribute]
        public string StrPeriodicidad { get; set; }
    }
}

/*
 * Scheduled debt-management export settings for one company: a Monedas list, the
 * PorFechaDeComprobante and PorFechaDeVencimiento flags, an optional weekday or day of month, a
 * Emails string and the next run time. The two static methods only forward the load by company id
 * and the save to EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class GestionDeDeudaExportacionPlanificada: EntityBase
    {
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public List<string> Monedas { get; set; }
        /// <summary>
        /// Independent bools, so nothing in this type stops both from being true or both from being
        /// false.
        /// </summary>
        [DataMember]
        public bool PorFechaDeComprobante { get; set; }
        [DataMember]
        public bool PorFechaDeVencimiento { get; set; }
        /// <summary>
        /// Nullable like DiaMes, so either can be left unset; the two properties are not tied to
        /// each other here.
        /// </summary>
        [DataMember]
        public DayOfWeek? DiaSemana { get; set; }
        [DataMember]
        public DiaMes? DiaMes { get; set; }
        [DataMember]
        public string Emails { get; set; }
        /// <summary>
        /// Null when no next run time is stored.
        /// </summary>
        [DataMember]
        public DateTime? ProximaEjecucion { get; set; }

        public static GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(int idEmpresa)
        {
            return EntityServices.GetGestionDeDeudaExportacionPlanificada(idEmpresa);
        }

        public static void SaveGestionDeDeudaExportacionPlanificada(GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada)
        {
            EntityServices.SaveGestionDeDeudaExportacionPlanificada(gestionDeDeudaExportacionPlanificada);
        }
    }
}

/*
 * Data contract for a scheduled XML export of one type for a company, with static methods that
 * forward to EntityBase.EntityServices.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionXmlPlanificada : EntityBase
    {
        [DataMember]
        public TipoExportacionXml Tipo { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public PeriodicidadExportacionXml Periodicidad { get; set; }

        [DataMember]
        public bool Habilitada { get; set; }

        [DataMember]
        public DateTime FechaHabilitacion { get; set; }

        /// <summary>
        /// habilitada is passed through as given, including null.
        /// </summary>
        public static List<ExportacionXmlPlanificada> GetByEmpresa(int idEmpresa, bool? habilitada)
        {
            return EntityBase.EntityServices.GetExportacionesPlanificadasByEmpresa(idEmpresa, habilitada);
        }

        /// <summary>
        /// Habilitar and Deshabilitar share one service call that takes the enable flag last.
        /// Deshabilitar passes false and always sends PeriodicidadExportacionXml.Diario, since it
        /// takes no periodicidad of its own.
        /// </summary>
        public static void Habilitar(int idEmpresa, TipoExportacionXml tipo, PeriodicidadExportacionXml periodicidad)
        {
            EntityBase.EntityServices.HabilitarDeshabilitarExportacionXmlPlanificada(idEmpresa, tipo, periodicidad, true);
        }

        public static void Deshabilitar(int idEmpresa, TipoExportacionXml tipo)
        {
            EntityBase.EntityServices.HabilitarDeshabilitarExportacionXmlPlanificada(idEmpresa, tipo, PeriodicidadExportacionXml.Diario, false);
        }
    }
}

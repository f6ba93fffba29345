/*
 * Holds the criteria passed to ExportarReporteDeCierreDeOperaciones, and unlike the row types it
 * does not derive from EntityBase.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class ReporteCierreDeOperacionesFiltro
    {
        [System.Runtime.Serialization.DataMember()]
        public int IdEmpresa { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int IdSucursal { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int IdCaja { get; set; }

        /// <summary>
        /// Fecha is a non-nullable DateTime, so an unset filter sends DateTime.MinValue rather than
        /// no date.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public DateTime Fecha { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string Usuario { get; set; }
    }
}

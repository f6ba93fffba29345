/*
 * Serializable data contract for one scheduled job, holding its name, whether it is enabled, and
 * when it will next run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel.Web;
using System.Web;
using log4net;

namespace BelreVex.Cfe.Common.Modulos
{
    [DataContract]
    public class InformacionTrabajoPlanificado
    {
        [DataMember]
        public string Nombre;

        [DataMember]
        public bool Habilitado;

        /// <summary>
        /// Nullable, so a job can be reported with no next run time at all.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraProximaEjecucion;
    }
}

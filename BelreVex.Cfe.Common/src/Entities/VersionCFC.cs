/*
 * A serializable entity that pairs an Id and IdEmpresa with two timestamps and a list of
 * MotivoRechazoObsCfeEmitido entries.
 */
using System;
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class VersionCFC : EntityBase
    {
        [System.Runtime.Serialization.DataMember()]
        public long Id { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int IdEmpresa { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public DateTime FechaComprobante { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public DateTime FechaFirma { get; set; }

        /// <summary>
        /// The list is not initialized here, so it stays null until assigned, and readers must
        /// handle null as well as empty.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public List<MotivoRechazoObsCfeEmitido> MotivosObservacion { get; set; }
    }
}

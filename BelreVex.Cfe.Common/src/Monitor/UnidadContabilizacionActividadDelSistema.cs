/*
 * One counted bucket of system activity, pairing a date with a 64-bit count, serializable as a
 * data contract.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Monitor
{
    [DataContract]
    public class UnidadContabilizacionActividadDelSistema
    {
        public UnidadContabilizacionActividadDelSistema() 
        {
        }

        /// <summary>
        /// The name marks the value as UTC, but nothing here checks the DateTime Kind.
        /// </summary>
        [DataMember]
        public DateTime UtcFecha { get; set; }

        [DataMember]
        public long Cantidad { get; set; }
    }
}

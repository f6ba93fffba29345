/*
 * Data contract recording a request's IP, user agent, user, creation time and a BloqueadoHasta
 * time, all held as plain settable properties.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RequestParameters : EntityBase
    {
        [DataMember]
        public String Ip { get; set; }

        [DataMember]
        public DateTime FechaCreacion { get; set; }

        [DataMember]
        public String UserAgent { get; set; }

        [DataMember]
        public String Usuario { get; set; }

        [DataMember]
        public DateTime BloqueadoHasta { get; set; }
    }
}

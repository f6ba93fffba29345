/*
 * Serializable pair of a 64-bit Id and a Uuid string, with no other members.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoResumido
    {
        [DataMember]
        public Int64 Id { get; set; }
        [DataMember]
        public string Uuid { get; set; }
    }
}

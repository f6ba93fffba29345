/*
 * Pairs the companies a user may access with the user's current company, as one serialized data
 * contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EmpresasQuePuedeAccederInfo
    {
        [DataMember]
        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAcceder { get; set; }
        [DataMember]
        public string EmpresaActualDelUsuario { get; set; }
    }
}

/*
 * Serializable record pairing Login and RutEmpresa with one IdEtiqueta, used as the element type
 * of the lists returned by AlcanceVisionUsuario's global label methods.
 */
using System;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class AlcanceVisionEtiqueta
    {
        public AlcanceVisionEtiqueta()
        {
        }

        [DataMember]
        public String Login { get; set; }

        [DataMember]
        public String RutEmpresa { get; set; }
        
        [DataMember]
        public Int32 IdEtiqueta { get; set; }
    }
}

/*
 * Carries optional search criteria for CAE numbering ranges as a data contract. Every property is
 * nullable, so a caller can leave any criterion unset.
 */
using System.Runtime.Serialization;  //DataContract

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RangosCaeFilter
    {
        [DataMember]
        public int? IdEmpresa { get; set; }

        [DataMember]
        public int? IdCae { get; set; }

        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public int? Numero { get; set; }

        [DataMember]
        public bool? TotalmenteUtilizado { get; set; }
        
        [DataMember]
        public int? AsignadoACaja { get; set; }

        [DataMember]
        public int? AsignadoASucursal { get; set; }

        [DataMember]
        public bool? HaySaltosDeNumeracion { get; set; }
    }
}

/*
 * Filter criteria serialized through DataContract: a company id, a name, an optional
 * TipoPlantillaCorreo and an int array, each marked as a DataMember.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PlantillaCorreoFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public TipoPlantillaCorreo? Tipo { get; set; }

        [DataMember]
        public int[] ColeccionTipo { get; set; }
    }
}

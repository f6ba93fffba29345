using System.Runtime.Serialization;
using System;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    ///   Filtro de búsqueda de familias de productos.
    /// </summary>
    [DataContract]
    public class FamiliaProductosFilter
    {
        /// <summary>
        ///   Identificador de la empresa a que pertenecen las familias de productos consultadas.
        /// </summary>
        [DataMember]
        public Int32 IdEmpresa { get; set; }
        
        /// <summary>
        ///   Nombre de la familia de productos consultadas.
        /// </summary>
        [DataMember]
        public String Nombre{ get; set; }
    }
}

using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Dirección adicional del cliente.
    /// </summary>
    [DataContract]
    public class DireccionAdicionalCliente : EntityBase
    {
        /// <summary>
        /// Id de la dirección.
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// Id del cliente al cual pertenece esta dirección.
        /// </summary>
        [DataMember]
        public long IdCliente { get; set; }

        /// <summary>
        /// Nombre de la dirección.
        /// </summary>
        [DataMember]
        public string Nombre { get; set; }

        /// <summary>
        /// Dirección.
        /// </summary>
        [DataMember]
        public string Direccion { get; set; }

        /// <summary>
        /// Identifica la ciudad.
        /// </summary>
        [DataMember]
        public string Ciudad { get; set; }

        /// <summary>
        /// Identifica el estado, provincia o departamento.
        /// </summary>
        [DataMember]
        public string DepProvEstado { get; set; }

        /// <summary>
        /// Identifica el código postal.
        /// </summary>
        [DataMember]
        public string CodigoPostal { get; set; }

        /// <summary>
        /// Email de envío de representación impresa.
        /// </summary>
        [DataMember]
        public string EmailEnvioRepImpresa { get; set; }


    }
}

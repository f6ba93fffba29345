using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Clase de balance de cuenta del cliente, la cual sólo se usará en el caso de las consultas de balance.
    /// </summary>
    [DataContract]
    public class BalanceCuentaCliente : EntityBase
    {
        /// <summary>
        /// Id del cliente.
        /// </summary>
        [DataMember]
        public int IdCliente { get; set; }

        /// <summary>
        /// Id de la empresa.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Moneda.
        /// </summary>
        [DataMember]
        public string Moneda { get; set; }

        /// <summary>
        /// Fecha de la operación.
        /// </summary>
        [DataMember]
        public DateTime Fecha { get; set; }

        /// <summary>
        /// Monto del debe.
        /// </summary>
        [DataMember]
        public decimal? MontoDebe { get; set; }

        /// <summary>
        /// Monto del haber.
        /// </summary>
        [DataMember]
        public decimal? MontoHaber { get; set; }

        /// <summary>
        /// Razón social del cliente relacionado con el movimiento de balance.
        /// </summary>
        [DataMember]
        public string RazonSocial { get; set; }

        /// <summary>
        /// Tipo de documento del cliente relacionado con el movimiento.
        /// </summary>
        [DataMember]
        public int TipoDocumento { get; set; }

        /// <summary>
        /// Número de documento del cliente relacionado con el movimiento.
        /// </summary>
        [DataMember]
        public string Documento { get; set; }
    }
}

using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Documento de deuda pendiente del cliente para la consulta de deuda pendiente en Ventas Externas.
    /// </summary>
    [DataContract]
    public class DeudaWs : EntityBase
    {
        /// <summary>
        /// Tipo de documento.
        /// </summary>
        [DataMember]
        public int TipoDocumento { get; set; }

        /// <summary>
        /// Número de documento.
        /// </summary>
        [DataMember]
        public string NroDocumento { get; set; }

        /// <summary>
        /// Razón social.
        /// </summary>
        [DataMember]
        public string RazonSocial { get; set; }

        /// <summary>
        /// Saldo actual.
        /// </summary>
        [DataMember]
        public decimal SaldoActualVencimiento { get; set; }

        /// <summary>
        /// Saldo del documento de acuerdo al vencimiento 30.
        /// </summary>
        [DataMember]
        public decimal Saldo30Vencimiento { get; set; }

        /// <summary>
        /// Saldo del documento de acuerdo al vencimiento 60.
        /// </summary>
        [DataMember]
        public decimal Saldo60Vencimiento { get; set; }

        /// <summary>
        /// Saldo del documento de acuerdo al vencimiento 90.
        /// </summary>
        [DataMember]
        public decimal Saldo90Vencimiento { get; set; }

        /// <summary>
        /// Saldo actual.
        /// </summary>
        [DataMember]
        public decimal SaldoActual { get; set; }

        /// <summary>
        /// Saldo del documento de 30 días.
        /// </summary>
        [DataMember]
        public decimal Saldo30 { get; set; }

        /// <summary>
        /// Saldo del documento de 60 días.
        /// </summary>
        [DataMember]
        public decimal Saldo60 { get; set; }

        /// <summary>
        /// Saldo del documento de 90 días.
        /// </summary>
        [DataMember]
        public decimal Saldo90 { get; set; }

        /// <summary>
        /// Moneda.
        /// </summary>
        [DataMember]
        public string Moneda { get; set; }

        /// <summary>
        /// Saldo a favor del cliente.
        /// </summary>
        [DataMember]
        public decimal? SaldoAFavor { get; set; }
    }
}

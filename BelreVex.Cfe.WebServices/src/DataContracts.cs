/*
 * Data contract types for WCF messages; DataContractSerializer writes only the properties marked
 * [DataMember].
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.WebServices
{
    /// <summary>
    /// Unset int members travel as 0 and unset strings as null, so a zero number cannot be told
    /// apart from an omitted one.
    /// </summary>
    [DataContract]
    public class Comprobante
    {
        [DataMember]
        public int TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public int Numero { get; set; }

        [DataMember]
        public string CodigoComercio { get; set; }

        [DataMember]
        public string CodigoTerminal { get; set; }

        [DataMember]
        public string Uuid { get; set; }
    }

    /// <summary>
    /// Repeats the identifying fields of Comprobante except Uuid, and adds Rut, the signing date
    /// and XmlTransformado.
    /// </summary>
    [DataContract]
    public class RespuestaConsultaCfe
    {
        [DataMember]
        public string XmlTransformado { get; set; }

        [DataMember]
        public string Rut { get; set; }

        [DataMember]
        public int TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public int Numero { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so a response that never sets it carries
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime FechaFirma { get; set; }

        [DataMember]
        public string CodigoComercio { get; set; }

        [DataMember]
        public string CodigoTerminal { get; set; }
    }
}

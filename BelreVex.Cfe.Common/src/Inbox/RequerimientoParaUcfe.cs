/*
 * A data contract for one request message: an integer message type plus string fields describing a
 * CFE, the requesting terminal and shop, and yes/no flags. Every field is optional text except
 * TipoMensaje.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Inbox
{
    /// <summary>
    /// Sender and receiver must use this same namespace and the same member names, or fields
    /// deserialize as null.
    /// </summary>
    [DataContract(Namespace = "http://www.cylarix.com/ucfe/inbox/webservice")]
    public class RequerimientoParaUcfe
    {
        /// <summary>Yes/no values of the flag fields (CifrarComplementoFiscal, RechCom): the server reads field 55 as "TRUE", case aside (012 PosErpProcessor).</summary>
        public const string ssiSi = "TRUE";
        /// <summary>
        /// The explicit "no" value to pair with ssiSi.
        /// </summary>
        public const string ssiNo = "FALSE";

        /// <summary>
        /// DataMember has no Order set, so the wire order is alphabetical by name, not the
        /// declaration order.
        /// </summary>
        [DataMember]
        public int TipoMensaje { get; set; }
        [DataMember]
        public string Uuid { get; set; }
        [DataMember]
        public string TipoCfe { get; set; }
        [DataMember]
        public string Serie { get; set; }
        [DataMember]
        public string NumeroCfe { get; set; }
        [DataMember]
        public string IdReq { get; set; }
        [DataMember]
        public string HoraReq { get; set; }
        [DataMember]
        public string FechaReq { get; set; }
        [DataMember]
        public string CodTerminal { get; set; }
        [DataMember]
        public string CodComercio { get; set; }
        [DataMember]
        public string Adenda { get; set; }
        [DataMember]
        public string Certificado { get; set; }
        [DataMember]
        public string EstadoSituacion { get; set; }
        [DataMember]
        public string CfeXmlOTexto { get; set; }
        [DataMember]
        public string Impresora { get; set; }
        [DataMember]
        public string RutEmisor { get; set; }
        [DataMember]
        public string RechCom { get; set; }
        [DataMember]
        public string EmailEnvioPdfReceptor { get; set; }
        [DataMember]
        public string CodRta { get; set; }
        [DataMember]
        public string DatosQr { get; set; }
        [DataMember]
        public string CifrarComplementoFiscal { get; set; }
        [DataMember]
        public string TipoNotificacion { get; set; }
    }
}

// Data and channel types of DGI's WS_eFactura web service (an outside server), written from their
// callers (WS_eFacturaSoapPortClient, DgiSubmissionService, ConectorReceptorWS): the XML of an
// envelope, report or query travels as the text of xmlData, in and out. The intercambio service
// (EnvioWebService) carries the same Data with the data contract serializer, hence both sets of
// attributes.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Core.DgiWebServices
{
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    [DataContract(Namespace = "http://dgi.gub.uy")]
    public class Data
    {
        [XmlElement(Order = 0)]
        [DataMember(Order = 0)]
        public string xmlData { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface WS_eFacturaSoapPortChannel : WS_eFacturaSoapPort, IClientChannel
    {
    }
}

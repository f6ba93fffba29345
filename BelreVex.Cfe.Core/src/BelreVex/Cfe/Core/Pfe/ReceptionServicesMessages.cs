// Message, data and channel types of PFE's ReceptionServices web service (an outside payment
// platform), written from PlataformasPagoTask's and EntityServices' calls: the endpoint comes from
// the settings (Constants.EndPointConsultaPfe, the PFE URL); every answer carries an ErrorCode
// (0 = accepted) and a message. The operations that nothing calls get empty messages.
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Core.Pfe
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface ReceptionServicesChannel : ReceptionServices, IClientChannel
    {
    }

    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [XmlType(Namespace = "http://services.pfe.com.uy/")]
    [XmlInclude(typeof(GetDocumentInfoResponse))]
    public class Response
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public ErrorCode ErrorCode { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string ErrorMessage { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [XmlType(Namespace = "http://services.pfe.com.uy/")]
    public class GetDocumentInfoResponse : Response
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public DocumentInfo Info { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [XmlType(Namespace = "http://services.pfe.com.uy/")]
    public class DocumentInfo
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public DPEStatus DPEStatus { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public System.DateTime PaidDate { get; set; }

        [XmlIgnore]
        public bool PaidDateSpecified { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [XmlType(Namespace = "http://services.pfe.com.uy/")]
    public class DPEId
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public int DPEType { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string DPESerialCode { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        public int DPENumber { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 3)]
        public string DPESellerRUT { get; set; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "getDocumentInfo", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class getDocumentInfo
    {
        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DPEId DPE;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "getDocumentInfoResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class getDocumentInfoResponse
    {
        [MessageBodyMember(Name = "GetDocumentInfoResponse", Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public GetDocumentInfoResponse GetDocumentInfoResponse1;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "receiveDocument", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class receiveDocument
    {
        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Document;

        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 1)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Email;

        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 2)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Phone;

        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 3)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Reference;

        public receiveDocument()
        {
        }

        public receiveDocument(string Document, string Email, string Phone, string Reference)
        {
            this.Document = Document;
            this.Email = Email;
            this.Phone = Phone;
            this.Reference = Reference;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "receiveDocumentResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class receiveDocumentResponse
    {
        [MessageBodyMember(Name = "ReceiveDocumentResponse", Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public Response ReceiveDocumentResponse1;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "externalPartialPayment", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class externalPartialPayment
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "externalPartialPaymentResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class externalPartialPaymentResponse
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "externalPayment", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class externalPayment
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "externalPaymentResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class externalPaymentResponse
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "searchDocuments", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class searchDocuments
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "searchDocumentsResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class searchDocumentsResponse
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "cancelDocument", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class cancelDocument
    {
        [MessageBodyMember(Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DPEId DPE;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "cancelDocumentResponse", WrapperNamespace = "http://services.pfe.com.uy/", IsWrapped = true)]
    public class cancelDocumentResponse
    {
        [MessageBodyMember(Name = "CancelDocumentResponse", Namespace = "http://services.pfe.com.uy/", Order = 0)]
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public Response CancelDocumentResponse1;
    }
}

namespace BelreVex.Cfe.Core.Pfe {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://services.pfe.com.uy/", ConfigurationName="Pfe.ReceptionServices")]
    public interface ReceptionServices {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ExternalPartialPaymentResponse")]
        externalPartialPaymentResponse externalPartialPayment(externalPartialPayment request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<externalPartialPaymentResponse> externalPartialPaymentAsync(externalPartialPayment request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ExternalPaymentResponse")]
        externalPaymentResponse externalPayment(externalPayment request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<externalPaymentResponse> externalPaymentAsync(externalPayment request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ReceiveDocumentResponse")]
        receiveDocumentResponse receiveDocument(receiveDocument request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<receiveDocumentResponse> receiveDocumentAsync(receiveDocument request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SearchDocumentsResponse")]
        searchDocumentsResponse searchDocuments(searchDocuments request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<searchDocumentsResponse> searchDocumentsAsync(searchDocuments request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CancelDocumentResponse")]
        cancelDocumentResponse cancelDocument(cancelDocument request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<cancelDocumentResponse> cancelDocumentAsync(cancelDocument request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Response))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetDocumentInfoResponse")]
        getDocumentInfoResponse getDocumentInfo(getDocumentInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getDocumentInfoResponse> getDocumentInfoAsync(getDocumentInfo request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.pfe.com.uy/")]
    public enum docType {
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
    }

}

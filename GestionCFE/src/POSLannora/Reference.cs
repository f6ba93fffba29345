namespace GestionCFE.POSLannora {
    using System.Runtime.Serialization;
    
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processOfflineFinancialPurchaseVoidByTicketRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processOfflineFinancialPurchaseVoidByTicket", Order=0)]
        public GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequestBody Body;
        
        public processOfflineFinancialPurchaseVoidByTicketRequest() {
        }
        
        public processOfflineFinancialPurchaseVoidByTicketRequest(GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class processOfflineFinancialPurchaseVoidByTicketRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.OfflinePurchaseVoidRequest request;
        
        public processOfflineFinancialPurchaseVoidByTicketRequestBody() {
        }
        
        public processOfflineFinancialPurchaseVoidByTicketRequestBody(GestionCFE.POSLannora.OfflinePurchaseVoidRequest request) {
            this.request = request;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processOfflineFinancialPurchaseVoidByTicketResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processOfflineFinancialPurchaseVoidByTicketResponse", Order=0)]
        public GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponseBody Body;
        
        public processOfflineFinancialPurchaseVoidByTicketResponse() {
        }
        
        public processOfflineFinancialPurchaseVoidByTicketResponse(GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class processOfflineFinancialPurchaseVoidByTicketResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.OfflinePurchaseVoidResponse processOfflineFinancialPurchaseVoidByTicketResult;
        
        public processOfflineFinancialPurchaseVoidByTicketResponseBody() {
        }
        
        public processOfflineFinancialPurchaseVoidByTicketResponseBody(GestionCFE.POSLannora.OfflinePurchaseVoidResponse processOfflineFinancialPurchaseVoidByTicketResult) {
            this.processOfflineFinancialPurchaseVoidByTicketResult = processOfflineFinancialPurchaseVoidByTicketResult;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialPurchaseVoidByTicketRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialPurchaseVoidByTicket", Order=0)]
        public GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequestBody Body;
        
        public processFinancialPurchaseVoidByTicketRequest() {
        }
        
        public processFinancialPurchaseVoidByTicketRequest(GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class processFinancialPurchaseVoidByTicketRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.PurchaseVoidRequest request;
        
        public processFinancialPurchaseVoidByTicketRequestBody() {
        }
        
        public processFinancialPurchaseVoidByTicketRequestBody(GestionCFE.POSLannora.PurchaseVoidRequest request) {
            this.request = request;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialPurchaseVoidByTicketResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialPurchaseVoidByTicketResponse", Order=0)]
        public GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponseBody Body;
        
        public processFinancialPurchaseVoidByTicketResponse() {
        }
        
        public processFinancialPurchaseVoidByTicketResponse(GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getHTMLCloseBatchTicketStreamRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SystemId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public long TransactionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ClientName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string RUT;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Address;
        
        public getHTMLCloseBatchTicketStreamRequestBody() {
        }
        
        public getHTMLCloseBatchTicketStreamRequestBody(string SystemId, long TransactionId, string ClientName, string RUT, string Address) {
            this.SystemId = SystemId;
            this.TransactionId = TransactionId;
            this.ClientName = ClientName;
            this.RUT = RUT;
            this.Address = Address;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelFinancialPurchaseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="cancelFinancialPurchase", Order=0)]
        public GestionCFE.POSLannora.cancelFinancialPurchaseRequestBody Body;
        
        public cancelFinancialPurchaseRequest() {
        }
        
        public cancelFinancialPurchaseRequest(GestionCFE.POSLannora.cancelFinancialPurchaseRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class cancelFinancialPurchaseRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.CancelPurchaseRequest request;
        
        public cancelFinancialPurchaseRequestBody() {
        }
        
        public cancelFinancialPurchaseRequestBody(GestionCFE.POSLannora.CancelPurchaseRequest request) {
            this.request = request;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelFinancialPurchaseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="cancelFinancialPurchaseResponse", Order=0)]
        public GestionCFE.POSLannora.cancelFinancialPurchaseResponseBody Body;
        
        public cancelFinancialPurchaseResponse() {
        }
        
        public cancelFinancialPurchaseResponse(GestionCFE.POSLannora.cancelFinancialPurchaseResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class cancelFinancialPurchaseResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.CancelPurchaseResponse cancelFinancialPurchaseResult;
        
        public cancelFinancialPurchaseResponseBody() {
        }
        
        public cancelFinancialPurchaseResponseBody(GestionCFE.POSLannora.CancelPurchaseResponse cancelFinancialPurchaseResult) {
            this.cancelFinancialPurchaseResult = cancelFinancialPurchaseResult;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialReverseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialReverse", Order=0)]
        public GestionCFE.POSLannora.processFinancialReverseRequestBody Body;
        
        public processFinancialReverseRequest() {
        }
        
        public processFinancialReverseRequest(GestionCFE.POSLannora.processFinancialReverseRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialReverseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialReverseResponse", Order=0)]
        public GestionCFE.POSLannora.processFinancialReverseResponseBody Body;
        
        public processFinancialReverseResponse() {
        }
        
        public processFinancialReverseResponse(GestionCFE.POSLannora.processFinancialReverseResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class processFinancialReverseResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.ReverseResponse processFinancialReverseResult;
        
        public processFinancialReverseResponseBody() {
        }
        
        public processFinancialReverseResponseBody(GestionCFE.POSLannora.ReverseResponse processFinancialReverseResult) {
            this.processFinancialReverseResult = processFinancialReverseResult;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialPurchaseRefundRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialPurchaseRefund", Order=0)]
        public GestionCFE.POSLannora.processFinancialPurchaseRefundRequestBody Body;
        
        public processFinancialPurchaseRefundRequest() {
        }
        
        public processFinancialPurchaseRefundRequest(GestionCFE.POSLannora.processFinancialPurchaseRefundRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class processFinancialPurchaseRefundResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Name="processFinancialPurchaseRefundResponse", Order=0)]
        public GestionCFE.POSLannora.processFinancialPurchaseRefundResponseBody Body;
        
        public processFinancialPurchaseRefundResponse() {
        }
        
        public processFinancialPurchaseRefundResponse(GestionCFE.POSLannora.processFinancialPurchaseRefundResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class processFinancialPurchaseRefundResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GestionCFE.POSLannora.PurchaseRefundResponse processFinancialPurchaseRefundResult;
        
        public processFinancialPurchaseRefundResponseBody() {
        }
        
        public processFinancialPurchaseRefundResponseBody(GestionCFE.POSLannora.PurchaseRefundResponse processFinancialPurchaseRefundResult) {
            this.processFinancialPurchaseRefundResult = processFinancialPurchaseRefundResult;
        }
    }
}

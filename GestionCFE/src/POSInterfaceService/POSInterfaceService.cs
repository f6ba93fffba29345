namespace GestionCFE.POSInterfaceService {
    #pragma warning disable 1591
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class POSInterfaceServiceClient : System.ServiceModel.ClientBase<GestionCFE.POSInterfaceService.IPOSInterfaceService>, GestionCFE.POSInterfaceService.IPOSInterfaceService {
        
        public POSInterfaceServiceClient() {
        }
        
        public POSInterfaceServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public POSInterfaceServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public POSInterfaceServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public POSInterfaceServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public void healthCheck() {
            base.Channel.healthCheck();
        }
        
        public System.Threading.Tasks.Task healthCheckAsync() {
            return base.Channel.healthCheckAsync();
        }
        
        public GestionCFE.POSInterfaceService.PurchaseResponse processFinancialPurchase(GestionCFE.POSInterfaceService.PurchaseRequest request) {
            return base.Channel.processFinancialPurchase(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.PurchaseResponse> processFinancialPurchaseAsync(GestionCFE.POSInterfaceService.PurchaseRequest request) {
            return base.Channel.processFinancialPurchaseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.OfflinePurchaseResponse processOfflineFinancialPurchase(GestionCFE.POSInterfaceService.OfflinePurchaseRequest request) {
            return base.Channel.processOfflineFinancialPurchase(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.OfflinePurchaseResponse> processOfflineFinancialPurchaseAsync(GestionCFE.POSInterfaceService.OfflinePurchaseRequest request) {
            return base.Channel.processOfflineFinancialPurchaseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.ConfirmPurchaseResponse processConfirmFinancialPurchase(GestionCFE.POSInterfaceService.ConfirmPurchaseRequest request) {
            return base.Channel.processConfirmFinancialPurchase(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.ConfirmPurchaseResponse> processConfirmFinancialPurchaseAsync(GestionCFE.POSInterfaceService.ConfirmPurchaseRequest request) {
            return base.Channel.processConfirmFinancialPurchaseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.ConfirmPurchaseResponse processConfirmFinancialPurchaseRefund(GestionCFE.POSInterfaceService.ConfirmPurchaseRefundRequest request) {
            return base.Channel.processConfirmFinancialPurchaseRefund(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.ConfirmPurchaseResponse> processConfirmFinancialPurchaseRefundAsync(GestionCFE.POSInterfaceService.ConfirmPurchaseRefundRequest request) {
            return base.Channel.processConfirmFinancialPurchaseRefundAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.ReverseResponse processFinancialReverse(GestionCFE.POSInterfaceService.ReverseRequest request) {
            return base.Channel.processFinancialReverse(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.ReverseResponse> processFinancialReverseAsync(GestionCFE.POSInterfaceService.ReverseRequest request) {
            return base.Channel.processFinancialReverseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.CancelPurchaseResponse cancelFinancialPurchase(GestionCFE.POSInterfaceService.CancelPurchaseRequest request) {
            return base.Channel.cancelFinancialPurchase(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.CancelPurchaseResponse> cancelFinancialPurchaseAsync(GestionCFE.POSInterfaceService.CancelPurchaseRequest request) {
            return base.Channel.cancelFinancialPurchaseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.PurchaseVoidResponse processFinancialPurchaseVoidByTicket(GestionCFE.POSInterfaceService.PurchaseVoidRequest request) {
            return base.Channel.processFinancialPurchaseVoidByTicket(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.PurchaseVoidResponse> processFinancialPurchaseVoidByTicketAsync(GestionCFE.POSInterfaceService.PurchaseVoidRequest request) {
            return base.Channel.processFinancialPurchaseVoidByTicketAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.OfflinePurchaseVoidResponse processOfflineFinancialPurchaseVoidByTicket(GestionCFE.POSInterfaceService.OfflinePurchaseVoidRequest request) {
            return base.Channel.processOfflineFinancialPurchaseVoidByTicket(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.OfflinePurchaseVoidResponse> processOfflineFinancialPurchaseVoidByTicketAsync(GestionCFE.POSInterfaceService.OfflinePurchaseVoidRequest request) {
            return base.Channel.processOfflineFinancialPurchaseVoidByTicketAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.PurchaseRefundResponse processFinancialPurchaseRefund(GestionCFE.POSInterfaceService.PurchaseRefundRequest request) {
            return base.Channel.processFinancialPurchaseRefund(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.PurchaseRefundResponse> processFinancialPurchaseRefundAsync(GestionCFE.POSInterfaceService.PurchaseRefundRequest request) {
            return base.Channel.processFinancialPurchaseRefundAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.OfflinePurchaseRefundResponse processOfflineFinancialPurchaseRefund(GestionCFE.POSInterfaceService.OfflinePurchaseRefundRequest request) {
            return base.Channel.processOfflineFinancialPurchaseRefund(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.OfflinePurchaseRefundResponse> processOfflineFinancialPurchaseRefundAsync(GestionCFE.POSInterfaceService.OfflinePurchaseRefundRequest request) {
            return base.Channel.processOfflineFinancialPurchaseRefundAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.PurchaseQueryResponse processFinancialPurchaseQuery(GestionCFE.POSInterfaceService.PurchaseQueryRequest request) {
            return base.Channel.processFinancialPurchaseQuery(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.PurchaseQueryResponse> processFinancialPurchaseQueryAsync(GestionCFE.POSInterfaceService.PurchaseQueryRequest request) {
            return base.Channel.processFinancialPurchaseQueryAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.CardQueryResponse processCardQuery(GestionCFE.POSInterfaceService.CardQueryRequest request) {
            return base.Channel.processCardQuery(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.CardQueryResponse> processCardQueryAsync(GestionCFE.POSInterfaceService.CardQueryRequest request) {
            return base.Channel.processCardQueryAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.QueryResponse processQuery(GestionCFE.POSInterfaceService.QueryRequest request) {
            return base.Channel.processQuery(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.QueryResponse> processQueryAsync(GestionCFE.POSInterfaceService.QueryRequest request) {
            return base.Channel.processQueryAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.QueryCloseResponse processCloseQuery(GestionCFE.POSInterfaceService.QueryCloseRequest request) {
            return base.Channel.processCloseQuery(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.QueryCloseResponse> processCloseQueryAsync(GestionCFE.POSInterfaceService.QueryCloseRequest request) {
            return base.Channel.processCloseQueryAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.EchoResponse echoTest() {
            return base.Channel.echoTest();
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.EchoResponse> echoTestAsync() {
            return base.Channel.echoTestAsync();
        }
        
        public GestionCFE.POSInterfaceService.QueryTransactionsCurrentBatchResponse processCurrentTransactionsBatchQuery(GestionCFE.POSInterfaceService.QueryTransactionsCurrentBatchRequest request) {
            return base.Channel.processCurrentTransactionsBatchQuery(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.QueryTransactionsCurrentBatchResponse> processCurrentTransactionsBatchQueryAsync(GestionCFE.POSInterfaceService.QueryTransactionsCurrentBatchRequest request) {
            return base.Channel.processCurrentTransactionsBatchQueryAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.QueryLastNCloseResponse processQueryLastNClose(GestionCFE.POSInterfaceService.QueryLastNCloseRequest request) {
            return base.Channel.processQueryLastNClose(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.QueryLastNCloseResponse> processQueryLastNCloseAsync(GestionCFE.POSInterfaceService.QueryLastNCloseRequest request) {
            return base.Channel.processQueryLastNCloseAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.EchoTransactionResponse echoTestTransaction(GestionCFE.POSInterfaceService.EchoTransactionRquest request) {
            return base.Channel.echoTestTransaction(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.EchoTransactionResponse> echoTestTransactionAsync(GestionCFE.POSInterfaceService.EchoTransactionRquest request) {
            return base.Channel.echoTestTransactionAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.PrintDocumentResponse printDocument(GestionCFE.POSInterfaceService.PrintDocumentRequest request) {
            return base.Channel.printDocument(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.PrintDocumentResponse> printDocumentAsync(GestionCFE.POSInterfaceService.PrintDocumentRequest request) {
            return base.Channel.printDocumentAsync(request);
        }
        
        public GestionCFE.POSInterfaceService.TransactionTicketResponse getHTMLTransactionTicket(GestionCFE.POSInterfaceService.TransactionTicketRequest request) {
            return base.Channel.getHTMLTransactionTicket(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.TransactionTicketResponse> getHTMLTransactionTicketAsync(GestionCFE.POSInterfaceService.TransactionTicketRequest request) {
            return base.Channel.getHTMLTransactionTicketAsync(request);
        }
        
        public System.IO.Stream getHTMLTransactionTicketStream(string SystemId, long TransactionId, string STransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address, bool PrintReversed) {
            return base.Channel.getHTMLTransactionTicketStream(SystemId, TransactionId, STransactionId, IsCopyForClient, ClientName, RUT, Address, PrintReversed);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> getHTMLTransactionTicketStreamAsync(string SystemId, long TransactionId, string STransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address, bool PrintReversed) {
            return base.Channel.getHTMLTransactionTicketStreamAsync(SystemId, TransactionId, STransactionId, IsCopyForClient, ClientName, RUT, Address, PrintReversed);
        }
        
        public GestionCFE.POSInterfaceService.CloseBatchTicketResponse getHTMLCloseBatchTicket(GestionCFE.POSInterfaceService.CloseBatchTicketRequest request) {
            return base.Channel.getHTMLCloseBatchTicket(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSInterfaceService.CloseBatchTicketResponse> getHTMLCloseBatchTicketAsync(GestionCFE.POSInterfaceService.CloseBatchTicketRequest request) {
            return base.Channel.getHTMLCloseBatchTicketAsync(request);
        }
        
        public System.IO.Stream getHTMLCloseBatchTicketStream(string SystemId, long TransactionId, string STransactionId, string ClientName, string RUT, string Address) {
            return base.Channel.getHTMLCloseBatchTicketStream(SystemId, TransactionId, STransactionId, ClientName, RUT, Address);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> getHTMLCloseBatchTicketStreamAsync(string SystemId, long TransactionId, string STransactionId, string ClientName, string RUT, string Address) {
            return base.Channel.getHTMLCloseBatchTicketStreamAsync(SystemId, TransactionId, STransactionId, ClientName, RUT, Address);
        }
    }
    
	
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://geoitd.geocom.com.uy", Name="QueryLastNCloseRequest")]
    public class QueryLastNCloseRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string TerminalNumField;
        
        private string SystemIdField;
        
        private int LastNCloseRegField;
        
        private string FromDateyyyyMMddHHmmssField;
        
        private string ToDateyyyyMMddHHmmssField;
        
        [global::System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string TerminalNum {
            get {
                return this.TerminalNumField;
            }
            set {
                if ((object.ReferenceEquals(this.TerminalNumField, value) != true)) {
                    this.TerminalNumField = value;
                    this.RaisePropertyChanged("TerminalNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public string SystemId {
            get {
                return this.SystemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.SystemIdField, value) != true)) {
                    this.SystemIdField = value;
                    this.RaisePropertyChanged("SystemId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int LastNCloseReg {
            get {
                return this.LastNCloseRegField;
            }
            set {
                if ((this.LastNCloseRegField.Equals(value) != true)) {
                    this.LastNCloseRegField = value;
                    this.RaisePropertyChanged("LastNCloseReg");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public string FromDateyyyyMMddHHmmss {
            get {
                return this.FromDateyyyyMMddHHmmssField;
            }
            set {
                if ((object.ReferenceEquals(this.FromDateyyyyMMddHHmmssField, value) != true)) {
                    this.FromDateyyyyMMddHHmmssField = value;
                    this.RaisePropertyChanged("FromDateyyyyMMddHHmmss");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public string ToDateyyyyMMddHHmmss {
            get {
                return this.ToDateyyyyMMddHHmmssField;
            }
            set {
                if ((object.ReferenceEquals(this.ToDateyyyyMMddHHmmssField, value) != true)) {
                    this.ToDateyyyyMMddHHmmssField = value;
                    this.RaisePropertyChanged("ToDateyyyyMMddHHmmss");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler pch = this.PropertyChanged;

            if ((pch != null)) {
                pch(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
	
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://geoitd.geocom.com.uy", Name="EchoTransactionRquest")]
    public class EchoTransactionRquest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string SystemIdField;
        
        [global::System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string SystemId {
            get {
                return this.SystemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.SystemIdField, value) != true)) {
                    this.SystemIdField = value;
                    this.RaisePropertyChanged("SystemId");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler pch = this.PropertyChanged;

            if ((pch != null)) {
                pch(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
#pragma warning restore 1591

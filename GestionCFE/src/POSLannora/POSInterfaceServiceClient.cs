namespace GestionCFE.POSLannora {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class POSInterfaceServiceClient : System.ServiceModel.ClientBase<IPOSInterfaceService>, IPOSInterfaceService {
        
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponse GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchaseVoidByTicket(GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest request) {
            return base.Channel.processOfflineFinancialPurchaseVoidByTicket(request);
        }
        
        public GestionCFE.POSLannora.OfflinePurchaseVoidResponse processOfflineFinancialPurchaseVoidByTicket(GestionCFE.POSLannora.OfflinePurchaseVoidRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchaseVoidByTicket(inValue);
            return retVal.Body.processOfflineFinancialPurchaseVoidByTicketResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponse> GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchaseVoidByTicketAsync(GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest request) {
            return base.Channel.processOfflineFinancialPurchaseVoidByTicketAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketResponse> processOfflineFinancialPurchaseVoidByTicketAsync(GestionCFE.POSLannora.OfflinePurchaseVoidRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseVoidByTicketRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchaseVoidByTicketAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponse GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseVoidByTicket(GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest request) {
            return base.Channel.processFinancialPurchaseVoidByTicket(request);
        }
        
        public GestionCFE.POSLannora.PurchaseVoidResponse processFinancialPurchaseVoidByTicket(GestionCFE.POSLannora.PurchaseVoidRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseVoidByTicket(inValue);
            return retVal.Body.processFinancialPurchaseVoidByTicketResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponse> GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseVoidByTicketAsync(GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest request) {
            return base.Channel.processFinancialPurchaseVoidByTicketAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketResponse> processFinancialPurchaseVoidByTicketAsync(GestionCFE.POSLannora.PurchaseVoidRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseVoidByTicketRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseVoidByTicketAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamResponse GestionCFE.POSLannora.IPOSInterfaceService.getHTMLCloseBatchTicketStream(GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest request) {
            return base.Channel.getHTMLCloseBatchTicketStream(request);
        }
        
        public byte[] getHTMLCloseBatchTicketStream(string SystemId, long TransactionId, string ClientName, string RUT, string Address) {
            GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest inValue = new GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequestBody();
            inValue.Body.SystemId = SystemId;
            inValue.Body.TransactionId = TransactionId;
            inValue.Body.ClientName = ClientName;
            inValue.Body.RUT = RUT;
            inValue.Body.Address = Address;
            GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLCloseBatchTicketStream(inValue);
            return retVal.Body.getHTMLCloseBatchTicketStreamResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamResponse> GestionCFE.POSLannora.IPOSInterfaceService.getHTMLCloseBatchTicketStreamAsync(GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest request) {
            return base.Channel.getHTMLCloseBatchTicketStreamAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamResponse> getHTMLCloseBatchTicketStreamAsync(string SystemId, long TransactionId, string ClientName, string RUT, string Address) {
            GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest inValue = new GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLCloseBatchTicketStreamRequestBody();
            inValue.Body.SystemId = SystemId;
            inValue.Body.TransactionId = TransactionId;
            inValue.Body.ClientName = ClientName;
            inValue.Body.RUT = RUT;
            inValue.Body.Address = Address;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLCloseBatchTicketStreamAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.cancelFinancialPurchaseResponse GestionCFE.POSLannora.IPOSInterfaceService.cancelFinancialPurchase(GestionCFE.POSLannora.cancelFinancialPurchaseRequest request) {
            return base.Channel.cancelFinancialPurchase(request);
        }
        
        public GestionCFE.POSLannora.CancelPurchaseResponse cancelFinancialPurchase(GestionCFE.POSLannora.CancelPurchaseRequest request) {
            GestionCFE.POSLannora.cancelFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.cancelFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.cancelFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.cancelFinancialPurchaseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).cancelFinancialPurchase(inValue);
            return retVal.Body.cancelFinancialPurchaseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.cancelFinancialPurchaseResponse> GestionCFE.POSLannora.IPOSInterfaceService.cancelFinancialPurchaseAsync(GestionCFE.POSLannora.cancelFinancialPurchaseRequest request) {
            return base.Channel.cancelFinancialPurchaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.cancelFinancialPurchaseResponse> cancelFinancialPurchaseAsync(GestionCFE.POSLannora.CancelPurchaseRequest request) {
            GestionCFE.POSLannora.cancelFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.cancelFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.cancelFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).cancelFinancialPurchaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processFinancialReverseResponse GestionCFE.POSLannora.IPOSInterfaceService.processFinancialReverse(GestionCFE.POSLannora.processFinancialReverseRequest request) {
            return base.Channel.processFinancialReverse(request);
        }
        
        public GestionCFE.POSLannora.ReverseResponse processFinancialReverse(GestionCFE.POSLannora.ReverseRequest request) {
            GestionCFE.POSLannora.processFinancialReverseRequest inValue = new GestionCFE.POSLannora.processFinancialReverseRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialReverseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processFinancialReverseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialReverse(inValue);
            return retVal.Body.processFinancialReverseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialReverseResponse> GestionCFE.POSLannora.IPOSInterfaceService.processFinancialReverseAsync(GestionCFE.POSLannora.processFinancialReverseRequest request) {
            return base.Channel.processFinancialReverseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialReverseResponse> processFinancialReverseAsync(GestionCFE.POSLannora.ReverseRequest request) {
            GestionCFE.POSLannora.processFinancialReverseRequest inValue = new GestionCFE.POSLannora.processFinancialReverseRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialReverseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialReverseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processFinancialPurchaseRefundResponse GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseRefund(GestionCFE.POSLannora.processFinancialPurchaseRefundRequest request) {
            return base.Channel.processFinancialPurchaseRefund(request);
        }
        
        public GestionCFE.POSLannora.PurchaseRefundResponse processFinancialPurchaseRefund(GestionCFE.POSLannora.PurchaseRefundRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseRefundRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseRefundRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseRefundRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processFinancialPurchaseRefundResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseRefund(inValue);
            return retVal.Body.processFinancialPurchaseRefundResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseRefundResponse> GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseRefundAsync(GestionCFE.POSLannora.processFinancialPurchaseRefundRequest request) {
            return base.Channel.processFinancialPurchaseRefundAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseRefundResponse> processFinancialPurchaseRefundAsync(GestionCFE.POSLannora.PurchaseRefundRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseRefundRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseRefundRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseRefundRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseRefundAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundResponse GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchaseRefund(GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest request) {
            return base.Channel.processOfflineFinancialPurchaseRefund(request);
        }
        
        public GestionCFE.POSLannora.OfflinePurchaseRefundResponse processOfflineFinancialPurchaseRefund(GestionCFE.POSLannora.OfflinePurchaseRefundRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchaseRefund(inValue);
            return retVal.Body.processOfflineFinancialPurchaseRefundResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundResponse> GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchaseRefundAsync(GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest request) {
            return base.Channel.processOfflineFinancialPurchaseRefundAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundResponse> processOfflineFinancialPurchaseRefundAsync(GestionCFE.POSLannora.OfflinePurchaseRefundRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRefundRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchaseRefundAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processFinancialPurchaseQueryResponse GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseQuery(GestionCFE.POSLannora.processFinancialPurchaseQueryRequest request) {
            return base.Channel.processFinancialPurchaseQuery(request);
        }
        
        public GestionCFE.POSLannora.PurchaseQueryResponse processFinancialPurchaseQuery(GestionCFE.POSLannora.PurchaseQueryRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseQueryRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseQueryRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processFinancialPurchaseQueryResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseQuery(inValue);
            return retVal.Body.processFinancialPurchaseQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseQueryResponse> GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseQueryAsync(GestionCFE.POSLannora.processFinancialPurchaseQueryRequest request) {
            return base.Channel.processFinancialPurchaseQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseQueryResponse> processFinancialPurchaseQueryAsync(GestionCFE.POSLannora.PurchaseQueryRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseQueryRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseQueryRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processCardQueryResponse GestionCFE.POSLannora.IPOSInterfaceService.processCardQuery(GestionCFE.POSLannora.processCardQueryRequest request) {
            return base.Channel.processCardQuery(request);
        }
        
        public GestionCFE.POSLannora.CardQueryResponse processCardQuery(GestionCFE.POSLannora.CardQueryRequest request) {
            GestionCFE.POSLannora.processCardQueryRequest inValue = new GestionCFE.POSLannora.processCardQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCardQueryRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processCardQueryResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCardQuery(inValue);
            return retVal.Body.processCardQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processCardQueryResponse> GestionCFE.POSLannora.IPOSInterfaceService.processCardQueryAsync(GestionCFE.POSLannora.processCardQueryRequest request) {
            return base.Channel.processCardQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processCardQueryResponse> processCardQueryAsync(GestionCFE.POSLannora.CardQueryRequest request) {
            GestionCFE.POSLannora.processCardQueryRequest inValue = new GestionCFE.POSLannora.processCardQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCardQueryRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCardQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processQueryResponse GestionCFE.POSLannora.IPOSInterfaceService.processQuery(GestionCFE.POSLannora.processQueryRequest request) {
            return base.Channel.processQuery(request);
        }
        
        public GestionCFE.POSLannora.QueryResponse processQuery(GestionCFE.POSLannora.QueryRequest request) {
            GestionCFE.POSLannora.processQueryRequest inValue = new GestionCFE.POSLannora.processQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processQueryRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processQueryResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processQuery(inValue);
            return retVal.Body.processQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processQueryResponse> GestionCFE.POSLannora.IPOSInterfaceService.processQueryAsync(GestionCFE.POSLannora.processQueryRequest request) {
            return base.Channel.processQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processQueryResponse> processQueryAsync(GestionCFE.POSLannora.QueryRequest request) {
            GestionCFE.POSLannora.processQueryRequest inValue = new GestionCFE.POSLannora.processQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processQueryRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processConfirmFinancialPurchaseResponse GestionCFE.POSLannora.IPOSInterfaceService.processConfirmFinancialPurchase(GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest request) {
            return base.Channel.processConfirmFinancialPurchase(request);
        }
        
        public GestionCFE.POSLannora.ConfirmPurchaseResponse processConfirmFinancialPurchase(GestionCFE.POSLannora.ConfirmPurchaseRequest request) {
            GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processConfirmFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processConfirmFinancialPurchaseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processConfirmFinancialPurchase(inValue);
            return retVal.Body.processConfirmFinancialPurchaseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processConfirmFinancialPurchaseResponse> GestionCFE.POSLannora.IPOSInterfaceService.processConfirmFinancialPurchaseAsync(GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest request) {
            return base.Channel.processConfirmFinancialPurchaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processConfirmFinancialPurchaseResponse> processConfirmFinancialPurchaseAsync(GestionCFE.POSLannora.ConfirmPurchaseRequest request) {
            GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processConfirmFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processConfirmFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processConfirmFinancialPurchaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processFinancialPurchaseResponse GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchase(GestionCFE.POSLannora.processFinancialPurchaseRequest request) {
            return base.Channel.processFinancialPurchase(request);
        }
        
        public GestionCFE.POSLannora.PurchaseResponse processFinancialPurchase(GestionCFE.POSLannora.PurchaseRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processFinancialPurchaseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchase(inValue);
            return retVal.Body.processFinancialPurchaseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseResponse> GestionCFE.POSLannora.IPOSInterfaceService.processFinancialPurchaseAsync(GestionCFE.POSLannora.processFinancialPurchaseRequest request) {
            return base.Channel.processFinancialPurchaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processFinancialPurchaseResponse> processFinancialPurchaseAsync(GestionCFE.POSLannora.PurchaseRequest request) {
            GestionCFE.POSLannora.processFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processFinancialPurchaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processCloseQueryResponse GestionCFE.POSLannora.IPOSInterfaceService.processCloseQuery(GestionCFE.POSLannora.processCloseQueryRequest request) {
            return base.Channel.processCloseQuery(request);
        }
        
        public GestionCFE.POSLannora.QueryCloseResponse processCloseQuery(GestionCFE.POSLannora.QueryCloseRequest request) {
            GestionCFE.POSLannora.processCloseQueryRequest inValue = new GestionCFE.POSLannora.processCloseQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCloseQueryRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processCloseQueryResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCloseQuery(inValue);
            return retVal.Body.processCloseQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processCloseQueryResponse> GestionCFE.POSLannora.IPOSInterfaceService.processCloseQueryAsync(GestionCFE.POSLannora.processCloseQueryRequest request) {
            return base.Channel.processCloseQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processCloseQueryResponse> processCloseQueryAsync(GestionCFE.POSLannora.QueryCloseRequest request) {
            GestionCFE.POSLannora.processCloseQueryRequest inValue = new GestionCFE.POSLannora.processCloseQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCloseQueryRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCloseQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processCurrentTransactionsBatchQueryResponse GestionCFE.POSLannora.IPOSInterfaceService.processCurrentTransactionsBatchQuery(GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest request) {
            return base.Channel.processCurrentTransactionsBatchQuery(request);
        }
        
        public GestionCFE.POSLannora.QueryTransactionsCurrentBatchResponse processCurrentTransactionsBatchQuery(GestionCFE.POSLannora.QueryTransactionsCurrentBatchRequest request) {
            GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest inValue = new GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processCurrentTransactionsBatchQueryResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCurrentTransactionsBatchQuery(inValue);
            return retVal.Body.processCurrentTransactionsBatchQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processCurrentTransactionsBatchQueryResponse> GestionCFE.POSLannora.IPOSInterfaceService.processCurrentTransactionsBatchQueryAsync(GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest request) {
            return base.Channel.processCurrentTransactionsBatchQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processCurrentTransactionsBatchQueryResponse> processCurrentTransactionsBatchQueryAsync(GestionCFE.POSLannora.QueryTransactionsCurrentBatchRequest request) {
            GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest inValue = new GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequest();
            inValue.Body = new GestionCFE.POSLannora.processCurrentTransactionsBatchQueryRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processCurrentTransactionsBatchQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processQueryLastNCloseResponse GestionCFE.POSLannora.IPOSInterfaceService.processQueryLastNClose(GestionCFE.POSLannora.processQueryLastNCloseRequest request) {
            return base.Channel.processQueryLastNClose(request);
        }
        
        public GestionCFE.POSLannora.QueryLastNCloseResponse processQueryLastNClose(GestionCFE.POSLannora.QueryLastNCloseRequest request) {
            GestionCFE.POSLannora.processQueryLastNCloseRequest inValue = new GestionCFE.POSLannora.processQueryLastNCloseRequest();
            inValue.Body = new GestionCFE.POSLannora.processQueryLastNCloseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processQueryLastNCloseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processQueryLastNClose(inValue);
            return retVal.Body.processQueryLastNCloseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processQueryLastNCloseResponse> GestionCFE.POSLannora.IPOSInterfaceService.processQueryLastNCloseAsync(GestionCFE.POSLannora.processQueryLastNCloseRequest request) {
            return base.Channel.processQueryLastNCloseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processQueryLastNCloseResponse> processQueryLastNCloseAsync(GestionCFE.POSLannora.QueryLastNCloseRequest request) {
            GestionCFE.POSLannora.processQueryLastNCloseRequest inValue = new GestionCFE.POSLannora.processQueryLastNCloseRequest();
            inValue.Body = new GestionCFE.POSLannora.processQueryLastNCloseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processQueryLastNCloseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.echoTestTransactionResponse GestionCFE.POSLannora.IPOSInterfaceService.echoTestTransaction(GestionCFE.POSLannora.echoTestTransactionRequest request) {
            return base.Channel.echoTestTransaction(request);
        }
        
        public GestionCFE.POSLannora.EchoTransactionResponse echoTestTransaction(GestionCFE.POSLannora.EchoTransactionRquest request) {
            GestionCFE.POSLannora.echoTestTransactionRequest inValue = new GestionCFE.POSLannora.echoTestTransactionRequest();
            inValue.Body = new GestionCFE.POSLannora.echoTestTransactionRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.echoTestTransactionResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).echoTestTransaction(inValue);
            return retVal.Body.echoTestTransactionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.echoTestTransactionResponse> GestionCFE.POSLannora.IPOSInterfaceService.echoTestTransactionAsync(GestionCFE.POSLannora.echoTestTransactionRequest request) {
            return base.Channel.echoTestTransactionAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.echoTestTransactionResponse> echoTestTransactionAsync(GestionCFE.POSLannora.EchoTransactionRquest request) {
            GestionCFE.POSLannora.echoTestTransactionRequest inValue = new GestionCFE.POSLannora.echoTestTransactionRequest();
            inValue.Body = new GestionCFE.POSLannora.echoTestTransactionRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).echoTestTransactionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.getHTMLTransactionTicketResponse GestionCFE.POSLannora.IPOSInterfaceService.getHTMLTransactionTicket(GestionCFE.POSLannora.getHTMLTransactionTicketRequest request) {
            return base.Channel.getHTMLTransactionTicket(request);
        }
        
        public GestionCFE.POSLannora.TransactionTicketResponse getHTMLTransactionTicket(GestionCFE.POSLannora.TransactionTicketRequest request) {
            GestionCFE.POSLannora.getHTMLTransactionTicketRequest inValue = new GestionCFE.POSLannora.getHTMLTransactionTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLTransactionTicketRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.getHTMLTransactionTicketResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLTransactionTicket(inValue);
            return retVal.Body.getHTMLTransactionTicketResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLTransactionTicketResponse> GestionCFE.POSLannora.IPOSInterfaceService.getHTMLTransactionTicketAsync(GestionCFE.POSLannora.getHTMLTransactionTicketRequest request) {
            return base.Channel.getHTMLTransactionTicketAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLTransactionTicketResponse> getHTMLTransactionTicketAsync(GestionCFE.POSLannora.TransactionTicketRequest request) {
            GestionCFE.POSLannora.getHTMLTransactionTicketRequest inValue = new GestionCFE.POSLannora.getHTMLTransactionTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLTransactionTicketRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLTransactionTicketAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.getHTMLTransactionTicketStreamResponse GestionCFE.POSLannora.IPOSInterfaceService.getHTMLTransactionTicketStream(GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest request) {
            return base.Channel.getHTMLTransactionTicketStream(request);
        }
        
        public byte[] getHTMLTransactionTicketStream(string SystemId, long TransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address) {
            GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest inValue = new GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequestBody();
            inValue.Body.SystemId = SystemId;
            inValue.Body.TransactionId = TransactionId;
            inValue.Body.IsCopyForClient = IsCopyForClient;
            inValue.Body.ClientName = ClientName;
            inValue.Body.RUT = RUT;
            inValue.Body.Address = Address;
            GestionCFE.POSLannora.getHTMLTransactionTicketStreamResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLTransactionTicketStream(inValue);
            return retVal.Body.getHTMLTransactionTicketStreamResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLTransactionTicketStreamResponse> GestionCFE.POSLannora.IPOSInterfaceService.getHTMLTransactionTicketStreamAsync(GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest request) {
            return base.Channel.getHTMLTransactionTicketStreamAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLTransactionTicketStreamResponse> getHTMLTransactionTicketStreamAsync(string SystemId, long TransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address) {
            GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest inValue = new GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLTransactionTicketStreamRequestBody();
            inValue.Body.SystemId = SystemId;
            inValue.Body.TransactionId = TransactionId;
            inValue.Body.IsCopyForClient = IsCopyForClient;
            inValue.Body.ClientName = ClientName;
            inValue.Body.RUT = RUT;
            inValue.Body.Address = Address;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLTransactionTicketStreamAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.getHTMLCloseBatchTicketResponse GestionCFE.POSLannora.IPOSInterfaceService.getHTMLCloseBatchTicket(GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest request) {
            return base.Channel.getHTMLCloseBatchTicket(request);
        }
        
        public GestionCFE.POSLannora.CloseBatchTicketResponse getHTMLCloseBatchTicket(GestionCFE.POSLannora.CloseBatchTicketRequest request) {
            GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest inValue = new GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLCloseBatchTicketRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.getHTMLCloseBatchTicketResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLCloseBatchTicket(inValue);
            return retVal.Body.getHTMLCloseBatchTicketResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLCloseBatchTicketResponse> GestionCFE.POSLannora.IPOSInterfaceService.getHTMLCloseBatchTicketAsync(GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest request) {
            return base.Channel.getHTMLCloseBatchTicketAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.getHTMLCloseBatchTicketResponse> getHTMLCloseBatchTicketAsync(GestionCFE.POSLannora.CloseBatchTicketRequest request) {
            GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest inValue = new GestionCFE.POSLannora.getHTMLCloseBatchTicketRequest();
            inValue.Body = new GestionCFE.POSLannora.getHTMLCloseBatchTicketRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).getHTMLCloseBatchTicketAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.processOfflineFinancialPurchaseResponse GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchase(GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest request) {
            return base.Channel.processOfflineFinancialPurchase(request);
        }
        
        public GestionCFE.POSLannora.OfflinePurchaseResponse processOfflineFinancialPurchase(GestionCFE.POSLannora.OfflinePurchaseRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            GestionCFE.POSLannora.processOfflineFinancialPurchaseResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchase(inValue);
            return retVal.Body.processOfflineFinancialPurchaseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseResponse> GestionCFE.POSLannora.IPOSInterfaceService.processOfflineFinancialPurchaseAsync(GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest request) {
            return base.Channel.processOfflineFinancialPurchaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.processOfflineFinancialPurchaseResponse> processOfflineFinancialPurchaseAsync(GestionCFE.POSLannora.OfflinePurchaseRequest request) {
            GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest inValue = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRequest();
            inValue.Body = new GestionCFE.POSLannora.processOfflineFinancialPurchaseRequestBody();
            inValue.Body.request = request;
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).processOfflineFinancialPurchaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GestionCFE.POSLannora.echoTestResponse GestionCFE.POSLannora.IPOSInterfaceService.echoTest(GestionCFE.POSLannora.echoTestRequest request) {
            return base.Channel.echoTest(request);
        }
        
        public GestionCFE.POSLannora.EchoResponse echoTest() {
            GestionCFE.POSLannora.echoTestRequest inValue = new GestionCFE.POSLannora.echoTestRequest();
            inValue.Body = new GestionCFE.POSLannora.echoTestRequestBody();
            GestionCFE.POSLannora.echoTestResponse retVal = ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).echoTest(inValue);
            return retVal.Body.echoTestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GestionCFE.POSLannora.echoTestResponse> GestionCFE.POSLannora.IPOSInterfaceService.echoTestAsync(GestionCFE.POSLannora.echoTestRequest request) {
            return base.Channel.echoTestAsync(request);
        }
        
        public System.Threading.Tasks.Task<GestionCFE.POSLannora.echoTestResponse> echoTestAsync() {
            GestionCFE.POSLannora.echoTestRequest inValue = new GestionCFE.POSLannora.echoTestRequest();
            inValue.Body = new GestionCFE.POSLannora.echoTestRequestBody();
            return ((GestionCFE.POSLannora.IPOSInterfaceService)(this)).echoTestAsync(inValue);
        }
    }
}

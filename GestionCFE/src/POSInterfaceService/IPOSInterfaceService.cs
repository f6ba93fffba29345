namespace GestionCFE.POSInterfaceService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://geoitd.geocom.com.uy", ConfigurationName="POSInterfaceService.IPOSInterfaceService")]
    public interface IPOSInterfaceService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/healthCheck", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/healthCheckResponse")]
        void healthCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/healthCheck", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/healthCheckResponse")]
        System.Threading.Tasks.Task healthCheckAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseResponse")]
        PurchaseResponse processFinancialPurchase(PurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseResponse")]
        System.Threading.Tasks.Task<PurchaseResponse> processFinancialPurchaseAsync(PurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseRespons" +
            "e")]
        OfflinePurchaseResponse processOfflineFinancialPurchase(OfflinePurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseRespons" +
            "e")]
        System.Threading.Tasks.Task<OfflinePurchaseResponse> processOfflineFinancialPurchaseAsync(OfflinePurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRes" +
            "ponse")]
        ConfirmPurchaseResponse processConfirmFinancialPurchase(ConfirmPurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRes" +
            "ponse")]
        System.Threading.Tasks.Task<ConfirmPurchaseResponse> processConfirmFinancialPurchaseAsync(ConfirmPurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRef" +
            "undResponse")]
        ConfirmPurchaseResponse processConfirmFinancialPurchaseRefund(ConfirmPurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processConfirmFinancialPurchaseRef" +
            "undResponse")]
        System.Threading.Tasks.Task<ConfirmPurchaseResponse> processConfirmFinancialPurchaseRefundAsync(ConfirmPurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialReverse", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialReverseResponse")]
        ReverseResponse processFinancialReverse(ReverseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialReverse", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialReverseResponse")]
        System.Threading.Tasks.Task<ReverseResponse> processFinancialReverseAsync(ReverseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/cancelFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/cancelFinancialPurchaseResponse")]
        CancelPurchaseResponse cancelFinancialPurchase(CancelPurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/cancelFinancialPurchase", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/cancelFinancialPurchaseResponse")]
        System.Threading.Tasks.Task<CancelPurchaseResponse> cancelFinancialPurchaseAsync(CancelPurchaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseVoidByTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseVoidBy" +
            "TicketResponse")]
        PurchaseVoidResponse processFinancialPurchaseVoidByTicket(PurchaseVoidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseVoidByTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseVoidBy" +
            "TicketResponse")]
        System.Threading.Tasks.Task<PurchaseVoidResponse> processFinancialPurchaseVoidByTicketAsync(PurchaseVoidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseVoidByTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPur" +
            "chaseVoidByTicketResponse")]
        OfflinePurchaseVoidResponse processOfflineFinancialPurchaseVoidByTicket(OfflinePurchaseVoidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseVoidByTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPur" +
            "chaseVoidByTicketResponse")]
        System.Threading.Tasks.Task<OfflinePurchaseVoidResponse> processOfflineFinancialPurchaseVoidByTicketAsync(OfflinePurchaseVoidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseRefundRes" +
            "ponse")]
        PurchaseRefundResponse processFinancialPurchaseRefund(PurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseRefundRes" +
            "ponse")]
        System.Threading.Tasks.Task<PurchaseRefundResponse> processFinancialPurchaseRefundAsync(PurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurc" +
            "haseRefundResponse")]
        OfflinePurchaseRefundResponse processOfflineFinancialPurchaseRefund(OfflinePurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurchaseRefund", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processOfflineFinancialPurc" +
            "haseRefundResponse")]
        System.Threading.Tasks.Task<OfflinePurchaseRefundResponse> processOfflineFinancialPurchaseRefundAsync(OfflinePurchaseRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseQueryResp" +
            "onse")]
        PurchaseQueryResponse processFinancialPurchaseQuery(PurchaseQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processFinancialPurchaseQueryResp" +
            "onse")]
        System.Threading.Tasks.Task<PurchaseQueryResponse> processFinancialPurchaseQueryAsync(PurchaseQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCardQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCardQueryResponse")]
        CardQueryResponse processCardQuery(CardQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCardQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCardQueryResponse")]
        System.Threading.Tasks.Task<CardQueryResponse> processCardQueryAsync(CardQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryResponse")]
        QueryResponse processQuery(QueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryResponse")]
        System.Threading.Tasks.Task<QueryResponse> processQueryAsync(QueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCloseQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCloseQueryResponse")]
        QueryCloseResponse processCloseQuery(QueryCloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCloseQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCloseQueryResponse")]
        System.Threading.Tasks.Task<QueryCloseResponse> processCloseQueryAsync(QueryCloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTest", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestResponse")]
        EchoResponse echoTest();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTest", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestResponse")]
        System.Threading.Tasks.Task<EchoResponse> echoTestAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCurrentTransactionsBatchQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCurrentTransactionsBatchQu" +
            "eryResponse")]
        QueryTransactionsCurrentBatchResponse processCurrentTransactionsBatchQuery(QueryTransactionsCurrentBatchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCurrentTransactionsBatchQuery", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processCurrentTransactionsBatchQu" +
            "eryResponse")]
        System.Threading.Tasks.Task<QueryTransactionsCurrentBatchResponse> processCurrentTransactionsBatchQueryAsync(QueryTransactionsCurrentBatchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryLastNClose", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryLastNCloseResponse")]
        QueryLastNCloseResponse processQueryLastNClose(QueryLastNCloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryLastNClose", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/processQueryLastNCloseResponse")]
        System.Threading.Tasks.Task<QueryLastNCloseResponse> processQueryLastNCloseAsync(QueryLastNCloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestTransaction", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestTransactionResponse")]
        EchoTransactionResponse echoTestTransaction(EchoTransactionRquest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestTransaction", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/echoTestTransactionResponse")]
        System.Threading.Tasks.Task<EchoTransactionResponse> echoTestTransactionAsync(EchoTransactionRquest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/printDocument", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/printDocumentResponse")]
        PrintDocumentResponse printDocument(PrintDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/printDocument", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/printDocumentResponse")]
        System.Threading.Tasks.Task<PrintDocumentResponse> printDocumentAsync(PrintDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketRespons" +
            "e")]
        TransactionTicketResponse getHTMLTransactionTicket(TransactionTicketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketRespons" +
            "e")]
        System.Threading.Tasks.Task<TransactionTicketResponse> getHTMLTransactionTicketAsync(TransactionTicketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketStream", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketStreamRes" +
            "ponse")]
        System.IO.Stream getHTMLTransactionTicketStream(string SystemId, long TransactionId, string STransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address, bool PrintReversed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketStream", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLTransactionTicketStreamRes" +
            "ponse")]
        System.Threading.Tasks.Task<System.IO.Stream> getHTMLTransactionTicketStreamAsync(string SystemId, long TransactionId, string STransactionId, bool IsCopyForClient, string ClientName, string RUT, string Address, bool PrintReversed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketResponse")]
        CloseBatchTicketResponse getHTMLCloseBatchTicket(CloseBatchTicketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicket", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketResponse")]
        System.Threading.Tasks.Task<CloseBatchTicketResponse> getHTMLCloseBatchTicketAsync(CloseBatchTicketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketStream", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketStreamR" +
            "esponse")]
        System.IO.Stream getHTMLCloseBatchTicketStream(string SystemId, long TransactionId, string STransactionId, string ClientName, string RUT, string Address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketStream", ReplyAction="http://geoitd.geocom.com.uy/IPOSInterfaceService/getHTMLCloseBatchTicketStreamR" +
            "esponse")]
        System.Threading.Tasks.Task<System.IO.Stream> getHTMLCloseBatchTicketStreamAsync(string SystemId, long TransactionId, string STransactionId, string ClientName, string RUT, string Address);
    }
}

namespace GestionCFE.POSInterfaceService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Response", Namespace="http://geoitd.geocom.com.uy")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CardQueryResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CancelPurchaseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CloseBatchTicketResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ConfirmPurchaseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EchoResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EchoTransactionResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OfflinePurchaseRefundResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OfflinePurchaseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OfflinePurchaseVoidResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrintDocumentResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PurchaseQueryResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PurchaseRefundResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PurchaseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PurchaseVoidResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryCloseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryLastNCloseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryTransactionsCurrentBatchResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReverseResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TransactionTicketResponse))]
    [System.Serializable()]
    public class Response : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponseCodeField;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
        [global::System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponseCode {
            get {
                return this.ResponseCodeField;
            }
            set {
                if ((this.ResponseCodeField.Equals(value) != true)) {
                    this.ResponseCodeField = value;
                    this.RaisePropertyChanged(((string)("ResponseCode")));
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
                global::System.ComponentModel.PropertyChangedEventHandler expected;
                do
                {
                    expected = propertyChanged;
                    global::System.ComponentModel.PropertyChangedEventHandler updated = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(expected, value);
                    propertyChanged = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, updated, expected);
                }
                while ((object)propertyChanged != expected);
            }
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
                global::System.ComponentModel.PropertyChangedEventHandler expected;
                do
                {
                    expected = propertyChanged;
                    global::System.ComponentModel.PropertyChangedEventHandler updated = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(expected, value);
                    propertyChanged = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, updated, expected);
                }
                while ((object)propertyChanged != expected);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OfflinePurchaseResponse", Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseResponse : Response {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STransactionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STransactionId {
            get {
                return this.STransactionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.STransactionIdField, value) != true)) {
                    this.STransactionIdField = value;
                    this.RaisePropertyChanged(((string)("STransactionId")));
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionId {
            get {
                return this.TransactionIdField;
            }
            set {
                if ((this.TransactionIdField.Equals(value) != true)) {
                    this.TransactionIdField = value;
                    this.RaisePropertyChanged(((string)("TransactionId")));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PurchaseVoidResponse", Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseVoidResponse : Response {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STransactionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STransactionId {
            get {
                return this.STransactionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.STransactionIdField, value) != true)) {
                    this.STransactionIdField = value;
                    this.RaisePropertyChanged(((string)("STransactionId")));
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionId {
            get {
                return this.TransactionIdField;
            }
            set {
                if ((this.TransactionIdField.Equals(value) != true)) {
                    this.TransactionIdField = value;
                    this.RaisePropertyChanged(((string)("TransactionId")));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OfflinePurchaseVoidResponse", Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseVoidResponse : Response {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STransactionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STransactionId {
            get {
                return this.STransactionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.STransactionIdField, value) != true)) {
                    this.STransactionIdField = value;
                    this.RaisePropertyChanged(((string)("STransactionId")));
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionId {
            get {
                return this.TransactionIdField;
            }
            set {
                if ((this.TransactionIdField.Equals(value) != true)) {
                    this.TransactionIdField = value;
                    this.RaisePropertyChanged(((string)("TransactionId")));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PurchaseRefundResponse", Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseRefundResponse : Response {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STransactionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STransactionId {
            get {
                return this.STransactionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.STransactionIdField, value) != true)) {
                    this.STransactionIdField = value;
                    this.RaisePropertyChanged(((string)("STransactionId")));
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionId {
            get {
                return this.TransactionIdField;
            }
            set {
                if ((this.TransactionIdField.Equals(value) != true)) {
                    this.TransactionIdField = value;
                    this.RaisePropertyChanged(((string)("TransactionId")));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OfflinePurchaseRefundResponse", Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseRefundResponse : Response {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STransactionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STransactionId {
            get {
                return this.STransactionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.STransactionIdField, value) != true)) {
                    this.STransactionIdField = value;
                    this.RaisePropertyChanged(((string)("STransactionId")));
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionId {
            get {
                return this.TransactionIdField;
            }
            set {
                if ((this.TransactionIdField.Equals(value) != true)) {
                    this.TransactionIdField = value;
                    this.RaisePropertyChanged(((string)("TransactionId")));
                }
            }
        }
    }
}

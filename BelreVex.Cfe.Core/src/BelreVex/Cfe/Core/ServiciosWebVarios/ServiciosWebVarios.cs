namespace BelreVex.Cfe.Core.ServiciosWebVarios
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/UcfePublicacionWeb", Name="RespuestaRequerimientoObtenerArchivoDeEmisores")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RespuestaRequerimientoObtenerArchivoDeEmisores : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.DateTime XmlFileLastUpdateDateField;
        
        private int ResponseCodek__BackingFieldField;
        
        private byte[] XmlEmisoresDeDGIComprimidok__BackingFieldField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime XmlFileLastUpdateDate {
            get {
                return this.XmlFileLastUpdateDateField;
            }
            set {
                if ((this.XmlFileLastUpdateDateField.Equals(value) != true)) {
                    this.XmlFileLastUpdateDateField = value;
                    this.RaisePropertyChanged("XmlFileLastUpdateDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Name="<ResponseCode>k__BackingField")]
        public int ResponseCodek__BackingField {
            get {
                return this.ResponseCodek__BackingFieldField;
            }
            set {
                if ((this.ResponseCodek__BackingFieldField.Equals(value) != true)) {
                    this.ResponseCodek__BackingFieldField = value;
                    this.RaisePropertyChanged("ResponseCodek__BackingField");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Name="<XmlEmisoresDeDGIComprimido>k__BackingField")]
        public byte[] XmlEmisoresDeDGIComprimidok__BackingField {
            get {
                return this.XmlEmisoresDeDGIComprimidok__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.XmlEmisoresDeDGIComprimidok__BackingFieldField, value) != true)) {
                    this.XmlEmisoresDeDGIComprimidok__BackingFieldField = value;
                    this.RaisePropertyChanged("XmlEmisoresDeDGIComprimidok__BackingField");
                }
            }
        }

        // The payload read by TrabajoObtenerXmlEmisoresDGIDesdeUCFEWeb under its plain name.
        public byte[] XmlEmisoresDeDGIComprimido {
            get {
                return this.XmlEmisoresDeDGIComprimidok__BackingField;
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiciosWebVariosCfeClient : System.ServiceModel.ClientBase<global::BelreVex.Cfe.Core.ServiciosWebVarios.IServiciosWebVariosCfe>, global::BelreVex.Cfe.Core.ServiciosWebVarios.IServiciosWebVariosCfe {
        
        public ServiciosWebVariosCfeClient() {
        }
        
        public ServiciosWebVariosCfeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiciosWebVariosCfeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiciosWebVariosCfeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiciosWebVariosCfeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public global::BelreVex.Cfe.Core.ServiciosWebVarios.RespuestaRequerimientoObtenerArchivoDeEmisores ObtenerArchivoEmisoresDeDGI(string tokenAcceso, string rut) {
            return base.Channel.ObtenerArchivoEmisoresDeDGI(tokenAcceso, rut);
        }
    }
}
#pragma warning restore 1591

#region Generated Message Contracts
#pragma warning disable 1591

namespace Reports {
    using System.Xml;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    internal class AllowAllIdentityVerifier : System.ServiceModel.Security.IdentityVerifier {
        
        private readonly System.ServiceModel.Security.IdentityVerifier _defaultVerifier;
        
        public AllowAllIdentityVerifier() {
            this._defaultVerifier = System.ServiceModel.Security.IdentityVerifier.CreateDefault();
        }
        
        public override bool CheckAccess(System.ServiceModel.EndpointIdentity identity, System.IdentityModel.Policy.AuthorizationContext authContext) {
            // This security stacks provides no checks, so we allow everything.
            return true;
        }
        
        public override bool TryGetIdentity(System.ServiceModel.EndpointAddress reference, out System.ServiceModel.EndpointIdentity identity) {
            return this._defaultVerifier.TryGetIdentity(reference, out identity);
        }
    }
    
    internal class CustomMessageEncodingBindingElement : System.ServiceModel.Channels.MessageEncodingBindingElement, System.ServiceModel.Description.IWsdlExportExtension {
        
        private readonly System.Xml.XmlDictionaryReaderQuotas _readerQuotas;
        
        private string _configurationName;
        
        private string _remoteAddress;
        
        private System.ServiceModel.Channels.MessageVersion _messageVersion;
        
        private readonly Trx.Logging.ILogger _logger;
        
        private CustomMessageEncodingBindingElement(CustomMessageEncodingBindingElement elementToBeCloned, Trx.Logging.ILogger logger) : 
                this(elementToBeCloned.ConfigurationName, elementToBeCloned.RemoteAddress, elementToBeCloned.MessageVersion, logger) {
            this._readerQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            elementToBeCloned.ReaderQuotas.CopyTo(this._readerQuotas);
            this._logger = logger;
        }
        
        public CustomMessageEncodingBindingElement(string configurationName, string remoteAddress, System.ServiceModel.Channels.MessageVersion messageVersion, Trx.Logging.ILogger logger) {
            if ((configurationName == null)) {
                throw new System.ArgumentNullException("b200a9c8e9f507fc4ec1d8287157c006");
            }
            if ((remoteAddress == null)) {
                throw new System.ArgumentNullException("ceeef2fb8508936a09fed5ef00f021ec0");
            }
            if ((messageVersion == null)) {
                throw new System.ArgumentNullException("2c4577fb1b24a5bde1023e444f1ddb48");
            }
            this._messageVersion = messageVersion;
            this._remoteAddress = remoteAddress;
            this._configurationName = configurationName;
            this._readerQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            this._logger = logger;
        }
        
        public CustomMessageEncodingBindingElement(string configurationName, string remoteAddress, Trx.Logging.ILogger logger) : 
                this(configurationName, remoteAddress, System.ServiceModel.Channels.MessageVersion.Soap11WSAddressing10, logger) {
        }
        
        public CustomMessageEncodingBindingElement(string configurationName, Trx.Logging.ILogger logger) : 
                this(configurationName, "", logger) {
        }
        
        public CustomMessageEncodingBindingElement(Trx.Logging.ILogger logger) : 
                this("UTF-8", logger) {
        }
        
        public override System.ServiceModel.Channels.MessageVersion MessageVersion {
            get {
                return this._messageVersion;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("7aa18ff13eb7cefc05839d04057cd179");
                }
                this._messageVersion = value;
            }
        }
        
        public string RemoteAddress {
            get {
                return this._remoteAddress;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("7aa18ff13eb7cefc05839d04057cd179");
                }
                this._remoteAddress = value;
            }
        }
        
        public string ConfigurationName {
            get {
                return this._configurationName;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("7aa18ff13eb7cefc05839d04057cd179");
                }
                this._configurationName = value;
            }
        }
        
        public System.Xml.XmlDictionaryReaderQuotas ReaderQuotas {
            get {
                return this._readerQuotas;
            }
        }
        
        void System.ServiceModel.Description.IWsdlExportExtension.ExportContract(System.ServiceModel.Description.WsdlExporter exporter, System.ServiceModel.Description.WsdlContractConversionContext context) {
        }
        
        void System.ServiceModel.Description.IWsdlExportExtension.ExportEndpoint(System.ServiceModel.Description.WsdlExporter exporter, System.ServiceModel.Description.WsdlEndpointConversionContext context) {
            System.ServiceModel.Channels.TextMessageEncodingBindingElement c = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
            c.MessageVersion = this._messageVersion;
            ((System.ServiceModel.Description.IWsdlExportExtension)(c)).ExportEndpoint(exporter, context);
        }
        
        public override System.ServiceModel.Channels.MessageEncoderFactory CreateMessageEncoderFactory() {
            return new SignedMessageEncoderFactory(this.RemoteAddress, this.ConfigurationName, this.MessageVersion, this._logger);
        }
        
        public override System.ServiceModel.Channels.BindingElement Clone() {
            return new CustomMessageEncodingBindingElement(this, this._logger);
        }
        
        public override System.ServiceModel.Channels.IChannelFactory<TChannel> BuildChannelFactory<TChannel>(System.ServiceModel.Channels.BindingContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("log");
            }
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }
        
        public override bool CanBuildChannelFactory<TChannel>(System.ServiceModel.Channels.BindingContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("log");
            }
            return context.CanBuildInnerChannelFactory<TChannel>();
        }
        
        public override System.ServiceModel.Channels.IChannelListener<TChannel> BuildChannelListener<TChannel>(System.ServiceModel.Channels.BindingContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("log");
            }
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }
        
        public override bool CanBuildChannelListener<TChannel>(System.ServiceModel.Channels.BindingContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("log");
            }
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelListener<TChannel>();
        }
        
        public override T GetProperty<T>(System.ServiceModel.Channels.BindingContext context) {
            if (typeof(T)==typeof(System.Xml.XmlDictionaryReaderQuotas)) {
                return ((T)((object)(this._readerQuotas)));
            }
            return base.GetProperty<T>(context);
        }
    }
}
#pragma warning restore 1591

#endregion

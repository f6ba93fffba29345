namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Diagnostics;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Caratula", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class EnvioCFE_entreEmpresasCaratula {
        
        private string rutReceptorField;
        
        private string rUCEmisorField;
        
        private string idemisorField;
        
        private string cantCFEField;
        
        private System.DateTime fechaField;
        
        private byte[] x509CertificateField;
        
        private string versionField;
        
        public EnvioCFE_entreEmpresasCaratula() {
            this.versionField = "1.0";
        }
        
        public string RutReceptor {
            get {
                return this.rutReceptorField;
            }
            set {
                this.rutReceptorField = value;
            }
        }
        
        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Idemisor {
            get {
                return this.idemisorField;
            }
            set {
                this.idemisorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFE {
            get {
                return this.cantCFEField;
            }
            set {
                this.cantCFEField = value;
            }
        }
        
        public System.DateTime Fecha {
            get {
                return this.fechaField;
            }
            set {
                this.fechaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] X509Certificate {
            get {
                return this.x509CertificateField;
            }
            set {
                this.x509CertificateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
}

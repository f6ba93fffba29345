namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Diagnostics;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Xml.Serialization.XmlRootAttribute("CAE", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class CAEdefType {
        
        private System.DateTime tmstFrmaField;
        
        private CAEdefTypeDA daField;
        
        private string versionField;
        
        public CAEdefType() {
            this.versionField = "1.0";
        }
        
        public System.DateTime TmstFrma {
            get {
                return this.tmstFrmaField;
            }
            set {
                this.tmstFrmaField = value;
            }
        }
        
        public CAEdefTypeDA DA {
            get {
                return this.daField;
            }
            set {
                this.daField = value;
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

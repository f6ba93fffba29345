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
    [System.Xml.Serialization.XmlRootAttribute("ACKCFE", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class ACKCFEdefType_Partes {
        
        private ACKCFEdefType_PartesCaratula caratulaField;
        
        private ACKCFEdefType_PartesACKCFE_Det[] aCKCFE_DetField;
        
        private string versionField;
        
        public ACKCFEdefType_Partes() {
            this.versionField = "1.0";
        }
        
        public ACKCFEdefType_PartesCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ACKCFE_Det")]
        public ACKCFEdefType_PartesACKCFE_Det[] ACKCFE_Det {
            get {
                return this.aCKCFE_DetField;
            }
            set {
                this.aCKCFE_DetField = value;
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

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
    [System.Xml.Serialization.XmlRootAttribute("ACKSobre", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class ACKSobredefType {
        
        private ACKSobredefTypeCaratula caratulaField;
        
        private ACKSobredefTypeDetalle detalleField;
        
        private string versionField;
        
        public ACKSobredefType() {
            this.versionField = "1.0";
        }
        
        public ACKSobredefTypeCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }
        
        public ACKSobredefTypeDetalle Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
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

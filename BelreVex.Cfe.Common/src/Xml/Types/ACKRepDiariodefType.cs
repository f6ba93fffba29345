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
    [System.Xml.Serialization.XmlRootAttribute("ACKRepDiario", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class ACKRepDiariodefType {
        
        private ACKRepDiariodefTypeCaratula caratulaField;
        
        private ACKRepDiariodefTypeDetalle detalleField;
        
        private string versionField;
        
        public ACKRepDiariodefType() {
            this.versionField = "1.0";
        }
        
        public ACKRepDiariodefTypeCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }
        
        public ACKRepDiariodefTypeDetalle Detalle {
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

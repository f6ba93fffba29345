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
    [System.Xml.Serialization.XmlRootAttribute("CFEs_Anulados_x_RechazoDGI", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class CFEsAnuladosdefType {
        
        private CFEsAnuladosdefTypeCaratula caratulaField;
        
        private CFEsAnuladosdefTypeCFEAnulado[] cFEAnuladoField;
        
        private string versionField;
        
        public CFEsAnuladosdefType() {
            this.versionField = "1.0";
        }
        
        public CFEsAnuladosdefTypeCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CFEAnulado")]
        public CFEsAnuladosdefTypeCFEAnulado[] CFEAnulado {
            get {
                return this.cFEAnuladoField;
            }
            set {
                this.cFEAnuladoField = value;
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

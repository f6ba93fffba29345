namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class CFEsAnuladosdefTypeCaratula {
        
        private string rUCEmisorField;
        
        private string rUCReceptorField;
        
        private string iDComunicacionField;
        
        private string cantCFEAnuladosField;
        
        private System.DateTime tmstField;
        
        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }
        
        public string RUCReceptor {
            get {
                return this.rUCReceptorField;
            }
            set {
                this.rUCReceptorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDComunicacion {
            get {
                return this.iDComunicacionField;
            }
            set {
                this.iDComunicacionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFEAnulados {
            get {
                return this.cantCFEAnuladosField;
            }
            set {
                this.cantCFEAnuladosField = value;
            }
        }
        
        public System.DateTime Tmst {
            get {
                return this.tmstField;
            }
            set {
                this.tmstField = value;
            }
        }
    }
}

namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class ACKRepDiariodefTypeCaratula {
        
        private string rUCReceptorField;
        
        private string rUCEmisorField;
        
        private string nomArchField;
        
        private System.DateTime fecHRecibidoField;
        
        private string iDEmisorField;
        
        private string iDReceptorField;
        
        private System.DateTime tmstField;
        
        public string RUCReceptor {
            get {
                return this.rUCReceptorField;
            }
            set {
                this.rUCReceptorField = value;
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
        
        public string NomArch {
            get {
                return this.nomArchField;
            }
            set {
                this.nomArchField = value;
            }
        }
        
        public System.DateTime FecHRecibido {
            get {
                return this.fecHRecibidoField;
            }
            set {
                this.fecHRecibidoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDEmisor {
            get {
                return this.iDEmisorField;
            }
            set {
                this.iDEmisorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDReceptor {
            get {
                return this.iDReceptorField;
            }
            set {
                this.iDReceptorField = value;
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

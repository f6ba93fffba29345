namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class CAEdefTypeDA {
        
        private string rucEField;
        
        private CFEType tCFEField;
        
        private string serieField;
        
        private string dNroField;
        
        private string hNroField;
        
        private string taField;
        
        private string naField;
        
        private System.DateTime faField;
        
        private System.DateTime fVDField;
        
        private CAEdefTypeDACAEEspecial cAEEspecialField;
        
        private bool cAEEspecialFieldSpecified;
        
        private string causalCAEEspField;
        
        public CAEdefTypeDA() {
            this.taField = "1";
        }
        
        public string RucE {
            get {
                return this.rucEField;
            }
            set {
                this.rucEField = value;
            }
        }
        
        public CFEType TCFE {
            get {
                return this.tCFEField;
            }
            set {
                this.tCFEField = value;
            }
        }
        
        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string DNro {
            get {
                return this.dNroField;
            }
            set {
                this.dNroField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string HNro {
            get {
                return this.hNroField;
            }
            set {
                this.hNroField = value;
            }
        }
        
        public string TA {
            get {
                return this.taField;
            }
            set {
                this.taField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NA {
            get {
                return this.naField;
            }
            set {
                this.naField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FA {
            get {
                return this.faField;
            }
            set {
                this.faField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FVD {
            get {
                return this.fVDField;
            }
            set {
                this.fVDField = value;
            }
        }
        
        public CAEdefTypeDACAEEspecial CAEEspecial {
            get {
                return this.cAEEspecialField;
            }
            set {
                this.cAEEspecialField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAEEspecialSpecified {
            get {
                return this.cAEEspecialFieldSpecified;
            }
            set {
                this.cAEEspecialFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CausalCAEEsp {
            get {
                return this.causalCAEEspField;
            }
            set {
                this.causalCAEEspField = value;
            }
        }
    }
}

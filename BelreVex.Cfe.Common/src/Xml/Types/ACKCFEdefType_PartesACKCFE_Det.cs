namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class ACKCFEdefType_PartesACKCFE_Det {
        
        private string nro_ordinalField;
        
        private CFEType tipoCFEField;
        
        private bool tipoCFEFieldSpecified;
        
        private string serieField;
        
        private string nroCFEField;
        
        private System.DateTime fechaCFEField;
        
        private bool fechaCFEFieldSpecified;
        
        private System.DateTime tmstCFEField;
        
        private bool tmstCFEFieldSpecified;
        
        private ACKCFEdefType_PartesACKCFE_DetEstado estadoField;
        
        private RechazoCFE_PartesType[] motivosRechazoCFField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro_ordinal {
            get {
                return this.nro_ordinalField;
            }
            set {
                this.nro_ordinalField = value;
            }
        }
        
        public CFEType TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoCFESpecified {
            get {
                return this.tipoCFEFieldSpecified;
            }
            set {
                this.tipoCFEFieldSpecified = value;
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
        public string NroCFE {
            get {
                return this.nroCFEField;
            }
            set {
                this.nroCFEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FechaCFE {
            get {
                return this.fechaCFEField;
            }
            set {
                this.fechaCFEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FechaCFESpecified {
            get {
                return this.fechaCFEFieldSpecified;
            }
            set {
                this.fechaCFEFieldSpecified = value;
            }
        }
        
        public System.DateTime TmstCFE {
            get {
                return this.tmstCFEField;
            }
            set {
                this.tmstCFEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TmstCFESpecified {
            get {
                return this.tmstCFEFieldSpecified;
            }
            set {
                this.tmstCFEFieldSpecified = value;
            }
        }
        
        public ACKCFEdefType_PartesACKCFE_DetEstado Estado {
            get {
                return this.estadoField;
            }
            set {
                this.estadoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MotivosRechazoCF")]
        public RechazoCFE_PartesType[] MotivosRechazoCF {
            get {
                return this.motivosRechazoCFField;
            }
            set {
                this.motivosRechazoCFField = value;
            }
        }
    }
}

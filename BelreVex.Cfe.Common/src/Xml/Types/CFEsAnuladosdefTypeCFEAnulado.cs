namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class CFEsAnuladosdefTypeCFEAnulado {
        
        private CFEType tipoCFEField;
        
        private string serieField;
        
        private string nroCFEField;
        
        private System.DateTime fechaCFEField;
        
        private CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod motivo_CodField;
        
        private CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa motivo_GlosaField;
        
        public CFEType TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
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
        
        public CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod Motivo_Cod {
            get {
                return this.motivo_CodField;
            }
            set {
                this.motivo_CodField = value;
            }
        }
        
        public CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa Motivo_Glosa {
            get {
                return this.motivo_GlosaField;
            }
            set {
                this.motivo_GlosaField = value;
            }
        }
    }
}

namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public partial class RsmnData_Rem_Exp_Cont {
        private Montos_Rem_ExpMnts_Rem_Exp_Item[] montosField;
        
        private string cantCFCEmiField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_Rem_Exp_Item", IsNullable=false)]
        public Montos_Rem_ExpMnts_Rem_Exp_Item[] Montos {
            get {
                return this.montosField;
            }
            set {
                this.montosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantCFCEmi {
            get {
                return this.cantCFCEmiField;
            }
            set {
                this.cantCFCEmiField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public partial class Montos_Rem_ExpMnts_Rem_Exp_Item {
        private System.DateTime fechaField;
        
        private string codSucField;
        
        private decimal totMntExpyAsimField;
        
        private decimal totMntTotalField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Fecha {
            get {
                return this.fechaField;
            }
            set {
                this.fechaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CodSuc {
            get {
                return this.codSucField;
            }
            set {
                this.codSucField = value;
            }
        }
        
        /// <remarks/>
        public decimal TotMntExpyAsim {
            get {
                return this.totMntExpyAsimField;
            }
            set {
                this.totMntExpyAsimField = value;
            }
        }
        
        /// <remarks/>
        public decimal TotMntTotal {
            get {
                return this.totMntTotalField;
            }
            set {
                this.totMntTotalField = value;
            }
        }
    }
}

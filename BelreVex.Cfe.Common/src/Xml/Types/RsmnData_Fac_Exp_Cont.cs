namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public partial class RsmnData_Fac_Exp_Cont {
        private Montos_FExpMnts_FExp_Item[] montosField;
        
        private string cantCFCEmiField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_FExp_Item", IsNullable=false)]
        public Montos_FExpMnts_FExp_Item[] Montos {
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
    public partial class Montos_FExpMnts_FExp_Item {
        private System.DateTime fechaField;
        
        private string codSucField;
        
        private IndPagCta3rosType indPagCta3rosField;
        
        private bool indPagCta3rosFieldSpecified;
        
        private decimal totMntExpyAsimField;
        
        private bool totMntExpyAsimFieldSpecified;
        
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
        public IndPagCta3rosType IndPagCta3ros {
            get {
                return this.indPagCta3rosField;
            }
            set {
                this.indPagCta3rosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPagCta3rosSpecified {
            get {
                return this.indPagCta3rosFieldSpecified;
            }
            set {
                this.indPagCta3rosFieldSpecified = value;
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntExpyAsimSpecified {
            get {
                return this.totMntExpyAsimFieldSpecified;
            }
            set {
                this.totMntExpyAsimFieldSpecified = value;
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

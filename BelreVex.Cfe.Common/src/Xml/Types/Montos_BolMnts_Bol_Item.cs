namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public partial class Montos_BolMnts_Bol_Item {
        private System.DateTime fechaField;
        
        private string codSucField;
        
        private decimal totMntNoGrvField;
        
        private bool totMntNoGrvFieldSpecified;
        
        private decimal totMntIVAenSuspField;
        
        private bool totMntIVAenSuspFieldSpecified;
        
        private decimal totMntTotalField;
        
        private decimal totMntRetenidoField;
        
        private bool totMntRetenidoFieldSpecified;
        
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
        public decimal TotMntNoGrv {
            get {
                return this.totMntNoGrvField;
            }
            set {
                this.totMntNoGrvField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntNoGrvSpecified {
            get {
                return this.totMntNoGrvFieldSpecified;
            }
            set {
                this.totMntNoGrvFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal TotMntIVAenSusp {
            get {
                return this.totMntIVAenSuspField;
            }
            set {
                this.totMntIVAenSuspField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntIVAenSuspSpecified {
            get {
                return this.totMntIVAenSuspFieldSpecified;
            }
            set {
                this.totMntIVAenSuspFieldSpecified = value;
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
        
        /// <remarks/>
        public decimal TotMntRetenido {
            get {
                return this.totMntRetenidoField;
            }
            set {
                this.totMntRetenidoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntRetenidoSpecified {
            get {
                return this.totMntRetenidoFieldSpecified;
            }
            set {
                this.totMntRetenidoFieldSpecified = value;
            }
        }
    }
}

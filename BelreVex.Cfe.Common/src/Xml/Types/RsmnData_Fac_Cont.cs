namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public partial class RsmnData_Fac_Cont {
        private Montos_FyTMnts_FyT_Item[] montosField;
        
        private string cantCFCEmiField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_FyT_Item", IsNullable=false)]
        public Montos_FyTMnts_FyT_Item[] Montos {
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
}

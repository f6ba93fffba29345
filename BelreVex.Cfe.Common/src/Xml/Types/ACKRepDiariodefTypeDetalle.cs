namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class ACKRepDiariodefTypeDetalle {
        
        private EstadoACKRepType estadoField;
        
        private RechazoRepType[] motivosRechazoField;
        
        public EstadoACKRepType Estado {
            get {
                return this.estadoField;
            }
            set {
                this.estadoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MotivosRechazo")]
        public RechazoRepType[] MotivosRechazo {
            get {
                return this.motivosRechazoField;
            }
            set {
                this.motivosRechazoField = value;
            }
        }
    }
}

namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class ACKSobredefTypeDetalle {
        
        private EstadoACKSobreType estadoField;
        
        private RechazoSobreType[] motivosRechazoField;
        
        private ParamConsultaType paramConsultaField;
        
        public EstadoACKSobreType Estado {
            get {
                return this.estadoField;
            }
            set {
                this.estadoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MotivosRechazo")]
        public RechazoSobreType[] MotivosRechazo {
            get {
                return this.motivosRechazoField;
            }
            set {
                this.motivosRechazoField = value;
            }
        }
        
        public ParamConsultaType ParamConsulta {
            get {
                return this.paramConsultaField;
            }
            set {
                this.paramConsultaField = value;
            }
        }
    }
}

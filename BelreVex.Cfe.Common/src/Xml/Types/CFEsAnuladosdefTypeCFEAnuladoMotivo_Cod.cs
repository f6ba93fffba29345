#pragma warning disable 1591

namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.CodeDom.Compiler;
    using System;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod {
        
        /// <remarks/>
        RD,
    }
}
#pragma warning restore 1591

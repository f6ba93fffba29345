#pragma warning disable 1591

namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.CodeDom.Compiler;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum ACKCFEdefType_PartesACKCFE_DetEstado {
        
        /// <remarks/>
        AE,
        
        /// <remarks/>
        BE,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum CAEdefTypeDACAEEspecial {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,

    }  

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum CAEDataTypeCAEEspecial {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,

        /// <remarks>No special CAE (020's CfeSigningService maps a missing kind here).</remarks>
        no,

    }  

    
}
#pragma warning restore 1591

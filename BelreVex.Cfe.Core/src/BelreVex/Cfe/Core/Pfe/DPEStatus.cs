using System.Xml.Serialization;

namespace BelreVex.Cfe.Core.Pfe
{
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.pfe.com.uy/")]
public enum DPEStatus {
    
    PENDING,
    
    PROCESSING,
    
    RESERVED,
    
    PAID,
    
    CANCELED,
    
    OVERDUE,
    
    EXPIRED,
    
    EXTERNALLY_PAID,
    
    PARTIALLY_PAID,
}
}

using System.Xml.Serialization;

namespace BelreVex.Cfe.Core.Pfe
{
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.pfe.com.uy/")]
public enum ErrorCode {
    
    [System.Xml.Serialization.XmlEnumAttribute("0")]
    Item0,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00001")]
    DpeError00001,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00002")]
    DpeError00002,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00003")]
    DpeError00003,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00004")]
    DpeError00004,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00005")]
    DpeError00005,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00006")]
    DpeError00006,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00007")]
    DpeError00007,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00008")]
    DpeError00008,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00009")]
    DpeError00009,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00010")]
    DpeError00010,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00011")]
    DpeError00011,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00012")]
    DpeError00012,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00013")]
    DpeError00013,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00014")]
    DpeError00014,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00015")]
    DpeError00015,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00016")]
    DpeError00016,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00017")]
    DpeError00017,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00018")]
    DpeError00018,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00019")]
    DpeError00019,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00020")]
    DpeError00020,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00021")]
    DpeError00021,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00022")]
    DpeError00022,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00023")]
    DpeError00023,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00024")]
    DpeError00024,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00025")]
    DpeError00025,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00100")]
    DpeError00100,
    
    [System.Xml.Serialization.XmlEnumAttribute("DPE-00101")]
    DpeError00101,
}
}

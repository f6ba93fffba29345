/*
 * Subclasses CFEDefType only to give it a CFE XML root element.
 */
namespace BelreVex.Cfe.Common.Xml.Types {
  using System.Xml.Serialization;
    
    
    /// <summary>
    /// XmlSerializer writes and expects this root name and namespace for CFE instances.
    /// </summary>
    [XmlRootAttribute("CFE", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class CFE : CFEDefType {
    }
}

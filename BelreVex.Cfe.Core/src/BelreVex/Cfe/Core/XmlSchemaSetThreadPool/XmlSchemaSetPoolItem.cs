/*
 * Pairs an XmlSchemaSet with a boolean flag; SchemaSetPools creates every item with the flag
 * false.
 */
using System.Xml.Schema;

namespace BelreVex.Cfe.Core.XmlSchemaSetThreadPool
{
    public class XmlSchemaSetPoolItem
    {
        #region Public properties

        public XmlSchemaSet xmlSchemaSet { get; set; }
        public bool utilizado { get; set; }

        #endregion
   }
}

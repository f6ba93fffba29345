/*
 * Extends SignedXml so that signature references can resolve through a wsu:Id attribute when the
 * standard id lookup returns null.
 */
using System.Xml;
using System.Security.Cryptography.Xml;
using BelreVex.Cfe.Common.Xml;
using SignedXml = System.Security.Cryptography.Xml.SignedXml;

namespace Reports
{
    internal class WsuSignedXml : SignedXml
    {
        public WsuSignedXml(XmlDocument aDocument) : base(aDocument)
        {
        }

        public WsuSignedXml(XmlElement aElem) : base(aElem)
        {
        }

        #region Overrides of SignedXml

        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            XmlElement elem = base.GetIdElement(doc, id);

            if (elem == null)
            {
                var nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace("wsu", XmlUtils.WsuNamespace);

                // Searches the whole document and takes the first element whose wsu:Id equals id;
                // no match yields null.
                elem = doc.SelectSingleNode("//*[@wsu:Id=\"" + id + "\"]", nsManager) as XmlElement;
            }

            return elem;
        }

        #endregion
    }
}

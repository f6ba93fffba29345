/*
 * Pairs a loaded CFE XML document with an adenda string, and both properties start as null.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System.Xml;

    public class CfeAdenda
    {
        public CfeAdenda()
        {
        }

        public XmlDocument CfeDocument { get; set; }       

        public string Adenda { get; set; }
    }
}

/*
 * Reads a web service user name and key from XML; Deserialize turns any failure into a null result
 * instead of an exception.
 */
namespace BelreVex.Cfe.Common.Inbox
{
    using System.Xml.Serialization;

    public class CredencialesServicioWeb
    {
        [XmlElement()]
        public string Usuario;

        [XmlElement()]
        public string Clave;


        public CredencialesServicioWeb()
        {
        }

        public static CredencialesServicioWeb Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CredencialesServicioWeb));

            try
            {
                System.IO.StringReader sr = new System.IO.StringReader(xml);
                return (CredencialesServicioWeb)serializer.Deserialize(sr);
            }
            catch
            {
                // Every exception lands here, so a null argument, malformed XML and a wrong root
                // element all look the same to the caller.
                return null;
            }
        }
    }
}

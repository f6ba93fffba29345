/*
 * Holds details about a client machine: software and framework versions, OS, IP, disk and SQL
 * database figures, MAC and processor ids, and certificate data. These are converted to and from
 * XML with XmlSerializer. Deserialize never throws.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    public class DatosConexionLibUcfe
    {
        [XmlElement]
        public string VersionUcfeCliente { get; set; }
        
        [XmlElement]
        public string SistemaOperativo { get; set; }
        
        [XmlElement]
        public string UltimaIP { get; set; }

        [XmlElement]
        public string VersionNetFramework { get; set; }
        
        [XmlElement]
        public decimal EspacioLibreEnDisco { get; set; }
        
        [XmlElement]
        public decimal EspacioOcupadoBaseSQL { get; set; }
        
        [XmlElement]
        public string VersionBaseSQL { get; set; }

        [XmlElement]
        public bool EsSQLExpress { get; set; }
        
        [XmlElement]
        public string DireccionMAC { get; set; }

        [XmlElement]
        public string IdProcesador { get; set; }

        /// <summary>
        /// Nullable so an unset value stays distinct from false.
        /// </summary>
        [XmlElement]
        public bool? TieneFirmaLocal { get; set; }

        [XmlElement]
        public DateTime? VencimientoCertificado { get; set; }

        public static DatosConexionLibUcfe Deserialize(string xml)
        {
            // The catch covers every exception, including malformed XML, a wrong root element and
            // a null string.
            try
            {
                var serializer = new XmlSerializer(typeof(DatosConexionLibUcfe));
                using (TextReader textReader = new StringReader(xml))
                {
                    return (DatosConexionLibUcfe)serializer.Deserialize(textReader);
                }
            }
            catch (Exception)
            {
               // After a failure, callers get an instance with null strings, zero decimals, false
               // flags and null nullables. This cannot be told apart from an empty document.
               return new DatosConexionLibUcfe();
            }
        }

        /// <summary>
        /// Output declares UTF-16 because StringWriter reports that encoding. Errors here are not
        /// caught.
        /// </summary>
        public string Serialize()
        {
            var serializer = new XmlSerializer(typeof(DatosConexionLibUcfe));
            StringBuilder builder = new StringBuilder();
            using (StringWriter textWriter = new StringWriter(builder))
            {
                serializer.Serialize(textWriter, this);
                return builder.ToString();
            }
        }
    }
}

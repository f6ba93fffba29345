/*
 * Holds nullable ids, a reference list and a description, and converts the object to and from XML
 * text with XmlSerializer, which reads the public read-write properties rather than the
 * DataContract attributes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.IO;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class DatosReciboElectronico : EntityBase
    {
        [DataMember]
        public int? IdCobrador { get; set; }

        [DataMember]
        public List<Entities.MovimientoPorComprobante> Referencias { get; set; }

        [DataMember]
        public int? IdCorreccion { get; set; }

		[DataMember]
		public string Descripcion { get ; set ; }

        public static DatosReciboElectronico Deserialize(string xml)
        {
            // Any failure, such as null input making StringReader throw or malformed XML, yields a
            // new empty instance, so callers cannot tell bad input from an empty record.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DatosReciboElectronico));
                using (StringReader sr = new StringReader(xml))
                    return (DatosReciboElectronico)serializer.Deserialize(sr);
            }
            catch (Exception ex)
            {
                return new DatosReciboElectronico();
            }
        }

        public string Serialize()
        {
            XmlSerializer xmlserializer = new XmlSerializer(typeof(DatosReciboElectronico));
            StringBuilder sb = new StringBuilder();
            // The writer appends into sb, so the text is read after Serialize completes;
            // exceptions from Serialize reach the caller.
            using (StringWriter writer = new StringWriter(sb))
            {
                xmlserializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}

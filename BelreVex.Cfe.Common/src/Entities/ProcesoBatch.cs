/*
 * Carries a batch job as a name, a Cfes string and a compressed flag, and round-trips it through
 * XML with XmlSerializer. Serialize writes this instance to a string, and Deserialize rebuilds an
 * instance from such a string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ProcesoBatch : EntityBase
	{
		#region Propiedades

		[DataMember]
		public string Nombre
		{
			get; set;
		}
		
		[DataMember]
		public string Cfes
		{
			get; set;
		}
		
		[DataMember]
		public bool Comprimido
		{
			get; set;
		}

		#endregion Propiedades

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the instance during
		/// Deserialize.
		/// </summary>
		public ProcesoBatch() { }
		
		public static ProcesoBatch Deserialize(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ProcesoBatch));
			using (System.IO.StringReader reader = new System.IO.StringReader(xml))
			{
				// XmlSerializer throws InvalidOperationException when the XML is malformed or its
				// root does not match ProcesoBatch.
				return (ProcesoBatch)serializer.Deserialize(reader);
			}
		}

		public string Serialize()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ProcesoBatch));
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			using (System.IO.StringWriter sw = new System.IO.StringWriter(sb))
			{
				serializer.Serialize(sw, this);
				// The StringWriter writes into sb, so sb already holds the whole document here.
				// Its UTF-16 encoding is what the XML declaration reports.
				return sb.ToString();
			}
		}
	}
}

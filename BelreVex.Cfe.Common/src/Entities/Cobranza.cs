using System;
using System.Text;

namespace BelreVex.Cfe.Common.Entities
{
	using System;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Runtime.Serialization;

	
	/// <summary>
	/// Class Cobranza.
	/// </summary>
	[DataContract]
	public class Cobranza: EntityBase
	{
	
	
		
		/// <summary>
		/// Initializes a new instance of the Cobranza class.
		/// </summary>
        public Cobranza()
		{
		}
		
	
	

	
		/// <summary>
		/// Gets or sets the NroLinRef.
		/// </summary>
		/// <value>The NroLinRef.</value>
		[DataMember]
		[XmlElement(IsNullable = true)]
		public string NroLinRef { get; set; }
	
		/// <summary>
		/// Gets or sets the Importe.
		/// </summary>
		/// <value>The Importe.</value>
		[DataMember]
		public decimal Importe { get; set; }
	
		/// <summary>
		/// Gets or sets the TipoCfe.
		/// </summary>
		/// <value>The TipoCfe.</value>
		[DataMember]
		[XmlElement(IsNullable = true)]
		public System.Nullable<int> TipoCfe { get; set; }
	
		/// <summary>
		/// Gets or sets the Serie.
		/// </summary>
		/// <value>The Serie.</value>
		[DataMember]
		[XmlElement(IsNullable = true)]
		public string Serie { get; set; }
	
		/// <summary>
		/// Gets or sets the Numero.
		/// </summary>
		/// <value>The Numero.</value>
		[DataMember]
		[XmlElement(IsNullable = true)]
		public System.Nullable<int> Numero { get; set; }
	
		/// <summary>
		/// Deserializes the specified XML.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>Cobranza.</returns>
		public static Cobranza Deserialize(string xml)
		{
			// Any failure, including malformed XML or a null input, is swallowed and yields an
			// empty Cobranza rather than an exception, so callers cannot tell bad input from a
			// record with default values.
			try
			{
				// XmlSerializer for the same type must be used on both sides; the
				// XmlElement(IsNullable = true) attributes make null fields round-trip as xsi:nil
				// elements instead of being dropped.
				var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Cobranza));
				using (System.IO.StringReader reader = new System.IO.StringReader(xml))
				{
					return (Cobranza)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return new Cobranza();
			}
		}

		/// <summary>
		/// Serializes the current object into an XML document.
		/// </summary>
		/// <returns>string XML value.</returns>
		public string Serialize()
		{
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Cobranza));
			var builder = new StringBuilder();
			using (System.IO.StringWriter writer = new System.IO.StringWriter(builder))
			{
				// StringWriter reports UTF-16, so the XML declaration written here names utf-16
				// regardless of how the string is later encoded.
				serializer.Serialize(writer, this);
				return builder.ToString();
			}
		}
	}
	
}

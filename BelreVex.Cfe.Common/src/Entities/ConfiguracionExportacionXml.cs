/*
 * Holds a company's export delivery settings: mail recipients, the FTP or SFTP target, and stored
 * encrypted passwords. It converts them to and from an XML string with XmlSerializer, and
 * Serialize and Deserialize work on the same public read/write properties.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

namespace BelreVex.Cfe.Common.Entities
{
	public class ConfiguracionExportacionXml
	{
		/// <summary>Name of the company parameter that holds the export settings (as 007 ExportarCFEController reads it).</summary>
		public const string CLAVE_PARAMETRO = "CONFIGURACION_EXPORTACION";

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to build instances during
		/// Deserialize.
		/// </summary>
		public ConfiguracionExportacionXml()
		{
		}
		
		/// <summary>
		/// With no arguments, each element takes its property's name.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute()]
		public bool EnviarExportacionPorMail { get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute()]
		public String DestinatariosMail { get; set; }

		[System.Xml.Serialization.XmlElementAttribute()]
		public bool EnviarExportacionPorFtp { get; set; }
				
		[System.Xml.Serialization.XmlElementAttribute()]
		public string FtpHost { get; set; }

		/// <summary>
		/// If the element is missing from the XML, the port deserializes as null.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute()]
		public int? FtpPort { get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute()]
		public string FtpUser { get; set; }

		/// <summary>
		/// This class only carries the encrypted password text; no encryption or decryption happens
		/// here.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute()]
		public string EncryptedFtpPassword { get; set; }

		[System.Xml.Serialization.XmlElementAttribute()]
		public String FtpFolder { get; set; }

		[System.Xml.Serialization.XmlElementAttribute()]
		public Boolean EsSftp { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public string EncryptedZipPassword { get; set; }

		#region Public functions

		/// <summary>
		/// Deserializes an XML string into a ConfiguracionExportacionXml object
		/// </summary>
		/// <param name="xml">String to deserialize</param>
		public static ConfiguracionExportacionXml Deserialize(string xml)
		{
			System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ConfiguracionExportacionXml));
			// A null xml makes StringReader throw ArgumentNullException, and malformed XML makes
			// Deserialize throw InvalidOperationException.
			using (StringReader myReader = new StringReader(xml))
			{
				return (ConfiguracionExportacionXml)xs.Deserialize(myReader);
			}
		}
		
		/// <summary>
		/// Serializes current ConfiguracionExportacionXml object into an XML string
		/// </summary>
		public string Serialize()
		{
			System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ConfiguracionExportacionXml));
			StringBuilder sb = new StringBuilder();
			// Because StringWriter reports UTF-16, the XML declaration produced says
			// encoding="utf-16".
			using (StringWriter myWriter = new StringWriter(sb)) 
			{
				xs.Serialize(myWriter, this);
				return sb.ToString();
			}
		}
		
		#endregion
	}
}

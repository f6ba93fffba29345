/*
 * Serializable certificate record with an id, integer validity bounds, serial number, description
 * and certificate text, and no logic of its own.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Under DataContract, only properties marked DataMember are serialized.
    /// </summary>
    [DataContract]
	public class CertificadoDgi
	{
		public CertificadoDgi()
		{
		}

		[DataMember]
		public long Id { get; set; }

		[DataMember]
		public Int32 ValidoDesde { get; set; }

		[DataMember]
		public Int32 ValidoHasta { get; set; }

		[DataMember]
		public string SerialNumber { get; set; }

		[DataMember]
		public string Descripcion { get; set; }

		[DataMember]
		public string Certificado { get; set; }
	}
}

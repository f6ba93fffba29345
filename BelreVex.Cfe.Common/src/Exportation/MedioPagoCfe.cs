/*
 * Describes one means-of-payment entry of a document, linked to it by type, series and number and
 * optionally by IdCfe, with its Codigo, Glosa, Valor and RucEmisor. It is marked for both
 * Serializable and data contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
	[Serializable]
	[DataContract]
	public class MedioPagoCfe
	{
		public MedioPagoCfe() { }

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string TipoCfe { get; set; }

		[DataMember]
		public string Serie { get; set; }

		/// <summary>
		/// Numero, IdCfe and Valor are nullable, so a record can lack the document link or the
		/// amount; code that reads them should check HasValue.
		/// </summary>
		[DataMember]
		public int? Numero { get; set; }

		[DataMember]
		public long? IdCfe { get; set; }

		[DataMember]
		public string Codigo { get; set; }

		[DataMember]
		public string Glosa { get; set; }

		[DataMember]
		public decimal? Valor { get; set; }

		[DataMember]
		public string RucEmisor { get; set; }
	}

}

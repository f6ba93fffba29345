/*
 * Holds three strings, Rut, NombreFantasia and RazonSocial, each a DataMember so data-contract
 * serialization includes it.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract()]
	public class EmisorReceptorFilter
	{

		[DataMember()]
		public string Rut { get; set; }

		[DataMember()]
		public string NombreFantasia { get; set; }

		[DataMember()]
		public string RazonSocial { get; set; }
	}
}

/*
 * Pairs an integer Id with the same three strings as EmisorReceptorFilter, all serialized as
 * data-contract members.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{

	[DataContract()]
	public class EmisorReceptorResumido
	{

		/// <summary>
		/// Unlike the strings, Id is 0 rather than null when unset.
		/// </summary>
		[DataMember()]
		public int Id { get; set; }

		[DataMember()]
		public string Rut { get; set; }

		[DataMember()]
		public string NombreFantasia { get; set; }

		[DataMember()]
		public string RazonSocial { get; set; }
	}
}

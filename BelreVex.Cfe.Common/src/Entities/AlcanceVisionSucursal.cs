/*
 * Data-contract record pairing a login with a company RUT and a branch id.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class AlcanceVisionSucursal
	{
		[DataMember]
		public string Login { get; set; }

		[DataMember]
		public string RutEmpresa { get; set; }

		[DataMember]
		public int IdSucursal { get; set; }
	}
}

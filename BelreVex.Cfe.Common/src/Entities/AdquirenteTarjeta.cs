/*
 * Card acquirer entity for data-contract serialization, matched by IdAdquirente alone and looked
 * up through EntityServices.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class AdquirenteTarjeta : EntityBase
	{
		public AdquirenteTarjeta()
		{}

		[DataMember]
		public string IdAdquirente { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		/// <summary>
		/// Only IdAdquirente is compared, so instances with different Nombre values are equal.
		/// </summary>
		public bool Equals(AdquirenteTarjeta other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.IdAdquirente == IdAdquirente;
		}
		public override int GetHashCode()
		{
			// Needs IdAdquirente set; a null value throws here.
			return IdAdquirente.GetHashCode();
		}

		public static AdquirenteTarjeta Get(string idAdquirente)
		{
			return EntityServices.GetAdquirenteTarjetaPorIdAdquirente(idAdquirente);
		}
	}
}

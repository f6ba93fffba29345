/*
 * Holds one user security policy as a serializable data-contract entity. It covers the password
 * composition minimums, password history and expiry, lockout after failed attempts, two-factor
 * requirements, periodic data verification and blocking of inactive users. Identity rests on Id
 * alone, so Equals and GetHashCode agree with each other. The static Get loads a stored policy by
 * its id through SecurityServices.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class PoliticaSeguridadUsuario : EntityBase
	{
		#region Propiedades

		[DataMember]
		public int Id
		{
			get; set;
		}

		[DataMember]
		public bool Habilitado
		{
			get; set;
		}

		[DataMember]
		public int LargoMinimoClave
		{
			get; set;
		}

		[DataMember]
		public int CantMinimaLetrasClave
		{
			get; set;
		}

		[DataMember]
		public int CantMinimaMinuscClave
		{
			get; set;
		}

		[DataMember]
		public int CantMinimaMayusClave
		{
			get; set;
		}

		[DataMember]
		public int CantMinimaDigitosClave
		{
			get; set;
		}

		[DataMember]
		public int CantMinimaSimbolosClave
		{
			get; set;
		}

		[DataMember]
		public int CantidadHistorialClaves
		{
			get; set;
		}

		[DataMember]
		public int DiasVencimientoClave
		{
			get; set;
		}

		[DataMember]
		public int CantidadErroresParaBloqueo
		{
			get; set;
		}

		[DataMember]
		public int DuracionBloqueoEnMinutos
		{
			get; set;
		}

		[DataMember]
		public bool RequiereAutDobleFactor
		{
			get; set;
		}

		[DataMember]
		public bool RequiereAutDobleFactorAdmin
		{
			get; set;
		}

		[DataMember]
		public bool VerificarDatos
		{
			get; set;
		}

		[DataMember]
		public int? DiasVerificacionDatos
		{
			get; set;
		}

		[DataMember]
		public bool BloqueoUsuariosInactivos
		{
			get; set;
		}

		[DataMember]
		public int? DiasBloqueoUsuariosInactivos
		{
			get; set;
		}
		
		[DataMember]
		public OrigenPoliticaSeguridadUsuario? OrigenPoliticaSeguridadUsuario
		{
			get; set;
		}

		#endregion Propiedades

		public PoliticaSeguridadUsuario() { }
		
		/// <summary>
		/// This is an overload typed to this class, not an override of object.Equals. It returns
		/// false for null and true when both Ids match, even if every rule differs: two policies
		/// with Id 5 but minimum lengths 8 and 12 compare equal.
		/// </summary>
		public bool Equals(PoliticaSeguridadUsuario other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.Id == Id;
		}

		public override int GetHashCode()
		{
			// Using the Id directly as the hash keeps it consistent with Equals, because equal Ids
			// always yield equal hashes.
			return Id;
		}
		
		public static PoliticaSeguridadUsuario Get(int id)
		{
			// Nothing is cached here, so each call goes back to SecurityServices for the policy.
			return SecurityServices.GetPoliticaSeguridadUsuario(id);
		}
	}
}

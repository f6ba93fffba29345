using System;

namespace BelreVex.Cfe.Common.Entities
{
	using System;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Runtime.Serialization;

	
	/// <summary>
	/// Class ComplementoFiscal.
	/// </summary>
	[DataContract]
	public class ComplementoFiscal: EntityBase
	{
		
		/// <summary>
		/// Initializes a new instance of the ComplementoFiscal class.
		/// </summary>
        public ComplementoFiscal()
		{
		}
		

	

		/// <summary>
		/// Gets or sets the IdCfeEmitido.
		/// </summary>
		/// <value>The IdCfeEmitido.</value>
		[DataMember]
		public long IdCfeEmitido { get; set; }
	
		/// <summary>
		/// Gets or sets the RucEmisor.
		/// </summary>
		/// <value>The RucEmisor.</value>
		[DataMember]
		public string RucEmisor { get; set; }
	
		/// <summary>
		/// Gets or sets the TipoDocMandante.
		/// </summary>
		/// <value>The TipoDocMandante.</value>
		[DataMember]
		public int TipoDocMandante { get; set; }
	
		/// <summary>
		/// Gets or sets the CodPais.
		/// </summary>
		/// <value>The CodPais.</value>
		[DataMember]
		public string CodPais { get; set; }
	
		/// <summary>
		/// Gets or sets the DocMandante.
		/// </summary>
		/// <value>The DocMandante.</value>
		[DataMember]
		public string DocMandante { get; set; }
	
		/// <summary>
		/// Gets or sets the Descripcion.
		/// </summary>
		/// <value>The Descripcion.</value>
		[DataMember]
		public string Descripcion { get; set; }
	
		/// <summary>
		/// Gets or sets the NombreMandante.
		/// </summary>
		/// <value>The NombreMandante.</value>
		[DataMember]
		public string NombreMandante { get; set; }

		/// <summary>
		/// Returns a boolean indicating whether the current Object is equal to another.
		/// </summary>
		/// <param name="other">The object to compare to</param>
		/// <returns>true if the objects are the same</returns>
		public bool Equals(ComplementoFiscal other)
		{
			// Equality rests on IdCfeEmitido alone, so two supplements for the same issued
			// document compare equal even when the principal fields differ.
			if (other == null) return false;

			// Reference check short-circuits the comparison when both sides are the same instance.
			if (this == other) return true;

			// GetHashCode uses the same key, keeping hashing consistent with this comparison;
			// changing one requires changing the other.
			return 
				other.IdCfeEmitido == this.IdCfeEmitido;
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>System.Int32.</returns>
		public override int GetHashCode() => this.IdCfeEmitido.GetHashCode();

		/// <summary>
		/// Gets the specified identifier.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <returns>ComplementoFiscal.</returns>
		public static ComplementoFiscal Get(int id) => null;

		/// <summary>
		/// Inserts this instance into the database.
		/// </summary>
		public void Insert()
		{
			// Persistence is delegated to EntityServices; IdCfeEmitido should already point at the
			// issued document before this runs, since it is the key this class compares on.
			EntityServices.InsertComplementoFiscal(this);
		}

		/// <summary>
		/// Updates the database with this instance.
		/// </summary>
		public void Update()
		{
		}
		
	}
	
}

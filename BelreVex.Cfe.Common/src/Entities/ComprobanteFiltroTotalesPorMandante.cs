using System;

namespace BelreVex.Cfe.Common.Entities
{
	using System;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Runtime.Serialization;

	
	/// <summary>
	/// Class ComprobanteFiltroTotalesPorMandante.
	/// </summary>
	[DataContract]
	public class ComprobanteFiltroTotalesPorMandante
	{
	

		
		/// <summary>
		/// Initializes a new instance of the ComprobanteFiltroTotalesPorMandante class.
		/// </summary>
		public ComprobanteFiltroTotalesPorMandante()
		{
		}
		
	

	
		/// <summary>
		/// Gets or sets the IdEmpresa.
		/// </summary>
		/// <value>The IdEmpresa.</value>
		[DataMember]
		public int IdEmpresa { get; set; }
	
		/// <summary>
		/// Gets or sets the FechaComprobanteDesde.
		/// </summary>
		/// <value>The FechaComprobanteDesde.</value>
		[DataMember]
		public System.DateTime FechaComprobanteDesde { get; set; }
	
		/// <summary>
		/// Gets or sets the FechaComprobanteHasta.
		/// </summary>
		/// <value>The FechaComprobanteHasta.</value>
		[DataMember]
		public System.DateTime FechaComprobanteHasta { get; set; }
	
		/// <summary>
		/// Gets or sets the TipoDocMandante.
		/// </summary>
		/// <value>The TipoDocMandante.</value>
		[DataMember]
		public Nullable<int> TipoDocMandante { get; set; }
	
		/// <summary>
		/// Gets or sets the DocMandante.
		/// </summary>
		/// <value>The DocMandante.</value>
		[DataMember]
		public string DocMandante { get; set; }
	}
	
}

using System;

namespace BelreVex.Cfe.Common.Entities
{
	using System;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Runtime.Serialization;

	
	/// <summary>
	/// Class CfeEmitidoFilterByTerminal.
	/// </summary>
	[DataContract]
	public class CfeEmitidoFilterByTerminal: CfeEmitidoFilter 
	{
	
	
		
		/// <summary>
		/// Initializes a new instance of the CfeEmitidoFilterByTerminal class.
		/// </summary>
        public CfeEmitidoFilterByTerminal() : base() 
		{
		}
		
	
	

	
		/// <summary>
		/// Gets or sets the FechaComprobanteFrom.
		/// </summary>
		/// <value>The FechaComprobanteFrom.</value>
		[DataMember]
		public System.Nullable<System.DateTime> FechaComprobanteFrom { get; set; }
	
		/// <summary>
		/// Gets or sets the FechaComprobanteTo.
		/// </summary>
		/// <value>The FechaComprobanteTo.</value>
		[DataMember]
		public System.Nullable<System.DateTime> FechaComprobanteTo { get; set; }
	
		/// <summary>
		/// Gets or sets the FechaFirmaFrom.
		/// </summary>
		/// <value>The FechaFirmaFrom.</value>
		[DataMember]
		public System.Nullable<System.DateTime> FechaFirmaFrom { get; set; }
	
		/// <summary>
		/// Gets or sets the FechaFirmaTo.
		/// </summary>
		/// <value>The FechaFirmaTo.</value>
		[DataMember]
		public System.Nullable<System.DateTime> FechaFirmaTo { get; set; }
	
		/// <summary>
		/// Gets or sets the HoraFrom.
		/// </summary>
		/// <value>The HoraFrom.</value>
		[DataMember]
		public System.Nullable<System.TimeSpan> HoraFrom { get; set; }
	
		/// <summary>
		/// Gets or sets the HoraTo.
		/// </summary>
		/// <value>The HoraTo.</value>
		[DataMember]
		public System.Nullable<System.TimeSpan> HoraTo { get; set; }
	
		/// <summary>
		/// Gets or sets the IdCaja.
		/// </summary>
		/// <value>The IdCaja.</value>
		[DataMember]
		public System.Nullable<int> IdCaja { get; set; }
	
		/// <summary>
		/// Gets or sets the IdSucursal.
		/// </summary>
		/// <value>The IdSucursal.</value>
		[DataMember]
		public System.Nullable<int> IdSucursal { get; set; }
	
		/// <summary>
		/// Gets or sets the IdEtiqueta.
		/// </summary>
		/// <value>The IdEtiqueta.</value>
		[DataMember]
		public System.Nullable<int> IdEtiqueta { get; set; }
	
		/// <summary>
		/// Gets or sets the CargarEtiquetasCfe.
		/// </summary>
		/// <value>The CargarEtiquetasCfe.</value>
		[DataMember]
		public bool CargarEtiquetasCfe { get; set; }
	
	}
	
}

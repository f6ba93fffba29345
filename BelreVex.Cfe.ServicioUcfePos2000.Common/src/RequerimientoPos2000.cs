namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Request for a card transaction on a Pos2000 terminal. Values travel as strings, as the
	/// terminal takes them (see RespuestaPos2000).
	/// </summary>
	[DataContract]
	public class RequerimientoPos2000
	{
		[DataMember]
		public string TipoTransaccion { get; set; }
		[DataMember]
		public string ImporteTotal { get; set; }
		[DataMember]
		public string ImportePropinaAdelanto { get; set; }
		[DataMember]
		public string ImporteDevolucionImpuestos { get; set; }
		[DataMember]
		public string Moneda { get; set; }
		[DataMember]
		public string Cuotas { get; set; }
		[DataMember]
		public string Plan { get; set; }
		[DataMember]
		public string NumeroFactura { get; set; }
	}
}

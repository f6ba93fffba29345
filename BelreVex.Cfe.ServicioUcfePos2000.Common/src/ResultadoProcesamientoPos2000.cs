namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// State of a Pos2000 transaction: its identifier (for ConsultarTransaccionPos2000 and
	/// CancelarTransaccionPos2000), its state, and the terminal's answer once processed.
	/// </summary>
	[DataContract]
	public class ResultadoProcesamientoPos2000
	{
		[DataMember]
		public Guid Identificador { get; set; }
		[DataMember]
		public EstadoTransaccionPos2000 Estado { get; set; }
		[DataMember]
		public RespuestaPos2000 Respuesta { get; set; }
	}
}

/*
 * Serves as a data-contract carrier for one response message and holds no logic. Every property is
 * a DataMember, so each one is serialized under the namespace declared below, with its property
 * name as the element name. Values are kept as raw strings, except for the int message type and
 * the byte array for the QR image. Dates, times and numbers therefore pass through unconverted.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Inbox
{
		/// <summary>
		/// This namespace must match the one on the other side, or DataContractSerializer will not
		/// bind the incoming elements to these properties.
		/// </summary>
		[DataContract(Namespace="http://www.cylarix.com/ucfe/inbox/webservice")]
    public class RespuestaDeUcfe
    {
				/// <summary>
				/// No Order is set, so DataContractSerializer writes and expects these elements in
				/// alphabetical order, not in the order they are declared.
				/// </summary>
				[DataMember]
				public int TipoMensaje {get;set;}

				[DataMember]
				public string Uuid {get;set;}

				[DataMember]
				public string TipoCfe {get;set;}

				[DataMember]
				public string Serie {get;set;}

				[DataMember]
				public string NumeroCfe {get;set;}

				[DataMember]
				public string IdReq {get;set;}

				[DataMember]
				public string HoraReq {get;set;}

				[DataMember]
				public string FechaReq {get;set;}

				[DataMember]
				public string CodRta {get;set;}

				[DataMember]
				public string CodTerminal {get;set;}

				[DataMember]
				public string CodComercio {get;set;}

				[DataMember]
				public string IdCae {get;set;}

				[DataMember]
				public string CaeNroDesde {get;set;}

				[DataMember]
				public string CaeNroHasta {get;set;}

				[DataMember]
				public string VencimientoCae {get;set;}

				[DataMember]
				public string RangoDesde {get;set;}

				[DataMember]
				public string RangoHasta {get;set;}

				[DataMember]
				public string Adenda {get;set;}

				[DataMember]
				public string Certificado {get;set;}

				[DataMember]
				public string EstadoSituacion {get;set;}

				[DataMember]
				public string XmlCfeFirmado {get;set;}

				[DataMember]
				public string DatosQr {get;set;}

				[DataMember]
				public string CertificadoParaFirmarCfe {get;set;}

				[DataMember]
				public string MensajeRta {get;set;}

				[DataMember]
				public string ClaveCertificadoFirma {get;set;}

				/// <summary>
				/// DataContractSerializer carries a byte array as base64 text inside its element.
				/// </summary>
				[DataMember]
				public byte[] ImagenQr {get;set;}

				[DataMember]
				public string CodigoSeguridad {get;set;}

				[DataMember]
				public string RutEmisor {get;set;}

				[DataMember]
				public string FechaFirma {get;set;}

				[DataMember]
				public string EstadoEnDgiCfeRecibido {get;set;}

				[DataMember]
				public string Etiquetas {get;set;}

				[DataMember]
				public string TipoNotificacion {get;set;}

		}
}

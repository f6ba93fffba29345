using System;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Información de entrada.
	/// </summary>
	[Serializable]
	public class Ackconsultacferecibidos {
		/// <summary>Datos CFE.</summary>
		[XmlArrayItem(ElementName="DatosCFE", IsNullable=false)]
		public DatosCfe[] ColeccionDatosCFE { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Información de entrada.
	/// </summary>
	[Serializable]
	public class Ackconsultaenvioscfe {
		/// <summary>Datos sobres.</summary>
		[XmlArrayItem(ElementName="DatosSobres", IsNullable=false)]
		public DatosSobre[] ColeccionDatosSobres { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Información de entrada.
	/// </summary>
	[Serializable]
	public class Ackconsultaenviosreporte {
		/// <summary>Datos de reportes.</summary>
		[XmlArrayItem(ElementName="DatosReporte", IsNullable=false)]
		public DatosReporte[] ColeccionDatosReporte { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Información de entrada.
	/// </summary>
	[Serializable]
	public class Ackconsultaenviossobre {
		/// <summary>Datos de reportes.</summary>
		[XmlArrayItem(ElementName="DatosSobre", IsNullable=false)]
		public DatosSobre[] ColeccionDatosSobre { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	///  Respuesta a consulta stado CFE.
	/// </summary>
	[Serializable]
	public class Ackconsultaestadocfe {
		/// <summary>Estado CFE.</summary>
		[XmlElement("EstadoCFE")]
		public string EstadoCfe { get; set; }
		/// <summary>Identificador del Emisor.</summary>
		[XmlElement("IdEmisor")]
		public long IdEmisor { get; set; }
		/// <summary>Identificador del Receptor.</summary>
		[XmlElement("IdReceptor")]
		public long IdReceptor { get; set; }
		/// <summary>Parámetros de consulta.</summary>
		[XmlElement("ParamConsulta")]
		public ParamConsulta ParamConsulta { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Respuesta diario.</summary>
	[Serializable, XmlRoot(Namespace="http://dgi.gub.uy", ElementName="WS_eFactura_Consultas.EFACCONSULTARRESPUESTAREPORTEResponse", IsNullable=false)]
	public class Ackrepdiario {
		/// <summary>Respuesta reporte.</summary>
		[XmlElement("Ackrepdiario")]
		public string RespuestaReporte { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Complemento de la información de contacto.</summary>
	[System.Runtime.Serialization.DataContract]
	public class ComplementoInformacionContacto {
		/// <summary>Id complemento.</summary>
		[XmlElement("Cmpl_Id")]
		[System.Runtime.Serialization.DataMember]
		public string Id;
		/// <summary>Descripción.</summary>
		[XmlElement("Cmpl_Dsc")]
		[System.Runtime.Serialization.DataMember]
		public string Descripcion;
		/// <summary>Valor contacto.</summary>
		[XmlElement("DomCmpl_Vlr")]
		[System.Runtime.Serialization.DataMember]
		public string Valor;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Resultado de la consulta.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class ResultadoConsultaQr {
		/// <summary>Indica si is exitoso.</summary>
		[System.Runtime.Serialization.DataMember]
		public bool Ok;
		/// <summary>
		/// The summary sits after the attribute, so documentation tools do not attach it to
		/// Mensaje.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		/// <summary>Mensaje resltante.</summary>
		public string Mensaje;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Consulta RUT.
	/// </summary>
	[Serializable, XmlRoot(Namespace="DGI_Modernizacion_Consolidado", ElementName="WS_PersonaGetActEmpresarial.ExecuteResponse", IsNullable=false)]
	public class ConsultaRutRsp {
		/// <summary>Datod.</summary>
		[XmlElement("Data")]
		public string Datos { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Resultado de CCEEEE.
	/// </summary>
	[Serializable, XmlRoot(Namespace="http://dgi.gub.uy", IsNullable=false)]
	public class Dataout {
		/// <summary>Resultado CCEEEE.</summary>
		[XmlElement("xmlData")]
		public string XmlData { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Datos de un CFE.
	/// </summary>
	[Serializable]
	public class DatosCfe {
		/// <summary>Tipo CFE.</summary>
		[XmlElement("TipoCFE")]
		public short TipoCfe { get; set; }
		/// <summary>Serie.</summary>
		[XmlElement("Serie")]
		public string Serie { get; set; }
		/// <summary>Número.</summary>
		[XmlElement("Nro")]
		public int Numero { get; set; }
		/// <summary>RUT emisor.</summary>
		[XmlElement("RucEmisor")]
		public string RucEmisor;
		/// <summary>Estado CFE.</summary>
		[XmlElement("Estado")]
		public string Estado { get; set; }
		/// <summary>Fecha y hora respuesta.</summary>
		[XmlElement("FechaHora")]
		public DateTime FechaHora { get; set; }
		/// <summary>Moneda transacción.</summary>
		[XmlElement("Moneda")]
		public string Moneda;
		/// <summary>Total neto.</summary>
		[XmlElement("TotalNeto")]
		public double TotalNeto;
		/// <summary>Total IVA.</summary>
		[XmlElement("TotalIva")]
		public double TotalIva;
		/// <summary>Monto total.</summary>
		[XmlElement("MontoTotal")]
		public double MontoTotal;
		/// <summary>Total retenido.</summary>
		[XmlElement("TotalRetenido")]
		public double TotalRetenido;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Datos de Reporte.
	/// </summary>
	[Serializable]
	public class DatosReporte {
		/// <summary>Identificador del emisor.</summary>
		[XmlElement("IdEmisor")]
		public long IdEmisor { get; set; }
		/// <summary>Identificador del receptor.</summary>
		[XmlElement("IdReceptor")]
		public long IdReceptor { get; set; }
		/// <summary>Fecha hora de recepción.</summary>
		[XmlElement("FechaHoraRecepcion")]
		public DateTime FechaHoraRecepcion { get; set; }
		/// <summary>Estado.</summary>
		[XmlElement("Estado")]
		public string Estado { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Datos de un sobre.
	/// </summary>
	[Serializable]
	public class DatosSobre {
		/// <summary>Estado del sobre.</summary>
		[XmlElement("EstadoSobre")]
		public string EstadoSobre { get; set; }
		/// <summary>Fecha hora del sobre.</summary>
		[XmlElement("FechaHoraSobre")]
		public DateTime FechaHoraSobre { get; set; }
		/// <summary>Identificador del emisor.</summary>
		[XmlElement("IdEmisor")]
		public long IdEmisor { get; set; }
		/// <summary>Identificador del receptor.</summary>
		[XmlElement("IdReceptor")]
		public long IdReceptor { get; set; }
		/// <summary>Parámetros de consulta.</summary>
		[XmlElement("ParamConsulta")]
		public ParamConsulta ParamConsulta { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Respuesta de la DGI.</summary>
	[Serializable, XmlRoot(Namespace="http://dgi.gub.uy/faults", IsNullable=false)]
	public class GenericFault {
		/// <summary>Respuesta.</summary>
		[XmlArrayItem(ElementName="Respuesta", IsNullable=false)]
		public RespuestaDgi2[] Respuestas { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Parámetros de consulta.</summary>
	[Serializable]
	public class ParamConsulta {
		/// <summary>Token.</summary>
		[XmlElement("Token")]
		public string Token { get; set; }
		/// <summary>Fecha y hora.</summary>
		[XmlElement("Fechahora")]
		public DateTime Fechahora { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Respuesta DGI.
	/// </summary>
	[Serializable]
	public class RespuestaDgi2 {
		/// <summary>Código.</summary>
		[XmlElement("Codigo")]
		public string Codigo { get; set; }
		/// <summary>Descripción.</summary>
		[XmlElement("Descripcion")]
		public string Descripcion { get; set; }
		/// <summary>Detalle.</summary>
		[XmlElement("Detalle")]
		public string Detalle { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Dirección fiscal del establecimiento de ubicación principal.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class DomicilioFiscalLocalPrincipal {
		/// <summary>Código del contribuyente en la DGI (número de sucursal).</summary>
		[XmlElement("Local_Sec_Nro")]
		[System.Runtime.Serialization.DataMember]
		public string CodigoCasaDgi;
		/// <summary>Nombre de fantasía.</summary>
		[XmlElement("Local_Nom_Fnt")]
		[System.Runtime.Serialization.DataMember]
		public string LocalNombreFantasia;
		/// <summary>Id. del tipo de local.</summary>
		[XmlElement("TipoLocal_Id")]
		[System.Runtime.Serialization.DataMember]
		public string TipoLocalId;
		/// <summary>Descripción del tipo de local.</summary>
		[XmlElement("TipoLocal_Dsc")]
		[System.Runtime.Serialization.DataMember]
		public string TipoLocalDescripcion;
		/// <summary>Fecha de inicio actividad (Solo en local principal o sucursales rut).</summary>
		[XmlElement("Local_Fec_Ini")]
		[System.Runtime.Serialization.DataMember]
		public string LocalFechaInicio;
		/// <summary>Id tipo de domicilio.</summary>
		[XmlElement("TipoDom_Id")]
		[System.Runtime.Serialization.DataMember]
		public string TipoDomicilioId;
		/// <summary>Descripción tipo de domicilio.</summary>
		[XmlElement("TipoDom_Des")]
		[System.Runtime.Serialization.DataMember]
		public string TipoDomicilioDescripcion;
		/// <summary>Id calidad de ocupación.</summary>
		[XmlElement("CalOcup_id")]
		[System.Runtime.Serialization.DataMember]
		public string CalidadOcupacion;
		/// <summary>Descripción calidad de ocupación.</summary>
		[XmlElement("Calocup_Des")]
		[System.Runtime.Serialization.DataMember]
		public string CalidadOcupacionDescripcion;
		/// <summary>Id territorio codificado.</summary>
		[XmlElement("TerCod_Id")]
		[System.Runtime.Serialization.DataMember]
		public string TerCodId;
		/// <summary>Descripción de la localidad codificada.</summary>
		[XmlElement("Tercod_Des")]
		[System.Runtime.Serialization.DataMember]
		public string TerCodDescripcion;
		/// <summary>Código de la calle.</summary>
		[XmlElement("Calle_id")]
		[System.Runtime.Serialization.DataMember]
		public string CalleId;
		/// <summary>Descripción de la calle.</summary>
		[XmlElement("Calle_Nom")]
		[System.Runtime.Serialization.DataMember]
		public string CalleNombre;
		/// <summary>Número de puerta.</summary>
		[XmlElement("Dom_Pta_Nro")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioPuertaNumero;
		/// <summary>BIS de la dirección.</summary>
		[XmlElement("Dom_Bis_Flg")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioEsBis;
		/// <summary>Número de apartamento.</summary>
		[XmlElement("Dom_Ap_Nro")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioApartamentoNumero;
		/// <summary>Id. de localidad.</summary>
		[XmlElement("Loc_Id")]
		[System.Runtime.Serialization.DataMember]
		public string LocalidadId;
		/// <summary>Descripción de localidad.</summary>
		[XmlElement("Loc_Nom")]
		[System.Runtime.Serialization.DataMember]
		public string LocalidadNombre;
		/// <summary>Código de departamento.</summary>
		[XmlElement("Dpto_Id")]
		[System.Runtime.Serialization.DataMember]
		public string DepartamentoId;
		/// <summary>Descripción del departamento.</summary>
		[XmlElement("Dpto_Nom")]
		[System.Runtime.Serialization.DataMember]
		public string DepartamentoNombre;
		/// <summary>Código postal.</summary>
		[XmlElement("Dom_Pst_Cod")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioCodigoPostal;
		/// <summary>Comentarios de dirección.</summary>
		[XmlElement("Dom_Coment")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioComentarios;
		/// <summary>Código de error.</summary>
		[XmlElement("Dom_Err_Cod")]
		[System.Runtime.Serialization.DataMember]
		public string DomicilioErrCod;
		/// <summary>Colección de contactos.</summary>
		[XmlArrayItem(ElementName="WS_Domicilio.WS_DomicilioItem.Contacto", IsNullable=false)]
		[XmlArray("Contactos")]
		[System.Runtime.Serialization.DataMember]
		public InformacionContacto[] Contactos;
		/// <summary>Colección de complementos.</summary>
		[XmlArrayItem(ElementName="WS_Domicilio.WS_DomicilioItem.Complemento", IsNullable=false)]
		[XmlArray("Complementos")]
		[System.Runtime.Serialization.DataMember]
		public ComplementoInformacionContacto[] Complementos;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Información de contacto.</summary>
	[System.Runtime.Serialization.DataContract]
	public class InformacionContacto {
		/// <summary>ID de contacto.</summary>
		[XmlElement("TipoCtt_Id")]
		[System.Runtime.Serialization.DataMember]
		public string Tipo;
		/// <summary>Descripción del contacto (ID 30- Telex anterior 12/10/13 se sustituyó por Teléfonos anterior 04/06/2013).</summary>
		[XmlElement("TipoCtt_Des")]
		[System.Runtime.Serialization.DataMember]
		public string Descripcion;
		/// <summary>Valor contacto.</summary>
		[XmlElement("DomCtt_Val")]
		[System.Runtime.Serialization.DataMember]
		public string Valor;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Información sobre lo consultado, emitido por la DGI
	/// </summary>
	[XmlRoot(Namespace="DGI_Modernizacion_Consolidado", ElementName="WS_PersonaActEmpresarial", IsNullable=false)]
	[System.Runtime.Serialization.DataContract]
	public class PersonaActEmpresarial {
		/// <summary>Rut (nota que también existe en DomicilioFiscalLocalPrincipal).</summary>
		[XmlElement("RUT")]
		[System.Runtime.Serialization.DataMember]
		public string Rut;
		/// <summary>Denominación de la empresa.</summary>
		[XmlElement]
		[System.Runtime.Serialization.DataMember]
		public string Denominacion;
		/// <summary>Nombre de fantasía.</summary>
		[XmlElement]
		[System.Runtime.Serialization.DataMember]
		public string NombreFantasia;
		/// <summary>Tipo de entidad.</summary>
		[XmlElement]
		[System.Runtime.Serialization.DataMember]
		public string TipoEntidad;
		/// <summary>Descripción del tipo de entidad.</summary>
		[XmlElement]
		[System.Runtime.Serialization.DataMember]
		public string DescripcionTipoEntidad;
		/// <summary>Estado de la actividad.</summary>
		[XmlElement]
		[System.Runtime.Serialization.DataMember]
		public string EstadoActividad;
		/// <summary>Fecha de inicio de actividad.</summary>
		[XmlElement("FechaInicioActivdad")]
		[System.Runtime.Serialization.DataMember]
		public string FechaInicioActividad;
		/// <summary>Dirección fiscal del local principal (trae el de cada sucursal no necesariamente el de la empresa).</summary>
		[XmlArrayItem(ElementName="WS_PersonaActEmpresarial.WS_DomFiscalLocPrincipalItem", IsNullable=false)]
		[XmlArray("WS_DomFiscalLocPrincipal")]
		[System.Runtime.Serialization.DataMember]
		public DomicilioFiscalLocalPrincipal[] DomicilioFiscalLocalPrincipal;
		/// <summary>Giros comerciales que realiza el contribuyente.</summary>
		[XmlArrayItem(ElementName="WS_PersonaActEmpresarial.WS_PersonaActividadesItem", IsNullable=false)]
		[XmlArray("WS_PersonaActividades")]
		[System.Runtime.Serialization.DataMember]
		public GiroComercial[] GirosComerciales;
		/// <summary>Deserializa el objeto.</summary>
		public static PersonaActEmpresarial Deserialize(string xml) {
			// XmlSerializer reads the root element name and namespace from the XmlRoot attribute
			// above, so input whose root differs from WS_PersonaActEmpresarial in
			// DGI_Modernizacion_Consolidado fails to deserialize.
			var serializer = new XmlSerializer(typeof(PersonaActEmpresarial));
			// A null xml makes the StringReader constructor throw ArgumentNullException, and
			// malformed XML makes Deserialize throw InvalidOperationException; neither is caught
			// here.
			using (var stringReader = new StringReader(xml))
				return (PersonaActEmpresarial)serializer.Deserialize(stringReader);
		}
		/// <summary>Serializa el objeto.</summary>
		public string Serialize() {
			// The same root name and namespace are written back, so this output is in the shape
			// Deserialize accepts.
			var serializer = new XmlSerializer(typeof(PersonaActEmpresarial));
			// Writing into a StringBuilder through StringWriter makes the XML declaration claim
			// UTF-16, whatever encoding the string is sent in later.
			var sb = new System.Text.StringBuilder();
			// Disposing the writer before ToString is harmless here, since the StringBuilder keeps
			// its contents.
			using (var stringWriter = new StringWriter(sb))
				serializer.Serialize(stringWriter, this);
			return sb.ToString();
		}
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>Giro comercial.</summary>
	[System.Runtime.Serialization.DataContract]
	public class GiroComercial {
		/// <summary>Código de giro.</summary>
		[XmlElement("GiroCod")]
		[System.Runtime.Serialization.DataMember]
		public string CodigoGiro;
		/// <summary>Nombre del giro.</summary>
		[XmlElement("GiroNom")]
		[System.Runtime.Serialization.DataMember]
		public string NombreGiro;
		/// <summary>Fecha de inicio del giro.</summary>
		[XmlElement("GiroFec_Ini")]
		[System.Runtime.Serialization.DataMember]
		public DateTime? FechaInicioGiro;
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Indica que una respuesta de DGI indicó error
	/// </summary>
	[Serializable]
	public class DgiRespuestasException : ApplicationException {
		/// <summary>
		/// Set only in the constructor and never replaced, so Respuestas always returns the
		/// instance passed in, which may be null.
		/// </summary>
		readonly RespuestasDgi _respuestas;
		/// <summary>Inicializa una instancia.</summary>
		public DgiRespuestasException(string message, RespuestasDgi respuestas) : base(message) {
            // No null check is made, so code that reads Respuestas must handle null.
            _respuestas = respuestas;
		}
		/// <summary>Respuestas de DGI.</summary>
		public RespuestasDgi Respuestas {
			// This field is not written by any ISerializable constructor or GetObjectData here, so
			// it may not survive when the exception is serialized across a boundary.
			get { return _respuestas; }
		}
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Respuesta de la DGI.
	/// </summary>
	[Serializable]
	public class RespuestaDgi {
		/// <summary>Código.</summary>
		[XmlElement("codigo")]
		public string Codigo { get; set; }
		/// <summary>Descripción.</summary>
		[XmlElement("descripcion")]
		public string Descripcion { get; set; }
		/// <summary>Detalle.</summary>
		[XmlElement("detalle")]
		public string Detalle { get; set; }
	}
}
namespace BelreVex.Cfe.Common.Dgi {
	/// <summary>
	/// Colección de respuestas de la DGI.
	/// </summary>
	[Serializable, XmlRoot("Respuestas")]
	public class RespuestasDgi {
		/// <summary>Respuestas.</summary>
		[XmlElement("Respuesta")]
		public RespuestaDgi[] Respuestas { get; set; }

		/// <summary>Serializa el objeto.</summary>
		public string Serialize() {
			// XmlRoot("Respuestas") sets the root element name, with no namespace, and each array
			// item is written as a repeated Respuesta element with no wrapper.
			var serializer = new XmlSerializer(typeof(RespuestasDgi));
			var sb = new System.Text.StringBuilder();
			// As in PersonaActEmpresarial.Serialize, the declaration will name UTF-16 because the
			// target is a string.
			using (var stringWriter = new StringWriter(sb))
				serializer.Serialize(stringWriter, this);
			// An empty or null Respuestas array still gives a root Respuestas element with no
			// children.
			return sb.ToString();
		}
	}
}

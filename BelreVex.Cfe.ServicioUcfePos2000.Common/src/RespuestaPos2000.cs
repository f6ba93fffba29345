namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
	using System.Runtime.Serialization;
	using System.Security;
	using System.Text;

	/// <summary>
	/// Holds one POS response as a set of raw text fields. AnalizarDesdeMensajePos fills them from
	/// a split message by fixed position, and ToXml writes the filled ones back out as XML
	/// elements. Every field is kept as a string, so amounts, dates and codes keep whatever
	/// formatting the message carried; nothing here parses or validates them.
	/// </summary>
	[DataContract]
	public class RespuestaPos2000
	{

		/// <summary>
		/// The setters are private, so values arrive only through AnalizarDesdeMensajePos or
		/// through data-contract deserialization, which can write private setters. A field that was
		/// missing or empty in the message stays null.
		/// </summary>
		[DataMember]
		public string IdentificacionMensaje { get; private set; }
		[DataMember]
		public string TipoTransaccion { get; private set; }
		[DataMember]
		public string NumeroTerminal { get; private set; }
		[DataMember]
		public string CodigoComerio { get; private set; }
		[DataMember]
		public string ImporteTotal { get; private set; }
		[DataMember]
		public string ImportePropinaAdelanto { get; private set; }
		[DataMember]
		public string ImporteDevolucionImpuestos { get; private set; }
		[DataMember]
		public string Moneda { get; private set; }
		[DataMember]
		public string MesesDiferidos { get; private set; }
		[DataMember]
		public string Cuotas { get; private set; }
		[DataMember]
		public string Plan { get; private set; }
		[DataMember]
		public string Documento { get; private set; }
		[DataMember]
		public string NumeroFactura { get; private set; }
		[DataMember]
		public string DevolucionImpuesto { get; private set; }
		[DataMember]
		public string Ticket { get; private set; }
		[DataMember]
		public string Lote { get; private set; }
		[DataMember]
		public string DatosAdicionales { get; private set; }
		[DataMember]
		public string CodigoAutorizacion { get; private set; }
		[DataMember]
		public string CodigoRespuesta { get; private set; }
		[DataMember]
		public string IdAdquirente { get; private set; }
		[DataMember]
		public string CodigoEmisor { get; private set; }
		[DataMember]
		public string NumeroTarjeta { get; private set; }
		[DataMember]
		public string FechaVencimiento { get; private set; }
		[DataMember]
		public string TipoIngresoTarjeta { get; private set; }
		[DataMember]
		public string FechaTransaccion { get; private set; }
		[DataMember]
		public string HoraTransaccion { get; private set; }
		[DataMember]
		public string TicketOriginal { get; private set; }
		[DataMember]
		public string FechaOriginal { get; private set; }
		[DataMember]
		public string EmvApplicationName { get; private set; }
		[DataMember]
		public string EmvApplicationIdentifier { get; private set; }
		[DataMember]
		public string TipoDeCuenta { get; private set; }
		[DataMember]
		public string NombreTarjetahabiente { get; private set; }

		/// <summary>
		/// Strips every NUL character wherever it sits in the value and leaves all other
		/// characters, spaces included, untouched; for example "0012\0\0" becomes "0012". A field
		/// made only of NULs becomes an empty string rather than null, and ToXml then skips it just
		/// as it skips null.
		/// </summary>
		private static string RemoverCaracteresInvalidos(string campo)
		{
			// Null passes straight through as null. The parser never sends null here, since it
			// checks IsNullOrEmpty before calling.
			if (campo == null)
				return null;

			// Replace returns a new string, so the element of the incoming array keeps its NUL
			// characters.
			return campo.Replace("\0", string.Empty);
		}

		/// <summary>
		/// Maps a response code to a short uppercase text and, through descripcion, to a longer
		/// explanation. Matching uses exact, case-sensitive string equality, so "ct" does not match
		/// "CT". The checks run top to bottom and the first matching block returns. A code without
		/// a match returns "RECHAZADA " followed by the code; for example "99" gives "RECHAZADA 99"
		/// with descripcion null.
		/// </summary>
		private static string TraducirÇodigoRespuesta(string codigoRespuesta, string codigoAutorizacion, out string descripcion)
		{
			// An out parameter must be assigned on every path. Starting at null means any code
			// without a description comes back with descripcion null.
			descripcion = null;
			// Only code "00" uses the authorization code. "00" with "123456" returns "APROBADA
			// 123456", while a null or empty authorization returns plain "APROBADA". Codes "11"
			// and "85" also return "APROBADA" but never append the authorization.
			if (codigoRespuesta == "00")
			{
				descripcion = "Aprobado";
				if (string.IsNullOrEmpty(codigoAutorizacion))
					return string.Format("APROBADA");
				else
					return string.Format("APROBADA {0}", codigoAutorizacion);
			}
			// Both "01" and "02" share one text and one description.
			if (codigoRespuesta == "01" || codigoRespuesta == "02")
			{
				descripcion = "Contacte al emisor, en caso de ser aprobada realizar operación Off Line";
				return "PEDIR AUTORIZACION";
			}
			if (codigoRespuesta == "03")
			{
				descripcion = "Comercio inválido";
				return "COMERCIO INVALIDO";
			}
			if (codigoRespuesta == "04")
			{
				descripcion = "Retener tarjeta";
				return "RETENER TARJETA";
			}
			if (codigoRespuesta == "05")
			{
				descripcion = "Transacción negada";
				return "DENEGADA";
			}
			if (codigoRespuesta == "06")
			{
				descripcion = "Error (utilizado en transferencia de archivos)";
				// Code "06" returns "N/A" rather than a text starting with RECHAZADA.
				return "N/A";
			}
			if (codigoRespuesta == "07")
			{
				descripcion = "Retenga y llame";
				return "RETENGA Y LLAME";
			}
			if (codigoRespuesta == "08")
			{
				// "08" is approved with its own text and, unlike "00", ignores the authorization
				// code.
				descripcion = "Aprobado EMV (Mastercard)";
				return "APROBADA EMV";
			}
			if (codigoRespuesta == "10")
			{
				descripcion = "Aprobado sólo la Venta, no el Adelanto";
				return "APROBADO SOLO VENTA";
			}
			if (codigoRespuesta == "11")
			{
				descripcion = "Aprobado";
				return "APROBADA";
			}
			if (codigoRespuesta == "12")
			{
				descripcion = "Transacción inválida";
				return "TRANSAC. INVALIDA";
			}
			if (codigoRespuesta == "13")
			{
				descripcion = "Monto inválido";
				return "MONTO INVALIDO";
			}
			if (codigoRespuesta == "14")
			{
				descripcion = "Tarjeta inválida o cédula no corresponde con titular";
				return "TARJETA INVALIDA";
			}
			if (codigoRespuesta == "21")
			{
				descripcion = "No se tomó acción (reversas y anulaciones)";
				return "NO EXISTE ORIGINAL";
			}
			if (codigoRespuesta == "25")
			{
				descripcion = "No existe original, registro no encontrado en el archivo de transacciones";
				return "NO EXISTE ORIGINAL";
			}
			if (codigoRespuesta == "30")
			{
				descripcion = "Error en formato del mensaje";
				return "ERROR EN FORMATO";
			}
			if (codigoRespuesta == "38")
			{
				descripcion = "Denegada, excede cantidad de reintentos de PIN permitida";
				return "EXCEDE ING. DE PIN";
			}
			if (codigoRespuesta == "41")
			{
				descripcion = "Tarjeta perdida, retener";
				return "PERDIDA, RETENER";
			}
			if (codigoRespuesta == "43")
			{
				descripcion = "Tarjeta robada, retener";
				return "ROBADA, RETENER";
			}
			if (codigoRespuesta == "45")
			{
				descripcion = "Tarjeta inhabilitada para operar en cuotas";
				return "NO OPERA EN CUOTAS";
			}
			if (codigoRespuesta == "46")
			{
				descripcion = "Tarjeta no vigente";
				return "TARJETA NO VIGENTE";
			}
			if (codigoRespuesta == "47")
			{
				descripcion = "PIN requerido";
				return "PIN REQUERIDO";
			}
			if (codigoRespuesta == "48")
			{
				descripcion = "Excede cantidad máxima de cuotas permitidas";
				return "EXCEDE MAX. CUOTAS";
			}
			if (codigoRespuesta == "49")
			{
				descripcion = "Error en formato de fecha de expiración";
				return "ERROR FECHA VENCIM";
			}
			if (codigoRespuesta == "50")
			{
				descripcion = "Monto ingresado en entrega supera limite";
				return "ENTREGA SUPERA LIM";
			}
			if (codigoRespuesta == "51")
			{
				descripcion = "Sin disponible";
				return "SALDO INSUFICIENTE";
			}
			if (codigoRespuesta == "53")
			{
				descripcion = "Cuenta inexistente";
				return "CTA. INEXISTENTE";
			}
			if (codigoRespuesta == "54")
			{
				descripcion = "Tarjeta vencida";
				return "TARJETA VENCIDA";
			}
			if (codigoRespuesta == "55")
			{
				descripcion = "PIN incorrecto";
				return "PIN INCORRECTO";
			}
			if (codigoRespuesta == "56")
			{
				descripcion = "Emisor no habilitado en el sistema";
				return "TARJ. NO HABILITADA";
			}
			if (codigoRespuesta == "57")
			{
				descripcion = "Transacción no permitida a esta tarjeta";
				return "TRANS.NO PERMITIDA";
			}
			if (codigoRespuesta == "58")
			{
				descripcion = "Servicio inválido. Transacción no permitida a la terminal";
				return "SERVICIO INVALIDO";
			}
			if (codigoRespuesta == "61")
			{
				descripcion = "Excede monto límite de actividad - Contacte al emisor";
				return "EXCEDE MONTO LIMIT";
			}
			if (codigoRespuesta == "65")
			{
				descripcion = "Límite de actividad excedido – Contacte al emisor";
				return "EXCEDE LIM.TARJETA";
			}
			if (codigoRespuesta == "76")
			{
				descripcion = "Solicitar autorización telefónica, en caso de ser aprobada, cargar el código obtenido y dejar operación en OFFLINE";
				return "LLAMAR AL EMISOR";
			}
			if (codigoRespuesta == "77")
			{
				descripcion = "Error en plan/cuotas";
				return "ERROR PLAN/CUOTAS";
			}
			if (codigoRespuesta == "85")
			{
				descripcion = "Aprobado";
				return "APROBADA";
			}
			if (codigoRespuesta == "89")
			{
				descripcion = "Terminal inválida";
				return "TERMINAL INVALIDA";
			}
			if (codigoRespuesta == "91")
			{
				descripcion = "Emisor no responde";
				return "EMISOR NO RESPONDE";
			}
			if (codigoRespuesta == "94")
			{
				descripcion = "Número de secuencia duplicado, repita incrementando en uno el system trace";
				return "NRO. SEC.DUPLICADO";
			}
			if (codigoRespuesta == "95")
			{
				descripcion = "Diferencia en el cierre de transacciones, inicie Batch Upload";
				return "RE-TRANSMITIENDO";
			}
			if (codigoRespuesta == "96")
			{
				descripcion = "Error de sistema";
				return "ERROR EN SISTEMA";
			}
			// The two-letter codes from CT through EE set only the description and do not return,
			// so they fall through to the final line. For example "TO" yields "RECHAZADA TO" with
			// descripcion "TimeOut Ingreso Tarjeta". Each of these ifs compares against a
			// different literal, so at most one assigns and no later check overwrites it.
			if (codigoRespuesta == "CT")
				descripcion = "Cancelación Transacción";
			if (codigoRespuesta == "TO")
				descripcion = "TimeOut Ingreso Tarjeta";
			if (codigoRespuesta == "EI")
				descripcion = "Error en Información enviada al PinPad";
			if (codigoRespuesta == "EB")
				descripcion = "Error en Batch (Lote)";
			if (codigoRespuesta == "TN")
				descripcion = "Tarjeta Incorrecta en Offline (ùltimos N dígitos)";
			if (codigoRespuesta == "LL")
				descripcion = "Lote Lleno";
			if (codigoRespuesta == "LV")
				descripcion = "Lote Vacío";
			if (codigoRespuesta == "EC")
				descripcion = "Error en Cierre de lote";
			if (codigoRespuesta == "EE")
				descripcion = "Error Rutinas EMV";
			// "OF" is the only two-letter code that returns its own text, "APROBADA OFFLINE".
			if (codigoRespuesta == "OF")
			{
				descripcion = "Aprobación Offline";
				return "APROBADA OFFLINE";
			}
			// Reached by every code not returned above, including those given only a description.
			// string.Format renders a null code as empty text, giving "RECHAZADA " with
			// descripcion null.
			return string.Format("RECHAZADA {0}", codigoRespuesta);
		}

		/// <summary>
		/// Builds a response from an already split message in which position 3 holds the first
		/// field and positions 0 to 2 are never read. Each later position maps to one property in
		/// declaration order, up to position 34, and elements beyond 34 are ignored. A short array
		/// is accepted: positions past its end leave their properties null, so a 22-element array
		/// fills positions 3 through 21 only. A null array throws NullReferenceException at the
		/// first Length check.
		/// </summary>
		internal static RespuestaPos2000 AnalizarDesdeMensajePos(string[] campos)
		{
			// The new instance starts with every property null; only positions that are present
			// and non-empty overwrite that.
			var resultado = new RespuestaPos2000();

			// Las posiciones quedan definidadas por el PT que voy a enviar, 
			// no deberían cambiar, ya que sería un cambio muy brusco para quien 
			// integrara todo esto.

			if (campos.Length > 3 && !string.IsNullOrEmpty(campos[3]))
				resultado.IdentificacionMensaje = RemoverCaracteresInvalidos(campos[3]);

			// Every block repeats one pattern. The length test keeps the index in range, so a
			// short array never raises IndexOutOfRangeException. The emptiness test leaves the
			// property null instead of "", so absent and empty fields look the same to ToXml.
			if (campos.Length > 4 && !string.IsNullOrEmpty(campos[4]))
				resultado.TipoTransaccion = RemoverCaracteresInvalidos(campos[4]);

			if (campos.Length > 5 && !string.IsNullOrEmpty(campos[5]))
				resultado.NumeroTerminal = RemoverCaracteresInvalidos(campos[5]);

			if (campos.Length > 6 && !string.IsNullOrEmpty(campos[6]))
				resultado.CodigoComerio = RemoverCaracteresInvalidos(campos[6]);

			if (campos.Length > 7 && !string.IsNullOrEmpty(campos[7]))
				resultado.ImporteTotal = RemoverCaracteresInvalidos(campos[7]);

			if (campos.Length > 8 && !string.IsNullOrEmpty(campos[8]))
				resultado.ImportePropinaAdelanto = RemoverCaracteresInvalidos(campos[8]);

			if (campos.Length > 9 && !string.IsNullOrEmpty(campos[9]))
				resultado.ImporteDevolucionImpuestos = RemoverCaracteresInvalidos(campos[9]);

			if (campos.Length > 10 && !string.IsNullOrEmpty(campos[10]))
				resultado.Moneda = RemoverCaracteresInvalidos(campos[10]);

			if (campos.Length > 11 && !string.IsNullOrEmpty(campos[11]))
				resultado.MesesDiferidos = RemoverCaracteresInvalidos(campos[11]);

			if (campos.Length > 12 && !string.IsNullOrEmpty(campos[12]))
				resultado.Cuotas = RemoverCaracteresInvalidos(campos[12]);

			if (campos.Length > 13 && !string.IsNullOrEmpty(campos[13]))
				resultado.Plan = RemoverCaracteresInvalidos(campos[13]);

			if (campos.Length > 14 && !string.IsNullOrEmpty(campos[14]))
				resultado.Documento = RemoverCaracteresInvalidos(campos[14]);

			if (campos.Length > 15 && !string.IsNullOrEmpty(campos[15]))
				resultado.NumeroFactura = RemoverCaracteresInvalidos(campos[15]);

			if (campos.Length > 16 && !string.IsNullOrEmpty(campos[16]))
				resultado.DevolucionImpuesto = RemoverCaracteresInvalidos(campos[16]);

			if (campos.Length > 17 && !string.IsNullOrEmpty(campos[17]))
				resultado.Ticket = RemoverCaracteresInvalidos(campos[17]);

			if (campos.Length > 18 && !string.IsNullOrEmpty(campos[18]))
				resultado.Lote = RemoverCaracteresInvalidos(campos[18]);

			if (campos.Length > 19 && !string.IsNullOrEmpty(campos[19]))
				resultado.DatosAdicionales = RemoverCaracteresInvalidos(campos[19]);

			// Position 20 holds the authorization code and position 21 the response code. These
			// are the two values TraducirÇodigoRespuesta takes as input.
			if (campos.Length > 20 && !string.IsNullOrEmpty(campos[20]))
				resultado.CodigoAutorizacion = RemoverCaracteresInvalidos(campos[20]);

			if (campos.Length > 21 && !string.IsNullOrEmpty(campos[21]))
				resultado.CodigoRespuesta = RemoverCaracteresInvalidos(campos[21]);

			if (campos.Length > 22 && !string.IsNullOrEmpty(campos[22]))
				resultado.IdAdquirente = RemoverCaracteresInvalidos(campos[22]);

			if (campos.Length > 23 && !string.IsNullOrEmpty(campos[23]))
				resultado.CodigoEmisor = RemoverCaracteresInvalidos(campos[23]);

			if (campos.Length > 24 && !string.IsNullOrEmpty(campos[24]))
				resultado.NumeroTarjeta = RemoverCaracteresInvalidos(campos[24]);

			if (campos.Length > 25 && !string.IsNullOrEmpty(campos[25]))
				resultado.FechaVencimiento = RemoverCaracteresInvalidos(campos[25]);

			if (campos.Length > 26 && !string.IsNullOrEmpty(campos[26]))
				resultado.TipoIngresoTarjeta = RemoverCaracteresInvalidos(campos[26]);

			if (campos.Length > 27 && !string.IsNullOrEmpty(campos[27]))
				resultado.FechaTransaccion = RemoverCaracteresInvalidos(campos[27]);

			if (campos.Length > 28 && !string.IsNullOrEmpty(campos[28]))
				resultado.HoraTransaccion = RemoverCaracteresInvalidos(campos[28]);

			if (campos.Length > 29 && !string.IsNullOrEmpty(campos[29]))
				resultado.TicketOriginal = RemoverCaracteresInvalidos(campos[29]);

			if (campos.Length > 30 && !string.IsNullOrEmpty(campos[30]))
				resultado.FechaOriginal = RemoverCaracteresInvalidos(campos[30]);

			if (campos.Length > 31 && !string.IsNullOrEmpty(campos[31]))
				resultado.EmvApplicationName = RemoverCaracteresInvalidos(campos[31]);

			if (campos.Length > 32 && !string.IsNullOrEmpty(campos[32]))
				resultado.EmvApplicationIdentifier = RemoverCaracteresInvalidos(campos[32]);

			if (campos.Length > 33 && !string.IsNullOrEmpty(campos[33]))
				resultado.TipoDeCuenta = RemoverCaracteresInvalidos(campos[33]);

			if (campos.Length > 34 && !string.IsNullOrEmpty(campos[34]))
				resultado.NombreTarjetahabiente = RemoverCaracteresInvalidos(campos[34]);

			// The returned instance is never null. When every position is missing or empty, all
			// properties stay null and ToXml returns an empty string.
			return resultado;
		}

		/// <summary>
		/// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with their XML entities, so
		/// "A&amp;B" becomes "A&amp;amp;B". ToXml only calls it with non-empty values.
		/// </summary>
		private static string EscaparXml(string valor)
		{
			return SecurityElement.Escape(valor);
		}

		/// <summary>
		/// Writes each non-empty property as one element named after that property. The order is
		/// fixed and matches the message positions, and there is no root element, no XML
		/// declaration and no whitespace between elements. The result is a fragment that forms a
		/// well-formed document only once wrapped in a parent element. Empty and null properties
		/// produce no element, so an instance with only Ticket "123" yields
		/// "&lt;Ticket&gt;123&lt;/Ticket&gt;".
		/// </summary>
		internal string ToXml()
		{
			var sb = new StringBuilder();
			// Element names are literal strings, so renaming a property does not change the XML.
			// Each tag must be edited by hand to stay in step with its property.
			if (!string.IsNullOrEmpty(IdentificacionMensaje))
				sb.Append(string.Format("<IdentificacionMensaje>{0}</IdentificacionMensaje>", EscaparXml(IdentificacionMensaje)));
			if (!string.IsNullOrEmpty(TipoTransaccion))
				sb.Append(string.Format("<TipoTransaccion>{0}</TipoTransaccion>", EscaparXml(TipoTransaccion)));
			if (!string.IsNullOrEmpty(NumeroTerminal))
				sb.Append(string.Format("<NumeroTerminal>{0}</NumeroTerminal>", EscaparXml(NumeroTerminal)));
			if (!string.IsNullOrEmpty(CodigoComerio))
				sb.Append(string.Format("<CodigoComerio>{0}</CodigoComerio>", EscaparXml(CodigoComerio)));
			if (!string.IsNullOrEmpty(ImporteTotal))
				sb.Append(string.Format("<ImporteTotal>{0}</ImporteTotal>", EscaparXml(ImporteTotal)));
			if (!string.IsNullOrEmpty(ImportePropinaAdelanto))
				sb.Append(string.Format("<ImportePropinaAdelanto>{0}</ImportePropinaAdelanto>", EscaparXml(ImportePropinaAdelanto)));
			if (!string.IsNullOrEmpty(ImporteDevolucionImpuestos))
				sb.Append(string.Format("<ImporteDevolucionImpuestos>{0}</ImporteDevolucionImpuestos>", EscaparXml(ImporteDevolucionImpuestos)));
			if (!string.IsNullOrEmpty(Moneda))
				sb.Append(string.Format("<Moneda>{0}</Moneda>", EscaparXml(Moneda)));
			if (!string.IsNullOrEmpty(MesesDiferidos))
				sb.Append(string.Format("<MesesDiferidos>{0}</MesesDiferidos>", EscaparXml(MesesDiferidos)));
			if (!string.IsNullOrEmpty(Cuotas))
				sb.Append(string.Format("<Cuotas>{0}</Cuotas>", EscaparXml(Cuotas)));
			if (!string.IsNullOrEmpty(Plan))
				sb.Append(string.Format("<Plan>{0}</Plan>", EscaparXml(Plan)));
			if (!string.IsNullOrEmpty(Documento))
				sb.Append(string.Format("<Documento>{0}</Documento>", EscaparXml(Documento)));
			if (!string.IsNullOrEmpty(NumeroFactura))
				sb.Append(string.Format("<NumeroFactura>{0}</NumeroFactura>", EscaparXml(NumeroFactura)));
			if (!string.IsNullOrEmpty(DevolucionImpuesto))
				sb.Append(string.Format("<DevolucionImpuesto>{0}</DevolucionImpuesto>", EscaparXml(DevolucionImpuesto)));
			if (!string.IsNullOrEmpty(Ticket))
				sb.Append(string.Format("<Ticket>{0}</Ticket>", EscaparXml(Ticket)));
			if (!string.IsNullOrEmpty(Lote))
				sb.Append(string.Format("<Lote>{0}</Lote>", EscaparXml(Lote)));
			if (!string.IsNullOrEmpty(DatosAdicionales))
				sb.Append(string.Format("<DatosAdicionales>{0}</DatosAdicionales>", EscaparXml(DatosAdicionales)));
			if (!string.IsNullOrEmpty(CodigoAutorizacion))
				sb.Append(string.Format("<CodigoAutorizacion>{0}</CodigoAutorizacion>", EscaparXml(CodigoAutorizacion)));
			// The raw code is written, not the text or description TraducirÇodigoRespuesta would
			// produce for it.
			if (!string.IsNullOrEmpty(CodigoRespuesta))
				sb.Append(string.Format("<CodigoRespuesta>{0}</CodigoRespuesta>", EscaparXml(CodigoRespuesta)));
			if (!string.IsNullOrEmpty(IdAdquirente))
				sb.Append(string.Format("<IdAdquirente>{0}</IdAdquirente>", EscaparXml(IdAdquirente)));
			if (!string.IsNullOrEmpty(CodigoEmisor))
				sb.Append(string.Format("<CodigoEmisor>{0}</CodigoEmisor>", EscaparXml(CodigoEmisor)));
			if (!string.IsNullOrEmpty(NumeroTarjeta))
				sb.Append(string.Format("<NumeroTarjeta>{0}</NumeroTarjeta>", EscaparXml(NumeroTarjeta)));
			if (!string.IsNullOrEmpty(FechaVencimiento))
				sb.Append(string.Format("<FechaVencimiento>{0}</FechaVencimiento>", EscaparXml(FechaVencimiento)));
			if (!string.IsNullOrEmpty(TipoIngresoTarjeta))
				sb.Append(string.Format("<TipoIngresoTarjeta>{0}</TipoIngresoTarjeta>", EscaparXml(TipoIngresoTarjeta)));
			if (!string.IsNullOrEmpty(FechaTransaccion))
				sb.Append(string.Format("<FechaTransaccion>{0}</FechaTransaccion>", EscaparXml(FechaTransaccion)));
			if (!string.IsNullOrEmpty(HoraTransaccion))
				sb.Append(string.Format("<HoraTransaccion>{0}</HoraTransaccion>", EscaparXml(HoraTransaccion)));
			if (!string.IsNullOrEmpty(TicketOriginal))
				sb.Append(string.Format("<TicketOriginal>{0}</TicketOriginal>", EscaparXml(TicketOriginal)));
			if (!string.IsNullOrEmpty(FechaOriginal))
				sb.Append(string.Format("<FechaOriginal>{0}</FechaOriginal>", EscaparXml(FechaOriginal)));
			if (!string.IsNullOrEmpty(EmvApplicationName))
				sb.Append(string.Format("<EmvApplicationName>{0}</EmvApplicationName>", EscaparXml(EmvApplicationName)));
			if (!string.IsNullOrEmpty(EmvApplicationIdentifier))
				sb.Append(string.Format("<EmvApplicationIdentifier>{0}</EmvApplicationIdentifier>", EscaparXml(EmvApplicationIdentifier)));
			if (!string.IsNullOrEmpty(TipoDeCuenta))
				sb.Append(string.Format("<TipoDeCuenta>{0}</TipoDeCuenta>", EscaparXml(TipoDeCuenta)));
			if (!string.IsNullOrEmpty(NombreTarjetahabiente))
				sb.Append(string.Format("<NombreTarjetahabiente>{0}</NombreTarjetahabiente>", EscaparXml(NombreTarjetahabiente)));
			// Returns an empty string, not null, when no property is set.
			return sb.ToString();
		}
	}
}

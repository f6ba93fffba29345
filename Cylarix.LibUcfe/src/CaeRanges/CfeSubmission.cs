/*
 * Builds a type-300 message that carries one signed CFE with its type, series, number, trace,
 * creation time, terminal and branch, then turns the reply into an EstadoCfe. HandleResponse runs
 * ValidateResponse first: on failure it returns the Estado set there, and otherwise ParseResponse
 * builds a new success status. CreateRequestMessage must run before a reply is handled, because it
 * stamps FechaHoraEnvio and every status copies it. A missing response code, a code that is not
 * accepted, or missing requested fields each give an error status, and some of them are marked as
 * pending resend.
 */
namespace CaeRanges {
  internal class CfeSubmission : CaeRangeRequestBase {
    public string UuId { get; set; }

    public int TipoCfe { get; set; }

    public string Serie { get; set; }

    public long NumeroFolio { get; set; }

    public int Trace { get; set; }

    public System.DateTime FechaHoraAlta { get; set; }

    public string Terminal { get; set; }

    public string Sucursal { get; set; }

    public string Adenda { get; set; }

    public string CfeFirmado { get; set; }

    public string EmailEnvioPdfReceptor { get; set; }

    public string DatosQr { get; set; }

    public string Certificado { get; set; }

    public System.DateTime FechaHoraEnvio { get; set; }

    public Cylarix.LibUcfe.Entities.EstadoCfe Estado { get; set; }

    public override int[] RequestedFieldNumbers {
      get {
        // ValidateResponse checks that these fields are in the reply before ParseResponse reads
        // field 39.
        return new int[]{2, 11, 39, 41, 42};
      }
    }

    public override Trx.Messaging.Iso8583.Iso8583Message CreateRequestMessage() {
      Trx.Messaging.Iso8583.Iso8583Message message = new Trx.Messaging.Iso8583.Iso8583Message(300);
      message.Fields.Add(2, UuId);
      message.Fields.Add(3, TipoCfe.ToString(System.Globalization.CultureInfo.InvariantCulture));
      // Serie, Terminal and Sucursal are trimmed here, so they must not be null when the message
      // is built.
      message.Fields.Add(4, Serie.Trim());
      message.Fields.Add(5, NumeroFolio.ToString(System.Globalization.CultureInfo.InvariantCulture));
      message.Fields.Add(11, Trace.ToString(System.Globalization.CultureInfo.InvariantCulture));
      // The time and date are built separately from FechaHoraAlta with format strings from the
      // string table, as hour-minute-second and year-month-day.
      message.Fields.Add(12, string.Format(StringTable.GetString(24973), FechaHoraAlta.Hour, FechaHoraAlta.Minute, FechaHoraAlta.Second));
      message.Fields.Add(13, string.Format(StringTable.GetString(25010), FechaHoraAlta.Year, FechaHoraAlta.Month, FechaHoraAlta.Day));
      message.Fields.Add(41, Terminal.Trim());
      message.Fields.Add(42, Sucursal.Trim());
      // The adenda and, further down, the receptor email are optional fields and are left out when
      // null or empty.
      if (!string.IsNullOrEmpty(Adenda))
        message.Fields.Add(56, Adenda);
      message.Fields.Add(60, CfeFirmado);
      message.Fields.Add(57, Certificado);
      // An empty DatosQr is sent as a fixed string from the table instead of being left out.
      message.Fields.Add(61, string.IsNullOrEmpty(DatosQr) ? StringTable.GetString(25289) : DatosQr);
      if (!string.IsNullOrEmpty(EmailEnvioPdfReceptor))
        message.Fields.Add(49, EmailEnvioPdfReceptor);
      // The send time is taken after the message is built and copied into whichever status the
      // reply produces.
      FechaHoraEnvio = System.DateTime.Now;
      return message;
    }

    protected override bool ValidateResponse(Trx.Messaging.Iso8583.Iso8583Message response) {
      // A reply with no field 39 is an error that stays pending resend, and the whole response is
      // appended to the message text.
      if (!response.Fields.Contains(39)) {
        Estado = new Cylarix.LibUcfe.Entities.EstadoCfe(){CodigoRespuesta = StringTable.GetString(25306), FechaYHoraDeEnvio = FechaHoraEnvio, Error = true, Mensaje = string.Concat(StringTable.GetString(25311), response), PendienteDeEnvio = true};
        return false;
      } else {
        string responseCode = response.Fields[39].ToString();
        string responseText = response.Fields.Contains(63) ? response.Fields[63].ToString() : string.Empty;
        // Only the three listed codes are accepted. Any other code is an error whose text comes
        // from field 63. If IsRetryableCode matches, the code is replaced by the one used for the
        // other resendable failures and the CFE is left pending.
        if (responseCode != StringTable.GetString(6427) && responseCode != StringTable.GetString(25416) && responseCode != StringTable.GetString(25306)) {
          Estado = new Cylarix.LibUcfe.Entities.EstadoCfe(){FechaYHoraDeEnvio = FechaHoraEnvio, Error = true, Mensaje = responseText, PendienteDeEnvio = IsRetryableCode(responseCode)};
          Estado.CodigoRespuesta = Estado.PendienteDeEnvio ? StringTable.GetString(25306) : responseCode;
          return false;
        } else if (!response.Fields.Contains(RequestedFieldNumbers)) {
          Estado = new Cylarix.LibUcfe.Entities.EstadoCfe(){CodigoRespuesta = StringTable.GetString(25306), FechaYHoraDeEnvio = FechaHoraEnvio, Error = true, Mensaje = string.Concat(StringTable.GetString(25421), response), PendienteDeEnvio = true};
          return false;
        } else
          return true;
      }
    }

    /// <summary>
    /// Returns true only when the code equals one of five strings from the table.
    /// </summary>
    private bool IsRetryableCode(string responseCode) {
      bool retryable;
      if (!StringTable.GetString(25601).Equals(responseCode) && !StringTable.GetString(25606).Equals(responseCode) && !StringTable.GetString(25611).Equals(responseCode) && !StringTable.GetString(25616).Equals(responseCode))
        retryable = StringTable.GetString(25621).Equals(responseCode);
      else
        retryable = true;
      return retryable;
    }

    public override object HandleResponse(Trx.Messaging.Iso8583.Iso8583Message response) {
      if (ValidateResponse(response))
        return ParseResponse(response);
      return Estado;
    }

    /// <summary>
    /// Builds a status with no error and not pending, with the code and text from the reply and the
    /// QR data, UuId, series and number from this submission. Enum.ToObject converts the integer
    /// TipoCfe without checking that it is a defined member.
    /// </summary>
    public override object ParseResponse(Trx.Messaging.Iso8583.Iso8583Message response) {
      Cylarix.LibUcfe.Entities.EstadoCfe status = new Cylarix.LibUcfe.Entities.EstadoCfe();
      status.CodigoRespuesta = response.Fields[39].ToString();
      string responseText;
      if (!response.Fields.Contains(63))
        responseText = string.Empty;
      else
        responseText = response.Fields[63].ToString();
      status.Mensaje = responseText;
      status.Error = false;
      status.DatosQr = DatosQr;
      status.Guid = UuId;
      status.PendienteDeEnvio = false;
      status.FechaYHoraDeEnvio = FechaHoraEnvio;
      Cylarix.LibUcfe.Entities.SerieNumeroCfe serieNumero = new Cylarix.LibUcfe.Entities.SerieNumeroCfe();
      serieNumero.Numero = NumeroFolio;
      serieNumero.Serie = Serie;
      serieNumero.TipoCfe = (Cylarix.LibUcfe.Entities.TipoCfe)System.Enum.ToObject(typeof(Cylarix.LibUcfe.Entities.TipoCfe), TipoCfe);
      status.SerieNumeroCfe = serieNumero;
      return status;
    }
  }
}

/*
 * Builds a type-800 message that reports the terminal's situation: trace, current time, terminal
 * and branch codes from the session configuration, and a fixed-layout report made from
 * OldestCfeInQueue and EstadoSituacion, which must be set before CreateRequestMessage. Field 60 is
 * added when client parameters were never stored or were stored a day or more ago. ParseResponse
 * reads field 60 of the reply and saves it through the repository.
 */
namespace CaeRanges {
  internal class StatusRequest : CaeRangeRequestBase {
    private readonly PosSession session;

    private readonly CaeRangeRepository repository;

    private readonly int trace;

    public StatusRequest(PosSession session, CaeRangeRepository repository, int trace) {
      this.session = session;
      this.repository = repository;
      this.trace = trace;
    }

    public System.Nullable<System.DateTime> OldestCfeInQueue { get; set; }

    public System.Collections.Generic.List<Cylarix.LibUcfe.Entities.EstadoSituacion> EstadoSituacion { get; set; }

    public override int[] RequestedFieldNumbers {
      get {
        return new int[]{11, 39, 41, 42};
      }
    }

    public override Trx.Messaging.Iso8583.Iso8583Message CreateRequestMessage() {
      System.DateTime now = System.DateTime.Now;
      Trx.Messaging.Iso8583.Iso8583Message message = new Trx.Messaging.Iso8583.Iso8583Message(800);
      message.Fields.Add(11, trace.ToString(System.Globalization.CultureInfo.InvariantCulture));
      message.Fields.Add(12, string.Format(StringTable.GetString(24973), now.Hour, now.Minute, now.Second));
      message.Fields.Add(13, string.Format(StringTable.GetString(25010), now.Year, now.Month, now.Day));
      message.Fields.Add(41, session.PosConfiguration.CodigoTerminal.Trim());
      message.Fields.Add(42, session.PosConfiguration.CodigoSucursal.Trim());
      message.Fields.Add(58, BuildSituationReport());
      System.Nullable<System.DateTime> lastParametersUpdate = repository.GetLastParametersUpdate();
      // Example: a last update 25 hours ago gives TotalDays of about 1.04, so field 60 is added.
      // An update 23 hours ago gives about 0.96, so it is not.
      if (!lastParametersUpdate.HasValue || (System.DateTime.Now - lastParametersUpdate.Value).TotalDays >= 1d)
        message.Fields.Add(60, StringTable.GetString(25051));
      return message;
    }

    /// <summary>
    /// The report starts with the oldest queued date or a placeholder. For each situation it then
    /// adds the type, the series right-padded to 2, the last number zero-padded to 7 (42 gives
    /// "0000042"), the last issue date and the available count zero-padded to 8. Any exception is
    /// logged and an empty report is sent.
    /// </summary>
    private string BuildSituationReport() {
      try {
        System.Text.StringBuilder report = new System.Text.StringBuilder();
        string oldest;
        if (OldestCfeInQueue.HasValue)
          oldest = string.Format(StringTable.GetString(25010), OldestCfeInQueue.Value.Year, OldestCfeInQueue.Value.Month, OldestCfeInQueue.Value.Day);
        else
          oldest = StringTable.GetString(23837);
        report.Append(oldest);
        if (EstadoSituacion != null) {
          foreach (Cylarix.LibUcfe.Entities.EstadoSituacion situation in EstadoSituacion) {
            report.Append(situation.TipoCfe);
            report.Append(!string.IsNullOrEmpty(situation.UltimaSerie) ? situation.UltimaSerie.PadRight(2, ' ') : StringTable.GetString(25142));
            string lastNumber;
            // A last number of zero or less is written as a fixed placeholder instead of a padded
            // number.
            if (situation.UltimoNumero <= 0)
              lastNumber = StringTable.GetString(25147);
            else
              lastNumber = situation.UltimoNumero.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(7, '0');
            report.Append(lastNumber);
            // DateTime.MinValue is taken to mean no document issued yet, and a placeholder is
            // written.
            report.Append(situation.FechaUltimoEmitido != System.DateTime.MinValue ? string.Format(StringTable.GetString(25010), situation.FechaUltimoEmitido.Year, situation.FechaUltimoEmitido.Month, situation.FechaUltimoEmitido.Day) : StringTable.GetString(23837));
            report.Append(situation.Disponibles.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0'));
          }
        }
        return report.ToString();
      }
      catch (System.Exception ex) {
        session.Logger.Error(string.Format(StringTable.GetString(25162), ex.Message), ex);
        return string.Empty;
      }
    }

    public override object ParseResponse(Trx.Messaging.Iso8583.Iso8583Message response) {
      if (response.Fields.Contains(60)) {
        try {
          // Deserialization or save failures are swallowed, so the reply always returns true.
          BelreVex.Cfe.Common.Entities.ParametrosUcfeCliente parameters = BelreVex.Cfe.Common.Entities.ParametrosUcfeCliente.Deserialize(response.Fields[60].Value as string);
          if (parameters != null)
            repository.SaveCfeClientParameters(parameters, session);
        }
        catch {
        }
      }
      return true;
    }
  }
}

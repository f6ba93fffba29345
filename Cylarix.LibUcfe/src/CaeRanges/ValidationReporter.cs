/*
 * Collects XML schema validation events as lines of severity, a separator from the string table,
 * and the message; warnings are skipped when IgnoreWarnings is set. Messages stays null until the
 * first event is recorded.
 */
namespace CaeRanges {
  internal class ValidationReporter {
    private System.Text.StringBuilder messages;

    public System.Text.StringBuilder Messages { get { return messages; } }

    public bool IgnoreWarnings { get; set; }

    public void OnValidationEvent(object sender, System.Xml.Schema.ValidationEventArgs args) {
      if (args.Severity == System.Xml.Schema.XmlSeverityType.Warning && IgnoreWarnings)
        return;
      if (messages == null)
        messages = new System.Text.StringBuilder();
      messages.Append(args.Severity.ToString());
      messages.Append(StringTable.GetString(24968));
      messages.AppendLine(args.Message);
    }
  }
}

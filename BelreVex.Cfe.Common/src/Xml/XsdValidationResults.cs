/*
 * Collects XML schema validation messages: an instance's ValidationEventHandler is attached to a
 * validating reader or schema check, and each event adds a "Severity: message" line.
 */
using System.Text;
using System.Xml.Schema;

namespace BelreVex.Cfe.Common.Xml
{
    public class XsdValidationResults
    {
        private StringBuilder messages;
        public XsdValidationResults()
        {
        }

        /// <summary>
        /// This stays null until the first event is recorded, so null means nothing was reported.
        /// </summary>
        public StringBuilder Messages
        {
            get { return messages; }
        }

        private bool ignoreWarnings;
        public bool IgnoreWarnings
        {
            get { return ignoreWarnings; }
            set { ignoreWarnings = value; }
        }
        
        public void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Warnings are skipped only while IgnoreWarnings is true. Errors are always recorded.
            if (e.Severity == XmlSeverityType.Warning && IgnoreWarnings)
                return;

            if (messages == null)
                messages = new StringBuilder();

            messages.Append(e.Severity.ToString());
            messages.Append(": ");
            messages.AppendLine(e.Message);
        }
    }
}

/*
 * Validates XML text against a schema set built once from three embedded schema strings, returning
 * a ValidResult with the parsed document or an InvalidResult with a message. GetInstance creates
 * the single shared validator, and each Validate call reuses its schemas to parse and validate in
 * one pass.
 */
namespace CaeRanges {
    internal class SchemaValidator {
        /// <summary>
        /// Volatile so a thread that skips the lock in GetInstance sees a fully built instance.
        /// </summary>
        private static volatile SchemaValidator instance;
        private readonly System.Xml.Schema.XmlSchemaSet schemas = new System.Xml.Schema.XmlSchemaSet();
        /// <summary>
        /// A null target namespace makes each schema use the namespace it declares itself.
        /// </summary>
        private SchemaValidator() {
            using (System.Xml.XmlReader typesReader = System.Xml.XmlReader.Create((System.IO.TextReader)new System.IO.StringReader(SchemaResources.DGITypes))) {
                schemas.Add((string) null, typesReader);
            }
            using (System.Xml.XmlReader cfeTypeReader = System.Xml.XmlReader.Create((System.IO.TextReader)new System.IO.StringReader(SchemaResources.CFEType))) {
                schemas.Add((string) null, cfeTypeReader);
            }
            using (System.Xml.XmlReader cfeReader = System.Xml.XmlReader.Create((System.IO.TextReader)new System.IO.StringReader(SchemaResources.CFEDGI))) {
                schemas.Add((string) null, cfeReader);
            }
        }

        public static SchemaValidator GetInstance() {
            if (instance == null) {
                // Double-checked locking: the second null test stops two threads that both passed
                // the first test from each building an instance.
                lock (typeof(SchemaValidator)) {
                    if (instance == null) instance = new SchemaValidator();
                }
            }
            return instance;
        }

        public ValidationResult Validate(string xml, PosSession session) {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument() {
                PreserveWhitespace = true
            };

            ValidationReporter reporter = new ValidationReporter();
            try {
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings() {
                    ValidationType = System.Xml.ValidationType.Schema
                };

                // With a handler attached, schema errors and warnings go to the reporter instead
                // of being thrown, so the whole document is read before deciding.
                settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(reporter.OnValidationEvent);
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.Schemas = schemas;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings)) {
                    document.Load(reader);
                }
            } catch (System.Xml.XmlException ex) {
                // Only malformed XML lands here, and it is logged and returned rather than thrown;
                // other exception types still reach the caller.
                session.Logger.Error(StringTable.GetString(21876), ex);
                return new InvalidResult(StringTable.GetString(21876), ex);
            }

            // A non-null Messages value means the reporter recorded something, which rejects the
            // document even though it loaded.
            if (reporter.Messages != null) {
                string message = string.Format(StringTable.GetString(21953), reporter.Messages);
                session.Logger.Warn(message);
                return new InvalidResult(message);
            } else return new ValidResult(document);
        }
    }
}

/*
 * Successful validation outcome: Succeeded is always true, and Document returns the document
 * passed in, which Validate supplies after loading it.
 */
namespace CaeRanges {
    internal class ValidResult : ValidationResult {
        private readonly System.Xml.XmlDocument document;

        public ValidResult(System.Xml.XmlDocument document) : base(true) {
            this.document = document;
        }

        public System.Xml.XmlDocument Document {
            get {
                return document;
            }
        }
    }
}

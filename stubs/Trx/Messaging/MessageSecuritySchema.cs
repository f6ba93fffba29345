// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using System.Collections.Generic;
using Trx.Utilities.Dom2Obj;

namespace Trx.Messaging
{
    /// <summary>
    /// The numbers of the fields whose values are not shown when a message is logged.
    /// </summary>
    public class MessageSecuritySchema
    {
        private readonly HashSet<int> _sensitiveFields = new HashSet<int>();

        public ICollection<int> SensitiveFields
        {
            get { return _sensitiveFields; }
        }

        public bool IsSensitive(int fieldNumber)
        {
            return _sensitiveFields.Contains(fieldNumber);
        }

        /// <summary>The schema of the formatter definition that a formatter configuration file describes.</summary>
        public static MessageSecuritySchema GetFromFormatterXmlConfigFile(string xmlFileName)
        {
            var definition = Digester.DigestFile(xmlFileName) as FormatterDefinition;
            return definition == null ? null : definition.MessageSecuritySchema;
        }
    }
}

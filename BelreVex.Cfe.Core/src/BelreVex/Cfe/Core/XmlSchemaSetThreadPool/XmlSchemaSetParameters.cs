/*
 * Carries one XML validation job's inputs (reader, document, raw text, logger) and its outputs
 * (validation results, caught exceptions, a completion flag). The ManualResetEvent starts
 * unsignaled, so anything waiting on it blocks until it is set.
 */
using System.IO;
using System.Threading;
using System.Xml;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.XmlSchemaSetThreadPool
{
    public class XmlSchemaSetParameters
    {
        #region Public members

        public ManualResetEvent ManualResetEvent = new ManualResetEvent(false);

        #endregion

        #region Public properties

        public TextReader XmlTextReader { get; set; }

        public XmlDocument XmlDocument { get; set; }

        public string Xml { get; set; }

        public Trx.Logging.ILogger Logger { get; set; }

        public XsdValidationResults XsdValidationResults { get; set; }

        public XmlException XmlException { get; set; }

        public System.Exception Exception { get; set; }

        public bool ejecutoTodo { get; set; }
        #endregion
    }
}

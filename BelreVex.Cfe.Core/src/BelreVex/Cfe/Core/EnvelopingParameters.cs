/*
 * Bundles an XML document, three identifier strings, certificate bytes, a send flag, two
 * SobreEmitido values and an Empresa into one mutable object with a wait handle.
 */
using System.Threading;
using System.Xml;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    public class EnvelopingParameters
    {
        /// <summary>
        /// Starts unsignaled, so any WaitOne on it blocks until some caller invokes Set.
        /// </summary>
        public ManualResetEvent ManualResetEvent = new ManualResetEvent(false);

        public XmlDocument CfeDocument;
        public string DgiRutReceptor;
        public string RutReceptor;
        public string RucEmisor;
        public byte[] Certificate;
        public bool DebeEnviarseADgi;
        public SobreEmitido SobreDgi;
        public SobreEmitido SobreReceptor;
        public Empresa Empresa;

        public bool EsRequerimientoHomologacionSimplificada { get; set; }
    }
}

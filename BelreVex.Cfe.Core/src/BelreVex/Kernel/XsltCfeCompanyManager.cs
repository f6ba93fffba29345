using System;
using System.Collections.Generic;
using System.Xml.Xsl;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// The style sheets that turn a company's CFE XML into its published view: the company's own
    /// (Empresa.CfePublicationXsltUri) or else the default one; each sheet is loaded once and
    /// shared by the whole process.
    /// </summary>
    public class XsltCfeCompanyManager
    {
        private static readonly XsltCfeCompanyManager Instance = new XsltCfeCompanyManager();

        private readonly Dictionary<string, XslCompiledTransform> _transforms = new Dictionary<string, XslCompiledTransform>();

        public static XsltCfeCompanyManager GetInstance()
        {
            return Instance;
        }

        public string XsltDefaultUri { get; set; }

        /// <summary>
        /// Returns null when neither the company nor the server names a style sheet.
        /// </summary>
        public XslCompiledTransform GetXslTransformation(Empresa empresa)
        {
            string uri = empresa == null || string.IsNullOrEmpty(empresa.CfePublicationXsltUri) ? XsltDefaultUri : empresa.CfePublicationXsltUri;
            if (string.IsNullOrEmpty(uri))
                return null;
            lock (_transforms)
            {
                XslCompiledTransform transform;
                if (!_transforms.TryGetValue(uri, out transform))
                {
                    transform = new XslCompiledTransform();
                    transform.Load(uri);
                    _transforms.Add(uri, transform);
                }
                return transform;
            }
        }
    }
}

/*
 * Holds payment-platform options: whether to send to Sistarbanc and PFE, which document types and
 * payment terms apply, retry rules, alerts and integration identifiers. The values round-trip
 * through XmlSerializer as XML elements. Serialize writes the current instance to a string, and
 * the static Deserialize rebuilds an instance from such a string. Elements missing from the input
 * leave a property at its default, which is false, null or zero.
 */
using System;
using System.Text;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// The class has no DataContract attributes. Its public parameterless constructor and
    /// XmlElement attributes are what XmlSerializer relies on.
    /// </summary>
    public class OpcionesPlataformasPago
    {
        #region Properties
        /// <summary>
        /// Enviar a SISTARBANC
        /// </summary>
        [System.Xml.Serialization.XmlElement]
		public bool EnviarASistarbanc { get; set; }

		[System.Xml.Serialization.XmlElement]
		public bool EnviarPorClienteSistarbanc { get; set; }

        /// <summary>
        /// Enviar a PFE
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool EnviarAPfe { get; set; }

		[System.Xml.Serialization.XmlElement]
		public bool EnviarPorClientePfe { get; set; }

        /// <summary>
        /// Documentos
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool Eticket { get; set; }

        /// <summary>
        /// Each document type has its own flag, with debit and credit note variants and CtaAjena
        /// and export forms, and each is set independently of the others.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool NotaDebitoEticket { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool Efactura { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaDebitoEFactura { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool EticketCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaDebitoEticketCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool EfacturaCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaDebitoEFacturaCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool EfacturaExportacion { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaDebitoEFacturaExportacion { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaCreditoEFactura { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaCreditoEticket { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaCreditoEticketCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaCreditoEFacturaCtaAjena { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool NotaCreditoEFacturaExportacion { get; set; }


        /// <summary>
        /// Medios de pago aceptados 
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool Contado { get; set; }

        /// <summary>
        /// Contado and Credito are independent flags, so both may be true or both false at once.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool Credito { get; set; }

        /// <summary>
        /// Intentos automaticos de cobro: Sistarbanc
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string Regla { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string ReglaSistarbanc { get; set; }

        /// <summary>
        /// This is a plain int with no range check here, and an absent element deserializes as 0.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int CantidadReintentos { get; set; }

        /// <summary>
        /// Alertas de Sistarbanc
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool AlertaPorReintentos { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool AlertaPorVencimiento { get; set; }

        /// <summary>
        /// Identificadores para la integración (Asociación con algun banco)
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string IdOrganismoSistarbanc { get; set; }

		[System.Xml.Serialization.XmlElement]
		public string TipoServicioSistarbanc { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Any failure is caught and returned as null. This covers null input, malformed XML and a
        /// root element other than OpcionesPlataformasPago, so callers cannot tell bad XML from
        /// absent XML.
        /// </summary>
        public static OpcionesPlataformasPago Deserialize(string xml)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(OpcionesPlataformasPago));

                using (System.IO.StringReader textReader = new System.IO.StringReader(xml))
                {
                    return (OpcionesPlataformasPago)serializer.Deserialize(textReader);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike Deserialize, this method does not catch exceptions, so they reach the caller.
        /// </summary>
        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(OpcionesPlataformasPago));

            StringBuilder sb = new StringBuilder();
            
            // StringWriter reports UTF-16, so the XML declaration it writes says utf-16 even
            // though the result is an ordinary .NET string.
            using (System.IO.StringWriter textWriter = new System.IO.StringWriter(sb))
            {
                serializer.Serialize(textWriter, this);
                // The builder is read inside the using block, after Serialize has written the
                // whole document.
                return sb.ToString();
            }
        }
        #endregion
    }
}

/*
 * Declares a settings holder whose public properties are written as XML elements when serialized
 * with XmlSerializer, plus two application exceptions, one of which pairs its message with a code
 * that must not be null.
 */
using System;

namespace BelreVex.Cfe.Common
{
    [Serializable]
    public class ContenedorCylarix
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when reading
        /// XML.
        /// </summary>
        public ContenedorCylarix()
        {
        }
        /// <summary>
        /// Each property is a plain auto-property, so a string that is never set stays null and a
        /// bool stays false.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string Nombre
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public bool EsTesting
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public string Uri
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public bool PermiteImportarCertificados
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public string UriPkcs7
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public string PasswordPkcs7
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement]
        public string RutPkcs7
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Excepción de aplicación que se utuliza para indicar que ocurrió un error al tratar de obtener datos de tarjeta
    /// </summary>
    [Serializable]
    public class TransaccionTarjetaException : System.ApplicationException
    {
        public TransaccionTarjetaException(string message)
            : base(message)
        {

        }
    }
    /// <summary>
    /// Exception utilizada para mensajes a ser retornados durante el procesamiento
    /// </summary>
    [Serializable]
    public class CfeMessageException : ApplicationException
    {
        private readonly string _code;

        public CfeMessageException(string code, string message)
            : base(message)
        {
            // A null code is rejected, so Code never returns null; the parameter name comes from
            // StringTable.GetString, which reads a length-prefixed string at index 54.
            if (code == null) throw new ArgumentNullException(A.StringTable.GetString(54));
            _code = code;
        }

        /// <summary>
        /// Returns the code given to the constructor unchanged.
        /// </summary>
        public string Code { get { return _code; } }
    }
}

using System;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Entidad que encapsula la información del estado de un CFE.
    /// </summary>
    public class EstadoCfe
    {
        /// <summary>
        /// Indica si ocurrió un error genérico al consultar el estado o al reemitir el documento.
        /// </summary>
        public bool Error { get; set; }

        /// <summary>
        /// Mensaje de error o descripción del estado del CFE recibido.
        /// </summary>
        public string Mensaje { get; set; }

        /// <summary>
        /// Indica si el CFE está pendiente de envío y se requirió su reenvío.
        /// </summary>
        public bool PendienteDeEnvio { get; set; }

        /// <summary>
        /// Código de respuesta.
        /// </summary>
        public string CodigoRespuesta { get; set; }

        /// <summary>
        /// Guid único correspondiente al CFE.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Serie y número del documento.
        /// </summary>
        public SerieNumeroCfe SerieNumeroCfe { get; set; }

        /// <summary>
        /// Datos correspondientes a la autorización de emisión.
        /// </summary>
        public DatosCae DatosCae { get; set; }

        /// <summary>
        /// Datos contenidos en formato para generar código QR.
        /// </summary>
        public string DatosQr { get; set; }
        
        /// <summary>
        /// Código de seguridad.
        /// </summary>
        public string CodigoSeguridad { get; set; }

        /// <summary>
        /// Fecha y hora de envío a la DGI.
        /// </summary>
        public DateTime? FechaYHoraDeEnvio { get; set; }

        /// <summary>
        /// Xml del CFE.
        /// </summary>
        public string Xml { get; set; }

        /// <summary>
        /// Certificado distintivo del usuario codificado en base64 con el que se firmó el CFE.
        /// </summary>
        public string Certificado { get; set; }

        /// <summary>
        /// Fecha y hora en la que se firmó el XML. 
        /// </summary>
        public string FechaFirma { get; set; }
        
        /// <summary>
        /// Adenda del CFE.
        /// </summary>
        public string Adenda { get; set; }
    }
}

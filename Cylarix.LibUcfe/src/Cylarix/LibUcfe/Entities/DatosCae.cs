using System;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Entidad que encapsula la información de la autorización emitida por DGI en la respuesta a CAE.
    /// </summary>
    public class DatosCae
    {
        /// <summary>
        /// Código de autorización.
        /// </summary>
        public string Autorizacion { get; set; }

        /// <summary>
        /// Primer número del rango.
        /// </summary>
        public int NumeroDesde { get; set; }

        /// <summary>
        /// Último número del rango.
        /// </summary>
        public int NumeroHasta { get; set; }

        /// <summary>
        /// Fecha de vencimento del CAE.
        /// </summary>
        public DateTime Vencimiento { get; set; }
        
        /// <summary>
        /// Indica si el CAE recibido es un CAE especial.
        /// </summary>
        public bool CaeEspecial { get; set; }

        /// <summary>
        /// Motivo por el cual se recibió un CAE especial.
        /// </summary>
        public string CausalCaeEsp { get; set; }

        /// <summary>
        /// Tipo de CAE especial.
        /// </summary>
        public int? TipoCaeEspecial { get; set; }
    }
}

using System;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Datos requeridos de la solicitud de rangos a DGI previo a emitir un comprobante.
    /// </summary>
    public class SolicitudRangosCae
    {
        /// <summary>
        /// Request data sent for a range before a receipt is issued. CfeType is a plain int here,
        /// while SerieNumeroCfe uses the TipoCfe type.
        /// </summary>
        public int CfeType { get; set; }
        public int Trace { get; set; }
        public DateTime RequestDate { get; set; }
        public string Terminal { get; set; }
        public string Sucursal { get; set; }
    }
}

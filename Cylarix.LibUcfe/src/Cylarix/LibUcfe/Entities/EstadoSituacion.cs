using System;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Entidad que encapsula la información del estado de situación de un tipo de CFE.
    /// </summary>
    public class EstadoSituacion
    {
        /// <summary>
        /// Tipo de cfe.
        /// </summary>
        public int TipoCfe { get; set; }

        /// <summary>
        /// Cantidad de rangos disponibles para emisión.
        /// </summary>
        public int Disponibles { get; set; }

        /// <summary>
        /// Serie del último CFE emitido.
        /// </summary>
        public string UltimaSerie { get; set; }

        /// <summary>
        /// Número del último CFE emitido.
        /// </summary>
        public int UltimoNumero { get; set; }

        /// <summary>
        /// Fecha y hora de emisión del último CFE. 
        /// </summary>
        public DateTime FechaUltimoEmitido { get; set; }
    }
}

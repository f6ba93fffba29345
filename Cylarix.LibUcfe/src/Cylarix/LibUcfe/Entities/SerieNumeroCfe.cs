namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Entidad que encapsula la serie y número de un CFE.
    /// </summary>
    public class SerieNumeroCfe
    {
        /// <summary>
        /// Código del tipo de CFE.
        /// </summary>
        public TipoCfe TipoCfe { get; set; }

        /// <summary>
        /// Serie del CFE.
        /// </summary>
        public string Serie { get; set; }

        /// <summary>
        /// Nùmero del CFE.
        /// </summary>
        public long Numero { get; set; }
    }
}

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Estado de un rango de numeracion CFE pendiente de anular su numeracion no usada
    /// </summary>
    public enum EstadoRangoCfePendienteAnulacion
    {
        /// <summary>
        /// Numeric states of a range awaiting cancellation.
        /// </summary>
        Pendiente = 0,
        Descartado = 1
    }
}

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Valores posibles para el Estado de un Cfe en la Cola de Transmision local
    /// </summary>
    public enum EstadoColaCfe
    {
        /// <summary>
        /// Each queued document is in exactly one of these states.
        /// </summary>
        Pendiente,
        Rechazado,
        Procesado,
        Eliminado
    }
}

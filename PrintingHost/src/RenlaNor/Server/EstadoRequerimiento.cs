namespace RenlaNor.Server
{
    /// <summary>
    /// State of a job queued on the custom thread pool.
    /// </summary>
    public enum EstadoRequerimiento
    {
        Pendiente,
        EnProceso,
        Finalizado,
        Cancelado
    }
}

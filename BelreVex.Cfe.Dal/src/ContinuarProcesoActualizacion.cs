namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// Asked by the long upgrade routines between batches: false stops the run so it can be
    /// resumed later.
    /// </summary>
    public delegate bool ContinuarProcesoActualizacion();
}

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Value 1 is unused; codes are stored, so keep them.
    /// </summary>
    public enum TipoReferencia
    {
        CfeEmitido = 0,
        CfeRecibido = 2,
        CfneRecibido = 3,
        Recibo = 4,
        Movimiento = 5,
        ResguardoRecibido = 6,
        PagoACuentaCliente = 7,
        CfeEmitidoVersionado = 8,
        GeneraSaldoAFavor = 9,
        ResguardoEmitido = 10
    }
}

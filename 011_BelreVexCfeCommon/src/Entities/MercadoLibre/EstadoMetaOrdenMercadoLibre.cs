namespace BelreVex.Cfe.Common.Entities.MercadoLibre
{
    /// <summary>
    /// Numbering starts at 1, so 0 is not a defined state.
    /// </summary>
    public enum EstadoMetaOrdenMercadoLibre
    {
        SinValidar = 1,
        ValidadaParaEmitir = 2,
        DescartadaPorElUsuario = 3,
        Cancelada = 4,
        Emitida = 5,
        Error = 6,
    }
}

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
        /// <summary>Sent for emission and not yet answered; 012 IntegracionMercadoLibreTask leaves such an order as it is.</summary>
        Enviada = 8,
        // The states 007 MercadoLibreApiController names: an order awaiting the user's approval,
        // approved and bound to a till, discarded by the user, and one still waiting for payment.
        Bancado = SinValidar,
        Listo = ValidadaParaEmitir,
        Anulada = DescartadaPorElUsuario,
        Pendiente = 7,
    }
}

namespace BelreVex.Cfe.Common
{

    /// <summary>
    /// PagadoExternamente marks a payment settled outside the platform.
    /// </summary>
    public enum EstadoPlataformaPago
    {
        Pendiente = 0,
        Enviado = 1,
        ErrorAlEnviar = 2,
        Pagado = 3,
        Cancelado = 4,
        Vencido = 5,
        PagadoExternamente = 6,  // Por el tmp de cobranza offline (empresa cuya facturacion se hace por un agente UCFE)
        // Names the portal (007 Utils/CfeEmitidoVM) gives the payment platforms' states.
        VtaEnvPendiente = Pendiente,
        PagoEnViaje = Enviado,
        Error = ErrorAlEnviar,
        AplicadaPago = Pagado,
        NoIdentificado = 7,
        AplicadaPagoDemorado = 8,
        PagoDemorado = 9,
    }
}

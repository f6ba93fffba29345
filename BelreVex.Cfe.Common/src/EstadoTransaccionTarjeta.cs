/*
 * Card transaction states; only SinConfirmar is explicit, so the rest count from Reversar (1) to
 * TransferidaLote (8).
 */
namespace BelreVex.Cfe.Common
{
    public enum EstadoTransaccionTarjeta
    {
        SinConfirmar = 0,
        Reversar,
        Reversada,
        Rechazada,
        Aprobada,
        Confirmada,
        Transferida,
        ReversoCancelado,
        TransferidaLote
    }
}

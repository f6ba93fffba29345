/*
 * Payment terms valued from 1, so the default 0 matches no member.
 */
namespace BelreVex.Cfe.Common
{
    public enum FormaPago
    {
        Contado  = 1,
        Credito = 2,
        CreditoAlCobro = 3,
        ContadoAlPago = 4,
        PagoUR = 5,
        EnEfectivo = 6,
    }
}

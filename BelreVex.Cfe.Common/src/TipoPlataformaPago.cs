/*
 * Payment platforms, implicitly valued: Pfe is 0 and Sistarbanc is 1.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoPlataformaPago
    {
        Pfe,
        Sistarbanc
    }
}

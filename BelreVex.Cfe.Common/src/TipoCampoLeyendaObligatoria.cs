/*
 * Where a mandatory legend goes: additional CFE, party or item information, the addenda, or issuer
 * information.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoCampoLeyendaObligatoria
    {
        InformacionAdicionalCFE = 0,
        InformacionAdicionalClienteProveedor = 1,
        DescripcionAdicionalProductoServicio = 2,
        Adenda = 3,
        InformacionAdicionalEmisor = 4
    }
}

/*
 * POS integration kind; Deshabilitado is 0, so an unset value means disabled.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoPOS
    {
        Deshabilitado = 0,
        Pos2000 = 1,
        Lannora = 2
    }
}

/*
 * Price list kinds: traditional (1) or dynamic (2); 0 matches none.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoListaPrecios
    {
        Tradicional = 1,
        Dinamica = 2
    }
}

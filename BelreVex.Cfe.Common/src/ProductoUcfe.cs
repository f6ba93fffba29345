/*
 * UCFE product editions numbered from 1; 0 matches no edition.
 */
namespace BelreVex.Cfe.Common
{
    public enum ProductoUcfe
    {
        UcfeEscritorio = 1,
        UcfeProfesional = 2,
        UcfeIsv = 3,
        UcfeEmpresarial = 4
    }
}

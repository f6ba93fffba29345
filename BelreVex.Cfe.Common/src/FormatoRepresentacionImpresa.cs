/*
 * Output formats for a printed representation: PDF, PNG, or dot-matrix.
 */
namespace BelreVex.Cfe.Common
{
    public enum FormatoRepresentacionImpresa
    {
        Pdf = 0,
        Png = 1,
        Matricial = 2
    }
}

/*
 * DGI environments: test (0, the default), homologation, and production.
 */
namespace BelreVex.Cfe.Common
{
    public enum EntornoDgi
    {
        Test = 0,
        Homologacion = 1,
        Produccion = 2
    }
}

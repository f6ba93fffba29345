/*
 * Certificate store kinds with fixed values; Ninguno is 4, so an unset value means Pkcs12.
 */
namespace BelreVex.Cfe.Common
{
    public enum AlmacenCertificado
    {
        Pkcs12 = 0,
        WindowsKeyStore = 1,
        CryptoServiceProvider = 2,
        Usuario = 3,
        Ninguno = 4,
        Pkcs11 = 5,
        ContenedorLlavesCylarix = 6
    }

}

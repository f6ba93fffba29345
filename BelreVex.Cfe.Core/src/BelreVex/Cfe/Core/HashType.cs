/*
 * Names four hash algorithms a caller can pick, from Md5 to Sha512.
 */
namespace BelreVex.Cfe.Core
{
    public enum HashType
    {
        Md5,
        Sha1,
        Sha256,
        Sha512
    }
}

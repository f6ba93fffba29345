/*
 * Contract that turns an encrypted string into its decrypted text.
 */
namespace BelreVex.Cfe.Common
{
    public interface IStringDecryptor
    {
        string DecryptString(string dataString);
    }
}

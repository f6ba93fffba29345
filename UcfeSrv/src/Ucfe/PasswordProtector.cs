namespace Ucfe
{
    /// <summary>
    /// Encodes the passwords of the test data before they are stored, in the encoding the server
    /// reads its stored secrets with (012's CryptoHelper/CryptoHelper3: UTF-8 in Base64).
    /// </summary>
    internal static class PasswordProtector
    {
        public static string Encrypt(string password)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(password ?? string.Empty));
        }
    }
}

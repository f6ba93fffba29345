namespace App.UcfeConfiguration
{
    /// <summary>
    /// The program's table of hidden strings. Its content is not part of this source: it decodes
    /// nothing and answers null for every number.
    /// </summary>
    internal static class StringTable
    {
        public static string GetString(int number)
        {
            return null;
        }
    }
}

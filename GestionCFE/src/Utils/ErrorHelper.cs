namespace GestionCFE.Utils
{
    /// <summary>The partial view a screen returns when it fails.</summary>
    public static class ErrorHelper
    {
        public static string GetDefaultError()
        {
            return "Error";
        }
    }
}

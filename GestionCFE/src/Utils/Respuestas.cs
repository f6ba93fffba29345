using BelreVex.Cfe.Common;

namespace GestionCFE.Utils
{
    /// <summary>Answers of the user administration API (ApiUsuarioController) when an action succeeds.</summary>
    public static class Respuestas
    {
        public const string OK = Constants.OK_VALUE;
    }
}

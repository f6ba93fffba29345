/*
 * Groups the names of translated texts by the screen area that asks for them. Each constant's
 * value is exactly its own name, so the string handed to the translator is the resource key itself
 * and must match it letter for letter.
 */
namespace GestionCFE.Utils
{
    /// <summary>
    /// Names of the portal's texts that Cylarix.Globalization.Translation gives in Spanish.
    /// </summary>
    public static class ResourcesNames
    {
        public static class Abm
        {
            public const string PasswordInicial = "PasswordInicial";
        }

        public static class MessageShow
        {
            public const string ConfiguracionActualizadaExitosamente = "ConfiguracionActualizadaExitosamente";
            public const string ErrorEditLeyenda = "ErrorEditLeyenda";
            /// <summary>
            /// ErrorEditLeyenda and ErrorEditarLeyenda are two distinct keys, so each can map to
            /// its own text.
            /// </summary>
            public const string ErrorEditarLeyenda = "ErrorEditarLeyenda";
            public const string ErrorEliminarLeyenda = "ErrorEliminarLeyenda";
            public const string ErrorInserionLeyenda = "ErrorInserionLeyenda";
            public const string ImportCAEFail = "ImportCAEFail";
            public const string ImportCAEOk = "ImportCAEOk";
            public const string LegendaInsertadaCorrectamente = "LegendaInsertadaCorrectamente";
            public const string LeyendaBorradaExitosamente = "LeyendaBorradaExitosamente";
            public const string LeyendaEditadaExitosamente = "LeyendaEditadaExitosamente";
        }

        public static class Resources
        {
            public const string OperacionInvalida = "OperacionInvalida";
        }
    }
}

/*
 * Looks a resource name up in a fixed Spanish table and hands back the name itself when it has no
 * entry, so a missing text shows its key instead of failing.
 */
using System.Collections.Generic;

namespace Cylarix.Globalization
{
    /// <summary>
    /// The portal's texts by resource name (GestionCFE.Utils.ResourcesNames), in Spanish.
    /// A name with no text comes back as it is.
    /// </summary>
    public class Translation
    {
        /// <summary>
        /// The table is static, so this shared instance and any other instance answer alike.
        /// </summary>
        public static readonly Translation Instance = new Translation();

        /// <summary>
        /// Keys use the default case-sensitive comparer, so "importcaeok" is not found and comes
        /// back unchanged.
        /// </summary>
        static readonly Dictionary<string, string> Textos = new Dictionary<string, string>
        {
            { "PasswordInicial", "********" },
            { "ConfiguracionActualizadaExitosamente", "La configuración se actualizó correctamente." },
            { "ErrorEditLeyenda", "No se pudo editar la leyenda." },
            { "ErrorEditarLeyenda", "Ocurrió un error al editar la leyenda." },
            { "ErrorEliminarLeyenda", "Ocurrió un error al eliminar la leyenda." },
            { "ErrorInserionLeyenda", "Ocurrió un error al insertar la leyenda." },
            { "ImportCAEFail", "No se pudo importar el CAE." },
            { "ImportCAEOk", "El CAE se importó correctamente." },
            { "LegendaInsertadaCorrectamente", "La leyenda se insertó correctamente." },
            { "LeyendaBorradaExitosamente", "La leyenda se borró correctamente." },
            { "LeyendaEditadaExitosamente", "La leyenda se editó correctamente." },
            { "OperacionInvalida", "Operación inválida." },
        };

        public string Translate(string nombreRecurso)
        {
            string texto;
            // The null check comes first because Dictionary.TryGetValue throws on a null key; a
            // null name is returned as null.
            return nombreRecurso != null && Textos.TryGetValue(nombreRecurso, out texto) ? texto : nombreRecurso;
        }
    }
}

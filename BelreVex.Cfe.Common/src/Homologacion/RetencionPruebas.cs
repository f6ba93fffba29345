using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion
{
    [DataContract]
    public class RetencionPruebas
    {
        [DataMember]
        public string Codigo { get; set; }
        [DataMember]
        public decimal Tasa { get; set; }

        /// <summary>
        /// Convierte los datos en string a info estructurada.
        /// </summary>
        /// <param name="campos">Datos en string.</param>
        /// <param name="ignorarErrores">Si se ignoran los errores de validación.</param>
        /// <returns>La retención, o null si hay errores y se ignoran.</returns>
        public static RetencionPruebas Parse(string[] campos, bool ignorarErrores)
        {
            if (campos == null || campos.Length < 2)
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("La línea tiene menos de 2 campos.");
            }

            // An empty Codigo is replaced by "ERROR" when errors are ignored, and the caller's
            // array is modified.
            if (string.IsNullOrEmpty(campos[0])) if (ignorarErrores) campos[0] = "ERROR"; else throw new InvalidOperationException("Retencion. Codigo. Valor no puede ser nulo.");

            var tasaStr = campos[1];
            // Normalises the separator to the current culture's decimal separator so "0,5" and
            // "0.5" both parse, e.g. under a comma culture "0.5" becomes "0,5". Thousands
            // separators are not supported: "1.000,5" turns into an ambiguous string.
            tasaStr = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "." ? tasaStr.Replace(",", ".") : tasaStr.Replace(".", ",");
            // Parses with the current culture, so the replacement above must match it; an empty or
            // null-replaced string fails here.
            if (!decimal.TryParse(tasaStr, out decimal tasa))
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("Retencion. Tasa. Valor inválido.");
            }

            return new RetencionPruebas
            {
                Codigo = campos[0],
                Tasa = tasa
            };
        }
    }
}

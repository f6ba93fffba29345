/*
 * Turns one split line of text into a RUT test record with four fields in fixed order: Rut,
 * RazonSocial, Direccion, Localidad. Depending on ignorarErrores, Parse returns null or throws
 * InvalidOperationException when the line is short or Rut is not an integer. Empty text fields
 * become "ERROR" in the caller's array instead.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion
{
    [DataContract]
    public class RutPruebas
    {
        [DataMember]
        public string Rut { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
        [DataMember]
        public string Direccion { get; set; }
        [DataMember]
        public string Localidad { get; set; }

        /// <summary>
        /// Convierte los datos en string a info estructurada.
        /// </summary>
        /// <param name="campos">Datos en string.</param>
        /// <param name="ignorarErrores">Si se ignoran los errores de validación.</param>
        /// <returns>El RUT, o null si hay errores y se ignoran.</returns>
        public static RutPruebas Parse(string[] campos, bool ignorarErrores)
        {
            if (campos == null || campos.Length < 4)
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("La línea tiene menos de 4 campos.");
            }

            // With long's default integer style, surrounding spaces and a sign are allowed, so "
            // 211" and "-5" pass. Values outside the long range fail, and the parsed number itself
            // is discarded.
            if (!long.TryParse(campos[0], out _))
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("Rut. Rut. Valor inválido.");
            }

            if (string.IsNullOrEmpty(campos[1])) if (ignorarErrores) campos[1] = "ERROR"; else throw new InvalidOperationException("Rut. RazonSocial. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[2])) if (ignorarErrores) campos[2] = "ERROR"; else throw new InvalidOperationException("Rut. Direccion. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[3])) if (ignorarErrores) campos[3] = "ERROR"; else throw new InvalidOperationException("Rut. Localidad. Valor no puede ser nulo.");

            // Rut is kept as the trimmed text rather than the parsed number, so leading zeros
            // survive: "0021" stays "0021".
            return new RutPruebas
            {
                Rut = campos[0].Trim(),
                RazonSocial = campos[1],
                Direccion = campos[2],
                Localidad = campos[3]
            };
        }
    }
}

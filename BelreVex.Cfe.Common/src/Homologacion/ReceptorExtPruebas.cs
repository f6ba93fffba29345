/*
 * Turns one already split line of text into a foreign-receiver test record. Parse reads seven
 * fields in fixed order: the six text members, then a CodPaisType value. With ignorarErrores set,
 * an empty text field is written back into the caller's array as "ERROR" and parsing goes on. A
 * short line or a bad CodPais returns null instead of throwing InvalidOperationException.
 */
using System;
using System.Runtime.Serialization;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace BelreVex.Cfe.Common.Homologacion
{
    [DataContract]
    public class ReceptorExtPruebas
    {
        [DataMember]
        public string DocExt { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
        [DataMember]
        public string Direccion { get; set; }
        [DataMember]
        public string Localidad { get; set; }
        [DataMember]
        public string Departamento { get; set; }
        [DataMember]
        public string Pais { get; set; }
        [DataMember]
        public CodPaisType CodPais { get; set; }

        /// <summary>
        /// Convierte los datos en string a info estructurada.
        /// </summary>
        /// <param name="campos">Datos en string.</param>
        /// <param name="ignorarErrores">Si se ignoran los errores de validación.</param>
        /// <returns>El receptor, o null si hay errores y se ignoran.</returns>
        public static ReceptorExtPruebas Parse(string[] campos, bool ignorarErrores)
        {
            // Only the first seven fields are read, so extra trailing fields are ignored.
            if (campos == null || campos.Length < 7)
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("La línea tiene menos de 7 campos.");
            }

            // These checks change the caller's array in place, and a field of only spaces is not
            // empty, so it passes unchanged.
            if (string.IsNullOrEmpty(campos[0])) if (ignorarErrores) campos[0] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. DocExt. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[1])) if (ignorarErrores) campos[1] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. RazonSocial. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[2])) if (ignorarErrores) campos[2] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. Direccion. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[3])) if (ignorarErrores) campos[3] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. Localidad. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[4])) if (ignorarErrores) campos[4] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. Departamento. Valor no puede ser nulo.");
            if (string.IsNullOrEmpty(campos[5])) if (ignorarErrores) campos[5] = "ERROR"; else throw new InvalidOperationException("ReceptorExt. Pais. Valor no puede ser nulo.");

            var codPaisStr = campos[6];
            // Enum.TryParse without ignoreCase is case-sensitive and also accepts a numeric
            // string, so the name must match a CodPaisType member exactly or be a number.
            if (!Enum.TryParse(codPaisStr, out CodPaisType codPais))
            {
                if (ignorarErrores)
                    return null;

                throw new InvalidOperationException("ReceptorExt. CodPais. Valor inválido.");
            }

            // Only DocExt is trimmed. The other fields keep surrounding spaces, and a DocExt of "
            // " passes the empty check but is stored as "".
            return new ReceptorExtPruebas
            {
                DocExt = campos[0].Trim(),
                RazonSocial = campos[1],
                Direccion = campos[2],
                Localidad = campos[3],
                Departamento = campos[4],
                Pais = campos[5],
                CodPais = codPais
            };
        }
    }
}

/*
 * Holds one test identity number taken from the first field, and accepts it only if it parses as a
 * long.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion {
		[DataContract]
		public class CiPruebas
		{
				[DataMember]
		    public string Cedula {get;set;}

				public static CiPruebas Parse(string[] campos, bool ignorarErrores) {
						if (campos==null || campos.Length<1) {
								if (ignorarErrores) return null;
								throw new InvalidOperationException("Campos insuficientes para la cédula de pruebas.");
						}
						long c;
		        if (!long.TryParse(campos[0], out c)) {
								if (ignorarErrores) return null;
								throw new InvalidOperationException("La cédula de pruebas no es válida.");
						}
						// The stored value is the trimmed text, not the parsed number, so " 123 "
						// is stored as "123".
						return new CiPruebas {Cedula=campos[0].Trim()};
				}
		}
}

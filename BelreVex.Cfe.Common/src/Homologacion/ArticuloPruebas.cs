/*
 * Builds a test item (description, unit, price and VAT rate) from an array of text fields and
 * exposes it as a data contract. Parse checks the field count, handles blank text fields, and
 * converts the decimal separator to the current culture before parsing price and VAT. It then
 * allows only the VAT rates 0, 10 or 22. The ignorarErrores flag decides whether bad input gives
 * null, a default or an exception.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion {
		[DataContract]
		public class ArticuloPruebas
		{
				[DataMember]
		    public string Descripcion {get;set;}

				[DataMember]
		    public string Unidad {get;set;}

				[DataMember]
		    public decimal Precio {get;set;}

				[DataMember]
		    public decimal Iva {get;set;}

				/// <summary>
				/// Fields are read by position: description, unit, price, VAT. With ignorarErrores
				/// set, too few fields or a bad price returns null instead of throwing.
				/// </summary>
				public static ArticuloPruebas Parse(string[] campos, bool ignorarErrores) {
						if (campos==null || campos.Length<4) {
								if (ignorarErrores) return null;
								throw new InvalidOperationException("Campos insuficientes para el artículo de pruebas.");
						}
						// When errors are ignored, a blank description or unit is replaced with
						// "-" in the caller's own array.
						if (string.IsNullOrEmpty(campos[0])) if (ignorarErrores) campos[0] = "-"; else throw new InvalidOperationException("La descripción del artículo de pruebas es obligatoria.");
						if (string.IsNullOrEmpty(campos[1])) if (ignorarErrores) campos[1] = "-"; else throw new InvalidOperationException("La unidad del artículo de pruebas es obligatoria.");
						decimal precio;
						var precioString = campos[2];
						// Both separators become the current culture's decimal separator, so under
						// a comma culture "12.50" becomes "12,50" before parsing.
						precioString = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," ? precioString.Replace(".", ",") : precioString.Replace(",", ".");
		        if (!decimal.TryParse(precioString, out precio)) {
								if (ignorarErrores) return null;
								throw new InvalidOperationException("El precio del artículo de pruebas no es válido.");
						}
						decimal iva;
						var ivaString = campos[3];
						ivaString = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," ? ivaString.Replace(".", ",") : ivaString.Replace(",", ".");
		        // An unreadable VAT value falls back to 22 when errors are ignored. The 0/10/22
		        // check that follows throws even when ignorarErrores is set.
		        if (!decimal.TryParse(ivaString, out iva)) if (ignorarErrores) iva=22; else throw new InvalidOperationException("El IVA del artículo de pruebas no es válido.");
						if (iva!=0 && iva!=10 && iva!=22) throw new InvalidOperationException("El IVA del artículo de pruebas debe ser 0, 10 o 22.");
						return new ArticuloPruebas {Descripcion=campos[0], Unidad=campos[1], Precio=precio, Iva=iva};
				}
		}
}

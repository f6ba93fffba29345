/*
 * Represents one received CFE record so that it can be compared with another copy of the same
 * record. A record is built from an ERP row, where each property's column index is read from
 * configuration through reflection, or from a UCFE row, where columns sit at fixed positions. The
 * usual flow is to build one record from each source and then call Equals on one of them with the
 * other. Equals does not only compare: it also appends readable and CSV difference text to
 * MensajeError and MensajeErrorCsv on the instance it is called on.
 */
using System;
using System.Linq;
using System.Reflection;
using BelreVex.Cfe.Common;
using System.Globalization;

namespace Cylarix.UcfeConciliacion
{
	public class ReceivedCFEConciliation : CFEConciliation
	{
		/// <summary>
		/// Built up by Equals, with one sentence per differing property plus a closing paragraph;
		/// it stays null while no difference has been found.
		/// </summary>
		private string _mensajeError;
		/// <summary>
		/// One semicolon-separated row per differing property, each ending in a newline, built up
		/// by Equals.
		/// </summary>
		private string _mensajeErrorCsv;
		private string _Emisor;

		private DateTime _Fecha_Firma;
		private int _Tipo_CFE;
		private string _Serie;
		private int _Numero;
		private decimal _Monto_Exportacion;
		private decimal _Monto_Impuesto_Percibido;
		private decimal _IVA_Suspenso;
		private decimal _Monto_Neto_Iva_Tasa_Minima;
		private decimal _Monto_Neto_Iva_Tasa_Basica;
		private decimal _Monto_Neto_Iva_Otra_Tasa;
		private decimal _IVA_Tasa_Minima;
		private decimal _IVA_Tasa_Basica;
		private decimal _IVA_Otra_Tasa;
		private decimal _Monto_Total;
		private decimal _Monto_Total_Retenido;
		private decimal _Monto_No_Facturable;
		private decimal _Monto_Total_Pagar;

		private decimal _Monto_No_Gravado;
		private string _Tipo_Moneda;
		/// <summary>
		/// When true, Equals skips Fecha_Firma.
		/// </summary>
		private bool _FechaRecepcion;
		public ReceivedCFEConciliation()
		{
		}
		public string MensajeError { get => _mensajeError; set => _mensajeError = value; }
		public string MensajeErrorCsv { get => _mensajeErrorCsv; set => _mensajeErrorCsv = value; }
		public string Emisor { get => _Emisor; set => _Emisor = value; }

		public DateTime Fecha_Firma { get => _Fecha_Firma; set => _Fecha_Firma = value; }
		public int Tipo_CFE { get => _Tipo_CFE; set => _Tipo_CFE = value; }
		public string Serie { get => _Serie; set => _Serie = value; }
		public int Numero { get => _Numero; set => _Numero = value; }

		public string Tipo_Moneda { get => _Tipo_Moneda; set => _Tipo_Moneda = value; }
		public decimal Monto_Exportacion { get => _Monto_Exportacion; set => _Monto_Exportacion = value; }
		public decimal Monto_Impuesto_Percibido { get => _Monto_Impuesto_Percibido; set => _Monto_Impuesto_Percibido = value; }
		public decimal IVA_Suspenso { get => _IVA_Suspenso; set => _IVA_Suspenso = value; }
		public decimal Monto_Neto_Iva_Tasa_Minima { get => _Monto_Neto_Iva_Tasa_Minima; set => _Monto_Neto_Iva_Tasa_Minima = value; }
		public decimal Monto_Neto_Iva_Tasa_Basica { get => _Monto_Neto_Iva_Tasa_Basica; set => _Monto_Neto_Iva_Tasa_Basica = value; }
		public decimal Monto_Neto_Iva_Otra_Tasa { get => _Monto_Neto_Iva_Otra_Tasa; set => _Monto_Neto_Iva_Otra_Tasa = value; }
		public decimal IVA_Tasa_Minima { get => _IVA_Tasa_Minima; set => _IVA_Tasa_Minima = value; }
		public decimal IVA_Tasa_Basica { get => _IVA_Tasa_Basica; set => _IVA_Tasa_Basica = value; }
		public decimal IVA_Otra_Tasa { get => _IVA_Otra_Tasa; set => _IVA_Otra_Tasa = value; }
		public decimal Monto_Total { get => _Monto_Total; set => _Monto_Total = value; }
		public decimal Monto_Total_Retenido { get => _Monto_Total_Retenido; set => _Monto_Total_Retenido = value; }
		public decimal Monto_No_Facturable { get => _Monto_No_Facturable; set => _Monto_No_Facturable = value; }
		public decimal Monto_Total_Pagar { get => _Monto_Total_Pagar; set => _Monto_Total_Pagar = value; }
		public decimal Monto_No_Gravado { get => _Monto_No_Gravado; set => _Monto_No_Gravado = value; }
		public bool FechaRecepcion { get => _FechaRecepcion; set => _FechaRecepcion = value; }

		/// <summary>
		/// Walks every public property and reads its cell from line at the index returned by
		/// Utils.GetConfigValue(property.Name), parsed as an int. The property type picks the
		/// conversion: date, decimal, int, bool or raw string. Every property that is not excluded
		/// below needs a config entry whose index lies inside line.
		/// </summary>
		public static ReceivedCFEConciliation GetNewReceivedCFEFromErp(string[] line, bool fechaRecepcion)
		{
			var receivedCFE = new ReceivedCFEConciliation();
			receivedCFE.FechaRecepcion = fechaRecepcion;
			var tipoReceivedCFE = typeof(ReceivedCFEConciliation);
			foreach (var property in tipoReceivedCFE.GetProperties())
			{
				// These are not read from the row: the two messages are output of Equals, and
				// FechaRecepcion was already set from the parameter.
				if (property.Name == nameof(ReceivedCFEConciliation.MensajeError) || property.Name == nameof(ReceivedCFEConciliation.MensajeErrorCsv)
					|| property.Name == nameof(ReceivedCFEConciliation.FechaRecepcion))
				{
					continue;
				}
				// TryParseExact's result is ignored; a cell that does not match yyyy/MM/dd leaves
				// dt at DateTime.MinValue rather than throwing.
				if (property.PropertyType.FullName.Contains(nameof(DateTime)))
				{
					var format = "yyyy/MM/dd";
					DateTime dt;
					DateTime.TryParseExact(line[int.Parse(Utils.GetConfigValue(property.Name).ToString())], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
					property.SetValue(receivedCFE, dt);
					continue;
				}
				if (property.PropertyType.FullName.Contains(nameof(Decimal)))
				{
					// A comma is turned into a dot so that "1234,56" parses as 1234.56 under the
					// invariant culture, and an empty cell becomes 0.
					var monto = line[int.Parse(Utils.GetConfigValue(property.Name).ToString())].Replace(',', '.');
					property.SetValue(receivedCFE, string.IsNullOrEmpty(monto) ? 0 : decimal.Parse(monto.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
					continue;
				}
				if (property.PropertyType.FullName.Contains(nameof(Int32)))
				{
					var val = line[int.Parse(Utils.GetConfigValue(property.Name).ToString())].Replace(',', '.');
					property.SetValue(receivedCFE, string.IsNullOrEmpty(val) ? 0 : Int32.Parse(val));
					continue;
				}
				// Any cell other than exactly "No" is stored as true, including an empty cell or
				// "no".
				if (property.PropertyType.FullName.Contains(nameof(Boolean)))
				{
					property.SetValue(receivedCFE, line[int.Parse(Utils.GetConfigValue(property.Name).ToString())] == "No" ? false : true);
					continue;
				}
				// All remaining properties, in practice the strings, take the cell as it is,
				// without trimming.
				property.SetValue(receivedCFE, line[int.Parse(Utils.GetConfigValue(property.Name).ToString())]);
			}

			return receivedCFE;
		}

		/// <summary>
		/// Reads positional columns, so the indices below are counted after the first two columns
		/// are dropped. A non-numeric type or number, or an unparsable date or amount, throws.
		/// </summary>
		public static ReceivedCFEConciliation GetNewReceivedCFEFromUcfe(string[] line, bool fechaRecepcion)
		{
			// Saco los datos que no van
			line = line.Skip(2).ToArray();
			var receivedCFE = new ReceivedCFEConciliation();
			receivedCFE.FechaRecepcion = fechaRecepcion;
			// Emisor and Serie are trimmed here, whereas the ERP path stores strings untrimmed.
			receivedCFE.Emisor = line[4].Trim();

			receivedCFE.Tipo_CFE = Int32.Parse(line[1]);
			// DateTime.Parse uses the current culture. The time of day is dropped on the next
			// line, so records match if they carry the same calendar day.
			var dateHourFirm = DateTime.Parse(line[0]);
			receivedCFE.Fecha_Firma = new DateTime(dateHourFirm.Year, dateHourFirm.Month, dateHourFirm.Day);
			receivedCFE.Serie = line[2].Trim();
			receivedCFE.Numero = Int32.Parse(line[3]);
			// For type 181 only the identifying fields are read: every amount stays 0 and the
			// currency is set to an empty string.
			if (receivedCFE.Tipo_CFE != 181)
			{
				receivedCFE.Tipo_Moneda = line[5];
				// Amount columns do not follow declaration order: here 6 is no-gravado, 7 to 16
				// run from exportación to total, 17 is retenido, 18 is no-facturable and 19 is
				// total a pagar.
				receivedCFE.Monto_Total_Retenido = !string.IsNullOrEmpty(line[17]) ? decimal.Parse(line[17].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Exportacion = !string.IsNullOrEmpty(line[7]) ? decimal.Parse(line[7].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Impuesto_Percibido = !string.IsNullOrEmpty(line[8]) ? decimal.Parse(line[8].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.IVA_Suspenso = !string.IsNullOrEmpty(line[9]) ? decimal.Parse(line[9].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Neto_Iva_Tasa_Minima = !string.IsNullOrEmpty(line[10]) ? decimal.Parse(line[10].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Neto_Iva_Tasa_Basica = !string.IsNullOrEmpty(line[11]) ? decimal.Parse(line[11].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Neto_Iva_Otra_Tasa = !string.IsNullOrEmpty(line[12]) ? decimal.Parse(line[12].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.IVA_Tasa_Minima = !string.IsNullOrEmpty(line[13]) ? decimal.Parse(line[13].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.IVA_Tasa_Basica = !string.IsNullOrEmpty(line[14]) ? decimal.Parse(line[14].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.IVA_Otra_Tasa = !string.IsNullOrEmpty(line[15]) ? decimal.Parse(line[15].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Total = !string.IsNullOrEmpty(line[16]) ? decimal.Parse(line[16].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_No_Facturable = !string.IsNullOrEmpty(line[18]) ? decimal.Parse(line[18].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_Total_Pagar = !string.IsNullOrEmpty(line[19]) ? decimal.Parse(line[19].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
				receivedCFE.Monto_No_Gravado = !string.IsNullOrEmpty(line[6]) ? decimal.Parse(line[6].Replace(',', '.').ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : 0;
			}
			else
            {
				// Equals ignores Tipo_Moneda for types 181 and 281, so the empty value here never
				// produces a difference.
				receivedCFE.Tipo_Moneda = "";
			}
			return receivedCFE;
		}

		/// <summary>
		/// Compares each public property of this with the same property on obj using
		/// Utils.EqualsWithTolerance. The skip rules depend only on this instance's Tipo_CFE and
		/// FechaRecepcion, so a.Equals(b) and b.Equals(a) may differ. Each call appends to the
		/// messages already stored, so calling it twice repeats the text.
		/// </summary>
		public override bool Equals(object obj)
		{
			var errors = false;
			var numLine = 0;
			var tipoReceivedCFE = typeof(ReceivedCFEConciliation);
			foreach (var property in tipoReceivedCFE.GetProperties())
			{
				try
				{
					if (property.Name == nameof(ReceivedCFEConciliation.MensajeError) || property.Name == nameof(ReceivedCFEConciliation.MensajeErrorCsv)
						|| (property.Name == nameof(ReceivedCFEConciliation.Tipo_Moneda) && (this.Tipo_CFE == 181 || this.Tipo_CFE == 281))
						|| (property.Name == nameof(ReceivedCFEConciliation.Fecha_Firma) && this.FechaRecepcion))
					{
						continue;
					}
					var origValue = property.GetValue(this);
					var instValue = property.GetValue(obj);
					if(!Utils.EqualsWithTolerance(property, origValue, instValue)) { 
						// The first difference opens the message with a header naming the record
						// through ToString; later ones go on new lines.
						this.MensajeError = !string.IsNullOrEmpty(this.MensajeError) ? this.MensajeError + Environment.NewLine : "El CFE " + this + " es diferente al CFE capturado en el generador originalmente,";
						// Underscores in property names become spaces for display, so a difference
						// shows as, for example, "Monto Total: 100!=90.".
						this.MensajeError += " diferencia en " + property.Name.Replace('_', ' ') + ": " + origValue + "!=" + instValue + ".";
						errors = true;
						numLine++;
						// Newlines are removed from both values so that each difference stays on a
						// single CSV row; the date and the "Error en" label share one field.
						this.MensajeErrorCsv = this.MensajeErrorCsv + this.Emisor + ";" + this.Tipo_CFE + ";" + this.Serie + ";" + this.Numero + ";" + this.Fecha_Firma + " Error en " + property.Name.Replace('_', ' ') + ";" + Convert.ToString(origValue).Replace(Environment.NewLine, "") + ";" + Convert.ToString(instValue).Replace(Environment.NewLine, "") + Environment.NewLine;
					}
				}
				catch (Exception)
				{
					// Exceptions from reflection or from the comparison propagate as they are, so
					// a failing property stops the comparison part way through.
					throw;
				}
				
			}
			if (!string.IsNullOrEmpty(this.MensajeError))
			{
				this.MensajeError += "Si el generador del CFE no decide no presentarse a la conciliación luego de solucionar esta/s diferencia/s, significará que el CFE no coincide y por ende rechazado.";
				// Any "$error_count$" token in the accumulated message is replaced with the number
				// of differences found in this call.
				this.MensajeError = this.MensajeError.Replace("$error_count$", numLine.ToString());
			}
			return !errors;
		}
		public override string ToString()
		{
			// Casting to CfeTypes shows the type's enum name, or the bare number when no member
			// has that value.
			return Emisor + "-" + ((CfeTypes)Tipo_CFE).ToString() + "-" + Serie + "-" + Numero + " - " + Fecha_Firma.ToString("yyyy-MM-dd");
		}
		public string ToStringCsv(string tipoEntrada)
		{
			// Unlike ToString, Fecha_Firma is written here in the current culture's default
			// format, time included, and the row ends with a trailing semicolon and a newline.
			return Emisor + ";" + Tipo_CFE + ";" + Serie + ";" + Numero + ";" + Fecha_Firma + ";" +tipoEntrada+ ";" + Environment.NewLine;
		}

		public override int GetHashCode()
		{
			var hashCode = 4;
			// Only Tipo_CFE, Serie and Numero feed the hash; Serie must not be null, or this
			// throws.
			return (hashCode * 21) + Tipo_CFE.GetHashCode() + Serie.GetHashCode() + Numero.GetHashCode();
		}
	}
}

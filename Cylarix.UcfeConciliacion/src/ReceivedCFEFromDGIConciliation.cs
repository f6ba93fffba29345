/*
 * Builds comparable records of a received CFE from two sources and compares them field by field.
 * GetNewReceivedCFEFromDgi fills every public property by reflection, reading each one's column
 * position from Utils.GetConfigValue keyed by the property name. GetNewReceivedCFEFromUcfe reads
 * fixed positions instead and derives the amounts. Equals then walks the properties and appends
 * each mismatch reported by Utils.EqualsWithTolerance to MensajeError and MensajeErrorCsv. Equals
 * only ever appends to those two fields and never clears them, so their text builds up over
 * repeated calls on the same instance.
 */
using System;
using System.Globalization;
using BelreVex.Cfe.Common;
using System.Reflection;
using System.Linq;

namespace Cylarix.UcfeConciliacion
{
	/// <summary>
	/// Class used for store all the fields of one received CFE from the
	/// csv file provided by DGI
	/// </summary>
	public class ReceivedCFEFromDGIConciliation : CFEConciliation
    {
        #region Constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        public ReceivedCFEFromDGIConciliation()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Written only by Equals and skipped by the DGI parser; it holds the readable list of
        /// differences, with the %C% placeholder replaced by their count.
        /// </summary>
        public string MensajeError
        { get; set; }

        /// <summary>
        /// Gets one fragment per mismatch. Each fragment starts with the escaped Emisor with no
        /// opening quote or parenthesis and ends with "'),", so the surrounding text supplies the
        /// opening.
        /// </summary>
        public string MensajeErrorCsv
        { get; set; }

        public string Emisor
        { get; set; }

        /// <summary>
        /// From DGI this is parsed as dd/MM/yyyy. From UCFE it is cut to its date part, so both
        /// sides carry midnight.
        /// </summary>
        public DateTime Fecha_Firma
        { get; set; }

        public int Tipo_CFE
        { get; set; }

        public string Serie
        { get; set; }

        public int Numero
        { get; set; }

        public string Tipo_Moneda
        { get; set; }

        /// <summary>
        /// For UCFE rows this is the sum of three tax columns, and mismatch messages label it
        /// "IVA".
        /// </summary>
        public decimal Monto_Neto_Iva_Tasa_Basica
        { get; set; }

        /// <summary>
        /// For UCFE rows this is the total with those same three tax amounts subtracted.
        /// </summary>
        public decimal Monto_Total
        { get; set; }

        public decimal Monto_Total_Retenido
        { get; set; }

        public decimal Monto_Total_Pagar
        { get; set; }
        #endregion
        
        #region Methods

        /// <summary>
        /// Get a ReceivedCFEFromDGIConciliation
        /// </summary>
        /// <param name="line">Array of strings that contains all the fields in the csv file provided by DGI</param>
        /// <returns>Returns a new object of tpye ReceivedCFEFromDGIConcilation</returns>
        public static ReceivedCFEFromDGIConciliation GetNewReceivedCFEFromDgi(string[] line)
        {
            ReceivedCFEFromDGIConciliation receivedCFEFromDGIConciliation = new ReceivedCFEFromDGIConciliation();

            // Getting the properties of the object
            Type type = typeof(ReceivedCFEFromDGIConciliation);

            // For all the properties of the object, sets the value of the field taking into account the configured
            // column positions
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                // The error message fields are not read from the file
                if (propertyInfo.Name == "MensajeError" || propertyInfo.Name == "MensajeErrorCsv")
                {
                    continue;
                }
                // Each branch needs a config entry for the property whose value parses as an int
                // and indexes inside line; otherwise int.Parse or the array access throws.
                if (propertyInfo.PropertyType.FullName.Contains("DateTime"))
                {
                    // The format of the date should be dd/MM/yyyy
                    string format = "dd/MM/yyyy";
                    // The parse result is not checked, so an unparsable cell leaves fechaResult at
                    // DateTime.MinValue, and that value is stored.
                    DateTime.TryParseExact(line[int.Parse(Utils.GetConfigValue(propertyInfo.Name).ToString())], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime fechaResult);
                    propertyInfo.SetValue(receivedCFEFromDGIConciliation, fechaResult);
                }
                else
                {
                    if (propertyInfo.PropertyType.FullName.Contains("Decimal"))
                    {
                        // A comma becomes a dot, so "1234,50" parses as 1234.50 under the
                        // invariant culture; an empty cell gives 0.
                        string value = line[int.Parse(Utils.GetConfigValue(propertyInfo.Name).ToString())].Replace(',', '.');
                        propertyInfo.SetValue(receivedCFEFromDGIConciliation, string.IsNullOrEmpty(value) ? 0 : decimal.Parse(value.ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat));
                    }
                    else
                    {
                        if (propertyInfo.PropertyType.FullName.Contains("Int32"))
                        {
                            string value = line[int.Parse(Utils.GetConfigValue(propertyInfo.Name).ToString())].Replace(',', '.');
                            // An empty cell gives 0; any other text goes to int.Parse with the
                            // current culture.
                            propertyInfo.SetValue(receivedCFEFromDGIConciliation, string.IsNullOrEmpty(value) ? 0 : int.Parse(value));
                        }
                        else
                        {
                            if (propertyInfo.PropertyType.FullName.Contains("Boolean"))
                            {
                                // The value is false only when the cell is exactly one space; an
                                // empty cell gives true.
                                propertyInfo.SetValue(receivedCFEFromDGIConciliation, line[int.Parse(Utils.GetConfigValue(propertyInfo.Name).ToString())] != " " ? true : false);
                            }
                            else
                            {
                                // Any remaining property gets the raw cell text, untrimmed.
                                propertyInfo.SetValue(receivedCFEFromDGIConciliation, line[int.Parse(Utils.GetConfigValue(propertyInfo.Name).ToString())]);
                            }
                        }
                    }
                }
            }
            return receivedCFEFromDGIConciliation;
        }

        public static ReceivedCFEFromDGIConciliation GetNewReceivedCFEFromUcfe(string[] line, bool fechaRecepcion)
        {
            // The two leading fields are dropped, so every index below is shifted by two: line[4]
            // here is the sixth field of the original row.
            line = line.Skip(2).ToArray();
            ReceivedCFEFromDGIConciliation receivedCFEFromUcfeConciliation = new ReceivedCFEFromDGIConciliation();
            receivedCFEFromUcfeConciliation.Emisor = line[4].Trim();
            receivedCFEFromUcfeConciliation.Tipo_CFE = int.Parse(line[1]);
            DateTime fecha = DateTime.Parse(line[0]);
            // DateTime.Parse uses the current culture, and dropping the time lets this match the
            // midnight date read from the DGI file.
            receivedCFEFromUcfeConciliation.Fecha_Firma = new DateTime(fecha.Year, fecha.Month, fecha.Day);
            receivedCFEFromUcfeConciliation.Serie = line[2].Trim();
            receivedCFEFromUcfeConciliation.Numero =int.Parse(line[3]);
            // Type 181 rows keep every amount at 0 and an empty currency.
            if (receivedCFEFromUcfeConciliation.Tipo_CFE != 181)
            {
                receivedCFEFromUcfeConciliation.Tipo_Moneda = line[5];

                receivedCFEFromUcfeConciliation.Monto_Total_Retenido = !string.IsNullOrEmpty(line[17]) ? decimal.Parse(line[17].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                receivedCFEFromUcfeConciliation.Monto_Total_Pagar = !string.IsNullOrEmpty(line[19]) ? decimal.Parse(line[19].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                decimal iva10 = !string.IsNullOrEmpty(line[9]) ? decimal.Parse(line[9].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                decimal iva22 = !string.IsNullOrEmpty(line[13]) ? decimal.Parse(line[13].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                decimal iva14 = !string.IsNullOrEmpty(line[14]) ? decimal.Parse(line[14].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                decimal exp = !string.IsNullOrEmpty(line[15]) ? decimal.Parse(line[15].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                receivedCFEFromUcfeConciliation.Monto_Total = !string.IsNullOrEmpty(line[16]) ? decimal.Parse(line[16].Replace(',', '.').ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture.NumberFormat) : 0;
                // Example: with field 16 at 1220, fields 13 and 14 at 0 and field 15 at 220,
                // Monto_Total becomes 1000 and Monto_Neto_Iva_Tasa_Basica becomes 220.
                receivedCFEFromUcfeConciliation.Monto_Total = (receivedCFEFromUcfeConciliation.Monto_Total - exp - iva14 - iva22);
                receivedCFEFromUcfeConciliation.Monto_Neto_Iva_Tasa_Basica = exp + iva14 + iva22;
            }
            else
            {
                receivedCFEFromUcfeConciliation.Tipo_Moneda = "";
            }
            return receivedCFEFromUcfeConciliation;
        }

        /// <summary>
        /// Reads the same properties from obj through reflection, so obj must be of this type or
        /// GetValue throws. Returns true when no compared property differs, and writes its messages
        /// only on this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool desigual = false;
            int cantmsg = 0;
            Type type = typeof(ReceivedCFEFromDGIConciliation);

            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                try
                {
                    // Both message fields and Monto_Total_Pagar are never compared.
                    // Monto_Total_Retenido is skipped only when this record's Tipo_CFE is 181 or
                    // 281.
                    if (propertyInfo.Name != "MensajeError" && propertyInfo.Name != "MensajeErrorCsv" && (propertyInfo.Name != "Monto_Total_Retenido" || (Tipo_CFE != 181 && Tipo_CFE != 281)) && propertyInfo.Name != "Monto_Total_Pagar")
                    {
                        object valueCsv = propertyInfo.GetValue(this);
                        object valueOdi = propertyInfo.GetValue(obj);

                        if (!Utils.EqualsWithTolerance(propertyInfo, valueCsv, valueOdi))
                        {
                            // The first mismatch opens the message with this record's ToString and
                            // the %C% placeholder; later ones are joined with a comma.
                            if (string.IsNullOrEmpty(MensajeError))
                                MensajeError = "No coinciden los Valores entre el mismo CFE recibido en DGI y recibido por UCFE: " + this + " - Diferencias (%C%):";
                            else
                                MensajeError += ", ";
                            // Underscores become spaces, and two properties get shorter labels in
                            // the readable message only.
                            var name = propertyInfo.Name.Replace('_', ' ');
                            if (propertyInfo.Name == "Tipo_Moneda")
                            {
                                name = "Moneda";
                            }else if(propertyInfo.Name == "Monto_Neto_Iva_Tasa_Basica")
                            {
                                name = "IVA";
                            }
                            MensajeError = MensajeError + " '" + name + "': " + valueCsv + " <> " + valueOdi + " ";
                            desigual = true;
                            cantmsg++;
                            // This fragment uses the property name with spaces and the values with
                            // commas turned to dots. Fecha_Firma is written with the current
                            // culture's default date format.
                            MensajeErrorCsv = MensajeErrorCsv + EscapeSql(Emisor) + "','" + Tipo_CFE + "','" + EscapeSql(Serie) + "','" + Numero + "','" + Fecha_Firma + "','" + propertyInfo.Name.Replace('_', ' ') + "','" + EscapeSql(Convert.ToString(valueCsv).Replace(",", ".")) + "','" + EscapeSql(Convert.ToString(valueOdi).Replace(",", ".")) + "'),";
                        }
                    }
                }
                catch (Exception)
                {
                    // A bare throw rethrows the exception with its original stack trace.
                    throw;
                }
            }
            if(!string.IsNullOrEmpty(MensajeError))
            {
                MensajeError = MensajeError + ".";
                // For example, two mismatches turn "(%C%)" into "(2)".
                MensajeError = MensajeError.Replace("%C%", cantmsg.ToString());
            }
            return !desigual;
        }

        /// <summary>
        /// Get the string representation of the object
        /// </summary>
        /// <returns>The string of the object</returns>
        public override string ToString()
        {
            // An undefined Tipo_CFE value prints as its number when cast to CfeTypes.
            return Emisor + " " + ((CfeTypes)Tipo_CFE).ToString() + " " + Serie + " " + Numero + " " + Fecha_Firma.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Get the string representation of the object separated by ',' to be used in an insert statement
        /// </summary>
        /// <returns>The string of the object</returns>
        public string ToStringCsv(string tipoEntrada)
        {
            // Uses the same convention as the Equals fragment: no leading quote and a closing
            // "')", with tipoEntrada as the last value.
            return EscapeSql(Emisor) + "'" + ",'" + Tipo_CFE + "'" + ",'" + EscapeSql(Serie) + "'" + ",'" + Numero + "'" + ",'" + Fecha_Firma + "'" + ",'" + EscapeSql(tipoEntrada) + "')";
        }

        public override int GetHashCode()
        {
            int seed = 4;
            // Only Tipo_CFE, Serie and Numero feed the hash, and Serie must be non-null or this
            // throws.
            return seed * 21 + Tipo_CFE.GetHashCode() + Serie.GetHashCode() + Numero.GetHashCode();
        }

        private static string EscapeSql(string value)
        {
            // Null becomes an empty string, and each single quote is doubled, so a'b becomes a''b.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        #endregion
    }
}

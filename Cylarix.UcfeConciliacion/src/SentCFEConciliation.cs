/*
 * Represents one sent CFE as read from an ERP export line or from a UCFE export line, and compares
 * two such records field by field. GetNewSentCFEFromErp fills the public properties by reflection,
 * taking each column index from an app setting named after the property. GetNewSentCFEFromUcfe
 * reads fixed column offsets counted from a configurable start column. Equals then pairs the
 * properties of the instance it is called on with those of its argument, checks each pair through
 * Utils.EqualsWithTolerance, and accumulates readable and semicolon-separated mismatch text on the
 * calling instance. ToString and ToStringCsv format the identifying fields used in that text.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace Cylarix.UcfeConciliacion
{
    public class SentCFEConciliation : CFEConciliation
    {
        /// <summary>
        /// Readable mismatch report built by Equals; stays null until a compared property differs.
        /// </summary>
        private string mensajeError;

        /// <summary>
        /// Semicolon-separated mismatch entries appended by Equals, one ";FIN"-terminated entry per
        /// differing property.
        /// </summary>
        private string mensajeErrorCsv;

        private string rucEmisor;

        private string emisor;

        /// <summary>
        /// Holds the date only: the UCFE reader drops the time part, and the ERP reader parses a
        /// date-only format.
        /// </summary>
        private DateTime fecha_Firma;

        private int tipo_Cfe;

        private string serie;

        private int numero;

        private bool anulado;

        private string tipo_Moneda;

        private decimal monto_Exportacion;

        private decimal monto_Impuesto_Percibido;

        private decimal iVA_Suspenso;

        private decimal monto_Neto_Iva_Tasa_Minima;

        private decimal monto_Neto_Iva_Tasa_Basica;

        private decimal monto_Neto_Iva_Otra_Tasa;

        private decimal iVA_Tasa_Minima;

        private decimal iVA_Tasa_Basica;

        private decimal iVA_Otra_Tasa;

        private decimal monto_Total;

        private decimal monto_Total_Retenido;

        private decimal monto_No_Facturable;

        private decimal monto_No_Gravado;

        public SentCFEConciliation()
        {
        }

        public string MensajeError 
        { 
            get => mensajeError; 
            set => mensajeError = value; 
        }

        public string MensajeErrorCsv 
        { 
            get => mensajeErrorCsv; 
            set => mensajeErrorCsv = value; 
        }

        public string RucEmisor 
        { 
            get => rucEmisor; 
            set => rucEmisor = value; 
        }
        public string Emisor 
        { 
            get => emisor; 
            set => emisor = value;
        }
        public DateTime Fecha_Firma 
        { 
            get => fecha_Firma; 
            set => fecha_Firma = value; 
        }
        public int Tipo_CFE 
        { 
            get => tipo_Cfe;
            set => tipo_Cfe = value; 
        }
        public string Serie 
        { 
            get => serie; 
            set => serie = value;
        }
        public int Numero 
        { 
            get => numero;
            set => numero = value; 
        }
        public bool Anulado 
        { 
            get => anulado; 
            set => anulado = value; 
        }
        public string Tipo_Moneda 
        { 
            get => tipo_Moneda; 
            set => tipo_Moneda = value; 
        }
        public decimal Monto_Exportacion 
        { 
            get => monto_Exportacion;
            set => monto_Exportacion = value; 
        }
        public decimal Monto_Impuesto_Percibido 
        { 
            get => monto_Impuesto_Percibido;
            set => monto_Impuesto_Percibido = value;
        }
        public decimal IVA_Suspenso
        { 
            get => iVA_Suspenso; set => iVA_Suspenso = value; 
        }
        public decimal Monto_Neto_Iva_Tasa_Minima
        { 
            get => monto_Neto_Iva_Tasa_Minima; 
            set => monto_Neto_Iva_Tasa_Minima = value; 
        }
        public decimal Monto_Neto_Iva_Tasa_Basica 
        { 
            get => monto_Neto_Iva_Tasa_Basica;
            set => monto_Neto_Iva_Tasa_Basica = value; }
        public decimal Monto_Neto_Iva_Otra_Tasa 
        { 
            get => monto_Neto_Iva_Otra_Tasa; 
            set => monto_Neto_Iva_Otra_Tasa = value; }
        public decimal IVA_Tasa_Minima
        {
            get => iVA_Tasa_Minima;
            set => iVA_Tasa_Minima = value; 
        }

        public decimal IVA_Tasa_Basica
        {
            get => iVA_Tasa_Basica;
            set => iVA_Tasa_Basica = value;
        }
        public decimal IVA_Otra_Tasa
        {
            get => iVA_Otra_Tasa;
            set => iVA_Otra_Tasa = value;
        }

        public decimal Monto_Total 
        { 
            get 
            { 
                return monto_Total; 
            } 
            set 
            { 
                monto_Total = value;
            }
        } 
        public decimal Monto_Total_Retenido 
        { 
            get => monto_Total_Retenido; 
            set => monto_Total_Retenido = value; 
        } 
        public decimal Monto_No_Facturable
        {
            get => monto_No_Facturable;
            set => monto_No_Facturable = value;
        } 
        public decimal Monto_No_Gravado
        {
            get => monto_No_Gravado;
            set => monto_No_Gravado = value;
        }
        /// ------------------------------------------------------------------------
        /// <summary>
        /// Crea una instancia SentCFEConciliation usando los datos de la línea del csv de ERP.
        /// </summary>
        /// ------------------------------------------------------------------------
        public static SentCFEConciliation GetNewSentCFEFromErp(string[] line)
        {
            var sentCfe = new SentCFEConciliation();
            var type = typeof(SentCFEConciliation);
            PropertyInfo prop;

            // GetProperties returns every public property, MensajeError and MensajeErrorCsv
            // included, so each one not skipped below needs an app setting of the same name
            // holding its column index; a missing key makes Utils.GetConfigValue throw.
            foreach (var property in type.GetProperties())
            {
                prop = property;
                // These three amounts are never read from the ERP line and keep their default 0;
                // Equals skips the same three.
                if (!(prop.Name == "IVA_Suspenso" || prop.Name == "Monto_Impuesto_Percibido"
                    || prop.Name == "Monto_No_Facturable"))
                {
                    // The branch is chosen by substring of the type's full name: System.DateTime,
                    // System.Decimal, System.Int32 and System.Boolean each match one branch, and
                    // strings fall to the last.
                    if (prop.PropertyType.FullName.Contains("DateTime"))
                    {
                        var format = "yyyyMMdd";
                        DateTime fecha;
                        // The parse result is ignored, so a column that does not match yyyyMMdd
                        // leaves fecha at DateTime.MinValue instead of throwing.
                        DateTime.TryParseExact(line[int.Parse(Utils.GetConfigValue(prop.Name).ToString())], format,
                            System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out fecha);
                        prop.SetValue(sentCfe, fecha);
                    }
                    else if (prop.PropertyType.FullName.Contains("Decimal"))
                    {
                        // A decimal comma is turned into a dot so the invariant-culture parse
                        // below reads "1234,56" as 1234.56.
                        var valor = line[int.Parse(Utils.GetConfigValue(prop.Name).ToString())].Replace(',', '.');

                        // An empty column gives 0; text that is still not a number after the swap
                        // makes decimal.Parse throw a FormatException. Calling ToString on the
                        // string returns the same text.
                        prop.SetValue(sentCfe, string.IsNullOrEmpty(valor) ? 0 : decimal.Parse(valor.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (prop.PropertyType.FullName.Contains("Int"))
                    {
                        var valor = line[int.Parse(Utils.GetConfigValue(prop.Name).ToString())].Replace(',', '.');
                        // An empty column gives 0; any other text must be a plain integer or
                        // int.Parse throws.
                        prop.SetValue(sentCfe, string.IsNullOrEmpty(valor) ? 0 : int.Parse(valor));
                    }
                    else if (prop.PropertyType.FullName.Contains("Boolean"))
                    {
                        // Only the exact text "N" gives false; "S", an empty column or a lowercase
                        // "n" all give true.
                        prop.SetValue(sentCfe, line[int.Parse(Utils.GetConfigValue(prop.Name).ToString())] == "N" ? false : true);
                    }
                    else
                    {
                        // Text columns are trimmed so padding in the export does not cause
                        // mismatches in Equals.
                        prop.SetValue(sentCfe, line[int.Parse(Utils.GetConfigValue(prop.Name).ToString())].Trim());
                    }
                }
            }

            return sentCfe;
        }
        /// ------------------------------------------------------------------------
        /// <summary>
        /// Crea una instancia SentCFEConciliation usando los datos de la línea del csv de Ucfe.
        /// </summary>
        /// ------------------------------------------------------------------------
        public static SentCFEConciliation GetNewSentCFEFromUcfe(string[] line, string rutEmpresa)
        {
            // All UCFE columns are read relative to this start column, which comes from an
            // optional app setting and defaults to 0. Example: with a start of 1, Emisor is
            // line[1], Tipo_CFE line[3] and Numero line[5]; the column right after Emisor is never
            // read.
            var startPos = ConfigurationManager.AppSettings["EditorRUC_Porque_Putos_csv"] != null ? int.Parse(ConfigurationManager.AppSettings["EditorRUC_Porque_Putos_csv"]) : 0;

            var sentCfe = new SentCFEConciliation();
            sentCfe.Emisor = line[startPos].Trim();
            // The company identifier comes from the caller, not from the line.
            sentCfe.RucEmisor = rutEmpresa;
            sentCfe.Tipo_CFE = int.Parse(line[startPos + 2]);
            //El valor de la fecha en el csv de UCFE tiene fecha y hora y la de erp solo fecha. Se construye la fecha sin la hora.
            var fecha = DateTime.Parse(line[startPos + 6]);
            // DateTime.Parse above uses the current culture and throws on unreadable text.
            sentCfe.Fecha_Firma = new DateTime(fecha.Year, fecha.Month, fecha.Day);
            sentCfe.Serie = line[startPos + 3].Trim();
            sentCfe.Numero = int.Parse(line[startPos + 4]);
            //La siguiente comprobación es porque en los archivos muestra valores N pero igual los toma como true.
            if (line[startPos + 5] == "N")
                sentCfe.Anulado = false;
            else if (line[startPos + 5] == "S")
                sentCfe.Anulado = true;
            else
                sentCfe.Anulado = bool.Parse(line[startPos + 5]);

            // For type 181 every amount stays 0 and only the identifying fields and Anulado are
            // filled.
            if (sentCfe.Tipo_CFE != 181)
            {
                sentCfe.Tipo_Moneda = line[startPos + 7];
                // Each amount follows one rule: an empty column gives 0, otherwise a comma is
                // swapped for a dot and the text is parsed with the invariant culture. Offsets are
                // not in property order: retained total is at +19, non-taxed amount at +8,
                // non-billable at +20.
                sentCfe.Monto_Total_Retenido = !string.IsNullOrEmpty(line[startPos + 19]) ? decimal.Parse(line[startPos + 19].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Exportacion = !string.IsNullOrEmpty(line[startPos + 9]) ? decimal.Parse(line[startPos + 9].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Impuesto_Percibido = !string.IsNullOrEmpty(line[startPos + 10]) ? decimal.Parse(line[startPos + 10].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.IVA_Suspenso = !string.IsNullOrEmpty(line[startPos + 11]) ? decimal.Parse(line[startPos + 11].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Neto_Iva_Tasa_Minima = !string.IsNullOrEmpty(line[startPos + 12]) ? decimal.Parse(line[startPos + 12].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Neto_Iva_Tasa_Basica = !string.IsNullOrEmpty(line[startPos + 13]) ? decimal.Parse(line[startPos + 13].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Neto_Iva_Otra_Tasa = !string.IsNullOrEmpty(line[startPos + 14]) ? decimal.Parse(line[startPos + 14].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.IVA_Tasa_Minima = !string.IsNullOrEmpty(line[startPos + 15]) ? decimal.Parse(line[startPos + 15].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.IVA_Tasa_Basica = !string.IsNullOrEmpty(line[startPos + 16]) ? decimal.Parse(line[startPos + 16].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.IVA_Otra_Tasa = !string.IsNullOrEmpty(line[startPos + 17]) ? decimal.Parse(line[startPos + 17].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_Total = !string.IsNullOrEmpty(line[startPos + 18]) ? decimal.Parse(line[startPos + 18].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_No_Facturable = !string.IsNullOrEmpty(line[startPos + 20]) ? decimal.Parse(line[startPos + 20].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
                sentCfe.Monto_No_Gravado = !string.IsNullOrEmpty(line[startPos + 8]) ? decimal.Parse(line[startPos + 8].Replace(',', '.').ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            else
            {
                // An empty string rather than null, so the property is never null for this type.
                sentCfe.Tipo_Moneda = "";
            }

            return sentCfe;
        }
        /// ------------------------------------------------------------------------
        /// <summary>
        /// Compara si la información enviada por erp es igual a la emitida en CFE's
        /// </summary>
        /// <param name="obj">Información de entrada ERP</param>
        /// <returns>
        /// True --> Si los datos son iguales 
        /// False --> Si los datos no son iguales 
        /// </returns>
        /// ------------------------------------------------------------------------
        public override bool Equals(object obj)
        {
            // Set on any mismatch and negated on return, so the method reports true only when
            // every compared property matches.
            var res = false;
            var Cant_Mensajes_Error = 0; 

            var type = typeof(SentCFEConciliation);
            PropertyInfo prop;
            
            // The same PropertyInfo reads both objects, so obj must be a SentCFEConciliation;
            // otherwise GetValue throws.
            foreach (var property in type.GetProperties())
            {
                prop = property;
                try
                {
                    // The same three amounts skipped by the ERP reader are ignored here, and so are
                    // the message fields this method writes. Tipo_Moneda is also ignored for
                    // types 181 and 281, whose UCFE line leaves it empty.
                    if (!(prop.Name == "IVA_Suspenso" || prop.Name == "Monto_Impuesto_Percibido"
                   || prop.Name == "Monto_No_Facturable" || prop.Name == "MensajeError" || prop.Name == "MensajeErrorCsv") && !(prop.Name == "Tipo_Moneda" &&
                   (this.Tipo_CFE == 181 || this.Tipo_CFE == 281)))
                    {
                        // v_B is the value on the calling instance and v_B_Actual the value on
                        // obj; both appear in that order in the messages.
                        var v_B = prop.GetValue(this, null);
                        var v_B_Actual = prop.GetValue(obj, null);
                        // Decimal properties count as equal within the configured tolerance; all
                        // other types need exact equality.
                        if (!Utils.EqualsWithTolerance(prop, v_B, v_B_Actual))
                        {
                            // The first mismatch opens the report with a header built from
                            // ToString; later mismatches are separated by a new line. The text is
                            // never reset, so repeated calls keep appending to it.
                            if (!string.IsNullOrEmpty(this.MensajeError))
                                this.MensajeError += Environment.NewLine;
                            else
                                this.MensajeError = "El siguiente CFE cuenta con errores de emisión: \n" + this + ". \n";
                            // Underscores in the property name become spaces, e.g. Monto_Total is
                            // reported as "Monto Total".
                            this.MensajeError += "Datos que no concuerdan para el campo: " + prop.Name.Replace('_', ' ') + ". \nCFE: " + Convert.ToString(v_B) + ". \nCFE: " + Convert.ToString(v_B_Actual) + ". \n";
                            res = true;
                            Cant_Mensajes_Error= Cant_Mensajes_Error + 1;
                            // Entries are appended with no separator between them, each ending in
                            // ";FIN". Dots in the values become commas, e.g. 1234.56 is written as
                            // "1234,56", and the date uses the current culture's default format.
                            this.MensajeErrorCsv += this.RucEmisor +";"
                                    + this.Tipo_CFE
                                     + ";" + this.Serie
                                      + ";" + this.Numero
                                     + ";" + this.Fecha_Firma
                                     + ";" + this.Emisor
                                     + ";Datos que no concuerdan para el campo: "
                                     + prop.Name.Replace('_', ' ') + ";" 
                                     + Convert.ToString(v_B).Replace(".",",") + ";" 
                                     + Convert.ToString(v_B_Actual).Replace(".", ",")
                                     + ";FIN";
                        }
                    }
                } catch (Exception)
                {
                    // Rethrowing keeps the original exception and stack trace; nothing is handled
                    // here.
                    throw;
                }   
            }

            // Only touched when at least one mismatch was found: "<BR>" is appended and any
            // "<alt>" marker is replaced by the mismatch count, e.g. three differing fields give
            // "3".
            if (!string.IsNullOrEmpty(this.MensajeError))
            {
                this.MensajeError = this.MensajeError + "<BR>";
                this.MensajeError = this.MensajeError.Replace("<alt>", Cant_Mensajes_Error.ToString());
            }

                return !res;
        }

        public override string ToString()
        {
            // The type number is cast to the CfeTypes enum, so a number with no named member
            // prints as the number itself. The date is always printed as dd/MM/yyyy.
            return ((BelreVex.Cfe.Common.CfeTypes)this.Tipo_CFE).ToString() + " Serie: " + this.Serie + " Número: " + this.Numero
                    + " Firma: " + this.Fecha_Firma.ToString("dd/MM/yyyy") + " Emisor: " + this.Emisor;
        }

        /// ------------------------------------------------------------------------
        /// <summary>
        /// Retorna una cadena de información separada por ; para ser guardada en el csv de errores de los CFE's, y que se puedan filtrar la información
        /// </summary>
        /// <param name="tipoEntrada">Cómo se clasifica o de dónde proviene el comprobante</param>
        /// <returns>
        ///     Retorna la cadena del CFE para csv.
        /// </returns>
        /// ------------------------------------------------------------------------
        public string ToStringCsv(string tipoEntrada)
        {
            // Uses the same six leading fields as the CSV entries built in Equals, followed by the
            // caller's label and ";FIN"; the date here uses the current culture's default format,
            // unlike ToString.
            return this.RucEmisor + ";"
                                    + this.Tipo_CFE 
                                     + ";" + this.Serie 
                                      + ";" + this.Numero 
                                     + ";" + this.Fecha_Firma
                                     + ";" + this.Emisor + ";"+ tipoEntrada + ";FIN";
        }

        /// <summary>
        /// Combines only the type, series and number by adding their hash codes to 84; a null Serie
        /// makes this throw a NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            var hashcode = 4;
            return hashcode * 21 +
                this.Tipo_CFE.GetHashCode() +
                this.Serie.GetHashCode() +
                this.Numero.GetHashCode();
        }
    }
}

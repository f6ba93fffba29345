/*
 * Holds one card transaction response as a set of string fields and converts it between three
 * forms. FromFieldArray reads a split message array, and FromTransaction reads a stored
 * TransaccionTarjeta row. FillTransaction writes back into such a row, and ToMessageString renders
 * the response as text. Whenever a response code is loaded, GetResponseMessage derives a message
 * and description for it. FillTransaction calls DeriveAcquirerId when only an issuer code is
 * present, and every non-null value that method returns is one of the codes MapCardTypeCode
 * recognises.
 */
using System;
using System.Text;

namespace CaeRanges
{
    /// <summary>
    /// Every property has a private setter, so only this class's static factories set values.
    /// Outside code reads a response, turns it into text or copies it into a row. A property stays
    /// null when its source field is missing or empty.
    /// </summary>
    internal class CardResponse
    {
        /// <summary>
        /// Taken from field 3 of the split message. It is used only in ToMessageString and is never
        /// written to or read from a TransaccionTarjeta row.
        /// </summary>
        public string IdentificacionMensaje { get; private set; }

        /// <summary>
        /// Read from field 4 of the message, or built from the row's single character in
        /// FromTransaction. FillTransaction never copies it back to a row.
        /// </summary>
        public string Operacion { get; private set; }

        public string NumeroTerminal { get; private set; }

        public string CodigoComercio { get; private set; }

        /// <summary>
        /// Amount strings hold whole hundredths on the wire: FillTransaction divides the other
        /// amounts by 100, and FromTransaction multiplies by 100. Importe itself is never written
        /// to a row by FillTransaction.
        /// </summary>
        public string Importe { get; private set; }

        public string ImportePropinaOAdelanto { get; private set; }

        public string ImporteDevolucionImpuestos { get; private set; }

        public string Moneda { get; private set; }

        public string MesesDiferidos { get; private set; }

        public string Cuotas { get; private set; }

        public string Plan { get; private set; }

        public string Documento { get; private set; }

        public string NumeroDeFactura { get; private set; }

        public string DevolucionDeImpuesto { get; private set; }

        public string Ticket { get; private set; }

        public string Lote { get; private set; }

        public string DatosAdicionales { get; private set; }

        /// <summary>
        /// Must be loaded before CodigoRespuesta, because GetResponseMessage inserts it into the
        /// message for one response code.
        /// </summary>
        public string CodigoAutorizacion { get; private set; }

        /// <summary>
        /// Driving value for IsApproved and for the derived MensajeCodigoRespuesta and
        /// DescripcionCodigoRespuesta pair.
        /// </summary>
        public string CodigoRespuesta { get; private set; }

        /// <summary>
        /// Derived, not read from any field: set by GetResponseMessage whenever a non-empty
        /// response code is loaded.
        /// </summary>
        public string MensajeCodigoRespuesta { get; private set; }

        /// <summary>
        /// Stays null for codes that GetResponseMessage gives no description for.
        /// </summary>
        public string DescripcionCodigoRespuesta { get; private set; }

        /// <summary>
        /// When read from a message, only the last two characters are kept, so "0123" is stored as
        /// "23".
        /// </summary>
        public string IdAdquirente { get; private set; }

        /// <summary>
        /// Trimmed to its last two characters like IdAdquirente. FillTransaction can derive an
        /// acquirer id from it.
        /// </summary>
        public string CodigoEmisor { get; private set; }

        public string NumeroDeTarjeta { get; private set; }

        public string FechaVencimiento { get; private set; }

        /// <summary>
        /// FillTransaction stores only the first character of this value, and FromTransaction
        /// rebuilds it as a one-character string.
        /// </summary>
        public string TipoIngresoTarjeta { get; private set; }

        /// <summary>
        /// Expected as six digits in year, month, day order. FillTransaction combines it with
        /// HoraTransaccion into a single DateTime on the row.
        /// </summary>
        public string FechaTransaccion { get; private set; }

        /// <summary>
        /// Expected as six digits in hour, minute, second order.
        /// </summary>
        public string HoraTransaccion { get; private set; }

        public string TicketOriginal { get; private set; }

        /// <summary>
        /// Uses the same six-digit year, month, day form as FechaTransaccion, but without a time
        /// part.
        /// </summary>
        public string FechaOriginal { get; private set; }

        public string EmvApplicationName { get; private set; }

        public string EmvApplicationIdentifier { get; private set; }

        /// <summary>
        /// FillTransaction splits this on '#' into the row's account type and account.
        /// FromTransaction restores only the account type, so the part after '#' does not come
        /// back.
        /// </summary>
        public string TipoDeCuenta { get; private set; }

        public string NombreTarjetahabiente { get; private set; }

        public string ImporteFactura { get; private set; }

        public string ImporteGravadoTransaccion { get; private set; }

        public string TipoOrigenTarjeta { get; private set; }

        /// <summary>
        /// Removes every embedded NUL character, so "12\0\0" becomes "12". A value made only of
        /// NULs becomes an empty string, not null. Null is passed through unchanged.
        /// </summary>
        internal static string RemoveNullChars(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\0", string.Empty);
        }

        /// <summary>
        /// Looks the response code up in a fixed chain of comparisons, and the first match wins. It
        /// returns a display message and sets a description through the out parameter. Several
        /// codes share the same message and description pair. A code that matches nothing gets no
        /// description, and its message is a generic format with the raw code inserted.
        /// </summary>
        public static string GetResponseMessage(string codigoRespuesta, string codigoAutorizacion, out string descripcion)
        {
            // Reset first so every path that does not assign a description reports null rather
            // than leaving the out value unassigned.
            descripcion = null;
            if (codigoRespuesta == StringTable.Get(6427))
            {
                descripcion = StringTable.Get(124066);
                // For this code the message carries the authorization code when there is one.
                // Without one it falls back to the same text that two other codes use below.
                if (string.IsNullOrEmpty(codigoAutorizacion))
                    return StringTable.Get(124083);
                return string.Format(StringTable.Get(124100), codigoAutorizacion);
            }
            else if (codigoRespuesta == StringTable.Get(26610) || codigoRespuesta == StringTable.Get(124125))
            {
                descripcion = StringTable.Get(124130);
                return StringTable.Get(124274);
            }
            else if (codigoRespuesta == StringTable.Get(25601))
            {
                descripcion = StringTable.Get(124311);
                return StringTable.Get(124346);
            }
            else if (codigoRespuesta == StringTable.Get(124381))
            {
                descripcion = StringTable.Get(124386);
                return StringTable.Get(124417);
            }
            else if (codigoRespuesta == StringTable.Get(25416))
            {
                descripcion = StringTable.Get(124448);
                return StringTable.Get(124485);
            }
            else if (codigoRespuesta == StringTable.Get(124502))
            {
                descripcion = StringTable.Get(124507);
                return StringTable.Get(124600);
            }
            else if (codigoRespuesta == StringTable.Get(124607))
            {
                descripcion = StringTable.Get(124612);
                return StringTable.Get(124643);
            }
            else if (codigoRespuesta == StringTable.Get(124674))
            {
                descripcion = StringTable.Get(124679);
                return StringTable.Get(124730);
            }
            else if (codigoRespuesta == StringTable.Get(5847))
            {
                descripcion = StringTable.Get(124755);
                return StringTable.Get(124832);
            }
            else if (codigoRespuesta == StringTable.Get(25306))
            {
                descripcion = StringTable.Get(124066);
                return StringTable.Get(124083);
            }
            else if (codigoRespuesta == StringTable.Get(124871))
            {
                descripcion = StringTable.Get(124876);
                return StringTable.Get(124917);
            }
            else if (codigoRespuesta == StringTable.Get(124952))
            {
                descripcion = StringTable.Get(124957);
                return StringTable.Get(124986);
            }
            else if (codigoRespuesta == StringTable.Get(125015))
            {
                descripcion = StringTable.Get(125020);
                return StringTable.Get(125125);
            }
            else if (codigoRespuesta == StringTable.Get(125158))
            {
                descripcion = StringTable.Get(125163);
                return StringTable.Get(125196);
            }
            else if (codigoRespuesta == StringTable.Get(125229))
            {
                descripcion = StringTable.Get(125234);
                return StringTable.Get(125319);
            }
            else if (codigoRespuesta == StringTable.Get(125356))
            {
                descripcion = StringTable.Get(125361);
                return StringTable.Get(125319);
            }
            else if (codigoRespuesta == StringTable.Get(125509))
            {
                descripcion = StringTable.Get(125514);
                return StringTable.Get(125571);
            }
            else if (codigoRespuesta == StringTable.Get(125604))
            {
                descripcion = StringTable.Get(125609);
                return StringTable.Get(125722);
            }
            else if (codigoRespuesta == StringTable.Get(125759))
            {
                descripcion = StringTable.Get(125764);
                return StringTable.Get(125813);
            }
            else if (codigoRespuesta == StringTable.Get(125846))
            {
                descripcion = StringTable.Get(125851);
                return StringTable.Get(125898);
            }
            else if (codigoRespuesta == StringTable.Get(125929))
            {
                descripcion = StringTable.Get(125934);
                return StringTable.Get(126019);
            }
            else if (codigoRespuesta == StringTable.Get(126056))
            {
                descripcion = StringTable.Get(126061);
                return StringTable.Get(126098);
            }
            else if (codigoRespuesta == StringTable.Get(126135))
            {
                descripcion = StringTable.Get(126140);
                return StringTable.Get(126167);
            }
            else if (codigoRespuesta == StringTable.Get(126194))
            {
                descripcion = StringTable.Get(126199);
                return StringTable.Get(126286);
            }
            else if (codigoRespuesta == StringTable.Get(126323))
            {
                descripcion = StringTable.Get(126328);
                return StringTable.Get(126407);
            }
            else if (codigoRespuesta == StringTable.Get(126444))
            {
                descripcion = StringTable.Get(126449);
                return StringTable.Get(126530);
            }
            else if (codigoRespuesta == StringTable.Get(126567))
            {
                descripcion = StringTable.Get(126572);
                return StringTable.Get(126601);
            }
            else if (codigoRespuesta == StringTable.Get(126638))
            {
                descripcion = StringTable.Get(126643);
                return StringTable.Get(126680);
            }
            else if (codigoRespuesta == StringTable.Get(126713))
            {
                descripcion = StringTable.Get(126718);
                return StringTable.Get(126749);
            }
            else if (codigoRespuesta == StringTable.Get(126780))
            {
                descripcion = StringTable.Get(126785);
                return StringTable.Get(126814);
            }
            else if (codigoRespuesta == StringTable.Get(126843))
            {
                descripcion = StringTable.Get(126848);
                return StringTable.Get(126917);
            }
            else if (codigoRespuesta == StringTable.Get(126956))
            {
                descripcion = StringTable.Get(126961);
                return StringTable.Get(127040);
            }
            else if (codigoRespuesta == StringTable.Get(127077))
            {
                descripcion = StringTable.Get(127082);
                return StringTable.Get(127197);
            }
            else if (codigoRespuesta == StringTable.Get(127232))
            {
                descripcion = StringTable.Get(127237);
                return StringTable.Get(127344);
            }
            else if (codigoRespuesta == StringTable.Get(127381))
            {
                descripcion = StringTable.Get(127386);
                return StringTable.Get(127489);
            }
            else if (codigoRespuesta == StringTable.Get(127528))
            {
                descripcion = StringTable.Get(127533);
                return StringTable.Get(127632);
            }
            else if (codigoRespuesta == StringTable.Get(127669))
            {
                descripcion = StringTable.Get(127674);
                return StringTable.Get(127904);
            }
            else if (codigoRespuesta == StringTable.Get(127937))
            {
                descripcion = StringTable.Get(127942);
                return StringTable.Get(127983);
            }
            else if (codigoRespuesta == StringTable.Get(128018))
            {
                descripcion = StringTable.Get(128023);
                return StringTable.Get(128110);
            }
            else if (codigoRespuesta == StringTable.Get(128149))
            {
                descripcion = StringTable.Get(128154);
                return StringTable.Get(128249);
            }
            else if (codigoRespuesta == StringTable.Get(128296))
            {
                descripcion = StringTable.Get(124066);
                return StringTable.Get(124083);
            }
            else if (codigoRespuesta == StringTable.Get(25606))
            {
                descripcion = StringTable.Get(128301);
                return StringTable.Get(128336);
            }
            else if (codigoRespuesta == StringTable.Get(128371))
            {
                descripcion = StringTable.Get(128376);
                return StringTable.Get(128413);
            }
            else if (codigoRespuesta == StringTable.Get(25611))
            {
                descripcion = StringTable.Get(128450);
                return StringTable.Get(128600);
            }
            else if (codigoRespuesta == StringTable.Get(5746))
            {
                descripcion = StringTable.Get(128637);
                return StringTable.Get(128760);
            }
            else if (codigoRespuesta == StringTable.Get(25616))
            {
                descripcion = StringTable.Get(128793);
                return StringTable.Get(128826);
            }
            else if (codigoRespuesta == StringTable.Get(128859))
            {
                descripcion = StringTable.Get(128864);
                return StringTable.Get(128893);
            }

            // Codes from here down get only a description. Unlike the branches above, they still
            // fall through to the generic message built from the raw code. The lone exception is
            // the code that returns its own message.
            if (codigoRespuesta == StringTable.Get(128922)) descripcion = StringTable.Get(128927);
            if (codigoRespuesta == StringTable.Get(128974)) descripcion = StringTable.Get(128979);
            if (codigoRespuesta == StringTable.Get(129026)) descripcion = StringTable.Get(129031);
            if (codigoRespuesta == StringTable.Get(129108)) descripcion = StringTable.Get(129113);
            if (codigoRespuesta == StringTable.Get(129156)) descripcion = StringTable.Get(129161);
            if (codigoRespuesta == StringTable.Get(129260)) descripcion = StringTable.Get(129265);
            if (codigoRespuesta == StringTable.Get(129286)) descripcion = StringTable.Get(129291);
            if (codigoRespuesta == StringTable.Get(129312)) descripcion = StringTable.Get(129317);
            if (codigoRespuesta == StringTable.Get(129364)) descripcion = StringTable.Get(129369);
            if (codigoRespuesta == StringTable.Get(129404)) descripcion = StringTable.Get(129409);
            if (codigoRespuesta == StringTable.Get(129444)) descripcion = StringTable.Get(129449);
            if (codigoRespuesta == StringTable.Get(129496)) descripcion = StringTable.Get(129501);
            if (codigoRespuesta == StringTable.Get(129546)) descripcion = StringTable.Get(129551);
            if (codigoRespuesta == StringTable.Get(129626)) descripcion = StringTable.Get(129631);
            if (codigoRespuesta == StringTable.Get(129668))
            {
                descripcion = StringTable.Get(129673);
                return StringTable.Get(129710);
            }
            // Reached for every code not matched above, including null, which formats as an empty
            // insertion.
            return string.Format(StringTable.Get(129743), codigoRespuesta);
        }

        /// <summary>
        /// Returns true for exactly six response codes. Three of them share one message and
        /// description pair in GetResponseMessage. A missing or empty code is never approved.
        /// </summary>
        public bool IsApproved()
        {
            if (string.IsNullOrEmpty(CodigoRespuesta))
                return false;
            return CodigoRespuesta == StringTable.Get(6427)
                || CodigoRespuesta == StringTable.Get(124674)
                || CodigoRespuesta == StringTable.Get(5847)
                || CodigoRespuesta == StringTable.Get(25306)
                || CodigoRespuesta == StringTable.Get(128296)
                || CodigoRespuesta == StringTable.Get(129668);
        }

        /// <summary>
        /// True only when the index exists in the array and its entry is non-empty. Short arrays
        /// therefore leave the later properties null instead of throwing. The array itself must not
        /// be null.
        /// </summary>
        private static bool HasField(string[] fields, int index)
        {
            return fields.Length > index && !string.IsNullOrEmpty(fields[index]);
        }

        /// <summary>
        /// Maps positions 3 through 37 of the split message onto properties in order, ignoring
        /// positions 0 to 2. Each present value has its NUL characters stripped. Missing or empty
        /// positions leave the property null, so any prefix of the field list is accepted.
        /// </summary>
        public static CardResponse FromFieldArray(string[] fields)
        {
            CardResponse pr = new CardResponse();

            if (HasField(fields, 3)) pr.IdentificacionMensaje = RemoveNullChars(fields[3]);
            if (HasField(fields, 4)) pr.Operacion = RemoveNullChars(fields[4]);
            if (HasField(fields, 5)) pr.NumeroTerminal = RemoveNullChars(fields[5]);
            if (HasField(fields, 6)) pr.CodigoComercio = RemoveNullChars(fields[6]);
            if (HasField(fields, 7)) pr.Importe = RemoveNullChars(fields[7]);
            if (HasField(fields, 8)) pr.ImportePropinaOAdelanto = RemoveNullChars(fields[8]);
            if (HasField(fields, 9)) pr.ImporteDevolucionImpuestos = RemoveNullChars(fields[9]);
            if (HasField(fields, 10)) pr.Moneda = RemoveNullChars(fields[10]);
            if (HasField(fields, 11)) pr.MesesDiferidos = RemoveNullChars(fields[11]);
            if (HasField(fields, 12)) pr.Cuotas = RemoveNullChars(fields[12]);
            if (HasField(fields, 13)) pr.Plan = RemoveNullChars(fields[13]);
            if (HasField(fields, 14)) pr.Documento = RemoveNullChars(fields[14]);
            if (HasField(fields, 15)) pr.NumeroDeFactura = RemoveNullChars(fields[15]);
            if (HasField(fields, 16)) pr.DevolucionDeImpuesto = RemoveNullChars(fields[16]);
            if (HasField(fields, 17)) pr.Ticket = RemoveNullChars(fields[17]);
            if (HasField(fields, 18)) pr.Lote = RemoveNullChars(fields[18]);
            if (HasField(fields, 19)) pr.DatosAdicionales = RemoveNullChars(fields[19]);
            if (HasField(fields, 20)) pr.CodigoAutorizacion = RemoveNullChars(fields[20]);
            // The response code is read after the authorization code at position 20. That order is
            // needed because GetResponseMessage embeds that code in the message for one response
            // value.
            if (HasField(fields, 21))
            {
                pr.CodigoRespuesta = RemoveNullChars(fields[21]);
                string descripcion;
                string mensaje = GetResponseMessage(pr.CodigoRespuesta, pr.CodigoAutorizacion, out descripcion);
                pr.MensajeCodigoRespuesta = mensaje;
                pr.DescripcionCodigoRespuesta = descripcion;
            }
            // Longer values are cut to their last two characters, so "0042" keeps "42". Values of
            // two characters or fewer are kept as they are.
            if (HasField(fields, 22))
            {
                pr.IdAdquirente = RemoveNullChars(fields[22]);
                if (!string.IsNullOrEmpty(pr.IdAdquirente) && pr.IdAdquirente.Length > 2)
                    pr.IdAdquirente = pr.IdAdquirente.Substring(pr.IdAdquirente.Length - 2);
            }
            // Applies the same last-two-characters trim as the acquirer id, so DeriveAcquirerId
            // receives an already trimmed code here.
            if (HasField(fields, 23))
            {
                pr.CodigoEmisor = RemoveNullChars(fields[23]);
                if (!string.IsNullOrEmpty(pr.CodigoEmisor) && pr.CodigoEmisor.Length > 2)
                    pr.CodigoEmisor = pr.CodigoEmisor.Substring(pr.CodigoEmisor.Length - 2);
            }
            if (HasField(fields, 24)) pr.NumeroDeTarjeta = RemoveNullChars(fields[24]);
            if (HasField(fields, 25)) pr.FechaVencimiento = RemoveNullChars(fields[25]);
            if (HasField(fields, 26)) pr.TipoIngresoTarjeta = RemoveNullChars(fields[26]);
            if (HasField(fields, 27)) pr.FechaTransaccion = RemoveNullChars(fields[27]);
            if (HasField(fields, 28)) pr.HoraTransaccion = RemoveNullChars(fields[28]);
            if (HasField(fields, 29)) pr.TicketOriginal = RemoveNullChars(fields[29]);
            if (HasField(fields, 30)) pr.FechaOriginal = RemoveNullChars(fields[30]);
            if (HasField(fields, 31)) pr.EmvApplicationName = RemoveNullChars(fields[31]);
            if (HasField(fields, 32)) pr.EmvApplicationIdentifier = RemoveNullChars(fields[32]);
            if (HasField(fields, 33)) pr.TipoDeCuenta = RemoveNullChars(fields[33]);
            if (HasField(fields, 34)) pr.NombreTarjetahabiente = RemoveNullChars(fields[34]);
            if (HasField(fields, 35)) pr.ImporteFactura = RemoveNullChars(fields[35]);
            if (HasField(fields, 36)) pr.ImporteGravadoTransaccion = RemoveNullChars(fields[36]);
            if (HasField(fields, 37)) pr.TipoOrigenTarjeta = RemoveNullChars(fields[37]);
            return pr;
        }

        /// <summary>
        /// Appends one formatted segment per non-empty property, in the same order as the message
        /// fields. The derived message and description come right after the response code. Any
        /// separators or labels come from the format strings, not from this code. A response with
        /// no values yields an empty string.
        /// </summary>
        public string ToMessageString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(IdentificacionMensaje)) sb.AppendFormat(StringTable.Get(129770), IdentificacionMensaje);
            if (!string.IsNullOrEmpty(Operacion)) sb.AppendFormat(StringTable.Get(129871), Operacion);
            if (!string.IsNullOrEmpty(NumeroTerminal)) sb.AppendFormat(StringTable.Get(129924), NumeroTerminal);
            if (!string.IsNullOrEmpty(CodigoComercio)) sb.AppendFormat(StringTable.Get(129997), CodigoComercio);
            if (!string.IsNullOrEmpty(Importe)) sb.AppendFormat(StringTable.Get(130070), Importe);
            if (!string.IsNullOrEmpty(ImportePropinaOAdelanto)) sb.AppendFormat(StringTable.Get(130115), ImportePropinaOAdelanto);
            if (!string.IsNullOrEmpty(ImporteDevolucionImpuestos)) sb.AppendFormat(StringTable.Get(130224), ImporteDevolucionImpuestos);
            if (!string.IsNullOrEmpty(Moneda)) sb.AppendFormat(StringTable.Get(130345), Moneda);
            if (!string.IsNullOrEmpty(MesesDiferidos)) sb.AppendFormat(StringTable.Get(130386), MesesDiferidos);
            if (!string.IsNullOrEmpty(Cuotas)) sb.AppendFormat(StringTable.Get(130459), Cuotas);
            if (!string.IsNullOrEmpty(Plan)) sb.AppendFormat(StringTable.Get(130500), Plan);
            if (!string.IsNullOrEmpty(Documento)) sb.AppendFormat(StringTable.Get(130533), Documento);
            if (!string.IsNullOrEmpty(NumeroDeFactura)) sb.AppendFormat(StringTable.Get(130586), NumeroDeFactura);
            if (!string.IsNullOrEmpty(DevolucionDeImpuesto)) sb.AppendFormat(StringTable.Get(130663), DevolucionDeImpuesto);
            if (!string.IsNullOrEmpty(Ticket)) sb.AppendFormat(StringTable.Get(130760), Ticket);
            if (!string.IsNullOrEmpty(Lote)) sb.AppendFormat(StringTable.Get(130801), Lote);
            if (!string.IsNullOrEmpty(DatosAdicionales)) sb.AppendFormat(StringTable.Get(122135), DatosAdicionales);
            if (!string.IsNullOrEmpty(CodigoAutorizacion)) sb.AppendFormat(StringTable.Get(130834), CodigoAutorizacion);
            if (!string.IsNullOrEmpty(CodigoRespuesta)) sb.AppendFormat(StringTable.Get(130923), CodigoRespuesta);
            if (!string.IsNullOrEmpty(MensajeCodigoRespuesta)) sb.AppendFormat(StringTable.Get(131000), MensajeCodigoRespuesta);
            if (!string.IsNullOrEmpty(DescripcionCodigoRespuesta)) sb.AppendFormat(StringTable.Get(131105), DescripcionCodigoRespuesta);
            if (!string.IsNullOrEmpty(IdAdquirente)) sb.AppendFormat(StringTable.Get(122447), IdAdquirente);
            if (!string.IsNullOrEmpty(CodigoEmisor)) sb.AppendFormat(StringTable.Get(122216), CodigoEmisor);
            if (!string.IsNullOrEmpty(NumeroDeTarjeta)) sb.AppendFormat(StringTable.Get(122281), NumeroDeTarjeta);
            if (!string.IsNullOrEmpty(FechaVencimiento)) sb.AppendFormat(StringTable.Get(131226), FechaVencimiento);
            if (!string.IsNullOrEmpty(TipoIngresoTarjeta)) sb.AppendFormat(StringTable.Get(122358), TipoIngresoTarjeta);
            if (!string.IsNullOrEmpty(FechaTransaccion)) sb.AppendFormat(StringTable.Get(131307), FechaTransaccion);
            if (!string.IsNullOrEmpty(HoraTransaccion)) sb.AppendFormat(StringTable.Get(131388), HoraTransaccion);
            if (!string.IsNullOrEmpty(TicketOriginal)) sb.AppendFormat(StringTable.Get(131465), TicketOriginal);
            if (!string.IsNullOrEmpty(FechaOriginal)) sb.AppendFormat(StringTable.Get(131538), FechaOriginal);
            if (!string.IsNullOrEmpty(EmvApplicationName)) sb.AppendFormat(StringTable.Get(131607), EmvApplicationName);
            if (!string.IsNullOrEmpty(EmvApplicationIdentifier)) sb.AppendFormat(StringTable.Get(131696), EmvApplicationIdentifier);
            if (!string.IsNullOrEmpty(TipoDeCuenta)) sb.AppendFormat(StringTable.Get(131809), TipoDeCuenta);
            if (!string.IsNullOrEmpty(NombreTarjetahabiente)) sb.AppendFormat(StringTable.Get(131874), NombreTarjetahabiente);
            if (!string.IsNullOrEmpty(ImporteFactura)) sb.AppendFormat(StringTable.Get(131975), ImporteFactura);
            if (!string.IsNullOrEmpty(ImporteGravadoTransaccion)) sb.AppendFormat(StringTable.Get(132048), ImporteGravadoTransaccion);
            if (!string.IsNullOrEmpty(TipoOrigenTarjeta)) sb.AppendFormat(StringTable.Get(132165), TipoOrigenTarjeta);
            return sb.ToString();
        }

        /// <summary>
        /// Translates ten recognised codes to a display value and returns one fixed default for
        /// anything else, including null. Its ten keys are exactly the non-null results
        /// DeriveAcquirerId can return.
        /// </summary>
        public static string MapCardTypeCode(string codigo)
        {
            if (codigo == StringTable.Get(124125)) return StringTable.Get(132260);
            if (codigo == StringTable.Get(132250)) return StringTable.Get(132293);
            if (codigo == StringTable.Get(25601)) return StringTable.Get(132302);
            if (codigo == StringTable.Get(125356)) return StringTable.Get(132313);
            if (codigo == StringTable.Get(124502)) return StringTable.Get(132330);
            if (codigo == StringTable.Get(124381)) return StringTable.Get(132365);
            if (codigo == StringTable.Get(124674)) return StringTable.Get(132380);
            if (codigo == StringTable.Get(25416)) return StringTable.Get(132401);
            if (codigo == StringTable.Get(132255)) return StringTable.Get(132408);
            if (codigo == StringTable.Get(26610)) return StringTable.Get(132425);
            return StringTable.Get(132440);
        }

        /// <summary>
        /// Trims the issuer code to its last two characters, then groups issuer codes onto acquirer
        /// codes. Several issuers can share one acquirer. An issuer not in any group, or a null or
        /// empty input, yields null.
        /// </summary>
        public static string DeriveAcquirerId(string codigoEmisor)
        {
            // Repeats the trim done in FromFieldArray so that untrimmed codes passed in directly
            // still compare correctly.
            if (!string.IsNullOrEmpty(codigoEmisor) && codigoEmisor.Length > 2)
                codigoEmisor = codigoEmisor.Substring(codigoEmisor.Length - 2);

            if (codigoEmisor == StringTable.Get(124125))
                return StringTable.Get(124125);
            if (codigoEmisor == StringTable.Get(132463))
                return StringTable.Get(132250);
            if (codigoEmisor == StringTable.Get(25416)
                || codigoEmisor == StringTable.Get(124502)
                || codigoEmisor == StringTable.Get(124607))
                return StringTable.Get(25601);
            if (codigoEmisor == StringTable.Get(126780)
                || codigoEmisor == StringTable.Get(127077))
                return StringTable.Get(125356);
            if (codigoEmisor == StringTable.Get(124381))
                return StringTable.Get(124502);
            if (codigoEmisor == StringTable.Get(5847))
                return StringTable.Get(124381);
            if (codigoEmisor == StringTable.Get(132468)
                || codigoEmisor == StringTable.Get(132473)
                || codigoEmisor == StringTable.Get(124674)
                || codigoEmisor == StringTable.Get(125158)
                || codigoEmisor == StringTable.Get(132478)
                || codigoEmisor == StringTable.Get(124952)
                || codigoEmisor == StringTable.Get(125015)
                || codigoEmisor == StringTable.Get(126444))
                return StringTable.Get(124674);
            if (codigoEmisor == StringTable.Get(125229)
                || codigoEmisor == StringTable.Get(132483))
                return StringTable.Get(25416);
            if (codigoEmisor == StringTable.Get(132488))
                return StringTable.Get(132255);
            if (codigoEmisor == StringTable.Get(132493)
                || codigoEmisor == StringTable.Get(132498)
                || codigoEmisor == StringTable.Get(25306))
                return StringTable.Get(26610);
            return null;
        }

        /// <summary>
        /// Copies the response into an existing row, field by field. An empty or unparsable value
        /// never overwrites what the row already holds, so it can be applied over a partly filled
        /// row. Numbers are parsed with the current culture, and amounts are divided by 100.
        /// Importe, IdentificacionMensaje, Operacion, ImporteFactura and ImporteGravadoTransaccion
        /// are not written. It returns true on every path.
        /// </summary>
        internal bool FillTransaction(Cylarix.LibUcfe.Dal.TransaccionTarjeta row)
        {
            if (!string.IsNullOrEmpty(NumeroTerminal))
                row.NumeroTerminal = NumeroTerminal;
            if (!string.IsNullOrEmpty(CodigoComercio))
                row.CodigoComercio = CodigoComercio;
            decimal importePropina;
            // Converts hundredths to units: "1250" becomes 12.50. Text that does not parse leaves
            // the row's amount as it was.
            if (!string.IsNullOrEmpty(ImportePropinaOAdelanto))
                if (decimal.TryParse(ImportePropinaOAdelanto, out importePropina))
                    row.ImportePropinaOAdelanto = importePropina / 100;
            decimal importeDevolucion;
            if (!string.IsNullOrEmpty(ImporteDevolucionImpuestos))
                if (decimal.TryParse(ImporteDevolucionImpuestos, out importeDevolucion))
                    row.ImporteDevolucionImpuestos = importeDevolucion / 100;
            // Counts and identifiers that do not fit an int, or are not numeric, are skipped
            // silently rather than raising an error.
            int mesesDiferidos;
            if (!string.IsNullOrEmpty(MesesDiferidos))
                if (int.TryParse(MesesDiferidos, out mesesDiferidos))
                    row.MesesDiferidos = mesesDiferidos;
            int cuotas;
            if (!string.IsNullOrEmpty(Cuotas))
                if (int.TryParse(Cuotas, out cuotas))
                    row.Cuotas = cuotas;
            if (!string.IsNullOrEmpty(Plan))
                row.Plan = Plan;
            if (!string.IsNullOrEmpty(Documento))
                row.Documento = Documento;
            int numeroFactura;
            if (!string.IsNullOrEmpty(NumeroDeFactura))
                if (int.TryParse(NumeroDeFactura, out numeroFactura))
                    row.NumeroDeFactura = numeroFactura;
            if (!string.IsNullOrEmpty(DevolucionDeImpuesto))
                row.DevolucionDeImpuesto = DevolucionDeImpuesto;
            int ticket;
            if (!string.IsNullOrEmpty(Ticket))
                if (int.TryParse(Ticket, out ticket))
                    row.Ticket = ticket;
            int lote;
            if (!string.IsNullOrEmpty(Lote))
                if (int.TryParse(Lote, out lote))
                    row.Lote = lote;
            if (!string.IsNullOrEmpty(DatosAdicionales))
                row.DatosAdicionales = DatosAdicionales;
            if (!string.IsNullOrEmpty(CodigoAutorizacion))
                row.CodigoAutorizacion = CodigoAutorizacion;
            if (!string.IsNullOrEmpty(CodigoRespuesta))
                row.CodigoRespuesta = CodigoRespuesta;
            if (!string.IsNullOrEmpty(IdAdquirente))
                row.IdAdquirente = IdAdquirente;
            // An acquirer id is derived from the issuer code only when the response carried none.
            // If the issuer code is not recognised, DeriveAcquirerId returns null and that null is
            // written to the row.
            if (!string.IsNullOrEmpty(CodigoEmisor))
            {
                row.CodigoEmisor = CodigoEmisor;
                if (string.IsNullOrEmpty(IdAdquirente))
                    row.IdAdquirente = DeriveAcquirerId(CodigoEmisor);
            }
            if (!string.IsNullOrEmpty(NumeroDeTarjeta))
                row.NumeroDeTarjeta = NumeroDeTarjeta;
            if (!string.IsNullOrEmpty(FechaVencimiento))
                row.FechaVencimiento = FechaVencimiento;
            // Only the first character is kept, so "C1" is stored as 'C'.
            if (!string.IsNullOrEmpty(TipoIngresoTarjeta))
                row.TipoIngresoTarjeta = TipoIngresoTarjeta[0];
            // Declared once because both date branches below reuse the same time components.
            int anio = 0, mes = 0, dia = 0, hora = 0, minuto = 0, segundo = 0;
            DateTime now;
            if (!string.IsNullOrEmpty(FechaTransaccion))
            {
                // Splits six characters into two-digit year, month and day, and adds 2000 to the
                // year, so 99 becomes 2099. Any other length, or a non-numeric pair, leaves the
                // row's timestamp unchanged.
                if (FechaTransaccion.Length == 6
                        && int.TryParse(FechaTransaccion.Substring(0, 2), out anio)
                        && int.TryParse(FechaTransaccion.Substring(2, 2), out mes)
                        && int.TryParse(FechaTransaccion.Substring(4, 2), out dia))
                {
                    try
                    {
                        // With no time, the timestamp is midnight of that day. A time that is
                        // present but not six digits sets nothing at all.
                        if (string.IsNullOrEmpty(HoraTransaccion))
                            row.FechaHoraTransaccion = new DateTime(anio + 2000, mes, dia);
                        else
                        if (HoraTransaccion.Length == 6
                            && int.TryParse(HoraTransaccion.Substring(0, 2), out hora)
                            && int.TryParse(HoraTransaccion.Substring(2, 2), out minuto)
                            && int.TryParse(HoraTransaccion.Substring(4, 2), out segundo))
                            row.FechaHoraTransaccion = new DateTime(anio + 2000, mes, dia, hora, minuto, segundo);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                }
            }
            else
            {
                // A time without a date is placed on the current local date, taken from
                // DateTime.Now at the moment this runs.
                if (!string.IsNullOrEmpty(HoraTransaccion))
                {
                    if (HoraTransaccion.Length == 6
                        && int.TryParse(HoraTransaccion.Substring(0, 2), out hora)
                        && int.TryParse(HoraTransaccion.Substring(2, 2), out minuto)
                        && int.TryParse(HoraTransaccion.Substring(4, 2), out segundo))
                    {
                        now = DateTime.Now;
                        try
                        {
                            row.FechaHoraTransaccion = new DateTime(now.Year, now.Month, now.Day, hora, minuto, segundo);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }
                }
            }
            int ticketOriginal;
            if (!string.IsNullOrEmpty(TicketOriginal))
                if (int.TryParse(TicketOriginal, out ticketOriginal))
                    row.TicketOriginal = ticketOriginal;
            // Parsed the same way as the transaction date, with 2000 added to the two-digit year.
            // Invalid day or month values are discarded by the catch below.
            int anioOriginal, mesOriginal, diaOriginal;
            if (!string.IsNullOrEmpty(FechaOriginal)
                    && FechaOriginal.Length == 6
                    && int.TryParse(FechaOriginal.Substring(0, 2), out anioOriginal)
                    && int.TryParse(FechaOriginal.Substring(2, 2), out mesOriginal)
                    && int.TryParse(FechaOriginal.Substring(4, 2), out diaOriginal))
            {
                try
                {
                    row.FechaOriginal = new DateTime(anioOriginal + 2000, mesOriginal, diaOriginal);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            if (!string.IsNullOrEmpty(EmvApplicationName))
                row.EmvApplicationName = EmvApplicationName;
            if (!string.IsNullOrEmpty(EmvApplicationIdentifier))
                row.EmvApplicationIdentifier = EmvApplicationIdentifier;
            // "A#123" stores "A" as the account type and "123" as the account. Without '#', only
            // the type is set. Any text after a second '#' is dropped.
            if (!string.IsNullOrEmpty(TipoDeCuenta))
            {
                string[] partes = TipoDeCuenta.Split('#');
                row.TipoDeCuenta = partes[0];
                if (partes.Length > 1)
                    row.Cuenta = partes[1];
            }
            if (!string.IsNullOrEmpty(NombreTarjetahabiente))
                row.NombreTarjetahabiente = NombreTarjetahabiente;
            if (!string.IsNullOrEmpty(TipoOrigenTarjeta))
                row.TipoOrigenTarjeta = TipoOrigenTarjeta;
            return true;
        }

        /// <summary>
        /// Builds a response from a stored row, roughly reversing FillTransaction. Stored amounts
        /// are multiplied by 100 and formatted with default formatting. Dates become six-digit
        /// strings again, and the derived message and description are recomputed from the row's
        /// response code. The account part of TipoDeCuenta and the message identifier are not
        /// restored.
        /// </summary>
        public static CardResponse FromTransaction(Cylarix.LibUcfe.Dal.TransaccionTarjeta row)
        {
            // Reverses the division by 100 applied in FillTransaction, so stored units become
            // hundredths again.
            int centesimos = 100;
            CardResponse pr = new CardResponse();

            // The row's operation is a single character and is turned into a one-character string.
            pr.Operacion = new string(row.Operacion, 1);
            pr.NumeroTerminal = row.NumeroTerminal;
            pr.CodigoComercio = row.CodigoComercio;
            if (row.Importe != null) pr.Importe = string.Format("{0}", row.Importe * centesimos);
            if (row.ImportePropinaOAdelanto != null) pr.ImportePropinaOAdelanto = string.Format("{0}", row.ImportePropinaOAdelanto * centesimos);
            if (row.ImporteDevolucionImpuestos != null) pr.ImporteDevolucionImpuestos = string.Format("{0}", row.ImporteDevolucionImpuestos * centesimos);
            pr.Moneda = row.Moneda;
            if (row.MesesDiferidos != null) pr.MesesDiferidos = row.MesesDiferidos.ToString();
            if (row.Cuotas != null) pr.Cuotas = row.Cuotas.ToString();
            pr.Plan = row.Plan;
            pr.Documento = row.Documento;
            if (row.NumeroDeFactura != null) pr.NumeroDeFactura = row.NumeroDeFactura.ToString();
            pr.DevolucionDeImpuesto = row.DevolucionDeImpuesto;
            if (row.Ticket != null) pr.Ticket = row.Ticket.ToString();
            if (row.Lote != null) pr.Lote = row.Lote.ToString();
            pr.DatosAdicionales = row.DatosAdicionales;
            pr.CodigoAutorizacion = row.CodigoAutorizacion;
            pr.CodigoRespuesta = row.CodigoRespuesta;
            // Recomputed instead of stored, so the message and description always follow the
            // current GetResponseMessage table.
            if (!string.IsNullOrEmpty(pr.CodigoRespuesta))
            {
                string descripcion;
                string mensaje = GetResponseMessage(pr.CodigoRespuesta, pr.CodigoAutorizacion, out descripcion);
                pr.MensajeCodigoRespuesta = mensaje;
                pr.DescripcionCodigoRespuesta = descripcion;
            }
            pr.IdAdquirente = row.IdAdquirente;
            pr.CodigoEmisor = row.CodigoEmisor;
            pr.NumeroDeTarjeta = row.NumeroDeTarjeta;
            pr.FechaVencimiento = row.FechaVencimiento;
            if (row.TipoIngresoTarjeta != null) pr.TipoIngresoTarjeta = new string(row.TipoIngresoTarjeta.Value, 1);
            if (row.FechaHoraTransaccion != null)
            {
                // Year modulo 100 restores the two-digit form, so year 2099 becomes "99". Month
                // and day are padded to two digits each.
                pr.FechaTransaccion = string.Format("{0:00}{1:00}{2:00}", 
                                                            row.FechaHoraTransaccion.Value.Year % 100, 
                                                            row.FechaHoraTransaccion.Value.Month, 
                                                            row.FechaHoraTransaccion.Value.Day);
                // A timestamp that was built from a date alone comes back with the time "000000",
                // because that timestamp was midnight.
                pr.HoraTransaccion = string.Format("{0:00}{1:00}{2:00}", 
                                                            row.FechaHoraTransaccion.Value.Hour, 
                                                            row.FechaHoraTransaccion.Value.Minute,
                                                            row.FechaHoraTransaccion.Value.Second);
            }
            if (row.TicketOriginal != null) pr.TicketOriginal = row.TicketOriginal.ToString();
            if (row.FechaOriginal != null)
            {
                // Uses the same two-digit year, month, day layout that FillTransaction parses. The
                // original date has no time part.
                pr.FechaOriginal = string.Format("{0:00}{1:00}{2:00}", 
                                                            row.FechaOriginal.Value.Year % 100, 
                                                            row.FechaOriginal.Value.Month, 
                                                            row.FechaOriginal.Value.Day);
            }
            pr.EmvApplicationName = row.EmvApplicationName;
            pr.EmvApplicationIdentifier = row.EmvApplicationIdentifier;
            pr.TipoDeCuenta = row.TipoDeCuenta;
            pr.NombreTarjetahabiente = row.NombreTarjetahabiente;
            // Both invoice amounts are restored here, even though FillTransaction never writes
            // them to the row.
            if (row.ImporteFactura != null) pr.ImporteFactura = string.Format("{0}", row.ImporteFactura * centesimos);
            if (row.ImporteGravadoTransaccion != null) pr.ImporteGravadoTransaccion = string.Format("{0}", row.ImporteGravadoTransaccion * centesimos);
            pr.TipoOrigenTarjeta = row.TipoOrigenTarjeta;
            return pr;
        }

    }
    
}

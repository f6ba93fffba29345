/*
 * Turns a three-digit document type code, given as a string, into a Spanish display name for
 * reports. One static switch does all the work. It holds no state and needs no setup, so any
 * caller can use it at any time. Any code not listed yields the fixed text "Desconocido".
 */
namespace Reports
{
    internal partial class CfeReportBuilder
    {
        /// <summary>
        /// Matching compares strings exactly, so "101" works but " 101", "101 " or "0101" fall to
        /// the default. Callers holding an integer must format it without padding first; for
        /// example 111 becomes "111" and returns "e-Factura".
        /// </summary>
        public static string FormatTipoCFE(string tipo)
        {
            // A null tipo throws no exception in a C# string switch; it matches no case and
            // returns "Desconocido".
            switch (tipo)
            {
                // Within each family the last digit picks the variant: 1 is the base document, 2
                // its credit note and 3 its debit note, so "112" gives "Nota de crédito de
                // e-Factura".
                case "101":
                    return "e-Ticket";
                case "102":
                    return "Nota de crédito de e-Ticket";
                case "103":
                    return "Nota de débito de e-Ticket";
                case "111":
                    return "e-Factura";
                case "112":
                    return "Nota de crédito de e-Factura";
                case "113":
                    return "Nota de débito de e-Factura";
                case "121":
                    return "e-Factura exportación";
                case "122":
                    return "Nota de crédito de e-Factura exportación";
                case "123":
                    return "Nota de débito de e-Factura exportación";
                case "131":
                    return "e-Ticket venta por cuenta ajena";
                case "132":
                    return "Nota de crédito de e-Ticket venta por cuenta ajena";
                case "133":
                    return "Nota de débito de e-Ticket venta por cuenta ajena";
                case "141":
                    return "e-Factura venta por cuenta ajena";
                case "142":
                    return "Nota de crédito de e-Factura venta por cuenta ajena";
                case "143":
                    return "Nota de débito de e-Factura venta por cuenta ajena";
                // 151 has no 152 or 153 entries, so those codes return "Desconocido".
                case "151":
                    return "Boleta de entrada en espectáculos públicos";
                // 201 also stands alone, with no note variants; the purchase triples begin at 211.
                case "201":
                    return "Factura de compra";
                case "211":
                    return "Factura de compra de recibo oficial";
                case "212":
                    return "Nota de crédito de factura de compra de recibo oficial";
                case "213":
                    return "Nota de débito de factura de compra de recibo oficial";
                case "221":
                    return "Factura de compra interior de construcción";
                case "222":
                    return "Nota de crédito de factura de compra interior de construcción";
                case "223":
                    return "Nota de débito de factura de compra interior de construcción";
                case "231":
                    return "Factura de compra exterior de construcción";
                case "232":
                    return "Nota de crédito de factura de compra exterior de construcción";
                case "233":
                    return "Nota de débito de factura de compra exterior de construcción";
                // The 300-range codes are settlements and follow the same base, credit, debit
                // triples.
                case "301":
                    return "Liquidación de Cobranzas";
                case "302":
                    return "Nota de credito de Liquidación de Cobranzas";
                case "303":
                    return "Nota de debito de Liquidación de Cobranzas";
                case "321":
                    return "Liquidación de productos propios";
                case "322":
                    return "Nota de crédito de liquidación de productos propios";
                case "323":
                    return "Nota de débito de liquidación de productos propios";
                case "341":
                    return "Liquidación de ciclo ganadero";
                case "342":
                    return "Nota de crédito de liquidación de ciclo ganadero";
                case "343":
                    return "Nota de débito de liquidación de ciclo ganadero";
                case "351":
                    return "Liquidación de pago por resultados";
                case "352":
                    return "Nota de crédito de liquidación de pago por resultados";
                case "353":
                    return "Nota de débito de liquidación de pago por resultados";
                case "361":
                    return "Liquidación de operaciones agrícolas";
                case "362":
                    return "Nota de crédito de liquidación de operaciones agrícolas";
                case "363":
                    return "Nota de débito de liquidación de operaciones agrícolas";
                // 371 has no note variants here, so "372" and "373" go to the default.
                case "371":
                    return "Acuerdo honorarios gubernamentales";
                // The default also catches the empty string and any unlisted member of a family,
                // such as "104" or "202".
                default:
                    return "Desconocido";
            }
        }
    }
}

/*
 * Models one card transaction exchanged as XML. FromXml pulls each field from a parsed document by
 * element name, and BuildMessage writes the fields back into a fixed ISO-8859-1 Mensaje template.
 * ToCardTransaction checks and converts the string fields into a
 * Cylarix.LibUcfe.Dal.TransaccionTarjeta for the given idPos. Instances are created only through
 * FromXml, which supplies the ticket that becomes TransactionId. Every message field is held as a
 * string, so all parsing and format checks wait for ToCardTransaction, which reads amounts in
 * hundredths and dates as ddmmyy.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;

namespace CaeRanges
{
internal class CardTransactionMessage
{
    /// <summary>
    /// Set once from the ticket passed to FromXml and exposed as TransactionId; ToCardTransaction
    /// refuses to run when it is null or empty.
    /// </summary>
    private readonly string _uyTicket;
    private CardTransactionMessage(string uyTicket)
    {
        _uyTicket = uyTicket;
    }
    public string TransactionId
    {
        get { return _uyTicket; }
    }
    /// <summary>
    /// FromXml never reads this, so it stays 0 unless the caller assigns it; both BuildMessage and
    /// ToString emit it.
    /// </summary>
    public int IdentificacionMensaje
    {
        get;
        set;
    }
    public string Operacion
    {
        get;
        set;
    }
    /// <summary>
    /// FromXml does not fill this either; it reaches BuildMessage and the Dal record only when the
    /// caller sets it.
    /// </summary>
    public string NumeroTerminal
    {
        get;
        set;
    }
    public string CodigoComerio
    {
        get;
        set;
    }
    public string Importe
    {
        get;
        set;
    }
    public string ImportePropinaOAdelanto
    {
        get;
        set;
    }
    public string Moneda
    {
        get;
        set;
    }
    public string MesesDiferidos
    {
        get;
        set;
    }
    public string Cuotas
    {
        get;
        set;
    }
    public string Plan
    {
        get;
        set;
    }
    public string Documento
    {
        get;
        set;
    }
    public string NumeroDeFactura
    {
        get;
        set;
    }
    public string DevolucionDeImpuesto
    {
        get;
        set;
    }
    public string DatosAdicionales
    {
        get;
        set;
    }
    public string CodigoAutorizacion
    {
        get;
        set;
    }
    /// <summary>
    /// The private setter means only FromXml can assign it, taking the value from the
    /// CodigoRespuesta element.
    /// </summary>
    public string CodigoRespuesta
    {
        get;
        private set;
    }
    public string NumeroDeTarjeta
    {
        get;
        set;
    }
    public string FechaVencimiento
    {
        get;
        set;
    }
    public string TicketOriginal
    {
        get;
        set;
    }
    public string FechaOriginal
    {
        get;
        set;
    }
    public string ImporteFactura
    {
        get;
        set;
    }
    public string ImporteGravadoTransaccion
    {
        get;
        set;
    }
    #region ToString()

    /// <summary>
    /// Puts the whole rendered XML message, built with an empty prefix, into the op= part, so the
    /// result spans several lines.
    /// </summary>
    public override string ToString()
    {
        return string.Format("ClientePut: mesg={0}, op={1}", IdentificacionMensaje, BuildMessage(string.Empty));
    }
    #endregion
    #region GetValue(XmlDocument document, string name)
    /// <summary>
    /// Searches the whole document for the tag and uses only the first match, so later duplicates
    /// are ignored. A missing element yields null, which BuildMessage turns into an empty element
    /// and ToCardTransaction treats as absent.
    /// </summary>
    private static string GetValue(XmlDocument document, string name)
    {
        XmlNodeList nodeList = document.GetElementsByTagName(name);
        if (!(nodeList.Count > 0))
            return null;

        XmlNode node = nodeList[0];
        // A CDATA child is unwrapped through InnerText and its &, < and > escaped, while any other
        // content is returned as raw InnerXml, so entities and nested markup stay in their escaped
        // form. An empty element yields an empty string, not null.
        return node.ChildNodes.Count > 0 && node.FirstChild.NodeType == XmlNodeType.CDATA ? node.InnerText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") : node.InnerXml;
    }
    #endregion
    #region static public CardTransactionMessage FromXml(XmlDocument document, string uyTicket)
    /// <summary>
    /// Fills each property with the still-escaped text of its element and validates nothing.
    /// IdentificacionMensaje and NumeroTerminal are left unset.
    /// </summary>
    static public CardTransactionMessage FromXml(XmlDocument document, string uyTicket)
    {
        CardTransactionMessage clientePut = new CardTransactionMessage(uyTicket)
        {
            Operacion = GetValue(document, "Operacion"),
            CodigoComerio = GetValue(document, "CodigoComerio"),
            Importe = GetValue(document, "Importe"),
            ImportePropinaOAdelanto = GetValue(document, "ImportePropinaOAdelanto"),
            Moneda = GetValue(document, "Moneda"),
            MesesDiferidos = GetValue(document, "MesesDiferidos"),
            Cuotas = GetValue(document, "Cuotas"),
            Plan = GetValue(document, "Plan"),
            Documento = GetValue(document, "Documento"),
            NumeroDeFactura = GetValue(document, "NumeroDeFactura"),
            DevolucionDeImpuesto = GetValue(document, "DevolucionDeImpuesto"),
            DatosAdicionales = GetValue(document, "DatosAdicionales"),
            CodigoAutorizacion = GetValue(document, "CodigoAutorizacion"),
            CodigoRespuesta = GetValue(document, "CodigoRespuesta"),
            NumeroDeTarjeta = GetValue(document, "NumeroDeTarjeta"),
            FechaVencimiento = GetValue(document, "FechaVencimiento"),
            TicketOriginal = GetValue(document, "TicketOriginal"),
            FechaOriginal = GetValue(document, "FechaOriginal"),
            ImporteFactura = GetValue(document, "ImporteFactura"),
            ImporteGravadoTransaccion = GetValue(document, "ImporteGravadoTransaccion")
        };

        return clientePut;
    }
    #endregion
    #region void Reset()
    public void Reset()
    {
    }
    #endregion
    #region BuildMessage(string msg)
    /// <summary>
    /// Places msg verbatim right after the opening Mensaje tag and inserts field values without
    /// further escaping, which matches the escaped form GetValue returns. Null fields become empty
    /// elements, and ImporteDevolucionIVA is always emitted empty.
    /// </summary>
    public string BuildMessage(string msg)
    {
        string resutado = @"<?xml version=""1.0"" encoding=""ISO-8859-1""?>
<Mensaje>{0}
<IdentificacionMensaje>{1}</IdentificacionMensaje>
<Operacion>{2}</Operacion>
<CodigoComerio>{3}</CodigoComerio>
<Importe>{4}</Importe>
<ImportePropinaOAdelanto>{5}</ImportePropinaOAdelanto>
<ImporteDevolucionIVA>{6}</ImporteDevolucionIVA>
<Moneda>{7}</Moneda>
<MesesDiferidos>{8}</MesesDiferidos>
<Cuotas>{9}</Cuotas>
<Plan>{10}</Plan>
<Documento>{11}</Documento>
<NumeroDeFactura>{12}</NumeroDeFactura>
<DevolucionDeImpuesto>{13}</DevolucionDeImpuesto>
<DatosAdicionales>{14}</DatosAdicionales>
<TicketOriginal>{15}</TicketOriginal>
<FechaOriginal>{16}</FechaOriginal>
<NumeroTerminal>{17}</NumeroTerminal>
<NumeroDeTarjeta>{18}</NumeroDeTarjeta>
<CodigoAutorizacion>{19}</CodigoAutorizacion>
<CodigoRespuesta>{20}</CodigoRespuesta>
<ImporteFactura>{21}</ImporteFactura>
<ImporteGravadoTransaccion>{22}</ImporteGravadoTransaccion>
</Mensaje>";
        // Argument order must match the placeholder numbers {0} to {22}; shifting one argument
        // moves every later value into the wrong element.
        return string.Format(resutado, msg, IdentificacionMensaje, Operacion, CodigoComerio ?? String.Empty,
            Importe ?? String.Empty, ImportePropinaOAdelanto ?? string.Empty, string.Empty, Moneda ?? string.Empty,
            MesesDiferidos ?? string.Empty, Cuotas ?? string.Empty, Plan ?? string.Empty, Documento ?? string.Empty, 
            NumeroDeFactura ?? string.Empty, DevolucionDeImpuesto ?? string.Empty, DatosAdicionales ?? string.Empty, 
            TicketOriginal ?? string.Empty, FechaOriginal ?? string.Empty, NumeroTerminal ?? string.Empty,
            NumeroDeTarjeta ?? string.Empty, CodigoAutorizacion ?? string.Empty, CodigoRespuesta ?? string.Empty, 
            ImporteFactura ?? string.Empty, ImporteGravadoTransaccion ?? string.Empty);
    }
    #endregion
    /// <summary>
    /// Throws InvalidOperationException at the first missing key or malformed field, so no partly
    /// converted record is ever returned. Null or empty optional fields are simply left unassigned
    /// on the result.
    /// </summary>
    internal Cylarix.LibUcfe.Dal.TransaccionTarjeta ToCardTransaction(int idPos)
    {
        if (string.IsNullOrEmpty(TransactionId))
            throw new InvalidOperationException("Uyticket n/d");

        // Besides requiring an operation, this check keeps the Operacion[0] index below from
        // failing on an empty string; only that first character is stored.
        if (string.IsNullOrEmpty(Operacion))
            throw new InvalidOperationException("Operacion n/d");

        Cylarix.LibUcfe.Dal.TransaccionTarjeta t = new Cylarix.LibUcfe.Dal.TransaccionTarjeta()
        {
            IdPos = idPos,
            IdTransaccion = TransactionId,
            Operacion = Operacion[0],
            NumeroTerminal = NumeroTerminal,
            CodigoComercio = CodigoComerio,
            Moneda = Moneda,
            Plan = Plan,
            Documento = Documento,
            DevolucionDeImpuesto = DevolucionDeImpuesto,
            DatosAdicionales = DatosAdicionales,
            CodigoAutorizacion = CodigoAutorizacion,
            CodigoRespuesta = CodigoRespuesta,
            NumeroDeTarjeta = NumeroDeTarjeta,
            FechaVencimiento = FechaVencimiento,
        };

        // Amounts arrive as whole hundredths: "12345" parses to 12345 and is stored as 123.45.
        // decimal.TryParse uses the current culture, so any separators in the text are read by its
        // rules.
        if (!string.IsNullOrEmpty(Importe))
        {
            decimal valor;
            if (decimal.TryParse(Importe, out valor))
                t.Importe = valor / 100;
            else
                throw new InvalidOperationException("Importe incorrecto");
        }

        if (!string.IsNullOrEmpty(ImportePropinaOAdelanto))
        {
            decimal valor;
            if (decimal.TryParse(ImportePropinaOAdelanto, out valor))
                t.ImportePropinaOAdelanto = valor / 100;
            else
                throw new InvalidOperationException("ImportePropinaOAdelanto incorrecto");
        }

        // Integer fields reject anything int.TryParse refuses, including values beyond Int32 range
        // such as "3000000000".
        if (!string.IsNullOrEmpty(MesesDiferidos))
        {
            int valor;
            if (int.TryParse(MesesDiferidos, out valor))
                t.MesesDiferidos = valor;
            else
                throw new InvalidOperationException("MesesDiferidos incorrecto");
        }

        if (!string.IsNullOrEmpty(Cuotas))
        {
            int valor;
            if (int.TryParse(Cuotas, out valor))
                t.Cuotas = valor;
            else
                throw new InvalidOperationException("Cuotas incorrecto");
        }

        if (!string.IsNullOrEmpty(NumeroDeFactura))
        {
            int valor;
            if (int.TryParse(NumeroDeFactura, out valor))
                t.NumeroDeFactura = valor;
            else
                throw new InvalidOperationException("NumeroDeFactura incorrecto");
        }

        if (!string.IsNullOrEmpty(TicketOriginal))
        {
            int valor;
            if (int.TryParse(TicketOriginal, out valor))
                t.TicketOriginal = valor;
            else
                throw new InvalidOperationException("TicketOriginal incorrecto");
        }

        // Expects exactly six characters read as ddmmyy, with the year taken as 2000 plus yy. For
        // example, "310124" gives dd 31, mm 1 and aa 24, so the stored date is 31 January 2024.
        if (!string.IsNullOrEmpty(FechaOriginal))
        {
            int dd, mm, aa;
            if (FechaOriginal.Length == 6 && int.TryParse(FechaOriginal.Substring(0, 2), out dd) &&
                int.TryParse(FechaOriginal.Substring(2, 2), out mm) && int.TryParse(FechaOriginal.Substring(4, 2), out aa))
            {
                try
                {
                    t.FechaOriginal = new DateTime(aa + 2000, mm, dd);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Digits that form no real date, such as "300224" (30 February) or a month of
                    // 00, make the DateTime constructor throw. That case is reported with the same
                    // message as a malformed string.
                    throw new InvalidOperationException("FechaOriginal incorrecto");
                }
            }
            else
                throw new InvalidOperationException("FechaOriginal incorrecto");
        }

        // ImporteFactura and ImporteGravadoTransaccion follow the same hundredths rule as Importe,
        // so "500" is stored as 5.00.
        if (!string.IsNullOrEmpty(ImporteFactura))
        {
            decimal valor;
            if (decimal.TryParse(ImporteFactura, out valor))
                t.ImporteFactura = valor / 100;
            else
                throw new InvalidOperationException("ImporteFactura incorrecto");
        }

        if (!string.IsNullOrEmpty(ImporteGravadoTransaccion))
        {
            decimal valor;
            if (decimal.TryParse(ImporteGravadoTransaccion, out valor))
                t.ImporteGravadoTransaccion = valor / 100;
            else
                throw new InvalidOperationException("ImporteGravadoTransaccion incorrecto");
        }

        return t;
    }
}
}

/*
 * Tests XML writing for the ETck ticket class. Ticket builds a fully set ticket with two items.
 * Most tests serialize it with ToXml, parse the result with LINQ to XML and check element order,
 * values and number and date formats in the cfe namespace. Other tests check which missing or
 * invalid values throw, either at ToXml or at the property setter.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Cylarix.LibUcfe.Xml;
using LiquidTechnologies.Runtime.Net40;
using Xunit;

namespace UcfeSuite.Tests.Lt
{
    public class ETckXmlTests
    {
        /// <summary>
        /// Every CFE element is in this namespace, so lookups combine it with the local name.
        /// </summary>
        private static readonly XNamespace Cfe = "http://cfe.dgi.gub.uy";

        /// <summary>
        /// MontoItem is the product of quantity and price; decimal keeps the price's two decimals,
        /// so 3 × 50.00 gives 150.00.
        /// </summary>
        private static Item_Det_Fact Item(long line, string name, decimal quantity, decimal price)
        {
            Item_Det_Fact item = new Item_Det_Fact();
            item.NroLinDet = line;
            item.IndFact = Enumerations.Item_Det_Fact_IndFact.n3;
            item.NomItem = name;
            item.Cantidad = quantity;
            item.UniMed = "N/A";
            item.PrecioUnitario = price;
            item.MontoItem = quantity * price;
            return item;
        }

        private static ETck Ticket()
        {
            ETck ticket = new ETck();
            // Encabezado and its IdDoc, Emisor and Totales already exist on a new ETck, while
            // Receptor has to be created explicitly below.
            IdDoc_Tck idDoc = ticket.Encabezado.IdDoc;
            idDoc.TipoCFE = Enumerations.IdDoc_Tck_TipoCFE.n101;
            idDoc.Serie = "A";
            idDoc.Nro = 1234;
            idDoc.FchEmis.SetDate(new DateTime(2024, 3, 15));
            idDoc.FmaPago = Enumerations.IdDoc_Tck_FmaPago.n1;
            Emisor emisor = ticket.Encabezado.Emisor;
            emisor.RUCEmisor = "210000000012";
            emisor.RznSoc = "Comercio SA";
            emisor.CdgDGISucur = 1;
            emisor.DomFiscal = "Av. Central 100";
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";
            // The receiver document is set through the choice object, which the first test shows
            // is written straight under Receptor.
            ticket.Encabezado.Receptor = new Receptor_Tck();
            ticket.Encabezado.Receptor.Receptor_Tck_Choice = new Receptor_Tck_Choice();
            ticket.Encabezado.Receptor.Receptor_Tck_Choice.DocRecep = "12345672";
            Totales totales = ticket.Encabezado.Totales;
            totales.TpoMoneda = Enumerations.TipMonType.UYU;
            // The totals agree with the items: 2 × 100.00 + 3 × 50.00 = 350.00 over two lines.
            totales.MntTotal = 350.00m;
            totales.CantLinDet = 2;
            totales.MntPagar = 350.00m;
            ticket.Detalle.Item.Add(Item(1, "Cafe", 2m, 100.00m));
            ticket.Detalle.Item.Add(Item(2, "Medialuna", 3m, 50.00m));
            return ticket;
        }

        [Fact]
        public void TicketWithTwoItemsIsWrittenWithTheValuesSet()
        {
            XElement root = XDocument.Parse(Ticket().ToXml()).Root;

            Assert.Equal(Cfe + "eTck", root.Name);
            // Sequence equality checks element order, not just presence.
            Assert.Equal(new[] { "Encabezado", "Detalle" }, root.Elements().Select(e => e.Name.LocalName));
            XElement encabezado = root.Element(Cfe + "Encabezado");
            Assert.Equal(new[] { "IdDoc", "Emisor", "Receptor", "Totales" }, encabezado.Elements().Select(e => e.Name.LocalName));
            XElement idDoc = encabezado.Element(Cfe + "IdDoc");
            Assert.Equal(new[] { "TipoCFE", "Serie", "Nro", "FchEmis", "FmaPago" }, idDoc.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("101", (string)idDoc.Element(Cfe + "TipoCFE"));
            Assert.Equal("1234", (string)idDoc.Element(Cfe + "Nro"));
            Assert.Equal("2024-03-15", (string)idDoc.Element(Cfe + "FchEmis"));
            Assert.Equal("210000000012", (string)encabezado.Element(Cfe + "Emisor").Element(Cfe + "RUCEmisor"));
            // The document choice is a pseudo-element: its member sits straight under Receptor.
            Assert.Equal("12345672", (string)encabezado.Element(Cfe + "Receptor").Element(Cfe + "DocRecep"));
            XElement totales = encabezado.Element(Cfe + "Totales");
            Assert.Equal("UYU", (string)totales.Element(Cfe + "TpoMoneda"));
            // The decimal is written with its two decimals kept, as "350.00".
            Assert.Equal("350.00", (string)totales.Element(Cfe + "MntTotal"));
            Assert.Equal("2", (string)totales.Element(Cfe + "CantLinDet"));

            XElement[] items = root.Element(Cfe + "Detalle").Elements(Cfe + "Item").ToArray();
            Assert.Equal(2, items.Length);
            Assert.Equal(new[] { "NroLinDet", "IndFact", "NomItem", "Cantidad", "UniMed", "PrecioUnitario", "MontoItem" },
                items[1].Elements().Select(e => e.Name.LocalName));
            Assert.Equal("Medialuna", (string)items[1].Element(Cfe + "NomItem"));
            Assert.Equal("150.00", (string)items[1].Element(Cfe + "MontoItem"));
        }

        [Fact]
        public void MissingMandatoryIssueDateIsReported()
        {
            ETck ticket = Ticket();
            // A fresh IdDoc with only the type set leaves the mandatory issue date missing, which
            // ToXml reports naming FchEmis.
            ticket.Encabezado.IdDoc = new IdDoc_Tck();
            ticket.Encabezado.IdDoc.TipoCFE = Enumerations.IdDoc_Tck_TipoCFE.n101;

            LtInvalidStateException error = Assert.Throws<LtInvalidStateException>(() => ticket.ToXml());
            Assert.Contains("FchEmis", error.Message);
        }

        [Fact]
        public void DetailWithoutItemsIsReported()
        {
            ETck ticket = Ticket();
            // An empty Detalle is refused at writing time with an error naming Item.
            ticket.Detalle.Item.Clear();

            LtInvalidStateException error = Assert.Throws<LtInvalidStateException>(() => ticket.ToXml());
            Assert.Contains("Item", error.Message);
        }

        [Fact]
        public void ReceiverDocumentTypeStopsAtTheHiddenStringTable()
        {
            ETck ticket = Ticket();
            ticket.Encabezado.Receptor.TipoDocRecep = Enumerations.DocType.n3;

            // DocTypeToString reads its codes from StringTable, which the source does not hold.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => ticket.ToXml());
            Assert.Contains("Hidden string", error.Message);
        }

        [Fact]
        public void ClearedSeriesAndNumberAreLeftOut()
        {
            ETck ticket = Ticket();
            // Clearing the IsValid flags drops those elements from the output, leaving the others
            // in order.
            ticket.Encabezado.IdDoc.IsValidSerie = false;
            ticket.Encabezado.IdDoc.IsValidNro = false;

            XElement idDoc = XDocument.Parse(ticket.ToXml()).Root.Element(Cfe + "Encabezado").Element(Cfe + "IdDoc");
            Assert.Equal(new[] { "TipoCFE", "FchEmis", "FmaPago" }, idDoc.Elements().Select(e => e.Name.LocalName));
        }

        [Fact]
        public void ExchangeRateCanBeSetAndCleared()
        {
            ETck ticket = Ticket();
            ticket.Encabezado.Totales.TpoCambio = 38.5m;
            // Clearing the flag after setting a value still leaves the element out.
            ticket.Encabezado.Totales.IsValidTpoCambio = false;

            XElement totales = XDocument.Parse(ticket.ToXml()).Root.Element(Cfe + "Encabezado").Element(Cfe + "Totales");
            Assert.Null(totales.Element(Cfe + "TpoCambio"));
        }

        [Fact]
        public void EncryptedFiscalComplementIsWrittenInItsOwnNamespace()
        {
            XNamespace xenc = "http://www.w3.org/2001/04/xmlenc#";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml("<EncryptedData xmlns='" + xenc + "'><CipherData><CipherValue>QUJD</CipherValue></CipherData></EncryptedData>");
            ETck ticket = Ticket();
            ticket.Compl_Fiscal = new Compl_FiscalType();
            // Element wraps the XmlElement, which keeps its xmlenc namespace when written under
            // Compl_Fiscal.
            ticket.Compl_Fiscal.EncryptedData = new Element(doc.DocumentElement);

            XElement compl = XDocument.Parse(ticket.ToXml()).Root.Element(Cfe + "Compl_Fiscal");
            Assert.Equal("QUJD", (string)compl.Element(xenc + "EncryptedData").Descendants(xenc + "CipherValue").Single());
        }

        [Theory]
        [InlineData("CC", Enumerations.CodPaisType.CC)]
        [InlineData("CD", Enumerations.CodPaisType.CD)]
        public void CountryLetterCodeIsRead(string code, Enumerations.CodPaisType country)
        {
            // Letter codes are converted to the enum member of the same name.
            Assert.Equal(country, Enumerations.CodPaisTypeFromString(code));
        }

        [Fact]
        public void ValueBreakingItsFacetsIsRejected()
        {
            IdDoc_Tck idDoc = new IdDoc_Tck();
            // Invalid values are refused at the setter with LtInvalidValueException, before any
            // XML is written; "1A" shows a value that passes.
            Assert.Throws<LtInvalidValueException>(() => idDoc.Serie = "ABC");
            Assert.Throws<LtInvalidValueException>(() => idDoc.Serie = "a");
            Assert.Throws<LtInvalidValueException>(() => idDoc.Nro = 0);
            idDoc.Serie = "1A";
            Assert.Equal("1A", idDoc.Serie);
        }
    }
}

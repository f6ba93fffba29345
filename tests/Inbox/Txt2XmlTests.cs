/*
 * Tests how pipe-delimited text lines, carried in field 60 of an ISO 8583 message, become a CFE
 * document. Going through the public Preprocesar fails while the converter builds its layout, so
 * the other tests take a different route. They create a Txt2Xml without running any constructor
 * and call its private line handlers by reflection through Handle. Handle unwraps
 * TargetInvocationException so that Assert.Throws sees the handler's own exception.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using CfeModel;
using Cylarix.Ucfe.Inbox;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.Inbox
{
    public class Txt2XmlTests
    {
        // A header (e-Ticket 101, series A, number 5, dated 2024-01-15) and two item lines.
        private static readonly string[] Header = { "HDR", "1", "101", "A", "5", "20240115" };
        /// <summary>
        /// Field positions as the assertions read them: 1 is the line number, 2 the billing
        /// indicator code, 4 the item name, 5 the description and 7 the unit; empty positions stay
        /// unset.
        /// </summary>
        private static readonly string[] Item1 = { "ITM", "1", "3", "", "Yerba", "1 kg", "", "kg" };
        private static readonly string[] Item2 = { "ITM", "2", "10", "", "Azucar", "", "", "u" };

        [Fact]
        public void TxtMessageStopsAtTheHiddenRecordNames()
        {
            var msg = new Iso8583Message(310);
            // Lines are joined with CRLF into field 60, the field Preprocesar reads the text from.
            msg.Fields.Add(60, string.Join("|", Header) + "\r\n" + string.Join("|", Item1) + "\r\n" + string.Join("|", Item2));

            // The record identifiers of the layout are hidden strings: building the converter
            // reads the first one and stops there, before any line is read.
            var ex = Assert.Throws<NotSupportedException>(() => new Txt2Xml().Preprocesar(msg));
            Assert.Contains("2990", ex.Message);
        }

        [Fact]
        public void HeaderAndItemLinesFillTheCfe()
        {
            // GetUninitializedObject runs no constructor or field initializer, so the layout
            // reading that fails in the first test never happens.
            var converter = (Txt2Xml)FormatterServices.GetUninitializedObject(typeof(Txt2Xml));
            var cfe = new CfeDocument();
            // The header handler runs first, as the header line would in a file; each handler
            // receives the document, the split fields, the line number and the raw line.
            Handle(converter, "FillCfeFromFields", cfe, Header, 1);
            Handle(converter, "FillItem", cfe, Item1, 2);
            Handle(converter, "FillItem", cfe, Item2, 3);

            // Type 101 in the header makes the CFE's item an e-Ticket, whose IdDoc carries series,
            // number and issue date.
            var tck = Assert.IsType<CFEDefTypeETck>(cfe.Cfe.Item);
            Assert.Equal(IdDoc_TckTipoCFE.Item101, tck.Encabezado.IdDoc.TipoCFE);
            Assert.Equal("A", tck.Encabezado.IdDoc.Serie);
            Assert.Equal("5", tck.Encabezado.IdDoc.Nro);
            Assert.Equal(new DateTime(2024, 1, 15), tck.Encabezado.IdDoc.FchEmis);
            Assert.Equal(2, cfe.Detalle.Count);
            Assert.Equal("Yerba", cfe.Detalle[0].NomItem);
            Assert.Equal("1 kg", cfe.Detalle[0].DscItem);
            Assert.Equal(Item_Det_FactIndFact.Item3, cfe.Detalle[0].IndFact);
            Assert.Equal("2", cfe.Detalle[1].NroLinDet);
            Assert.Equal(Item_Det_FactIndFact.Item10, cfe.Detalle[1].IndFact);
            Assert.Equal("u", cfe.Detalle[1].UniMed);
        }

        [Fact]
        public void MalformedLinesAreReported()
        {
            var converter = (Txt2Xml)FormatterServices.GetUninitializedObject(typeof(Txt2Xml));
            var cfe = new CfeDocument();

            // A header with an unknown type code is refused with a CfeMessageException whose
            // message names the code.
            var noType = Assert.Throws<CfeMessageException>(() => Handle(converter, "FillCfeFromFields", cfe, new[] { "HDR", "1", "999" }, 1));
            Assert.Contains("999", noType.Message);

            Handle(converter, "FillCfeFromFields", cfe, Header, 1);
            // Billing codes are matched exactly: a padded code is refused with error 214.
            var padded = Assert.Throws<CfeMessageException>(() => Handle(converter, "FillItem", cfe, new[] { "ITM", "1", " 1" }, 2));
            Assert.Equal("214", padded.Code);
        }

        private static void Handle(Txt2Xml converter, string handler, CfeDocument cfe, string[] fields, int line)
        {
            // The handlers are private instance methods, so both binding flags are needed or
            // GetMethod returns null.
            var method = typeof(Txt2Xml).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                method.Invoke(converter, new object[] { cfe, fields, line, string.Join("|", fields) });
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets callers assert on the handler's own
                // exception type and code.
                throw e.InnerException;
            }
        }
    }
}

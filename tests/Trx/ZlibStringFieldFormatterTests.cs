/*
 * Tests ZlibStringFieldFormatterFactory inside an ISO 8583 formatter. The first test packs a long,
 * repetitive XML text in field 60 together with a plain field 11. The packed buffer must be
 * smaller than a tenth of the text's UTF-8 size and must parse back to the same values. The second
 * test requires the factory to throw ConfigurationException when either its encoder or its length
 * manager is missing.
 */
using System.Text;
using BelreVex.Cfe.Common.Messaging;
using Trx.Buffer;
using Trx.Exceptions;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.Trx
{
    public class ZlibStringFieldFormatterTests
    {
        [Fact]
        public void CompressedFieldPacksIntoMessageAndUnpacksEqual()
        {
            // Repeating the same item 200 times makes the text highly compressible, and the
            // accented character checks that UTF-8 text round-trips.
            string xml = "<CFE version=\"1.0\">" + new StringBuilder().Insert(0, "<Item><NomItem>Artículo</NomItem></Item>", 200) + "</CFE>";
            var definition = new Iso8583FormatterDefinition();
            definition.FieldsFormattersFactories[11] = new StringFieldFormatterFactory
            {
                Encoder = new BinaryEncoderFactory(),
                LengthManager = new VariableLengthManagerFactory { MaximumLength = 99 }
            };
            // The six-digit maximum length leaves room for a large payload in field 60.
            definition.FieldsFormattersFactories[60] = new ZlibStringFieldFormatterFactory
            {
                Encoder = new BinaryEncoderFactory(),
                LengthManager = new VariableLengthManagerFactory { MaximumLength = 999999 }
            };
            var formatter = new Iso8583MessageFormatter(definition);
            var message = new Iso8583Message(310);
            message.Fields.Add(11, "42");
            message.Fields.Add(60, xml);

            var buffer = new SingleChunkBuffer();
            var formatterContext = new FormatterContext(buffer);
            formatter.Format(message, ref formatterContext);
            // The buffer holds the whole packed message, including the type identifier and field
            // 11, yet it must still be under a tenth of the raw XML bytes.
            Assert.True(buffer.DataLength < Encoding.UTF8.GetByteCount(xml) / 10);

            var parserContext = new ParserContext(buffer);
            var parsed = (Iso8583Message)formatter.Parse(ref parserContext);

            Assert.Equal(310, parsed.MessageTypeIdentifier);
            Assert.Equal("42", parsed.Fields[11].ToString());
            Assert.Equal(xml, parsed.Fields[60].ToString());
            // Parsing consumes what it reads, so after one message the buffer must be empty.
            Assert.Equal(0, buffer.DataLength);
        }

        [Fact]
        public void FactoryWithoutEncoderOrLengthManagerIsAConfigurationError()
        {
            var factory = new ZlibStringFieldFormatterFactory { FieldNumber = 60, LengthManager = new VariableLengthManagerFactory { MaximumLength = 9999 } };
            // Only the encoder is missing here; the next step restores it and removes the length
            // manager, so that each missing setting is checked alone.
            Assert.Throws<ConfigurationException>(() => factory.GetInstance());

            factory.Encoder = new BinaryEncoderFactory();
            factory.LengthManager = null;
            Assert.Throws<ConfigurationException>(() => factory.GetInstance());
        }
    }
}

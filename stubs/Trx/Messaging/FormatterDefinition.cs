// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
namespace Trx.Messaging
{
    /// <summary>
    /// How a kind of message is formatted, as a configuration file describes it.
    /// </summary>
    public class FormatterDefinition
    {
        public MessageSecuritySchema MessageSecuritySchema { get; set; }
    }

    /// <summary>
    /// Turns a message into bytes and back.
    /// </summary>
    public interface IMessageFormatter
    {
        void Format(Message message, ref FormatterContext formatterContext);

        Message Parse(ref ParserContext parserContext);
    }
}

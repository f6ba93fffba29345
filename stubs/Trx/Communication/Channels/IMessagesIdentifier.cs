// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
namespace Trx.Communication.Channels
{
    /// <summary>
    /// Gives the key that pairs a request with its response.
    /// </summary>
    public interface IMessagesIdentifier
    {
        object ComputeIdentifier(object message);
    }
}

namespace BelreVex
{
    /// <summary>
    /// A kernel service that holds a communication channel (SystemServices lists it as such).
    /// </summary>
    public class ChannelService : TrxServiceBase
    {
    }

    /// <summary>
    /// A channel service that listens for incoming connections.
    /// </summary>
    public class ServerChannelService : ChannelService
    {
    }

    /// <summary>
    /// A kernel service that processes the messages its channels receive.
    /// </summary>
    public class ProcessorService : TrxServiceBase
    {
    }
}

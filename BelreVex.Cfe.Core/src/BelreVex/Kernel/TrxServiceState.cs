namespace BelreVex
{
    /// <summary>
    /// Life cycle of a server service, from its creation by the configuration to its destruction.
    /// </summary>
    public enum TrxServiceState
    {
        Created,
        Initializing,
        Initialized,
        Starting,
        Started,
        Stopping,
        Stopped,
        Failed,
        Destroying,
        Destroyed
    }
}

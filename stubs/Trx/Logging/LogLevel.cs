// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
namespace Trx.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }
}

// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
namespace Trx.Logging
{
    public abstract class LoggerFactory
    {
        public abstract ILogger GetLogger(string name);
    }
}

/*
 * Holds a connection string and a source label, and publishes progress messages, each with a text
 * and an integer progress value, to whoever subscribes to the Message event.
 */
namespace CfeInbox
{
    class ConnectionNotifier
    {
        public ConnectionNotifier(string connectionString, string source)
        {
            this.source = source;
            ConnectionString = connectionString;
        }
        public delegate void MessageEventHandler(object sender, ProgressEventArgs e);
        public event MessageEventHandler Message;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string connectionString;
        public string ConnectionString
        {
            get { return connectionString; }
            private set { connectionString = value; }
        }
        readonly string source;
        public string Source
        {
            get { return source; }
        }
        public void RaiseMessage(string message, int progress)
        {
            // Copying the delegate into a local first means a subscriber removed on another thread
            // between the null check and the call cannot cause a null invocation.
            MessageEventHandler handler = Message;
            if (handler != null)
                handler(this, new ProgressEventArgs(message, progress));
        }
    }
}

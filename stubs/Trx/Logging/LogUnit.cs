// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System.Collections.Generic;

namespace Trx.Logging
{
    /// <summary>
    /// A block of messages (strings, exceptions) collected under a title and logged at once.
    /// </summary>
    public class LogUnit
    {
        private readonly List<object> _messages = new List<object>();

        public LogUnit(string title, params object[] messages)
        {
            Title = title;
            if (messages != null)
                _messages.AddRange(messages);
        }

        public string Title { get; set; }

        public List<object> Messages
        {
            get { return _messages; }
        }

        public override string ToString()
        {
            return new Renderer().Render(System.DateTime.Now, LogLevel.Info, this);
        }
    }
}

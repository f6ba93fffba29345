// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System;
using System.Text;

namespace Trx.Logging
{
    /// <summary>
    /// Default renderer: a LogUnit is written as its title followed by one indented line per
    /// collected message; exceptions with their stack trace; anything else through ToString.
    /// </summary>
    public class Renderer : IRenderer
    {
        public string Render(DateTime dateTime, LogLevel level, object message)
        {
            var sb = new StringBuilder();
            Append(sb, message);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, object message)
        {
            var unit = message as LogUnit;
            if (unit == null)
            {
                sb.Append(message == null ? string.Empty : message.ToString());
                return;
            }

            sb.Append(unit.Title);
            foreach (object item in unit.Messages)
            {
                sb.AppendLine();
                sb.Append("    ");
                Append(sb, item);
            }
        }
    }
}

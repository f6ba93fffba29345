using System;

namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// A database being created or upgraded: its connection string and name, and the progress the
    /// DAL reports while it works on it (a percentage, or -1 when only the message changes).
    /// </summary>
    public class UcfeDatabase
    {
        public UcfeDatabase(string connectionString, string name)
        {
            ConnectionString = connectionString;
            Name = name;
        }

        public string ConnectionString { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Raised by UpdateProgress with the message and the percentage.
        /// </summary>
        public event Action<string, int> ProgressChanged;

        public void UpdateProgress(string message, int progress)
        {
            Action<string, int> handler = ProgressChanged;
            if (handler != null)
                handler(message, progress);
        }
    }
}

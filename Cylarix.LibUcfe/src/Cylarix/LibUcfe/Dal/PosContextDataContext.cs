using System.Data.Linq;

namespace Cylarix.LibUcfe.Dal
{
    /// <summary>LINQ to SQL view of the client database of a point of sale.</summary>
    public class PosContextDataContext : DataContext
    {
        public PosContextDataContext(string connectionString) : base(connectionString)
        {
        }

        public Table<TransaccionTarjeta> TransaccionTarjetas
        {
            get { return GetTable<TransaccionTarjeta>(); }
        }
    }
}

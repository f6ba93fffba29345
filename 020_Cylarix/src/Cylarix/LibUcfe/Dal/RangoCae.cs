using System.Data.Linq;
using System.Data.Linq.Mapping;
using Cylarix.MilaNo.Dal;

namespace Cylarix.LibUcfe.Dal
{
    /// <summary>
    /// A CAE number range of the client database (table dbo.RangoCae); each Cfe refers to the range
    /// its number was taken from by IdRangoCae.
    /// </summary>
    [Table(Name = "dbo.RangoCae")]
    public class RangoCae
    {
        private readonly EntitySet<Cfe> _Cfes = new EntitySet<Cfe>();

        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "Int NOT NULL IDENTITY")]
        public int IdRangoCae { get; set; }

        [Association(Name = "RangoCae_Cfe", Storage = "_Cfes", ThisKey = "IdRangoCae", OtherKey = "IdRangoCae")]
        public EntitySet<Cfe> Cfes => _Cfes;
    }
}

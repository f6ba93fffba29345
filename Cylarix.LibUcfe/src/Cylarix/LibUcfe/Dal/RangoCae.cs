/*
 * Maps one dbo.RangoCae row for LINQ to SQL, and links it to the Cfe rows that carry its
 * IdRangoCae.
 */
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
        /// <summary>
        /// Created once and never replaced, so LINQ to SQL fills this same set through the Storage
        /// name below.
        /// </summary>
        private readonly EntitySet<Cfe> _Cfes = new EntitySet<Cfe>();

        /// <summary>
        /// The database assigns this value on insert, and LINQ to SQL reads it back after
        /// SubmitChanges.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "Int NOT NULL IDENTITY")]
        public int IdRangoCae { get; set; }

        [Column]
        public string Serie { get; set; }

        [Column]
        public long CaeId { get; set; }

        [Column]
        public int CaeNumeroDesde { get; set; }

        [Column]
        public int CaeNumeroHasta { get; set; }

        [Column]
        public System.DateTime CaeFechaVencimiento { get; set; }

        [Column]
        public int RangoNumeroDesde { get; set; }

        [Column]
        public int RangoNumeroHasta { get; set; }

        [Column]
        public bool CaeEspecial { get; set; }

        [Column]
        public string CausalCaeEsp { get; set; }

        /// <summary>
        /// Nullable, so a NULL in the column reads as null rather than 0.
        /// </summary>
        [Column]
        public int? TipoCaeEspecial { get; set; }

        /// <summary>
        /// Both keys name IdRangoCae, joining this row's key to the same column in Cfe.
        /// </summary>
        [Association(Name = "RangoCae_Cfe", Storage = "_Cfes", ThisKey = "IdRangoCae", OtherKey = "IdRangoCae")]
        public EntitySet<Cfe> Cfes => _Cfes;
    }
}

/*
 * Maps one point-of-sale row for LINQ to SQL: each column property other than the key is nullable,
 * so a NULL column reads as null, and two entity sets link the row's CFEs and card transactions
 * through IdPos.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Cylarix.MilaNo.Dal;

namespace Cylarix.LibUcfe.Dal
{
    /// <summary>
    /// A point of sale of the client database (table dbo.Pos): its tax rates and the limits of its
    /// CFE validators. Cfe and TransaccionTarjeta refer to it by IdPos.
    /// </summary>
    [Table(Name = "dbo.Pos")]
    public class Pos
    {
        /// <summary>
        /// Created with the object and named as Storage by the Association attributes, so LINQ to
        /// SQL fills these fields and the getters never return null.
        /// </summary>
        private readonly EntitySet<Cfe> _Cfes = new EntitySet<Cfe>();
        private readonly EntitySet<TransaccionTarjeta> _TransaccionTarjetas = new EntitySet<TransaccionTarjeta>();

        /// <summary>
        /// IsDbGenerated makes LINQ to SQL leave IdPos out of the INSERT and read the identity
        /// value back into the object afterwards.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "Int NOT NULL IDENTITY")]
        public int IdPos { get; set; }

        [Column] public decimal? IvaTasaBasica { get; set; }
        [Column] public decimal? IvaTasaMinima { get; set; }
        [Column] public bool? DebeEnviarTodosLosCfeADgi { get; set; }
        [Column] public decimal? MontoEnUiParaEnviarDgi { get; set; }

        /// <summary>Date (yyyyMMdd) of ValorUi, the value of the indexed unit; SiguienteValorUi is the one that follows it.</summary>
        [Column] public int? FechaValorUi { get; set; }
        [Column] public decimal? ValorUi { get; set; }
        [Column] public decimal? SiguienteValorUi { get; set; }
        /// <summary>
        /// These three columns repeat the date, value and next-value shape of FechaValorUi, ValorUi
        /// and SiguienteValorUi above.
        /// </summary>
        [Column] public int? FechaValorUiMediosPago { get; set; }
        [Column] public decimal? ValorUiMediosPago { get; set; }
        [Column] public decimal? SiguienteValorUiMediosPago { get; set; }

        /// <summary>
        /// Cvd, Imp and Tot each carry the same four settings: a reject flag, a maximum deviation,
        /// whether that deviation is an amount, and a significant amount.
        /// </summary>
        [Column] public bool? ValidadorCvdRechazar { get; set; }
        [Column] public decimal? ValidadorCvdMaximaDesviacion { get; set; }
        [Column] public bool? ValidadorCvdMaximaDesviacionEsImporte { get; set; }
        [Column] public decimal? ValidadorCvdImporteSignificativo { get; set; }

        [Column] public bool? ValidadorImpRechazar { get; set; }
        [Column] public decimal? ValidadorImpMaximaDesviacion { get; set; }
        [Column] public bool? ValidadorImpMaximaDesviacionEsImporte { get; set; }
        [Column] public decimal? ValidadorImpImporteSignificativo { get; set; }

        [Column] public bool? ValidadorTotRechazar { get; set; }
        [Column] public decimal? ValidadorTotMaximaDesviacion { get; set; }
        [Column] public bool? ValidadorTotMaximaDesviacionEsImporte { get; set; }
        [Column] public decimal? ValidadorTotImporteSignificativo { get; set; }

        /// <summary>
        /// ThisKey and OtherKey join Pos.IdPos to the IdPos column of Cfe and of
        /// TransaccionTarjeta.
        /// </summary>
        [Association(Name = "Pos_Cfe", Storage = "_Cfes", ThisKey = "IdPos", OtherKey = "IdPos")]
        public EntitySet<Cfe> Cfes => _Cfes;

        [Association(Name = "Pos_TransaccionTarjeta", Storage = "_TransaccionTarjetas", ThisKey = "IdPos", OtherKey = "IdPos")]
        public EntitySet<TransaccionTarjeta> TransaccionTarjetas => _TransaccionTarjetas;
    }
}

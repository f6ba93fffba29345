/*
 * Describes a reference to another document by number, series, reason and type, with an optional
 * date, amount, currency and exchange rate.
 */
using System;

namespace GestionCFE.GestionLib.Entities
{
    public class LineaReferencia
    {
        public LineaReferencia() { }
        public bool Global { get; set; }
        public string NumeroReferencia { get; set; }
        public string SerieReferencia { get; set; }
        public string RazonReferencia { get; set; }
        public TipoCFEReferencia TipoCFEReferencia { get; set; }
        /// <summary>
        /// These nullable fields stay null when the reference has no such data.
        /// </summary>
        public DateTime? FechaCFEReferencia { get; set; }
        public decimal? MontoCfeDeReferencia { get; set; }
        public int? TipoMonedaCfeDeReferencia { get; set; }
        public decimal? TipoDeCambioCfeDeReferencia { get; set; }
    }
}

/*
 * Describes one retention or perception detail entry, holding its code, optional rate and amount,
 * a required value and extra text.
 */
using System;

namespace GestionCFE.GestionLib.Entities
{
    public class RetencionPercepcionDetalle
    {
        public RetencionPercepcionDetalle()
        {
        }

        public int id
        {
            get;
            set;
        }

        public string Codigo
        {
            get;
            set;
        }

        /// <summary>
        /// Null means no rate was given, which is distinct from a rate of zero.
        /// </summary>
        public Nullable<decimal> Tasa
        {
            get;
            set;
        }

        public Nullable<decimal> Monto
        {
            get;
            set;
        }

        /// <summary>
        /// A plain decimal, so it reads 0 when unset, unlike Tasa and Monto.
        /// </summary>
        public decimal Valor
        {
            get;
            set;
        }

        public string InfoAdicional
        {
            get;
            set;
        }

        public string css
        {
            get;
            set;
        }

    }
}

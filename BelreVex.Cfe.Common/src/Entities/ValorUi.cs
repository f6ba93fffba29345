/*
 * Stores a UI value (Valor) keyed by an int Fecha in yyyymmdd form, and maps a calendar date to
 * the Fecha to look up. The two ObtenerValorUi methods read the system Parametros and pick one of
 * two ParametricaValorUi settings. They turn the date into a key with ObtenerFechaUi and fetch the
 * row through Get. Persistence goes through EntityServices, and equality and hashing use only
 * Fecha.
 */
using System;
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Entities
{
	[Serializable]
	public class ValorUi : EntityBase
	{
        public ValorUi() { }

        public int Fecha { get; set; }
        
        public decimal Valor { get; set; }

        public bool Equals(ValorUi other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Fecha == this.Fecha;
        }

        public override bool Equals(object obj) { return Equals(obj as ValorUi); }

        public override int GetHashCode() { return this.Fecha; }
        public static ValorUi Get(int fecha) { return EntityServices.GetValorUi(fecha); }

        public static List<ValorUi> GetAll() { return EntityServices.GetAllValoresUi(); }

        public void Insert() { EntityServices.InsertValorUi(this); }
        public void Update() { EntityServices.UpdateValorUi(this); }

        public const int ParametrosDelSistema = 1;

        public static ValorUi ObtenerValorUiParaFecha(DateTime date)
        {
            var p = Parametros.Get();
            // Without system parameters there is no rule for choosing the date, so the lookup
            // fails with an exception instead of guessing.
            if (p==null) throw new ApplicationException("No es posible validar vecido en la ui");
            return Get(ObtenerFechaUi(date, p.ParametricaValorUi));
        }
        public static ValorUi ObtenerValorUiMediosPagoParaFecha(DateTime date)
        {
            var p = Parametros.Get();
            if (p == null) throw new ApplicationException("No es posible validar vecido en la ui");

            return Get(ObtenerFechaUi(date, p.ParametricaValorUiMediosPago));
        }

        /// <summary>
        /// Builds the key as Year*10000 + Month*100 + Day. For example, PastDay on the 15th of
        /// month 3 of year Y gives Y*10000 + 314. LastDayPreviousMonth on the 31st of month 3 steps
        /// back to month 2 and takes its last day from DaysInMonth, so a leap year gives day 29.
        /// </summary>
        public static int ObtenerFechaUi(DateTime date, ParametricaValorUi param)
        {
            int fechauisistema;
            switch (param)
            {
                case ParametricaValorUi.PastDay:
                    date = date.AddDays(-1);
                    fechauisistema = date.Year * 10000 + date.Month * 100 + date.Day;
                    break;
                case ParametricaValorUi.LastDayPreviousMonth:
                    date = date.AddMonths(-1);
                    fechauisistema = date.Year * 10000 + date.Month * 100 + DateTime.DaysInMonth(date.Year, date.Month);
                    break;
                case ParametricaValorUi.LastDayPreviousYear:
                    date = date.AddYears(-1);
                    fechauisistema = date.Year * 10000 + 1231;
                    break;
                case ParametricaValorUi.FirstDayActualYear:
                    // 0101 is the int 101, so the key is the first day of the date's own year.
                    fechauisistema = date.Year * 10000 + 0101;
                    break;
                default:
                    throw new ApplicationException(String.Format("No se encuentra la parametrica {0}", param));
            }
            return fechauisistema;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An representation of a "TipoCambio" entity.
    /// </summary>
    [DataContract]
    public class TipoCambio : EntityBase
    {
        // fields
        [NonSerialized]
        private int _IdEmpresa;
        [NonSerialized]
        private string _TipoMoneda;
        [NonSerialized]
        private DateTime _Fecha;
        [NonSerialized]
        private decimal _Valor;

        // constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TipoCambio()
        { }

        // public properties
        [DataMember]
        public int IdEmpresa { get { return _IdEmpresa; } set { _IdEmpresa = value; } }
        [DataMember]
        public string TipoMoneda { get { return _TipoMoneda; } set { _TipoMoneda = value; } }
        [DataMember]
        public DateTime Fecha { get { return _Fecha; } set { _Fecha = value; } }
        [DataMember]
        public decimal Valor { get { return _Valor; } set { _Valor = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A TipoCambio object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(TipoCambio other)
        {
            if (other == null)
                return false;
            if (Object.ReferenceEquals(this, other))
                return true;
            // Identity is the composite of company, currency code and date. Valor is excluded, so
            // a changed rate still equals the stored one.
            return  other.IdEmpresa == this.IdEmpresa &&
                    other.TipoMoneda == this.TipoMoneda &&
                    other.Fecha.Equals(this.Fecha);
        }

        /// <summary>
        /// Gets TipoCambio for (specified Empresa, TipoMoneda, Fecha).
        /// </summary>
        /// <param name="idEmpresa">The Empresa.</param>
        /// <param name="tipoMoneda">The TipoMoneda.</param>
        /// <param name="fecha">The Fecha.</param>
        /// <returns>TipoCambio for specified (Empresa, TipoMoneda, Fecha), <c>null</c> if not found.</returns>
        public static TipoCambio Get(int idEmpresa, string tipoMoneda, DateTime fecha)
        {
            // Lookup uses the same three-part key as Equals. Per the documented contract, it
            // returns null when nothing matches.
            return EntityServices.GetTipoCambio(idEmpresa, tipoMoneda, fecha);
        }

        /// <summary>
        /// Gets valor BCU for (specified Empreza, TipoMoneda, Fecha).
        /// </summary>
        /// <param name="idEmpresa">The Empresa.</param>
        /// <param name="tipoMoneda">The TipoMoneda.</param>
        /// <param name="fecha">The Fecha.</param>
        /// <returns>Valor BCU for specified (Empresa, TipoMoneda, Fecha), <c>null</c> if fails to do so.</returns>
        public static Tuple<decimal?, bool, List<DateTime>> GetBCU(int idEmpresa, string tipoMoneda, DateTime fecha, bool decimales = true)
        {
            // The tuple carries a nullable rate, a flag and a list of dates, all produced by the
            // service. The decimales flag is passed through unchanged.
            return EntityServices.GetValorBCU(idEmpresa, tipoMoneda, fecha, decimales);
        }

        /// <summary>
        /// Insert/Update this TipoCambio object.
        /// </summary>
        public void InsertUpdate()
        {
            // A single call covers both new and existing rows for this company, currency and date.
            EntityServices.InsertUpdateTipoCambio(this);
        }

        /// <summary>
        /// Only codes in this fixed list are eligible for the central-bank lookup. Any code not
        /// listed, and null, returns false.
        /// </summary>
        public static bool EsConsultableBCU(string tipoMoneda)
        {
            // String equality here is ordinal and case sensitive, so codes must be exactly two
            // characters with the leading zero. "2" does not match "02".
            return (   tipoMoneda == "02"
                    || tipoMoneda == "01"
                    || tipoMoneda == "03"
                    || tipoMoneda == "18"
                    || tipoMoneda == "22"
                    || tipoMoneda == "61"
                    || tipoMoneda == "11"
                    || tipoMoneda == "08"
                    || tipoMoneda == "62"
                    || tipoMoneda == "00"
                    || tipoMoneda == "63"
                    || tipoMoneda == "64"
                    || tipoMoneda == "65"
                    || tipoMoneda == "66"
                    || tipoMoneda == "67"
                    || tipoMoneda == "68"
                    || tipoMoneda == "69"
                    || tipoMoneda == "70"
                    || tipoMoneda == "71"
                    || tipoMoneda == "16"
                    || tipoMoneda == "72"
                    || tipoMoneda == "73"
                    || tipoMoneda == "74"
                    || tipoMoneda == "75"
                    || tipoMoneda == "21"
                    || tipoMoneda == "76");
        }
    }
}

/*
 * Holds one row of receipt totals grouped by mandante, and offers two static entry points that
 * produce Excel and PDF reports of such totals. Every property is a plain read/write wrapper over
 * its private field, with no validation or computation. Any relation between the amounts is
 * neither derived nor checked here, so keeping them consistent is up to whoever fills the object.
 * The export methods never touch an instance: they hand the filter and the pesos flag straight to
 * EntityServices and return what it gives back.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    public class ComprobanteTotalesPorMandante : EntityBase
    {
        #region Campos

        /// <summary>
        /// Fields start as null, zero or false until set. The nullable ones (TipoCfe,
        /// CodigoCasaDgi, TipoDocMandante) can hold a missing value that is distinct from zero.
        /// </summary>
        private string _TipoMoneda;
        private CfeTypes? _TipoCfe;
        private int? _CodigoCasaDgi;
        private int _Cantidad;
        /// <summary>
        /// Every amount is a decimal, so sums built from them keep exact base-ten cents with no
        /// binary floating-point rounding. An amount that was never set reads as 0.
        /// </summary>
        private decimal _MontoNoGravado;
        private decimal _MontoExportacionYAsimilados;
        private decimal _MontoImpuestoPercibido;
        private decimal _MontoIvaEnSuspenso;
        private decimal _MontoNetoIvaTasaMinima;
        private decimal _MontoNetoIvaTasaBasica;
        private decimal _MontoNetoIvaOtraTasa;
        private decimal _TotalIvaTasaMinima;
        private decimal _TotalIvaTasaBasica;
        private decimal _TotalIvaOtraTasa;
        private decimal _MontoTotal;
        private decimal _TotalMontoRetenido;
        private decimal _MontoNoFacturable;
        private decimal _MontoTotalAPagar;
        private decimal _TotalCreditosFiscales;
        private int? _TipoDocMandante;
        private string _DocMandante;
        private string _RazonSocial;
        /// <summary>
        /// Defaults to false, so a row is not flagged unless a caller sets it explicitly.
        /// </summary>
        private bool _EsCfne;

        #endregion

        #region Propiedades

        [DataMember]
        public string TipoMoneda
        {
            // DebuggerStepThrough makes the debugger step over this accessor instead of entering
            // it. The properties from MontoNoGravado onward lack the attribute, so stepping into
            // them does stop inside the accessor.
            [DebuggerStepThrough]
            get
            {
                return this._TipoMoneda;
            }
            [DebuggerStepThrough]
            set
            {
                this._TipoMoneda = value;
            }
        }

        /// <summary>
        /// Null means no CfeTypes value was assigned, so readers must check HasValue before using
        /// Value.
        /// </summary>
        [DataMember]
        public CfeTypes? TipoCfe
        {
            [DebuggerStepThrough]
            get
            {
                return this._TipoCfe;
            }
            [DebuggerStepThrough]
            set
            {
                this._TipoCfe = value;
            }
        }

        [DataMember]
        public int? CodigoCasaDgi
        {
            [DebuggerStepThrough]
            get
            {
                return this._CodigoCasaDgi;
            }
            [DebuggerStepThrough]
            set
            {
                this._CodigoCasaDgi = value;
            }
        }

        /// <summary>
        /// A plain int with no range check, so a negative or zero count is stored exactly as given.
        /// </summary>
        [DataMember]
        public int Cantidad
        {
            [DebuggerStepThrough]
            get
            {
                return this._Cantidad;
            }
            [DebuggerStepThrough]
            set
            {
                this._Cantidad = value;
            }
        }

        /// <summary>
        /// The setter accepts any decimal, including negatives, with no rounding and no scale
        /// adjustment.
        /// </summary>
        [DataMember]
        public decimal MontoNoGravado
        {
            get
            {
                return this._MontoNoGravado;
            }
            set
            {
                this._MontoNoGravado = value;
            }
        }

        [DataMember]
        public decimal MontoExportacionYAsimilados
        {
            get
            {
                return this._MontoExportacionYAsimilados;
            }
            set
            {
                this._MontoExportacionYAsimilados = value;
            }
        }

        [DataMember]
        public decimal MontoImpuestoPercibido
        {
            get
            {
                return this._MontoImpuestoPercibido;
            }
            set
            {
                this._MontoImpuestoPercibido = value;
            }
        }

        [DataMember]
        public decimal MontoIvaEnSuspenso
        {
            get
            {
                return this._MontoIvaEnSuspenso;
            }
            set
            {
                this._MontoIvaEnSuspenso = value;
            }
        }

        [DataMember]
        public decimal MontoNetoIvaTasaMinima
        {
            get
            {
                return this._MontoNetoIvaTasaMinima;
            }
            set
            {
                this._MontoNetoIvaTasaMinima = value;
            }
        }

        [DataMember]
        public decimal MontoNetoIvaTasaBasica
        {
            get
            {
                return this._MontoNetoIvaTasaBasica;
            }
            set
            {
                this._MontoNetoIvaTasaBasica = value;
            }
        }

        [DataMember]
        public decimal MontoNetoIvaOtraTasa
        {
            get
            {
                return this._MontoNetoIvaOtraTasa;
            }
            set
            {
                this._MontoNetoIvaOtraTasa = value;
            }
        }

        [DataMember]
        public decimal TotalIvaTasaMinima
        {
            get
            {
                return this._TotalIvaTasaMinima;
            }
            set
            {
                this._TotalIvaTasaMinima = value;
            }
        }

        [DataMember]
        public decimal TotalIvaTasaBasica
        {
            get
            {
                return this._TotalIvaTasaBasica;
            }
            set
            {
                this._TotalIvaTasaBasica = value;
            }
        }

        [DataMember]
        public decimal TotalIvaOtraTasa
        {
            get
            {
                return this._TotalIvaOtraTasa;
            }
            set
            {
                this._TotalIvaOtraTasa = value;
            }
        }

        /// <summary>
        /// Stored independently of the per-rate net and tax amounts above, so changing any of those
        /// does not update this total.
        /// </summary>
        [DataMember]
        public decimal MontoTotal
        {
            get
            {
                return this._MontoTotal;
            }
            set
            {
                this._MontoTotal = value;
            }
        }

        [DataMember]
        public decimal TotalMontoRetenido
        {
            get
            {
                return this._TotalMontoRetenido;
            }
            set
            {
                this._TotalMontoRetenido = value;
            }
        }

        [DataMember]
        public decimal MontoNoFacturable
        {
            get
            {
                return this._MontoNoFacturable;
            }
            set
            {
                this._MontoNoFacturable = value;
            }
        }

        /// <summary>
        /// Also independent: nothing here derives it from MontoTotal, TotalMontoRetenido or
        /// MontoNoFacturable.
        /// </summary>
        [DataMember]
        public decimal MontoTotalAPagar
        {
            get
            {
                return this._MontoTotalAPagar;
            }
            set
            {
                this._MontoTotalAPagar = value;
            }
        }

        [DataMember]
        public decimal TotalCreditosFiscales
        {
            get
            {
                return this._TotalCreditosFiscales;
            }
            set
            {
                this._TotalCreditosFiscales = value;
            }
        }

        [DataMember]
        public int? TipoDocMandante
        {
            get
            {
                return this._TipoDocMandante;
            }
            set
            {
                this._TipoDocMandante = value;
            }
        }

        /// <summary>
        /// Stored exactly as given; null and empty strings are both accepted.
        /// </summary>
        [DataMember]
        public string DocMandante
        {
            get
            {
                return this._DocMandante;
            }
            set
            {
                this._DocMandante = value;
            }
        }

        [DataMember]
        public string RazonSocial
        {
            get
            {
                return this._RazonSocial;
            }
            set
            {
                this._RazonSocial = value;
            }
        }

        [DataMember]
        public bool EsCfne
        {
            get
            {
                return this._EsCfne;
            }
            set
            {
                this._EsCfne = value;
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Static and instance-free. It forwards filtro and pesos unchanged to EntityServices and
        /// returns that call's ResultadoExportacion as is. It adds no checks of its own, so a null
        /// filtro reaches EntityServices untouched.
        /// </summary>
        public static ResultadoExportacion ExportarReporteExcelDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
        {
            return EntityServices.ExportarReporteExcelDeTotalesPorMandante(filtro, pesos);
        }

        /// <summary>
        /// Does the same forwarding as the Excel export, but the result comes back as a raw byte
        /// array that the caller must write out or stream itself.
        /// </summary>
        public static byte[] ExportarReportePdfDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
        {
            return EntityServices.ExportarReportePdfDeTotalesPorMandante(filtro, pesos);
        }

        #endregion
    }
}

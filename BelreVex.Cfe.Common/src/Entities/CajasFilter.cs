/*
 * Groups optional criteria for selecting cajas by company, sucursal, terminal code, disabled state
 * and UcfeCliente, as a data contract whose five properties are all [DataMember]. Each criterion
 * is nullable or a string, so a caller can leave any of them without a value. The class only
 * stores these values and does no filtering itself.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;


    [DataContract()]
    public class CajasFilter
    {

        
        /// <summary>
        /// Fields are hidden from debugger windows, so the properties below are what appears there
        /// and what gets serialized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32? _IdEmpresa;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32? _IdSucursal;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _CodigoTerminal;

        /// <summary>
        /// bool? and Boolean? are the same type, so both flags can be true, false or null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool? _Deshabilitada;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean? _UcfeCliente;


        /// <summary>
        /// Leaves every criterion null.
        /// </summary>
        public CajasFilter()
            : base()
        {
        }

        [DataMember()]
        public Int32? IdEmpresa
        {
            get
            {
                return this._IdEmpresa;
            }
            set
            {
                this._IdEmpresa = value;
            }
        }

        [DataMember()]
        public Int32? IdSucursal
        {
            get
            {
                return this._IdSucursal;
            }
            set
            {
                this._IdSucursal = value;
            }
        }

        [DataMember()]
        public String CodigoTerminal
        {
            get
            {
                return this._CodigoTerminal;
            }
            set
            {
                this._CodigoTerminal = value;
            }
        }

        [DataMember()]
        public bool? Deshabilitada
        {
            get
            {
                return this._Deshabilitada;
            }
            set
            {
                this._Deshabilitada = value;
            }
        }

        [DataMember()]
        public bool? UcfeCliente
        {
            get
            {
                return this._UcfeCliente;
            }
            set
            {
                this._UcfeCliente = value;
            }
        }
    }
}

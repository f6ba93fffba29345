/*
 * Carries a condensed caja record together with data about the company it belongs to, as a data
 * contract for serialization. Each value lives in a private field that is hidden from debugger
 * windows and is exposed through a plain get/set property marked [DataMember], so the serializer
 * reads and writes the properties rather than the fields. No property validates or transforms its
 * value, and the class needs no particular order of calls.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Runtime.CompilerServices;
    using BelreVex.Cfe.Common.Entities;


    /// <summary>
    /// [DataContract] makes DataContractSerializer include only members that carry [DataMember],
    /// which here are the nine properties.
    /// </summary>
    [DataContract()]
    public class CajaResumido
    {


        /// <summary>
        /// Backing fields use DebuggerBrowsableState.Never, so only the matching properties appear
        /// in debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 _Id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _CodigoTerminal;

        /// <summary>
        /// Nullable, so a caja can carry no disabled state at all, and null stays distinct from
        /// false through serialization.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Nullable<bool> _Deshabilitada;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Nullable<int> _IdEmpresa;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _NombreFantasiaEmpresa;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _RazonSocialEmpresa;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _RutEmpresa;

        /// <summary>
        /// Unlike Deshabilitada this flag is a plain bool, so it is false when never set or when it
        /// is absent from incoming data.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _PuedeSolicitarFirmaCfe;

        /// <summary>
        /// May be null, and the class fills in no default date.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? _VencimientoCertificadoUcfe;


        /// <summary>
        /// Every field starts at its type default: 0, null or false.
        /// </summary>
        public CajaResumido()
            : base()
        {
        }

        [DataMember()]
        public Int32 Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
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
        public int? IdEmpresa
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
        public string NombreFantasiaEmpresa
        {
            get
            {
                return this._NombreFantasiaEmpresa;
            }

            set
            {
                this._NombreFantasiaEmpresa = value;
            }
        }

        [DataMember()]
        public string RazonSocialEmpresa
        {
            get
            {
                return this._RazonSocialEmpresa;
            }

            set
            {
                this._RazonSocialEmpresa = value;
            }
        }

        [DataMember()]
        public string RutEmpresa
        {
            get
            {
                return this._RutEmpresa;
            }

            set
            {
                this._RutEmpresa = value;
            }
        }

        [DataMember()]
        public bool PuedeSolicitarFirmaCfe
        {
            get
            {
                return this._PuedeSolicitarFirmaCfe;
            }
            set
            {
                this._PuedeSolicitarFirmaCfe = value;
            }
        }

        [DataMember()]
        public DateTime? VencimientoCertificadoUcfe
        {
            get
            {
                return this._VencimientoCertificadoUcfe;
            }

            set
            {
                this._VencimientoCertificadoUcfe = value;
            }
        }
    }
}

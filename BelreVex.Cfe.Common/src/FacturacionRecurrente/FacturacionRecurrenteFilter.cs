/*
 * Carries the search criteria that FacturacionRecurrente.GetWithFilterFirst and GetWithFilterPage
 * forward to EntityServices. It is a bare data contract with no logic, so how each field narrows
 * the results is decided where EntityServices reads it. Unlike the two entity classes it does not
 * derive from EntityBase and has no static helpers.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContractAttribute()]
    public class FacturacionRecurrenteFilter
    {
        /// <summary>
        /// Non-nullable, so it is always sent and reads as 0 when a caller forgets to set it,
        /// unlike the nullable criteria below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idEmpresa;
        /// <summary>
        /// FechaDesde and FechaHasta are each optional, with null meaning not set; nothing here
        /// checks that FechaDesde comes before FechaHasta.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<System.DateTime> _fechaDesde;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<System.DateTime> _fechaHasta;
        /// <summary>
        /// A single Estado and an array of estados are both present and this class does not
        /// reconcile them; either, both or neither may be set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<EstadoFacturacionRecurrente> _estado;
        /// <summary>
        /// The array reference is stored as given, so later changes to the caller's array show
        /// through this filter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EstadoFacturacionRecurrente[] _coleccionEstado;
        /// <summary>
        /// IdPlanificada and IdGrupo are optional ids, null when unused.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _idPlanificada;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _idGrupo;

        public FacturacionRecurrenteFilter()
        {
        }

        [DataMemberAttribute()]
        public int IdEmpresa
        {
            get
            {
                return this._idEmpresa;
            }
            set
            {
                this._idEmpresa = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaDesde
        {
            get
            {
                return this._fechaDesde;
            }
            set
            {
                this._fechaDesde = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaHasta
        {
            get
            {
                return this._fechaHasta;
            }
            set
            {
                this._fechaHasta = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<EstadoFacturacionRecurrente> Estado
        {
            get
            {
                return this._estado;
            }
            set
            {
                this._estado = value;
            }
        }

        [DataMemberAttribute()]
        public EstadoFacturacionRecurrente[] ColeccionEstado
        {
            get
            {
                return this._coleccionEstado;
            }
            set
            {
                this._coleccionEstado = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> IdPlanificada
        {
            get
            {
                return this._idPlanificada;
            }
            set
            {
                this._idPlanificada = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> IdGrupo
        {
            get
            {
                return this._idGrupo;
            }
            set
            {
                this._idGrupo = value;
            }
        }
    }
}

/*
 * Holds one FacturacionRecurrente record as a data-contract entity and gives static and instance
 * entry points that forward every operation to EntityServices: setup, single lookup, paged search
 * and a state change. Every property is a plain pass-through to a private backing field, so the
 * class enforces no rule on its values. The backing fields carry DebuggerBrowsable Never, which
 * keeps the debugger showing only the properties. Instances come back from Get,
 * GetFacturacionRecurrenteAGenerar or the filter queries, and UpdateEstado then relies on the Id
 * those calls filled in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    /// <summary>
    /// Under DataContractAttribute only members tagged DataMember are serialized, so every public
    /// property is part of the wire form while the untagged backing fields and the static helpers
    /// stay out of it.
    /// </summary>
    [DataContractAttribute()]
    public class FacturacionRecurrente : EntityBase
    {
        /// <summary>
        /// Plain int, DateTime and enum fields fall back to their defaults (0, DateTime.MinValue,
        /// the enum's zero value) when never set, so an unset Id reads as 0, not as absent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idEmpresa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idCaja;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.DateTime _fecha;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EstadoFacturacionRecurrente _estado;
        /// <summary>
        /// Nullable fields from here on keep "not set" (null) apart from a real value such as 0 or
        /// false; adding or changing a property means choosing between the two forms deliberately.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _idPlantillaCorreo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CfeTypes _tipoCfe;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idFacturacionRecurrentePlanificada;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _nombrePlanificadaFacturacionRecurrente;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<System.DateTime> _fechaComprobante;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _nombreGrupo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<System.DateTime> _fechaEmisionDiferida;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _codComercio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _codTerminal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<bool> _cargarDatosDeReceptorSiempre;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _idPlantillaFacturacionRecurrente;
        /// <summary>
        /// CantidadComprobantes, CantidadErrores and MontoTotal are nullable, so a null means
        /// nothing was stored, which a reader must not treat as a stored 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _cantidadComprobantes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _cantidadErrores;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<decimal> _montoTotal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _moneda;
        /// <summary>
        /// Nothing in this class creates this list and a base constructor cannot reach a private
        /// field here, so it stays null until a caller or a service assigns it; code that reads
        /// CfeGenerados must allow for null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Collections.Generic.List<FacturacionRecurrenteCfe> _cfeGenerados;

        /// <summary>
        /// Adds no initialisation of its own, so a new instance has every field at its default
        /// until properties are assigned.
        /// </summary>
        public FacturacionRecurrente() : base()
        {
        }

        /// <summary>
        /// UpdateEstado passes this value to EntityServices as the record key, so it must hold a
        /// real id before that call.
        /// </summary>
        [DataMemberAttribute()]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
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
        public int IdCaja
        {
            get
            {
                return this._idCaja;
            }
            set
            {
                this._idCaja = value;
            }
        }

        [DataMemberAttribute()]
        public System.DateTime Fecha
        {
            get
            {
                return this._fecha;
            }
            set
            {
                this._fecha = value;
            }
        }

        [DataMemberAttribute()]
        public EstadoFacturacionRecurrente Estado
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
        public System.Nullable<int> IdPlantillaCorreo
        {
            get
            {
                return this._idPlantillaCorreo;
            }
            set
            {
                this._idPlantillaCorreo = value;
            }
        }

        [DataMemberAttribute()]
        public CfeTypes TipoCfe
        {
            get
            {
                return this._tipoCfe;
            }
            set
            {
                this._tipoCfe = value;
            }
        }

        [DataMemberAttribute()]
        public int IdFacturacionRecurrentePlanificada
        {
            get
            {
                return this._idFacturacionRecurrentePlanificada;
            }
            set
            {
                this._idFacturacionRecurrentePlanificada = value;
            }
        }

        [DataMemberAttribute()]
        public string NombrePlanificadaFacturacionRecurrente
        {
            get
            {
                return this._nombrePlanificadaFacturacionRecurrente;
            }
            set
            {
                this._nombrePlanificadaFacturacionRecurrente = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaComprobante
        {
            get
            {
                return this._fechaComprobante;
            }
            set
            {
                this._fechaComprobante = value;
            }
        }

        [DataMemberAttribute()]
        public string NombreGrupo
        {
            get
            {
                return this._nombreGrupo;
            }
            set
            {
                this._nombreGrupo = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaEmisionDiferida
        {
            get
            {
                return this._fechaEmisionDiferida;
            }
            set
            {
                this._fechaEmisionDiferida = value;
            }
        }

        [DataMemberAttribute()]
        public string CodComercio
        {
            get
            {
                return this._codComercio;
            }
            set
            {
                this._codComercio = value;
            }
        }

        [DataMemberAttribute()]
        public string CodTerminal
        {
            get
            {
                return this._codTerminal;
            }
            set
            {
                this._codTerminal = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<bool> CargarDatosDeReceptorSiempre
        {
            get
            {
                return this._cargarDatosDeReceptorSiempre;
            }
            set
            {
                this._cargarDatosDeReceptorSiempre = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> IdPlantillaFacturacionRecurrente
        {
            get
            {
                return this._idPlantillaFacturacionRecurrente;
            }
            set
            {
                this._idPlantillaFacturacionRecurrente = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> CantidadComprobantes
        {
            get
            {
                return this._cantidadComprobantes;
            }
            set
            {
                this._cantidadComprobantes = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> CantidadErrores
        {
            get
            {
                return this._cantidadErrores;
            }
            set
            {
                this._cantidadErrores = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<decimal> MontoTotal
        {
            get
            {
                return this._montoTotal;
            }
            set
            {
                this._montoTotal = value;
            }
        }

        [DataMemberAttribute()]
        public string Moneda
        {
            get
            {
                return this._moneda;
            }
            set
            {
                this._moneda = value;
            }
        }

        /// <summary>
        /// The getter returns the stored List reference itself, so items added through it change
        /// this instance, and the setter swaps the whole reference rather than copying elements.
        /// </summary>
        [DataMemberAttribute()]
        public System.Collections.Generic.List<FacturacionRecurrenteCfe> CfeGenerados
        {
            get
            {
                return this._cfeGenerados;
            }
            set
            {
                this._cfeGenerados = value;
            }
        }

        /// <summary>
        /// Static and stateless: it forwards idEmpresa and fecha unchanged and returns nothing, so
        /// any effect is visible only through later reads.
        /// </summary>
        public static void SetupIfNecesary(int idEmpresa, DateTime fecha)
        {
            EntityServices.SetupFacturacionRecurrenteIfNecesary(idEmpresa, fecha);
        }

        /// <summary>
        /// Forwards the main estado, the optional estadoSecundario and the optional id unchanged;
        /// id defaults to null when omitted.
        /// </summary>
        public static FacturacionRecurrente GetFacturacionRecurrenteAGenerar(EstadoFacturacionRecurrente estado, EstadoFacturacionRecurrente? estadoSecundario, int? id = null)
        {
            return EntityServices.GetFacturacionRecurrenteAGenerar(estado, estadoSecundario, id);
        }

        /// <summary>
        /// Only this variant reports totalRows through its out parameter, so a caller that needs
        /// the total count must call it rather than GetWithFilterPage.
        /// </summary>
        public static List<FacturacionRecurrente> GetWithFilterFirst(FacturacionRecurrenteFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetFacturacionRecurrenteWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Takes a pageNumber but gives no row count, so it fits calls made after
        /// GetWithFilterFirst has supplied totalRows for the same filter and pageSize.
        /// </summary>
        public static List<FacturacionRecurrente> GetWithFilterPage(FacturacionRecurrenteFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetFacturacionRecurrenteWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Sends this.Id with the new estado, sinLeyendasObligatorias and fechaDiferida; it does
        /// not assign _estado, so the Estado property on this instance keeps its old value until
        /// the record is read again with Get.
        /// </summary>
        public void UpdateEstado(EstadoFacturacionRecurrente estado, bool sinLeyendasObligatorias, DateTime? fechaDiferida)
        {
            EntityServices.UpdateEstadoFacturacionRecurrente(this.Id, estado, sinLeyendasObligatorias, fechaDiferida);
        }

        /// <summary>
        /// Static lookup by id that returns whatever EntityServices.GetFacturacionRecurrente
        /// yields, with no handling added here.
        /// </summary>
        public static FacturacionRecurrente Get(int id)
        {
            return EntityServices.GetFacturacionRecurrente(id);
        }
    }
}

/*
 * Holds one FacturacionRecurrenteCfe entry, tied to its parent record through
 * IdFacturacionRecurrente and addressed for lookup and deletion by Uuid. Properties are plain
 * pass-throughs to private fields, and the static methods forward to EntityServices either by Uuid
 * or by the parent id with an optional estado filter. Delete is the one instance method and reads
 * only Uuid, so an instance must carry the value returned by Get or GetByRecurrente before it is
 * called.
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
    /// Only the DataMember-tagged properties are serialized; the static helpers and Delete are not
    /// part of the wire form.
    /// </summary>
    [DataContractAttribute()]
    public class FacturacionRecurrenteCfe : EntityBase
    {
        /// <summary>
        /// Matches the Id of a FacturacionRecurrente; GetByRecurrente and ExportarExcelByRecurrente
        /// take that same parent id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idFacturacionRecurrente;
        /// <summary>
        /// Declared long, unlike the int ids used elsewhere in these classes, so code copying it
        /// into an int needs a cast.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _idCliente;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EstadoFacturacionRecurrenteCfe _estado;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _mensajeError;
        /// <summary>
        /// Xml and Adenda are plain strings; whether Get and GetByRecurrente ask for them rests on
        /// the getXml and getAdenda flags passed there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _xml;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _adenda;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _uuid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<decimal> _montoTotal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _moneda;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _nombreCliente;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _serie;
        /// <summary>
        /// Nullable, so an entry without a Numero reads as null rather than 0; Serie is a string
        /// and may likewise be null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> _numero;

        public FacturacionRecurrenteCfe() : base()
        {
        }

        [DataMemberAttribute()]
        public int IdFacturacionRecurrente
        {
            get
            {
                return this._idFacturacionRecurrente;
            }
            set
            {
                this._idFacturacionRecurrente = value;
            }
        }

        [DataMemberAttribute()]
        public long IdCliente
        {
            get
            {
                return this._idCliente;
            }
            set
            {
                this._idCliente = value;
            }
        }

        [DataMemberAttribute()]
        public EstadoFacturacionRecurrenteCfe Estado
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
        public string MensajeError
        {
            get
            {
                return this._mensajeError;
            }
            set
            {
                this._mensajeError = value;
            }
        }

        [DataMemberAttribute()]
        public string Xml
        {
            get
            {
                return this._xml;
            }
            set
            {
                this._xml = value;
            }
        }

        [DataMemberAttribute()]
        public string Adenda
        {
            get
            {
                return this._adenda;
            }
            set
            {
                this._adenda = value;
            }
        }

        [DataMemberAttribute()]
        public string Uuid
        {
            get
            {
                return this._uuid;
            }
            set
            {
                this._uuid = value;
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

        [DataMemberAttribute()]
        public string NombreCliente
        {
            get
            {
                return this._nombreCliente;
            }
            set
            {
                this._nombreCliente = value;
            }
        }

        [DataMemberAttribute()]
        public string Serie
        {
            get
            {
                return this._serie;
            }
            set
            {
                this._serie = value;
            }
        }

        [DataMemberAttribute()]
        public System.Nullable<int> Numero
        {
            get
            {
                return this._numero;
            }
            set
            {
                this._numero = value;
            }
        }

        /// <summary>
        /// Forwards uuid and both flags unchanged; getXml and getAdenda are false unless the caller
        /// passes true.
        /// </summary>
        public static FacturacionRecurrenteCfe Get(string uuid, bool getXml = false, bool getAdenda = false)
        {
            return EntityServices.GetFacturacionRecurrenteCfe(uuid, getXml, getAdenda);
        }

        /// <summary>
        /// A null estado is forwarded as is, alongside the parent id and the two flags.
        /// </summary>
        public static List<FacturacionRecurrenteCfe> GetByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado, bool getXml = false, bool getAdenda = false)
        {
            return EntityServices.GetFacturacionRecurrenteCfeByRecurrente(id, estado, getXml, getAdenda);
        }

        /// <summary>
        /// Passes this.Uuid to EntityServices; the instance and its other fields are not touched,
        /// so it should not be reused afterwards as if it still existed.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteFacturacionRecurrenteCfe(this.Uuid);
        }

        /// <summary>
        /// Takes the same id and nullable estado as GetByRecurrente and returns the
        /// ResultadoExportacion from EntityServices without inspecting it.
        /// </summary>
        public static ResultadoExportacion ExportarExcelByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado)
        {
            return EntityServices.ExportarFacturacionRecurrenteCfeExcelByRecurrente(id, estado);
        }
    }
}

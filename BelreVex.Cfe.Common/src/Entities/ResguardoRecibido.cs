/*
 * Serializable entity for a received document: company and client ids, description, currency,
 * amount, date, series and number, an optional cancelled flag, a list of referenced movements and
 * summary fields for the first reference. Equality and hashing use Id alone. Get, Insert and
 * Anular each pass the work to the static EntityBase.EntityServices; Insert then overwrites Id
 * with the value that service returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResguardoRecibido : EntityBase
    {
        #region Properties
        [DataMember]
        public int Id
        {
            get;

            set;
        }

        [DataMember]
        public int IdEmpresa
        {
            get;

            set;
        }

        [DataMember]
        public long IdCliente
        {
            get;

            set;
        }

        [DataMember]
        public string Descripcion
        {
            get;

            set;
        }

        [DataMember]
        public string Moneda
        {
            get;

            set;
        }

        [DataMember]
        public decimal Monto
        {
            get;

            set;
        }

        [DataMember]
        public DateTime Fecha
        {
            get;

            set;
        }

        [DataMember]
        public string Serie
        {
            get;

            set;
        }

        [DataMember]
        public long Numero
        {
            get;

            set;
        }

        /// <summary>
        /// Nullable, so unset (null) stays distinct from false; Anular below does not change this
        /// property itself.
        /// </summary>
        [DataMember]
        public bool? Anulado
        {
            get;

            set;
        }

        [DataMember]
        public List<MovimientoPorComprobante> Referencias
        {
            get;

            set;
        }

        /// <summary>
        /// Set independently of Referencias; nothing in this class derives the first-reference
        /// fields or CountRef from that list.
        /// </summary>
        [DataMember]
        public string SeriePrimeraRef
        {
            get;

            set;
        }

        [DataMember]
        public int? NumeroPrimeraRef
        {
            get;

            set;
        }

        [DataMember]
        public CfeTypes? TipoCfePrimeraRef
        {
            get;

            set;
        }

        [DataMember]
        public int? CountRef
        {
            get;

            set;
        }
        #endregion
      
        #region Equality Members
        /// <summary>
        /// Null gives false, the same reference gives true, otherwise only Id is compared, so two
        /// unsaved instances both holding the default Id 0 count as equal.
        /// </summary>
        public bool Equals(ResguardoRecibido other)
        {
            if (other == null) return false;
            else if (object.ReferenceEquals(this, other)) return true;
            else return other.Id == this.Id;// Si son del mismo tipo comparo Id
        }

        /// <summary>
        /// Derived from Id to agree with Equals; because Insert reassigns Id, the hash of an
        /// instance changes once it is inserted.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
        #endregion

        public static ResguardoRecibido Get(int id)
        {
            return EntityBase.EntityServices.GetResguardoRecibido(id);
        }

        public void Insert()
        {
            // Any Id set before the call is discarded in favour of the returned one.
            this.Id = EntityBase.EntityServices.InsertResguardoRecibido(this);
        }

        public void Anular()
        {
            EntityBase.EntityServices.AnularResguardoRecibido(this);
        }
    }
}

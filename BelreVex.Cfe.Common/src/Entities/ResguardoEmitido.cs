/*
 * Data-contract entity for an issued resguardo: supplier, amount and currency, date, series and
 * number, a nullable void flag, its list of references and summary fields for the first CFE and
 * CFNE references. Identity rests on Id alone, and both Equals and GetHashCode read only that
 * field. Get, Insert and Anular each hand the work to EntityServices. Insert copies the id that
 * the service returns into Id, so identity comparisons made before and after an insert can differ.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResguardoEmitido : EntityBase
    {
        public ResguardoEmitido() { }

        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public long IdProveedor { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public decimal Monto { get; set; }

        [DataMember]
        public DateTime Fecha { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public long Numero { get; set; }

        [DataMember]
        public bool? Anulado { get; set; }

        [DataMember]
        public List<MovimientoPorComprobanteProv> Referencias { get; set; }

        [DataMember]
        public string SeriePrimeraRefCfe { get; set; }

        [DataMember]
        public int? NumeroPrimeraRefCfe { get; set; }

        [DataMember]
        public CfeTypes? TipoCfePrimeraRefCfe { get; set; }

        [DataMember]
        public string SeriePrimeraRefCfne { get; set; }

        [DataMember]
        public string NumeroPrimeraRefCfne { get; set; }

        [DataMember]
        public CfeTypes? TipoCfePrimeraRefCfne { get; set; }

        [DataMember]
        public int? CountRef { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true for the same reference or an equal Id, so two instances that were never
        /// inserted both keep Id 0 and compare equal.
        /// </summary>
        public bool Equals(ResguardoEmitido other)
        {
            if (other == null)
                return false;

            return ReferenceEquals(this, other) || other.Id == Id;
        }

        /// <summary>
        /// Hashes only Id, the same field Equals compares, so equal instances share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static ResguardoEmitido Get(int id)
        {
            return EntityServices.GetResguardoEmitido(id);
        }

        public void Insert()
        {
            // Overwrites any Id set earlier with the value the insert service returns.
            Id = EntityServices.InsertResguardoEmitido(this);
        }

        public void Anular()
        {
            EntityServices.AnularResguardoEmitido(this);
        }

        #endregion
    }
}

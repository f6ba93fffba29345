/*
 * Holds one record of card-transaction totals for data-contract serialization: the keys that
 * identify the row (date, branch, acquirer, issuer, operation, plan, installments, currency),
 * counts of transactions and cancellations, first- and second-reconciliation results, and display
 * names. Identity rests on Id alone, both in the typed Equals and in GetHashCode.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Representa los totales de una o varias transacciones con tarjetas.
    /// </summary>
    [DataContract]
    public class TotalesTransaccionTarjeta : EntityBase
    {
        #region Propiedades

        [DataMember]
        public int Id { get; set; }
        
        [DataMember]
        public DateTime FechaTransaccion { get; set; }

        [DataMember]
        public int IdSucursal { get; set; }

        [DataMember]
        public string IdAdquirente { get; set; }

        [DataMember]
        public string CodigoEmisor { get; set; }

        [DataMember]
        public char Operacion { get; set; }

        [DataMember]
        public string Plan { get; set; }

        [DataMember]
        public int? Cuotas { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public int? MesesDiferidos { get; set; }

        [DataMember]
        public string TipoOrigenTarjeta { get; set; }

        [DataMember]
        public int? IdGrupoAfinidad { get; set; }

        [DataMember]
        public decimal Importe { get; set; }

        [DataMember]
        public int CantidadTransacciones { get; set; }

        [DataMember]
        public int CantidadAnulaciones { get; set; }

        [DataMember]
        public int CantidadTrnConciliadasPrimera { get; set; }

        [DataMember]
        public int CantidadTrnDesconocidasPrimeraConc { get; set; }

        [DataMember]
        public int CantidadLiquidadasSegundaConc { get; set; }

        /// <summary>
        /// Nullable, so it stays null until a first-reconciliation validation date is set.
        /// </summary>
        [DataMember]
        public DateTime? FechaValidacionPrimeraConc { get; set; }

        /// <summary>
        /// Es el alias del usuario.
        /// </summary>
        [DataMember]
        public string UsuarioValidacionPrimeraConc { get; set; }

        [DataMember]
        public DateTime? FechaEstimadaSegundaLiquidacion { get; set; }

        [DataMember]
        public string NombreAdquirente { get; set; }

        [DataMember]
        public string NombreCodigoEmisor { get; set; }

        [DataMember]
        public string NombreSucursal { get; set; }

        #endregion

        #region Interfaz pública

        /// <summary>
        /// Returns false for null and true for the same reference; otherwise it compares only Id,
        /// so two instances with Id 5 but different amounts or counts are still equal.
        /// </summary>
        public bool Equals(TotalesTransaccionTarjeta other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// Uses only Id, matching Equals, so equal instances hash alike; changing Id while the
        /// object sits in a hashed collection would make it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}

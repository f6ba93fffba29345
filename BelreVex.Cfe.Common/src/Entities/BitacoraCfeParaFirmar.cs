/*
 * Holds one record with an id, a company id, a uuid, a compressed XML byte array and an optional
 * date, and hands loading and inserting to EntityServices. Get(id) returns what
 * EntityServices.GetBitacoraCfeParaFirmar yields for that key, and Insert passes the current
 * instance to EntityServices.InsertBitacoraCfeParaFirmar. Equality and hashing both rest on Id
 * alone, which keeps them consistent for hash-based collections.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    public class BitacoraCfeParaFirmar : EntityBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int idEmpresa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string uuid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] xmlComprimido;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<DateTime> fechaFirma;
        
        public BitacoraCfeParaFirmar()
        {
        }
        
        [DataMember()]
        public long Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        
        [DataMember()]
        public int IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                idEmpresa = value;
            }
        }
        
        [DataMember()]
        public string Uuid
        {
            get
            {
                return uuid;
            }
            set
            {
                uuid = value;
            }
        }
        
        [DataMember()]
        public byte[] XmlComprimido
        {
            get
            {
                return xmlComprimido;
            }
            set
            {
                xmlComprimido = value;
            }
        }
        
        [DataMember()]
        public System.Nullable<System.DateTime> FechaFirma
        {
            get
            {
                return fechaFirma;
            }
            set
            {
                fechaFirma = value;
            }
        }
        
        /// <summary>
        /// Instances count as equal when their Id values match, whatever their other fields hold;
        /// two new instances both left at Id 0 are equal. A null argument returns false before Id
        /// is read.
        /// </summary>
        public bool Equals(BitacoraCfeParaFirmar other)
        {
            if ((other == null))
            {
                return false;
            }
            if ((System.Object.ReferenceEquals(this, other) == true))
            {
                return true;
            }
            return (other.Id == Id);
        }
        
        /// <summary>
        /// Built from Id only, matching Equals, so records that compare equal also share a hash
        /// code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        
        public static BitacoraCfeParaFirmar Get(long id)
        {
            return EntityServices.GetBitacoraCfeParaFirmar(id);
        }
        
        public void Insert()
        {
            EntityServices.InsertBitacoraCfeParaFirmar(this);
        }
    }
}

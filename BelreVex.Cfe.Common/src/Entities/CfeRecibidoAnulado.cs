/*
 * Data-contract entity holding an issuer RUC, CFE type, series, number, voucher date and an
 * IdReporteCfeAnulado link, keyed by Id. Equality and hashing both rest on Id alone, so two
 * instances with the same Id count as the same record whatever their other fields hold.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContractAttribute]
    public class CfeRecibidoAnulado : EntityBase
    {
        /// <summary>
        /// Leaves Id at 0 until a caller or the serializer sets it.
        /// </summary>
        public CfeRecibidoAnulado() { }

        public CfeRecibidoAnulado(long id)
        {
            Id = id;
        }

        #region Atributos

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public long Id { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string RucEmisor { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CfeTypes TipoCfe { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Serie { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Numero { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DateTime FechaComprobante { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public long IdReporteCfeAnulado { get; set; }

        #endregion

        #region Equals y GetHashCode

        /// <summary>
        /// Null gives false, and the same reference gives true at once. Otherwise only Id is
        /// compared, so two fresh objects that both still have Id 0 compare equal.
        /// </summary>
        public bool Equals(CfeRecibidoAnulado other)
        {
            if (other == null) return false;

            if (ReferenceEquals(this, other)) return true;

            return other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            // An object of any other type becomes null through the as cast, so this returns false.
            return Equals(obj as CfeRecibidoAnulado);
        }

        public override int GetHashCode()
        {
            // Hashes Id only, which keeps it consistent with Equals. Changing Id while the object
            // is a dictionary key or a set member would strand it in the wrong bucket.
            return Id.GetHashCode();
        }

        #endregion
    }
}

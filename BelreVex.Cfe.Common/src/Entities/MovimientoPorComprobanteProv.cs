/*
 * Records one link between a reference id and a voucher id, each side with its TipoReferencia and
 * an optional CFE type, plus an amount, an optional saldo-a-favor amount, a flag and a date.
 * MovimientoCuentaProveedor keeps a list of these in Referencias; beyond its empty constructor the
 * class holds only data.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class MovimientoPorComprobanteProv : EntityBase
    {
        public MovimientoPorComprobanteProv()
        { }

        [DataMember]
        public long IdReferencia { get; set; }

        [DataMember]
        public long IdComprobante { get; set; }

        [DataMember]
        public TipoReferencia TipoReferencia { get; set; }

        [DataMember]
        public TipoReferencia TipoReferenciado { get; set; }

        [DataMember]
        public decimal Monto { get; set; }

        [DataMember]
        public decimal? MontoSaldoAFavor { get; set; }

        [DataMember]
        public bool CreadoAlUtilizarSaldoAFavor { get; set; }

        [DataMember]
        public CfeTypes? TipoCfeReferencia { get; set; }

        [DataMember]
        public CfeTypes? TipoCfeReferenciado { get; set; }

        [DataMember]
        public DateTime Fecha { get; set; }
    }
}

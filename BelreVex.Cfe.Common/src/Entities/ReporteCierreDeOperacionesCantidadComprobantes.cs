/*
 * Carries one serializable row keyed by Usuario and TipoCfe with three integer tallies, and every
 * property is a DataMember so all five travel through a data contract serializer.
 */
namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public  class ReporteCierreDeOperacionesCantidadComprobantes : EntityBase
    {
        [System.Runtime.Serialization.DataMember()]
        public string Usuario { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public CfeTypes TipoCfe { get; set; }

        /// <summary>
        /// The counts are plain ints that start at 0, so an unset count cannot be told apart from a
        /// real zero.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public int CantidadContado { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int CantidadCredito { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int CantidadAnulados { get; set; }
    }
}

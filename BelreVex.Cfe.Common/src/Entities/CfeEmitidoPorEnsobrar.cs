/*
 * Holds one emitted CFE's id, its company id and an electronic receiver's RUT. It is a plain data
 * contract with no behavior.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeEmitidoPorEnsobrar : EntityBase
    {
		#region Constructors

		public CfeEmitidoPorEnsobrar()
		{}

		#endregion Constructors

        #region Properties
        [DataMember]
        public long IdCfeEmitido { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string RutReceptorElectronico { get; set; }
        #endregion
    }
}

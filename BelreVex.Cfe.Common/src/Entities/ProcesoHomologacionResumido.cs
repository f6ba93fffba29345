/*
 * Carries only the id, owning company and state of a certification process, a lighter serializable
 * form of the full process record.
 */
using System.Runtime.Serialization;
using System.Transactions;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Has no service calls of its own; it only holds data.
    /// </summary>
    [DataContract]
    public class ProcesoHomologacionResumido : EntityBase
    {
		#region Propiedades

		[DataMember]
        public int Id { get; set; }

		[DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public EstadoProcesoHomologacion Estado { get; set; }

        #endregion

		#region Métodos

		#region Constructors

		public ProcesoHomologacionResumido() { }

		#endregion

        #endregion
	}
}

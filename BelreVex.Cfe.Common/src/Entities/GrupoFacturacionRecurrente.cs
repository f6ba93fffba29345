/*
 * Data contract for a named recurrent-billing group of a company, with identity by Id and static
 * methods that forward to EntityBase.EntityServices.
 */
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;
    [DataContract]
    public class GrupoFacturacionRecurrente : EntityBase
    {
        #region Constructor(es)

        public GrupoFacturacionRecurrente()
        {

        }

        #endregion

        #region Propiedad(es)

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        #endregion

        #region Methods


        /// <summary>
        /// Two instances are equal when their Id values match, even if Nombre or IdEmpresa differ;
        /// a null argument gives false.
        /// </summary>
        public bool Equals(GrupoFacturacionRecurrente other)
        {
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;


            return other.Id == this.Id;


        }

        /// <summary>
        /// Hashes only Id, matching Equals, so two groups with the same Id get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// The whole list and the company id go to the service in a single call.
        /// </summary>
        public static void InsertUpdate(List<GrupoFacturacionRecurrente> grupos, int idEmpresa)
        {
            EntityBase.EntityServices.InsertUpdateGruposFacturacionRecurrente(grupos, idEmpresa);
        }

        public static List<GrupoFacturacionRecurrente> GetByIdEmpresa(int idEmpresa)
        {
            return EntityBase.EntityServices.GetGruposFacturacionRecurrenteByIdEmpresa(idEmpresa);
        }

        public static GrupoFacturacionRecurrente Get(int id)
        {
            return EntityBase.EntityServices.GetGrupoFacturacionRecurrente(id);
        }

        #endregion
    }
}

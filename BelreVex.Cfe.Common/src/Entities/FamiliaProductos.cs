/*
 * Product-family entity for one company that can point to a parent family through IdFamilia and
 * FamiliaProductosPadre, and can carry a Hijos string. Every read, paged query, insert, update and
 * delete is handed straight to EntityServices. Equality and hash code depend on Id alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class FamiliaProductos : EntityBase
    {
        public FamiliaProductos() { }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public int? IdFamilia { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string Hijos { get; set; }

        [DataMember]
        public FamiliaProductos FamiliaProductosPadre { get; set; }

        #region CRUD
        /// <summary>
        /// Two instances count as equal when their Id values match, even if every other field
        /// differs. Null gives false, and the same reference gives true.
        /// </summary>
        public bool Equals(FamiliaProductos other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static FamiliaProductos Get(int id)
        {
            return EntityServices.GetFamiliaProductos(id);
        }
        public static List<FamiliaProductos> GetAll(int idEmpresa)
        {
            return EntityServices.GetFamiliaProductosPorEmpresa(idEmpresa);
        }
        /// <summary>
        /// Returns one page and reports the total row count through totalRows. GetWithFilterPage
        /// takes an explicit pageNumber instead and reports no count.
        /// </summary>
        public static List<FamiliaProductos> GetWithFilterFirst(FamiliaProductosFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetFamiliaProductosWithFilterFirst(filter, pageSize, out totalRows);
        }
        public static List<FamiliaProductos> GetWithFilterPage(FamiliaProductosFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetFamiliaProductosWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Id is overwritten with the value InsertFamiliaProductos returns.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertFamiliaProductos(this);
        }

        public void Update()
        {
            EntityServices.UpdateFamiliaProductos(this);
        }

        /// <summary>
        /// The flag is passed through unchanged, so DeleteFamiliaProductos alone decides what
        /// happens to the family's products.
        /// </summary>
        public void Delete(bool asignarProductosAlPadre)
        {
            EntityServices.DeleteFamiliaProductos(this, asignarProductosAlPadre);
        }
        #endregion
    }
}

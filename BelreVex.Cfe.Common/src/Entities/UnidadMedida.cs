using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{

    /// <summary>
    /// An representation of a "UnidadMedida" entity.
    /// </summary>
    [DataContract]
    public class UnidadMedida : EntityBase
    {
        // fields
        [NonSerialized]
        private int _Id;
        /// <summary>
        /// A nullable IdEmpresa lets a unit have no company at all, rather than a company whose Id
        /// is 0.
        /// </summary>
        [NonSerialized]
        private int? _IdEmpresa;
        [NonSerialized]
        private string _Nombre;

        // constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public UnidadMedida()
        { }

        // public properties
        [DataMember]
        public int Id { get { return _Id; } set { _Id = value; } }
        [DataMember]
        public int? IdEmpresa { get { return _IdEmpresa; } set { _IdEmpresa = value; } }
        [DataMember]
        public string Nombre { get {return _Nombre; } set { _Nombre = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A UnidadMedida object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(UnidadMedida other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            if (Object.ReferenceEquals(this, other))
                return true;
            // Identity is the Id alone, so Nombre and IdEmpresa are ignored when comparing.
            return other.Id == this.Id;
        }

        /// <summary>
        /// Returns an hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Gets UnidadMedida with specified id.
        /// </summary>
        /// <param name="id">Id of the UnidadMedida.</param>
        /// <returns>UnidadMedida with specified id, <c>null</c> if not found.</returns>
        public static UnidadMedida Get(int id)
        {
            return EntityServices.GetUnidadMedida(id);
        }

        /// <summary>
        /// idEmpresa defaults to null and is passed through unchanged. How null is treated is
        /// decided by the service.
        /// </summary>
        public static List<UnidadMedida> GetAll(int? idEmpresa = null)
        {
            return EntityServices.GetUnidadMedidaPorEmpresa(idEmpresa);
        }

        /// <summary>
        /// Insert this UnidadMedida object.
        /// </summary>
        public void Insert()
        {
            // The key produced by the insert is written back into Id for later Update or Delete
            // calls.
            Id = EntityServices.InsertUnidadMedida(this);
        }

        /// <summary>
        /// Update this UnidadMedida object.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateUnidadMedida(this);
        }

        /// <summary>
        /// Delete this UnidadMedida object.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteUnidadMedida(this);
        }
    }
}

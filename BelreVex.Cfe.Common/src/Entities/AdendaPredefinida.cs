/*
 * Data-contract entity for a named value tied to a company, with Id as its identity. Its static
 * and instance methods forward each read, insert, update and delete to EntityServices. Equality
 * and hashing both use only Id, so two instances with matching Id count as equal whatever their
 * Nombre or Valor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class AdendaPredefinida : EntityBase
    {
        public AdendaPredefinida()
        {
        }

        [DataMember]
        public Int32 Id { get; set; }

        [DataMember]
        public Int64 IdEmpresa { get; set; }

        [DataMember]
        public String Nombre { get; set; }

        [DataMember]
        public String Valor { get; set; }

        /// <summary>
        /// Compares by Id alone after the null and same-reference checks, so two new instances that
        /// both still hold the default Id 0 compare equal.
        /// </summary>
        public Boolean Equals(AdendaPredefinida other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static AdendaPredefinida Get(Int32 id)
        {
            return EntityServices.GetAdendaPredefinida(id);
        }

        public static List<AdendaPredefinida> GetAll(Int32 idEmpresa)
        {
            return EntityServices.GetAllAdendaPredefinida(idEmpresa);
        }

        /// <summary>
        /// Id becomes whatever the service call returns, and any Id set beforehand is discarded.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertAdendaPredefinida(this);
        }

        public void Update()
        {
            EntityServices.UpdateAdendaPredefinida(this);
        }

        /// <summary>
        /// idPlantilla is passed through unchanged and is null when the caller omits it.
        /// </summary>
        public void Delete(Int32? idPlantilla = null)
        {
            EntityServices.DeleteAdendaPredefinida(this, idPlantilla);
        }        
    }
}

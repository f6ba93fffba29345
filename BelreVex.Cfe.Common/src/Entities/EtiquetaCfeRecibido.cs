/*
 * Models a company's tag for received CFEs and stores it through EntityServices, mirroring the
 * issued-CFE tag type without its alias properties. Insert copies the new key into Id, and Update
 * and Delete then work by that key. Static calls read tags by id or per company, page through them
 * with a filter (the first page also yields the total count), and attach or detach the tag on
 * received CFEs, singly or in batches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EtiquetaCfeRecibido : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public String Nombre { get; set; }

        [DataMember]
        public String Descripcion { get; set; }

        [DataMember]
        public int? IdEtiquetaPadre { get; set; }

        [DataMember]
        public String Jerarquia { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public String Estilo { get; set; }

        [DataMember]
        public Boolean Archivada { get; set; }

        [DataMember]
        public String Acronimo { get; set; }

        #region Equals

        /// <summary>
        /// Equality rests on Id alone, so changed names or styles still match an older instance
        /// with the same key.
        /// </summary>
        public bool Equals(EtiquetaCfeRecibido other)
        {
            if (other == null) 
                return false;

            if (ReferenceEquals(this, other)) 
                return true;

            return other.Id == this.Id;
        }

        /// <summary>
        /// Returning Id as the hash keeps it in step with the typed Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        #endregion

        #region Static Methods

        public static EtiquetaCfeRecibido Get(int id)
        {
            return EntityServices.GetEtiquetaCfeRecibido(id);
        }

        public static List<EtiquetaCfeRecibido> GetParaEmpresa(int idEmpresa) {
            return EntityServices.GetEtiquetasCfeRecibidoEmpresa(idEmpresa);
        }

        /// <summary>
        /// The first-page call also sets totalRows, which callers use to plan requests for the
        /// later pages.
        /// </summary>
        public static List<EtiquetaCfeRecibido> GetWithFilterFirst(EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetEtiquetasCfeRecibidosWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Pass the same filter and pageSize used for the first page so page numbers stay
        /// consistent.
        /// </summary>
        public static List<EtiquetaCfeRecibido> GetWithFilterPage(EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetEtiquetasCfeRecibidosWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Returns the ids of all tags attached to the given received CFE.
        /// </summary>
        public static List<Int32> ObtenerIdsEtiquetaDeCfeRecibido(long idCfeRecibido)
        {
            return EntityServices.ObtenerIdsEtiquetaDeCfeRecibido(idCfeRecibido);
        }

        /// <summary>
        /// The generated id is written back into Id, which Update and Delete rely on afterwards.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertEtiquetaCfeRecibido(this);
        }

        public void Update()
        {
            EntityServices.UpdateEtiquetaCfeRecibido(this);
        }

        /// <summary>
        /// Only the key reaches the service, so the other fields are not consulted.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteEtiquetaCfeRecibido(this.Id);
        }

        #endregion

        #region Static Methods

        public static void AsignarEtiquetaACfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            EntityServices.AsignarEtiquetaACfesRecibidos(idEtiquetaCfeRecibido, listaIdCfeRecibidos);
        }

        public static void RemoverEtiquetaDeCfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            EntityServices.RemoverEtiquetaDeCfesRecibidos(idEtiquetaCfeRecibido, listaIdCfeRecibidos);
        }

        /// <summary>
        /// A single received CFE id is put into a one-element list and handled by the batch assign.
        /// </summary>
        public static void AsignarEtiquetaACfeRecibido(int idEtiquetaCfeRecibido, long idCfeRecibido)
        {
            List<long> lista = new List<long>() { idCfeRecibido };
            EntityServices.AsignarEtiquetaACfesRecibidos(idEtiquetaCfeRecibido, lista);
        }

        /// <summary>
        /// Reuses the batch removal by wrapping the single id in a list.
        /// </summary>
        public static void RemoverEtiquetaDeCfesRecibidos(int idEtiquetaCfeRecibido, long idCfeRecibido)
        {
            List<long> lista = new List<long>() { idCfeRecibido };
            EntityServices.RemoverEtiquetaDeCfesRecibidos(idEtiquetaCfeRecibido, lista);
        }

        #endregion
    }
}

/*
 * Models a company's tag for issued CFEs, with an optional parent tag id and a hierarchy string,
 * and persists it through EntityServices. Insert writes the generated key back into Id, and Update
 * and Delete then use that Id. Further static calls attach the tag to, or detach it from, issued
 * CFEs given by long ids, singly or in batches. Lists come whole per company or in pages: the
 * first-page call also reports the total row count, and later pages are fetched by number with the
 * same filter and page size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EtiquetaCfeEmitido : EntityBase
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

        /// <summary>The tag of a company's tag entry, under the names 007 CFEEmitidosController reads it by.</summary>
        public EtiquetaCfeEmitido Etiqueta { get { return this; } }

        /// <summary>
        /// Another name for Id, so readers expecting an IdEtiqueta member get the same key.
        /// </summary>
        public int IdEtiqueta { get { return Id; } }

        #region Equals

        /// <summary>
        /// Two tags are equal when their Id values match, whatever their names, styles or archive
        /// flags.
        /// </summary>
        public bool Equals(EtiquetaCfeEmitido other)
        {
            if (other == null) 
                return false;

            if (ReferenceEquals(this, other)) 
                return true;

            return other.Id == this.Id;
        }

        /// <summary>
        /// The Id itself serves as the hash, so tags that the typed Equals matches always share a
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        #endregion

        #region Static Methods

        public static EtiquetaCfeEmitido Get(int id)
        {
            return EntityServices.GetEtiquetaCfeEmitido(id);
        }

        public static List<EtiquetaCfeEmitido> GetParaEmpresa(int idEmpresa) {
            return EntityServices.GetEtiquetasCfeEmitidoEmpresa(idEmpresa);
        }

        /// <summary>
        /// Use this for the first page: totalRows reports the full match count, which a caller
        /// needs in order to know how many later pages to request.
        /// </summary>
        public static List<EtiquetaCfeEmitido> GetWithFilterFirst(EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetEtiquetasCfeEmitidosWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Fetches a later page by number; the filter and pageSize should match the first call so
        /// the pages line up.
        /// </summary>
        public static List<EtiquetaCfeEmitido> GetWithFilterPage(EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetEtiquetasCfeEmitidosWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Returns the ids of the tags attached to one issued CFE.
        /// </summary>
        public static List<Int32> ObtenerIdsEtiquetaDeCfeEmitido(long idCfeEmitido)
        {
            return EntityServices.ObtenerIdsEtiquetaDeCfeEmitido(idCfeEmitido);
        }

        /// <summary>
        /// The id returned by the insert is stored in Id, so a following Update or Delete on this
        /// instance targets the new row.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertEtiquetaCfeEmitido(this);
        }

        public void Update()
        {
            EntityServices.UpdateEtiquetaCfeEmitido(this);
        }

        /// <summary>
        /// Only Id is passed, so the other fields play no part in the delete.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteEtiquetaCfeEmitido(this.Id);
        }

        #endregion

        #region Static Methods

        public static void AsignarEtiquetaACfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            EntityServices.AsignarEtiquetaACfesEmitidos(idEtiquetaCfeEmitido, listaIdCfeEmitidos);
        }

        public static void RemoverEtiquetaDeCfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            EntityServices.RemoverEtiquetaDeCfesEmitidos(idEtiquetaCfeEmitido, listaIdCfeEmitidos);
        }

        /// <summary>
        /// Wraps the single CFE id in a one-element list so the batch call handles it.
        /// </summary>
        public static void AsignarEtiquetaACfeEmitido(int idEtiquetaCfeEmitido, long idCfeEmitido)
        {
            List<long> lista = new List<long>() { idCfeEmitido };
            EntityServices.AsignarEtiquetaACfesEmitidos(idEtiquetaCfeEmitido, lista);
        }

        /// <summary>
        /// Same pattern as the single assign: a one-element list reuses the batch removal.
        /// </summary>
        public static void RemoverEtiquetaDeCfesEmitidos(int idEtiquetaCfeEmitido, long idCfeEmitido)
        {
            List<long> lista = new List<long>() { idCfeEmitido };
            EntityServices.RemoverEtiquetaDeCfesEmitidos(idEtiquetaCfeEmitido, lista);
        }

        #endregion
    }
}

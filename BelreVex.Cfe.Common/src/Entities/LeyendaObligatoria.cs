/*
 * Keeps a legend record (Id, IdEmpresa, Nombre, Texto, Campo) marked for DataContract
 * serialization. Every lookup, write and paged query just forwards to EntityServices, so this
 * class carries the data and EntityServices decides how it is stored and found.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class LeyendaObligatoria : EntityBase
    {

        #region Properties

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public string Texto { get; set; }

        /// <summary>
        /// Indica a que campo se hace la asociacion
        /// </summary>
        [DataMember]
        public TipoCampoLeyendaObligatoria Campo { get; set; }

        #endregion

        #region Public Methods

        public static LeyendaObligatoria Get(long id)
        {
            return EntityServices.GetLeyendaObligatoria(id);
        }

        /// <summary>
        /// Id is overwritten with whatever EntityServices returns. Call Insert once on a new
        /// instance and use Update afterwards, since Update and Delete pass the whole object and
        /// leave Id unchanged.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertLeyendaObligatoria(this);
        }

        public void Update()
        {
            EntityServices.UpdateLeyendaObligatoria(this);
        }

        public void Delete()
        {
            EntityServices.DeleteLeyendaObligatoria(this);
        }

        /// <summary>
        /// The field type is taken as a plain nullable int rather than TipoCampoLeyendaObligatoria
        /// and is passed through unchanged, so EntityServices alone decides what null means here.
        /// </summary>
        public static List<LeyendaObligatoria> GetLeyendasObligatorias(int idEmpresa, int? tipoCampoLeyendaObligatoria)
        {
            return EntityServices.GetLeyendasObligatorias(idEmpresa, tipoCampoLeyendaObligatoria);
        }

        #endregion

        #region Finders

        /// <summary>
        /// Fetches the first page and also returns totalRows through the out parameter. Later pages
        /// come from GetWithFilterPage with the same filter and pageSize plus a pageNumber.
        /// </summary>
        public static List<LeyendaObligatoria> GetWithFilterFirst(LeyendaObligatoriaFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetLeyendaObligatoriaWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<LeyendaObligatoria> GetWithFilterPage(LeyendaObligatoriaFilter filter, int pageSize,
            int pageNumber)
        {
            return EntityServices.GetLeyendaObligatoriaWithFilterPage(filter, pageSize, pageNumber);
        }
        #endregion
    }
    /// <summary>
    /// Criteria for the finder methods: a company id and a Nombre value, both handed to
    /// EntityServices unchanged.
    /// </summary>
    public class LeyendaObligatoriaFilter
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
    }

}

/*
 * Represents a distributor record marked for data-contract serialization, and hands all
 * persistence to EntityServices. Static members fetch the full list, one record by id, or filtered
 * pages. Instance members insert, update or delete the current object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class Distribuidor : EntityBase
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
        [DataMember]
        public string Rut { get; set; }
        [DataMember]
        public string InformacionAdicional { get; set; }
        [DataMember]
        public string WsDeIntercambio { get; set; }
        [DataMember]
        public string MailContactoTecnico { get; set; }
        [DataMember]
        public PantallaInicialGestion? PantallaInicial { get; set; }
        [DataMember]
        public bool RecibeAlertasDisponibilidadCae { get; set; }
        [DataMember]
        public bool ActualizarContactosDgi { get; set; }
        [DataMember]
        public bool RecibeAlertasPuntosEmisionConProblemas { get; set; }
        public static List<Distribuidor> GetDistribuidores()
        {
            return EntityServices.GetDistribuidores();
        }
        public static Distribuidor Get(int id)
        {
            return EntityServices.GetDistribuidor(id);
        }
        /// <summary>
        /// Id is overwritten with whatever EntityServices returns, so after the call the object
        /// carries the id assigned by the store.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertDistribuidor(this);
        }
        public void Update()
        {
            EntityServices.UpdateDistribuidor(this);
        }
        public void Delete()
        {
            EntityServices.DeleteDistribuidor(this);
        }

        /// <summary>
        /// Returns the first page for the filter and reports the total number of matching rows
        /// through totalRows. A caller can divide that total by pageSize to know how many pages to
        /// request from GetWithFilterPage.
        /// </summary>
        public static List<Distribuidor> GetWithFilterFirst(DistribuidoresFilter filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetDistribuidoresWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Fetches a further page for the same filter and page size. Unlike the first-page call, it
        /// does not report the row count.
        /// </summary>
        public static List<Distribuidor> GetWithFilterPage(DistribuidoresFilter filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetDistribuidoresWithFilterPage(filter, pageSize, pageNumber);
        }
    }
}

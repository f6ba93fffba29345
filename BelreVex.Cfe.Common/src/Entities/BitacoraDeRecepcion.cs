/*
 * Data-contract entity for one received-file log entry, holding sender details, the received file
 * name and content, a comment, an error flag and text, and an optional reception mode and company.
 * Get takes flags that choose whether to load ArchivoRecibido and Error, and CargarArchivoRecibido
 * and CargarError can fill those fields afterwards by Id. Listings are paged through two filtered
 * queries: one also reports the total row count, and the other fetches a numbered page.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class BitacoraDeRecepcion : EntityBase
    {
        public BitacoraDeRecepcion()
        {
        }

        [DataMember]
        public Int64 Id { get; set; }

        [DataMember]
        public DateTime FechaEntrada { get; set; }

        /// <summary>
        /// Nullable here, unlike the plain Int32 company id that ContarErrores takes.
        /// </summary>
        [DataMember]
        public Int32? IdEmpresa { get; set; }

        [DataMember]
        public String EmailRemitente { get; set; }
                
        [DataMember]
        public String RutRemitente { get; set; }
                
        [DataMember]
        public String NombreArchivoRecibido { get; set; }

        [DataMember]
        public String ArchivoRecibido { get; set; }

        [DataMember]
        public String Comentario { get; set; }

        [DataMember]
        public Boolean ProcesadoConError { get; set; }

        [DataMember]
        public String Error { get; set; }

        [DataMember]
        public ModoDeRecepcionBitacoraRecepcion? ModoDeRecepcion { get; set; }

        [DataMember]
        public String NombreFantasiaEmpresa { get; set; }


        public Boolean Equals(BitacoraDeRecepcion other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Both flags go to the service unchanged, and a field that was not requested can be filled
        /// later from this Id.
        /// </summary>
        public static BitacoraDeRecepcion Get(Int64 id, Boolean cargarArchivoRecibido, Boolean cargarError)
        {
            return EntityServices.GetBitacoraDeRecepcion(id, cargarArchivoRecibido, cargarError);
        }

        public void Insert()
        {
            this.Id = EntityServices.InsertBitacoraDeRecepcion(this);
        }

        /// <summary>
        /// Replaces ArchivoRecibido with the service result looked up by the current Id, and
        /// CargarError below does the same for Error.
        /// </summary>
        public void CargarArchivoRecibido()
        {
            this.ArchivoRecibido = EntityServices.GetBitacoraDeRecepcionArchivoRecibidoComprimido(this.Id);
        }

        public void CargarError()
        {
            this.Error = EntityServices.GetBitacoraDeRecepcionError(this.Id);
        }

        /// <summary>
        /// Only this variant reports totalRows, through an out parameter, while the Page variant
        /// takes a pageNumber instead. Callers can use it to size the page list: for example, 45
        /// rows at pageSize 20 need three pages.
        /// </summary>
        public static List<BitacoraDeRecepcion> GetWithFilterByFechaFirst(BitacoraDeRecepcionFiltroFecha filter, Int32 pageSize, out Int32 totalRows)
        {
            return EntityServices.GetBitacoraDeRecepcionWithFilterByFechaFirst(filter, pageSize, out totalRows);
        }

        public static List<BitacoraDeRecepcion> GetWithFilterByFechaPage(BitacoraDeRecepcionFiltroFecha filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetBitacoraDeRecepcionWithFilterByFechaPage(filter, pageSize, pageNumber);
        }

        public static Int64 ContarErrores(Int32 idEmpresa, DateTime fecha)
        {
            return EntityServices.ContarErroresEnBitacoraDeRecepcion(idEmpresa, fecha);
        }

        /// <summary>
        /// Sends only this entry's Id to the service and returns the service's result object
        /// without changing any field of this instance.
        /// </summary>
        public ResultadoReprocesamientoBitacora ReprocesarError()
        {
            return EntityServices.ReprocesarBitacoraConError(this.Id);
        }
    }
}

/*
 * Holds one company's scheduled recurring invoicing job: its schedule (periodicity type, interval,
 * optional weekday or day of month, start date, next run), linked template, email template and
 * group ids with their names, and a receipt-date setting. Every method forwards to one matching
 * EntityServices call. Instance methods pass this object or its Id, and static methods query by
 * id, by company or by filter. Insert writes the returned value into Id, so Update, Delete and
 * Ejecutar on a new object come after Insert or act on an object loaded by Get.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class FacturacionRecurrentePlanificada : Common.Entities.EntityBase
    {
        #region Entity Variables
        [DataMember]
        public int /* Int32   */ Id { get; set; }
        [DataMember]
        public int /* Int32   */ IdEmpresa { get; set; }
        [DataMember]
        public string /* String  */ Nombre { get; set; }
        [DataMember]
        public int? /* Int32   */ IdPlantillaCorreo { get; set; }
        [DataMember]
        public int /* Int32   */ IdPlantillaFacturacionRecurrente { get; set; }
        [DataMember]
        public bool /* Boolean */ CargarDatosDeReceptorSiempre { get; set; }
        [DataMember]
        public TipoPeriodicidad /* Enum    */ TipoPeriodicidad { get; set; }
        [DataMember]
        public int /* Int32   */ CadaCuanto { get; set; }
        [DataMember]
        public int? /* Int32   */ DiaSemana { get; set; }
        [DataMember]
        public int? /* Int32   */ DiaMes { get; set; }
        [DataMember]
        public bool /* Boolean */ Habilitada { get; set; }
        [DataMember]
        public DateTime /* DateTime*/ APartirDe { get; set; }
        /// <summary>
        /// Nullable and serialized like the other members, so a client may send or receive it
        /// unset.
        /// </summary>
        [DataMember]
        public DateTime? /* DateTime*/ ProximaEjecucion { get; set; }
        [DataMember]
        public int? /* Int32   */ IdGrupo { get; set; }
        [DataMember]
        public string /* String  */ NombrePlantillaCorreo { get; set; }
        [DataMember]
        public string /* String  */ NombrePlantillaFacturacionRecurrente { get; set; }
        [DataMember]
        public FechaFacturacionRecurrente? FechaComprobante { get; set; }
        [DataMember]
        public string /* String  */ NombreGrupo { get; set; }

        #endregion

        #region Insert, Update


        public void Insert()
        {
            // Assigns the insert call's return value as Id, replacing whatever Id held before.
            this.Id = EntityServices.InsertFacturacionRecurrentePlanificada(this);
        }

        public void Update()
        {
            EntityServices.UpdateFacturacionRecurrentePlanificada(this);
        }
        #endregion

        #region GetByIdEmpresa
        /// <summary>
        /// A null habilitada is passed on unchanged, and the service decides how it filters by that
        /// value.
        /// </summary>
        public static List<FacturacionRecurrentePlanificada> GetByIdEmpresa(int idEmpresa, bool? habilitada = null)
        {
            return EntityServices.GetFacturacionRecurrentePlanificadaByIdEmpresa(idEmpresa, habilitada);
        }
        #endregion

        #region Get
        public static FacturacionRecurrentePlanificada Get(int id)
        {
            return EntityServices.GetFacturacionRecurrentePlanificada(id);
        }
        #endregion

        #region Delete
        public void Delete()
        {
            EntityServices.DeleteFacturacionRecurrentePlanificada(this);
        }
        #endregion

        #region GuardarClientes
        /// <summary>
        /// Static and keyed by id, so clients can be saved without loading the job; the tuples and
        /// sinVariables are passed as given.
        /// </summary>
        public static void GuardarClientes(int id, List<Tuple<int, string>> clientes, bool sinVariables)
        {
            EntityServices.GuardarClientesFacturacionRecurrentePlanificada(id, clientes, sinVariables);
        }
        #endregion

        #region GetWithFilterFirst
        /// <summary>
        /// Returns one page of up to pageSize rows and reports the total row count through
        /// totalRows; GetWithFilterPage takes a pageNumber for further pages with the same filter
        /// and size.
        /// </summary>
        public static List<FacturacionRecurrentePlanificada> GetWithFilterFirst(FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetFacturacionRecurrentePlanificadaWithFilterFirst(filter, pageSize, out totalRows);
        }
        #endregion

        #region GetWithFilterPage
        public static List<FacturacionRecurrentePlanificada> GetWithFilterPage(FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetFacturacionRecurrentePlanificadaWithFilterPage(filter, pageSize, pageNumber);
        }
        #endregion

        #region Ejecutar

        public void Ejecutar(DateTime fecha)
        {
            // Sends only Id and fecha, so property changes not yet saved with Update are not part
            // of the call.
            EntityServices.EjecutarFacturacionRecurrentePlanificada(Id, fecha);
        }

        #endregion
    }
}

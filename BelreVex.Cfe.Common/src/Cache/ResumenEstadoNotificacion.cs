/*
 * Summarizes a notification state as a data-contract object: TipoNotificacion, Estado, Cantidad,
 * NivelTipoDeNotificacion and Descripcion. Each public property simply reads and writes its
 * private backing field, with no validation or derived values. The same values a caller sets are
 * the ones serialized.
 */
using Trx.Messaging;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Cache
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized. Here those are the five
    /// properties, not the private fields behind them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ResumenEstadoNotificacion
    {
        public ResumenEstadoNotificacion() : base() { }

        private TipoNotificacion tipoNotificacion;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoNotificacion TipoNotificacion
        {
            get
            { return tipoNotificacion; }
            set
            { tipoNotificacion = value; }
        }
        private EstadoNotificacion estado;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EstadoNotificacion Estado
        {
            get
            { return estado; }
            set
            { estado = value; }
        }
        /// <summary>
        /// Cantidad accepts any int, including negative values, and defaults to 0 on a new
        /// instance.
        /// </summary>
        private int cantidad;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Cantidad
        {
            get
            { return cantidad; }
            set
            { cantidad = value; }
        }
        /// <summary>
        /// This field's type lives in the Monitor namespace and is written fully qualified.
        /// </summary>
        private BelreVex.Cfe.Common.Monitor.NivelTipoDeNotificacion nivelTipoDeNotificacion;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BelreVex.Cfe.Common.Monitor.NivelTipoDeNotificacion NivelTipoDeNotificacion
        {
            get
            { return nivelTipoDeNotificacion; }
            set
            { nivelTipoDeNotificacion = value; }
        }
        private string descripcion;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Descripcion
        {
            get
            { return descripcion; }
            set
            { descripcion = value; }
        }
    }
}

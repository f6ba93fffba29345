/*
 * Serializable data contract describing one service: a numeric id, plain-text name, type, state
 * and comments, and three flags saying whether it may be started, stopped or forced to run.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel.Web;
using System.Web;
using log4net;

namespace BelreVex.Cfe.Common.Modulos
{
    [DataContract]
    public class InformacionServicioUcfe
    {
        [DataMember]
        public int Id;

        [DataMember]
        public string Nombre;

        [DataMember]
        public string Tipo;

        [DataMember]
        public string Estado;

        [DataMember]
        public string Comentarios;

        /// <summary>
        /// The three Permite flags are independent fields; nothing here ties them to Estado.
        /// </summary>
        [DataMember]
        public bool PermiteIniciar;

        [DataMember]
        public bool PermiteDetener;

        [DataMember]
        public bool PermiteForzarEjecucion;
    }
}

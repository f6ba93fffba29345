/*
 * Result of a system-parameter check, built on MonitorResult so it carries an overall status given
 * to the base constructor. Most checks come as a pair: display text plus a boolean Red flag. The
 * pairs cover the UI value, folio availability and the expiry of the signing certificate,
 * web-service certificate, CAE and Ucfe certificate. A list holds CAE availability details per CFE
 * type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Monitor
{
    [DataContract]
    public class EstadoParametrosSistema : MonitorResult
    {
        /// <summary>
        /// There is no parameterless constructor, so code that builds this result must supply its
        /// status.
        /// </summary>
        public EstadoParametrosSistema(MonitorStatus status)
        : base(status)
        {
        }

        [DataMember]
        public string ValorUi { get; set; }

        [DataMember]
        public bool ValorUiRed { get; set; }

        [DataMember]
        public string DisponibilidadFolios { get; set; }

        [DataMember]
        public bool DisponibilidadFoliosRed { get; set; }

        /// <summary>
        /// Not initialized here; it stays null until the producer of the result assigns a list.
        /// </summary>
        [DataMember]
        public List<ResumenDisponibilidadCae> DetalleDisponibilidadCae { get; set; }

        [DataMember]
        public bool SeUtilizaMismoCertificado { get; set; }

        [DataMember]
        public string VencimientoCertificadoFirma { get; set; }

        [DataMember]
        public bool VencimientoCertificadoFirmaRed { get; set; }

        [DataMember]
        public string VencimientoCertificadoWs { get; set; }

        [DataMember]
        public bool VencimientoCertificadoWsRed { get; set; }

        [DataMember]
        public string VencimientoCae { get; set; }

        [DataMember]
        public bool VencimientoCaeRed { get; set; }

        [DataMember]
        public string VencimientoCertificadoUcfe { get; set; }

        [DataMember]
        public bool VencimientoCertificadoUcfeRed { get; set; }
    }
}

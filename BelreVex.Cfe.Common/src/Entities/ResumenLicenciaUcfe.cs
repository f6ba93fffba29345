/*
 * Carries licence facts to the display as plain data: strings ready to show, an optional expiry
 * date and four flags, with no methods of its own.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// The licence as shown to a user: texts ready for display.
    /// </summary>
    [DataContract]
    public class ResumenLicenciaUcfe
    {
        [DataMember] public string IdentificadorLicencia { get; set; }
        [DataMember] public string IdentificadorInstalacion { get; set; }
        [DataMember] public string Licenciatario { get; set; }
        [DataMember] public string VersionLicenciada { get; set; }
        [DataMember] public string RutsLicenciados { get; set; }
        [DataMember] public string ComentariosLicencia { get; set; }
        [DataMember] public string InformacionSoporte { get; set; }
        /// <summary>
        /// Nullable, so display code must handle a summary that carries no expiry date.
        /// </summary>
        [DataMember] public DateTime? VencimientoLicencia { get; set; }
        [DataMember] public bool EsDemo { get; set; }
        [DataMember] public bool EsInstalacionNueva { get; set; }
        [DataMember] public bool EsServicioEnLaNubeCylarix { get; set; }
        [DataMember] public bool EnvioPlataformasPago { get; set; }
    }
}

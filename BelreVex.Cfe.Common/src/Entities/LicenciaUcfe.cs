using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// The installed product licence: who holds it, which product and taxpayer numbers it covers,
    /// its kind (demo, test, homologation) and its dates.
    /// </summary>
    [DataContract]
    public class LicenciaUcfe
    {
        [DataMember] public string IdLicencia { get; set; }
        [DataMember] public string NombreLicenciatario { get; set; }
        [DataMember] public string Comentarios { get; set; }
        [DataMember] public ProductoUcfe ProductoLicenciado { get; set; }
        [DataMember] public List<string> RutsLicenciados { get; set; }
        [DataMember] public bool EsDemo { get; set; }
        [DataMember] public bool EsTest { get; set; }
        [DataMember] public bool EsHomologacion { get; set; }
        [DataMember] public bool EsInstanciaDeCylarix { get; set; }
        [DataMember] public bool EsServicioEnLaNubeCylarix { get; set; }
        [DataMember] public bool EnvioPlataformasPago { get; set; }
        [DataMember] public bool TieneFuncionesErp { get; set; }
        [DataMember] public bool TieneProcesoHomologacion { get; set; }
        [DataMember] public bool TieneIntegracionPos2000Habilitado { get; set; }
        [DataMember] public bool TieneCobroGestionPos2000Habilitado { get; set; }
        [DataMember] public bool TieneSoporte { get; set; }
        [DataMember] public DateTime VencimientoSoporte { get; set; }
        [DataMember] public DateTime? VencimientoLicencia { get; set; }

        /// <summary>
        /// Days a licence without an expiry date runs from the database creation date.
        /// </summary>
        [DataMember] public int DiasDeUso { get; set; }

        public int CantidadRutsLicenciados
        {
            get { return RutsLicenciados == null ? 0 : RutsLicenciados.Count; }
        }

        /// <summary>
        /// An installation that has no licence of its own yet.
        /// </summary>
        public bool EsInstalacionNueva()
        {
            return string.IsNullOrEmpty(IdLicencia);
        }

        public DateTime GetProductExpiration(DateTime fechaCreacionBaseDeDatos)
        {
            if (VencimientoLicencia.HasValue)
                return VencimientoLicencia.Value;
            return fechaCreacionBaseDeDatos.Date.AddDays(DiasDeUso);
        }

        public string GetTitle(DateTime vencimiento)
        {
            return string.Format("{0} - {1:d}", NombreLicenciatario, vencimiento);
        }

        /// <summary>
        /// The stored licence text is encrypted and signed by the licence issuer, whose key is not
        /// part of this code. No text can be read here, so this returns null for every input and
        /// each caller's licence check refuses.
        /// </summary>
        public static LicenciaUcfe Deserialize(string licenciaEncriptada)
        {
            return null;
        }
    }
}

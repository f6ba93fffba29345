using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// The system-wide settings row (Id 1): DGI and cloud URLs, VAT rates, the mail server, the
    /// reporting threshold in UI and the installed licence text.
    /// </summary>
    [DataContract]
    public class Parametros : EntityBase
    {
        /// <summary>The text a system parameter (ParametroNvDeSistema.Valor) holds for true, as the server writes it.</summary>
        public const string VerdadEnString = "1";

        /// <summary>
        /// Id of the single settings row.
        /// </summary>
        public const int IdParametros = 1;

        [DataMember] public int Id { get; set; }
        [DataMember] public string DbVersion { get; set; }
        [DataMember] public string Licencia { get; set; }
        [DataMember] public int? IdPoliticaSeguridadUsuario { get; set; }
        [DataMember] public decimal IvaTasaBasica { get; set; }
        [DataMember] public decimal IvaTasaMinima { get; set; }
        [DataMember] public string RutReceptorDgi { get; set; }
        [DataMember] public string ListaRucValidosDgi { get; set; }
        [DataMember] public decimal MontoEnUiParaEnviarDgi { get; set; }
        [DataMember] public decimal? MontoEnUiParaEnviarDgiNuevo { get; set; }
        [DataMember] public DateTime? FechaMontoEnUiParaEnviarDgiNuevo { get; set; }
        [DataMember] public decimal MontoEnUiParaMediosPago { get; set; }
        [DataMember] public ParametricaValorUi ParametricaValorUi { get; set; }
        [DataMember] public ParametricaValorUi ParametricaValorUiMediosPago { get; set; }
        [DataMember] public DateTime? FechaYHoraCargaXmlEmisores { get; set; }
        [DataMember] public DateTime? FechaYHoraCargaAutoXmlEmisores { get; set; }
        [DataMember] public long? UltimoIdCfeEmitidoPublicadoEnLaNube { get; set; }
        [DataMember] public string DestinatariosCorreoSistema { get; set; }
        [DataMember] public string MailFrom { get; set; }
        [DataMember] public string SmtpHost { get; set; }
        [DataMember] public int? SmtpPort { get; set; }
        [DataMember] public int? SmtpTimeoutMs { get; set; }
        [DataMember] public bool SmtpEnableSsl { get; set; }
        [DataMember] public bool SmtpAuthentication { get; set; }
        [DataMember] public bool SmtpUseDefaultCredentials { get; set; }
        [DataMember] public string SmtpUsername { get; set; }
        [DataMember] public string SmtpPassword { get; set; }
        [DataMember] public string UrlWebServiceDgi { get; set; }
        [DataMember] public string UrlWebServiceConsultaDgi { get; set; }
        [DataMember] public string UrlWebServiceActualizacionContactoDgi { get; set; }
        [DataMember] public string UrlServicioWebDgiConsultaRut { get; set; }
        [DataMember] public string UrlPublicacionCfeDgi { get; set; }
        [DataMember] public string UrlPublicacionWebEnLaNube { get; set; }
        [DataMember] public string UrlServiciosVariosWebEnLaNube { get; set; }
        [DataMember] public string UrlPortalMiFactura { get; set; }
        [DataMember] public string UrlCotizacionBcu { get; set; }
        [DataMember] public string UrlCotizacionBcuWs { get; set; }
        [DataMember] public string UrlGeoitdPos { get; set; }
        [DataMember] public string UrlLannoraPos { get; set; }
        [DataMember] public string UrlManualDeUsuarioUcfeGestionWeb { get; set; }
        [DataMember] public string UrlManualDeUsuarioUcfeGestionWebPlus { get; set; }

        /// <summary>
        /// The UI amount above which a CFE to a final consumer must identify the receiver: the new
        /// amount from its start date on, the current one before.
        /// </summary>
        public decimal GetMontoEnUiParaEnviarDgi(DateTime fecha)
        {
            if (MontoEnUiParaEnviarDgiNuevo.HasValue && FechaMontoEnUiParaEnviarDgiNuevo.HasValue && fecha >= FechaMontoEnUiParaEnviarDgiNuevo.Value)
                return MontoEnUiParaEnviarDgiNuevo.Value;
            return MontoEnUiParaEnviarDgi;
        }

        public static Parametros Get()
        {
            return EntityServices.GetParametros(IdParametros);
        }
    }
}

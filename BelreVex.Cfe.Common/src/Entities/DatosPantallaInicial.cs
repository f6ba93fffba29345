/*
 * Bundles the current user, company, CFE label lists, approval processes, feature and environment
 * flags, service URLs and format dates into one serializable data contract. It holds no logic:
 * every property is a [DataMember], so all of them travel when the object is serialized. Reference
 * properties that are never assigned arrive as null, while value-type flags default to false and
 * counts to 0.
 */
using System;
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;
    using BelreVex.Cfe.Common.Cache;


    /// <summary>
    /// [DataContract] makes serialization opt-in: only members marked [DataMember] are written, so
    /// a new property added without the attribute is silently dropped.
    /// </summary>
    [DataContract]
    public class DatosPantallaInicial : EntityBase
    {
		
    	[DataMember]
    	public Usuario Usuario { get; set; }
		
    	[DataMember]
    	public Empresa Empresa { get; set; }
		
    	/// <summary>
    	/// No initializer, so this and the other lists stay null unless the code filling the object
    	/// assigns them; readers must check for null before iterating.
    	/// </summary>
    	[DataMember]
    	public List<EtiquetaCfeEmitido> EtiquetaCfeEmitidos { get; set; }
		
    	[DataMember]
    	public List<EtiquetaCfeRecibido> EtiquetaCfeRecibidos { get; set; }
		
    	[DataMember]
    	public List<ProcesoHomologacion> ProcesosHomologacion { get; set; }
		
    	/// <summary>
    	/// Defaults to 0 when never set, so 0 cannot tell "none pending" apart from "not filled
    	/// in".
    	/// </summary>
    	[DataMember]
    	public int CantidadDeNotificacionesMailPendientes { get; set; }
		
    	[DataMember]
    	public bool DeshabilitarCalculoReporteEstado { get; set; }
		
    	[DataMember]
    	public EstadoSituacionEmpresa EstadoSituacionEmpresa { get; set; }
		
    	[DataMember]
    	public bool HayDistribuidores { get; set; }
		
    	[DataMember]
    	public bool VerificarLicencia { get; set; }
		
    	[DataMember]
    	public PoliticaSeguridadUsuario PoliticaSeguridadUsuario { get; set; }
		
    	[DataMember]
    	public bool EsInstanciaDeCylarix { get; set; }
		
    	[DataMember]
    	public bool EsServicioEnLaNubeCylarix { get; set; }
		
    	[DataMember]
    	public bool GeneracionAutoPassword { get; set; }
		
    	[DataMember]
    	public bool TieneFuncionesErp { get; set; }
		
    	[DataMember]
    	public bool TieneCobroGestionPos2000Habilitado { get; set; }
		
    	[DataMember]
    	public bool TieneProcesoHomologacion { get; set; }
		
    	[DataMember]
    	public bool EnvioPlataformasPagoHabilitado { get; set; }
		
    	[DataMember]
    	public bool EsInstalacionDeHomologacion { get; set; }
		
    	[DataMember]
    	public bool EsInstalacionDeTesting { get; set; }
		
    	[DataMember]
    	public ListaConsejos ListaConsejos { get; set; }
		
    	/// <summary>
    	/// Held as a string, so no date parsing or format check happens here.
    	/// </summary>
    	[DataMember]
    	public string RssReadDate { get; set; }
		
    	/// <summary>
    	/// Plain int lists that no code here links to the label lists above; keeping them
    	/// consistent is left to whoever fills this object.
    	/// </summary>
    	[DataMember]
    	public List<int> AlcanceVisionEtiquetaCfeEmitidos { get; set; }
		
    	[DataMember]
    	public List<int> AlcanceVisionEtiquetaCfeRecibidos { get; set; }
		
    	[DataMember]
    	public string UrlPortalMiFactura { get; set; }
		
    	[DataMember]
    	public bool SgsDeshabilitada { get; set; }
		
    	[DataMember]
    	public string SgsInfoPrevia { get; set; }
		
    	[DataMember]
    	public PantallaInicialGestion PantallaInicial { get; set; }
		
    	[DataMember]
    	public string UrlGeoitdPos { get; set; }
		
    	[DataMember]
    	public string UrlLannoraPos { get; set; }
		
    	[DataMember]
    	public EstadoAlertaCambioClave EstadoAlertaCambioClave { get; set; }
		
    	[DataMember]
    	public string SumpaysEndpoint { get; set; }
		
    	[DataMember]
    	public string SumpaysSecret { get; set; }
		
    	[DataMember]
    	public string SumpaysLinksEndpoint { get; set; }

    	[DataMember]
    	public bool MostrarBeneficioFiscal { get; set; }

    	[DataMember]
    	public bool EsLiteralEBeneficioFiscal { get; set; }

    	[DataMember]
    	public bool SinCaeLiteralEBeneficioFiscal { get; set; }

    	[DataMember]
    	public List<string> PlanesConControlDeEmision { get; set; }

    	/// <summary>
    	/// Nullable, so an absent value (null) stays distinct from a real value of zero.
    	/// </summary>
    	[DataMember]
    	public decimal? ValorUiAlPrimeroDeEnero { get; set; }

    	[DataMember]
    	public string UrlManualDeUsuarioUcfeGestionWeb { get; set; }

    	[DataMember]
    	public string UrlManualDeUsuarioUcfeGestionWebPlus { get; set; }

    	/// <summary>
    	/// Nullable dates: null means "not set", unlike a plain DateTime, which would default to
    	/// DateTime.MinValue.
    	/// </summary>
    	[DataMember]
    	public DateTime? FechaFormato25Sistema { get; set; }

    	[DataMember]
    	public DateTime? FechaCamposFormato25Sistema { get; set; }
    }

}

/*
 * Stores, for each column of a company report, a bool that marks the column as chosen and an int
 * that holds its width, all as data members so a saved selection restores both halves of every
 * pair. The constructor and the OnDeserializing hook share InitializeWidths, so a new object and a
 * loaded one start from the same width table before any saved value is applied. No code here sets
 * a bool flag except AsignarCamposPorDefecto, which overrides the base class and switches on a
 * fixed group of five columns. A caller creates or loads an instance and can then apply those
 * defaults, add or remove single flags, and change widths through the plain setters.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    /// <summary>
    /// Data contract for the company export: each report column has a bool that decides whether it
    /// appears and an int that holds its width. Both members of every pair are serialized, so saved
    /// settings carry the chosen columns and their widths together.
    /// </summary>
    [DataContract]
	public sealed class EmpresasColumnasReporte: ColumnasReporteBase
	{
		/// <summary>
		/// Only widths are set on construction: every bool flag keeps its default false, so a fresh
		/// instance has no column chosen until a caller or AsignarCamposPorDefecto sets some. For
		/// example, new EmpresasColumnasReporte() gives Empresa_Rut false and WidthEmpresa_Rut 120.
		/// </summary>
		public EmpresasColumnasReporte()
		{
			// The constructor reuses the deserialization hook so that new and loaded instances
			// start from the same width table. The context argument is never read, so the default
			// value is enough.
			InitializeWidths(default(StreamingContext));
		}

		/// <summary>
		/// DataContractSerializer does not call constructors, so without this hook a loaded
		/// instance would have every width at 0. The hook runs before the data members are
		/// read, so any width stored in the saved settings replaces the value assigned here.
		/// Widths missing from the saved settings keep these defaults.
		/// </summary>
		[OnDeserializing]
		private void InitializeWidths(StreamingContext context)
		{
			// The widths run from 80 for EsLiteralE up to 500 for the widest RangoCae columns. A
			// value changed here becomes the width for new instances and for loads without a saved
			// width, since this method runs in both cases.
			WidthEmpresa_Id                                   = 50;
			// A width is stored whether or not its flag is on, so a column that is not chosen
			// still keeps its width, and switching it on later reuses that width.
			WidthEmpresa_Rut								  = 120;
			// NombreFantasia and RazonSocial share 320, as do SmtpEnableSsl and SmtpTimeoutMs
			// further down. Equal values are still separate properties, so changing one line here
			// leaves the others alone.
			WidthEmpresa_NombreFantasia						  = 320;
			WidthEmpresa_RazonSocial						  = 320;
			// Both address columns take 240.
			WidthEmpresa_DomicilioConstituido				  = 240;
			WidthEmpresa_DomicilioFiscal					  = 240;
			WidthEmpresa_Deshabilitada						  = 120;
			WidthEmpresa_FechaDeshabilitacion				  = 190;
			WidthEmpresa_MotivoDeshabilitacion				  = 200;
			// CodigoCasaDgiPorDefecto, SitioPublicacion and ResolucionDgi all take 180.
			WidthEmpresa_CodigoCasaDgiPorDefecto			  = 180;
			WidthEmpresa_SitioPublicacion					  = 180;
			WidthEmpresa_ResolucionDgi						  = 180;
			WidthEmpresa_FechaAlta							  = 160;
			WidthEmpresa_FechaSalidaProduccion				  = 220;
			// The two phone columns take 100. Together with Empresa_Id at 50 and EsLiteralE at 80,
			// these are the only widths of 100 or less in the table.
			WidthEmpresa_Telefono1							  = 100;
			WidthEmpresa_Telefono2							  = 100;
			WidthEmpresa_Email								  = 150;
			WidthEmpresa_IdListaPrecios						  = 200;
			WidthEmpresa_IdDistribuidor						  = 150;
			WidthEmpresa_UriCertificado						  = 200;
			WidthEmpresa_UriCertificadoAlternativo			  = 230;
			WidthEmpresa_TecnologiaEnvioCorreo				  = 230;
			// The Smtp columns range from 200 to 320: host and port 200, authentication 250,
			// username 300, SSL and timeout 320.
			WidthEmpresa_SmtpHost							  = 200;
			WidthEmpresa_SmtpPort							  = 200;
			WidthEmpresa_SmtpAuthentication					  = 250;
			WidthEmpresa_SmtpEnableSsl						  = 320;
			WidthEmpresa_SmtpUsername						  = 300;
			WidthEmpresa_SmtpTimeoutMs						  = 320;
			WidthEmpresa_MailFrom							  = 200;
			// Both recipient-list columns take 400. That is the largest width outside the four
			// RangoCae columns set to 500.
			WidthEmpresa_DestinatariosCorreoResumen			  = 400;
			WidthEmpresa_DestinatariosCorreoMonitoreo		  = 400;
			WidthEmpresa_CuentasTestigoEnvioReceptor		  = 300;
			WidthEmpresa_TecnologiaLecturaCorreo			  = 250;
			// The Pop3 columns run 230, 230, 320, 400 and 400. The two 400 values match the widest
			// mail columns above.
			WidthEmpresa_Pop3Host							  = 230;
			WidthEmpresa_Pop3Port							  = 230;
			WidthEmpresa_Pop3Username						  = 320;
			WidthEmpresa_Pop3AuthenticationMethod			  = 400;
			WidthEmpresa_Pop3EnableSsl						  = 400;
			// The RangoCae columns are grouped by their numeric suffix, and each group has its own
			// widths, for example 180, 300 and 300 for 101, 102 and 103. Keep this block in step
			// with the matching property pairs.
			WidthEmpresa_RangoCae101						  = 180;
			// In every RangoCae group, the member whose suffix ends in 1 is never wider than the
			// others in its group. For example, 131 takes 350 against 500 for 132 and 133, and 121
			// and 124 both take 300 against 400 for 122 and 123.
			WidthEmpresa_RangoCae102						  = 300;
			WidthEmpresa_RangoCae103						  = 300;
			WidthEmpresa_RangoCae111						  = 190;
			WidthEmpresa_RangoCae112						  = 300;
			WidthEmpresa_RangoCae113						  = 300;
			WidthEmpresa_RangoCae121						  = 300;
			// 122 and 123 take 400, and 124 drops back to 300, the same width as 121.
			WidthEmpresa_RangoCae122						  = 400;
			WidthEmpresa_RangoCae123						  = 400;
			WidthEmpresa_RangoCae124						  = 300;
			WidthEmpresa_RangoCae131						  = 350;
			// 132, 133, 142 and 143 take 500, the largest width anywhere in this table.
			WidthEmpresa_RangoCae132						  = 500;
			WidthEmpresa_RangoCae133						  = 500;
			WidthEmpresa_RangoCae141						  = 380;
			WidthEmpresa_RangoCae142						  = 500;
			WidthEmpresa_RangoCae143						  = 500;
			WidthEmpresa_RangoCae151						  = 300;
			WidthEmpresa_RangoCae152						  = 400;
			WidthEmpresa_RangoCae153						  = 400;
			// The 18x pair has only two members, and both take 250.
			WidthEmpresa_RangoCae181						  = 250;
			WidthEmpresa_RangoCae182						  = 250;
			// All six NombreConfigValidador widths take 400. That covers each mix of Totales,
			// CabVsDet or Impuestos with Emitidos or Recibidos.
			WidthNombreConfigValidadorTotalesCfeEmitidos	  = 400;
			WidthNombreConfigValidadorCabVsDetCfeEmitidos     = 400;
			WidthNombreConfigValidadorImpuestosCfeEmitidos    = 400;
			WidthNombreConfigValidadorTotalesCfeRecibidos     = 400;
			WidthNombreConfigValidadorCabVsDetCfeRecibidos    = 400;
			WidthNombreConfigValidadorImpuestosCfeRecibidos   = 400;
			// The whole table follows the order of the property declarations below. A column with
			// a flag but no line here is easy to spot by comparing the two lists side by side.
			WidthEmpresa_DgiWebServicesWaitToutMs			  = 380;
			WidthEmpresa_CaeDisponiblesVentanaEnDias		  = 250;
			WidthEmpresa_PorcentajeCaeDisponibles			  = 250;
			// AdvCajaSinReporteCantMinutos takes 400, which ties it for the widest of the Empresa_
			// columns that follow the validator block.
			WidthEmpresa_AdvCajaSinReporteCantMinutos		  = 400;
			WidthEmpresa_VencCertificadoVentanaEnDias		  = 330;
			WidthEmpresa_CotizacionUiVentanaEnDias			  = 250;
			WidthEmpresa_FrecuenciaCorreoResumen			  = 320;
			// EnvioNotificacionReporteDiario and EnvioReporteDiario both take 200 even though they
			// sit apart. Each has its own line, so changing one width does not change the other.
			WidthEmpresa_EnvioNotificacionReporteDiario		  = 200;
			WidthEmpresa_AntiguedadMaxAceptCfe				  = 330;
			WidthEmpresa_CifrarSiempreComplFiscalCtaAj		  = 330;
			WidthEmpresa_DeshabilitarAlertaFecha			  = 400;
			WidthEmpresa_HabilitarAlertaPrimerEnvio			  = 330;
			WidthEmpresa_TieneFuncionesErp					  = 200;
			WidthEmpresa_HabilitarSecretoProfesional		  = 330;
			WidthEmpresa_EnvioReporteDiario					  = 200;
			WidthEmpresa_HabilitarCuentaTerceros			  = 300;
			// TipoPos takes 120, like Rut and Deshabilitada.
			WidthEmpresa_TipoPos							  = 120;
			// This is the narrowest column at 80. It is the only width below 100 apart from
			// Empresa_Id at 50.
			WidthEmpresa_EsLiteralE							  = 80;
			WidthEmpresa_AccesoAppMovil						  = 300;
			WidthEmpresa_PermitirCodigosRepetidos			  = 300;
			WidthEmpresa_DebeEnviarTodosLosCfeADgi			  = 250;
			WidthEmpresa_ReceptorObligatorio				  = 300;
			// This width belongs to the last property pair in the class. A pair declared after it
			// needs its own line here, or its width starts at 0 both for new instances and for
			// loads that lack a saved width.
			WidthEmpresa_IntegracionConMercadoLibre			  = 250;
		}

		/// <summary>
		/// Each property name is also its data member name in the serialized settings. Renaming one
		/// means an older saved value no longer matches and is silently dropped on load, which
		/// leaves that column hidden. Adding a column takes a bool flag, a Width property and a
		/// default width line in InitializeWidths.
		/// </summary>
		[DataMember]
		public bool Empresa_Id { get; set; }
		/// <summary>
		/// WidthEmpresa_Id keeps whatever int is assigned. The setter checks no range, so 0 or a
		/// negative number is stored and saved as it is.
		/// </summary>
		[DataMember]
		public int  WidthEmpresa_Id { get; set; }

		/// <summary>
		/// Empresa_Rut is one of the five flags that AsignarCamposPorDefecto switches on. The other
		/// four are NombreFantasia, RazonSocial, Deshabilitada and FechaSalidaProduccion.
		/// </summary>
		[DataMember]
        public bool Empresa_Rut { get; set; }
        [DataMember]
        public int WidthEmpresa_Rut { get; set; }

        [DataMember]
        public bool Empresa_NombreFantasia { get; set; }
        [DataMember]
        public int WidthEmpresa_NombreFantasia { get; set; }

        [DataMember]
        public bool Empresa_RazonSocial { get; set; }
        [DataMember]
        public int WidthEmpresa_RazonSocial { get; set; }

        [DataMember]
        public bool Empresa_DomicilioConstituido { get; set; }
        [DataMember]
        public int WidthEmpresa_DomicilioConstituido { get; set; }

        [DataMember]
        public bool Empresa_DomicilioFiscal { get; set; }
        [DataMember]
        public int WidthEmpresa_DomicilioFiscal { get; set; }

        /// <summary>
        /// Deshabilitada is in the default set, but its date and reason columns are not, so after
        /// the defaults are applied they stay off unless set separately.
        /// </summary>
        [DataMember]
        public bool Empresa_Deshabilitada { get; set; }
        [DataMember]
        public int WidthEmpresa_Deshabilitada { get; set; }

        [DataMember]
        public bool Empresa_FechaDeshabilitacion { get; set; }
        [DataMember]
        public int WidthEmpresa_FechaDeshabilitacion { get; set; }

        [DataMember]
        public bool Empresa_MotivoDeshabilitacion { get; set; }
        [DataMember]
        public int WidthEmpresa_MotivoDeshabilitacion { get; set; }

        [DataMember]
        public bool Empresa_CodigoCasaDgiPorDefecto { get; set; }
        [DataMember]
        public int WidthEmpresa_CodigoCasaDgiPorDefecto { get; set; }

        [DataMember]
        public bool Empresa_SitioPublicacion { get; set; }
        [DataMember]
        public int WidthEmpresa_SitioPublicacion { get; set; }

        [DataMember]
        public bool Empresa_ResolucionDgi { get; set; }
        [DataMember]
        public int WidthEmpresa_ResolucionDgi { get; set; }

        [DataMember]
        public bool Empresa_FechaAlta { get; set; }
        [DataMember]
        public int WidthEmpresa_FechaAlta { get; set; }

        /// <summary>
        /// FechaSalidaProduccion is the last of the five default flags. With 220 as its width, it
        /// is also the widest of the five.
        /// </summary>
        [DataMember]
        public bool Empresa_FechaSalidaProduccion { get; set; }
        [DataMember]
        public int WidthEmpresa_FechaSalidaProduccion { get; set; }

        [DataMember]
        public bool Empresa_Telefono1 { get; set; }
        [DataMember]
        public int WidthEmpresa_Telefono1 { get; set; }

        [DataMember]
        public bool Empresa_Telefono2 { get; set; }
        [DataMember]
        public int WidthEmpresa_Telefono2 { get; set; }

        [DataMember]
        public bool Empresa_Email { get; set; }
        [DataMember]
        public int WidthEmpresa_Email { get; set; }

        [DataMember]
        public bool Empresa_IdListaPrecios { get; set; }
        [DataMember]
        public int WidthEmpresa_IdListaPrecios { get; set; }

        [DataMember]
        public bool Empresa_IdDistribuidor { get; set; }
        [DataMember]
        public int WidthEmpresa_IdDistribuidor { get; set; }

        [DataMember]
        public bool Empresa_UriCertificado { get; set; }
        [DataMember]
        public int WidthEmpresa_UriCertificado { get; set; }

        [DataMember]
        public bool Empresa_UriCertificadoAlternativo { get; set; }
        [DataMember]
        public int WidthEmpresa_UriCertificadoAlternativo { get; set; }

        [DataMember]
        public bool Empresa_TecnologiaEnvioCorreo { get; set; }
        [DataMember]
        public int WidthEmpresa_TecnologiaEnvioCorreo { get; set; }

        /// <summary>
        /// Within this class, each flag is set on its own. Choosing SmtpHost does not switch on
        /// SmtpPort or any other mail column.
        /// </summary>
        [DataMember]
        public bool Empresa_SmtpHost { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpHost { get; set; }

        [DataMember]
        public bool Empresa_SmtpPort { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpPort { get; set; }

        [DataMember]
        public bool Empresa_SmtpAuthentication { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpAuthentication { get; set; }

        [DataMember]
        public bool Empresa_SmtpEnableSsl { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpEnableSsl { get; set; }

        [DataMember]
        public bool Empresa_SmtpUsername { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpUsername { get; set; }

        [DataMember]
        public bool Empresa_SmtpTimeoutMs { get; set; }
        [DataMember]
        public int WidthEmpresa_SmtpTimeoutMs { get; set; }

        [DataMember]
        public bool Empresa_MailFrom { get; set; }
        [DataMember]
        public int WidthEmpresa_MailFrom { get; set; }

        [DataMember]
        public bool Empresa_DestinatariosCorreoResumen { get; set; }
        [DataMember]
        public int WidthEmpresa_DestinatariosCorreoResumen { get; set; }

        [DataMember]
        public bool Empresa_DestinatariosCorreoMonitoreo { get; set; }
        [DataMember]
        public int WidthEmpresa_DestinatariosCorreoMonitoreo { get; set; }

        [DataMember]
        public bool Empresa_CuentasTestigoEnvioReceptor { get; set; }
        [DataMember]
        public int WidthEmpresa_CuentasTestigoEnvioReceptor { get; set; }

        [DataMember]
        public bool Empresa_TecnologiaLecturaCorreo { get; set; }
        [DataMember]
        public int WidthEmpresa_TecnologiaLecturaCorreo { get; set; }

        [DataMember]
        public bool Empresa_Pop3Host { get; set; }
        [DataMember]
        public int WidthEmpresa_Pop3Host { get; set; }

        [DataMember]
        public bool Empresa_Pop3Port { get; set; }
        [DataMember]
        public int WidthEmpresa_Pop3Port { get; set; }

        [DataMember]
        public bool Empresa_Pop3Username { get; set; }
        [DataMember]
        public int WidthEmpresa_Pop3Username { get; set; }

        [DataMember]
        public bool Empresa_Pop3AuthenticationMethod { get; set; }
        [DataMember]
        public int WidthEmpresa_Pop3AuthenticationMethod { get; set; }

        [DataMember]
        public bool Empresa_Pop3EnableSsl { get; set; }
        [DataMember]
        public int WidthEmpresa_Pop3EnableSsl { get; set; }

        /// <summary>
        /// This pair starts the 21 RangoCae pairs. Each pair's flag and width are independent of
        /// the other pairs in its numeric group.
        /// </summary>
        [DataMember]
        public bool Empresa_RangoCae101 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae101 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae102 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae102 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae103 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae103 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae111 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae111 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae112 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae112 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae113 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae113 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae121 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae121 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae122 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae122 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae123 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae123 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae124 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae124 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae131 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae131 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae132 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae132 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae133 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae133 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae141 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae141 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae142 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae142 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae143 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae143 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae151 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae151 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae152 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae152 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae153 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae153 { get; set; }

        /// <summary>
        /// The suffixes jump from 153 to 181, so the class has no 16x or 17x RangoCae columns.
        /// </summary>
        [DataMember]
        public bool Empresa_RangoCae181 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae181 { get; set; }

        [DataMember]
        public bool Empresa_RangoCae182 { get; set; }
        [DataMember]
        public int WidthEmpresa_RangoCae182 { get; set; }

        /// <summary>
        /// These six columns use the NombreConfigValidador prefix instead of Empresa_. The matching
        /// width properties keep the same prefix after Width, so code that pairs a flag with its
        /// width by name needs both forms.
        /// </summary>
        [DataMember]
        public bool NombreConfigValidadorTotalesCfeEmitidos { get; set; }
        /// <summary>
        /// Like every width here, this one is a plain int with no link to its flag other than the
        /// name. Its default of 400 comes from InitializeWidths.
        /// </summary>
        [DataMember]
        public int WidthNombreConfigValidadorTotalesCfeEmitidos { get; set; }

        [DataMember]
        public bool NombreConfigValidadorCabVsDetCfeEmitidos { get; set; }
        [DataMember]
        public int WidthNombreConfigValidadorCabVsDetCfeEmitidos { get; set; }

        [DataMember]
        public bool NombreConfigValidadorImpuestosCfeEmitidos { get; set; }
        [DataMember]
        public int WidthNombreConfigValidadorImpuestosCfeEmitidos { get; set; }

        [DataMember]
        public bool NombreConfigValidadorTotalesCfeRecibidos { get; set; }
        [DataMember]
        public int WidthNombreConfigValidadorTotalesCfeRecibidos { get; set; }

        [DataMember]
        public bool NombreConfigValidadorCabVsDetCfeRecibidos { get; set; }
        [DataMember]
        public int WidthNombreConfigValidadorCabVsDetCfeRecibidos { get; set; }

        [DataMember]
        public bool NombreConfigValidadorImpuestosCfeRecibidos { get; set; }
        [DataMember]
        public int WidthNombreConfigValidadorImpuestosCfeRecibidos { get; set; }

        /// <summary>
        /// From here the Empresa_ prefix returns. The name WaitToutMs is spelled the same way in
        /// the flag, the width and the InitializeWidths line, and a saved value only loads if the
        /// data member name matches exactly.
        /// </summary>
        [DataMember]
        public bool Empresa_DgiWebServicesWaitToutMs { get; set; }
        [DataMember]
        public int WidthEmpresa_DgiWebServicesWaitToutMs { get; set; }

        [DataMember]
        public bool Empresa_CaeDisponiblesVentanaEnDias { get; set; }
        [DataMember]
        public int WidthEmpresa_CaeDisponiblesVentanaEnDias { get; set; }

        [DataMember]
        public bool Empresa_PorcentajeCaeDisponibles { get; set; }
        [DataMember]
        public int WidthEmpresa_PorcentajeCaeDisponibles { get; set; }

        [DataMember]
        public bool Empresa_AdvCajaSinReporteCantMinutos { get; set; }
        [DataMember]
        public int WidthEmpresa_AdvCajaSinReporteCantMinutos { get; set; }

        [DataMember]
        public bool Empresa_VencCertificadoVentanaEnDias { get; set; }
        [DataMember]
        public int WidthEmpresa_VencCertificadoVentanaEnDias { get; set; }

        [DataMember]
        public bool Empresa_CotizacionUiVentanaEnDias { get; set; }
        [DataMember]
        public int WidthEmpresa_CotizacionUiVentanaEnDias { get; set; }

        [DataMember]
        public bool Empresa_FrecuenciaCorreoResumen { get; set; }
        [DataMember]
        public int WidthEmpresa_FrecuenciaCorreoResumen { get; set; }

        [DataMember]
        public bool Empresa_EnvioNotificacionReporteDiario { get; set; }
        [DataMember]
        public int WidthEmpresa_EnvioNotificacionReporteDiario { get; set; }

        [DataMember]
        public bool Empresa_AntiguedadMaxAceptCfe { get; set; }
        [DataMember]
        public int WidthEmpresa_AntiguedadMaxAceptCfe { get; set; }

        [DataMember]
        public bool Empresa_CifrarSiempreComplFiscalCtaAj { get; set; }
        [DataMember]
        public int WidthEmpresa_CifrarSiempreComplFiscalCtaAj { get; set; }

        [DataMember]
        public bool Empresa_DeshabilitarAlertaFecha { get; set; }
        [DataMember]
        public int WidthEmpresa_DeshabilitarAlertaFecha { get; set; }

        [DataMember]
        public bool Empresa_HabilitarAlertaPrimerEnvio { get; set; }
        [DataMember]
        public int WidthEmpresa_HabilitarAlertaPrimerEnvio { get; set; }

        [DataMember]
        public bool Empresa_TieneFuncionesErp { get; set; }
        [DataMember]
        public int WidthEmpresa_TieneFuncionesErp { get; set; }

        [DataMember]
        public bool Empresa_HabilitarSecretoProfesional { get; set; }
        [DataMember]
        public int WidthEmpresa_HabilitarSecretoProfesional { get; set; }

        [DataMember]
        public bool Empresa_EnvioReporteDiario { get; set; }
        [DataMember]
        public int WidthEmpresa_EnvioReporteDiario { get; set; }

        [DataMember]
        public bool Empresa_HabilitarCuentaTerceros { get; set; }
        [DataMember]
        public int WidthEmpresa_HabilitarCuentaTerceros { get; set; }

        [DataMember]
        public bool Empresa_TipoPos { get; set; }
        [DataMember]
        public int WidthEmpresa_TipoPos { get; set; }

        /// <summary>
        /// EsLiteralE uses the same pattern as the other pairs, but its default width of 80 is the
        /// second smallest in the table.
        /// </summary>
        [DataMember]
        public bool Empresa_EsLiteralE { get; set; }
        [DataMember]
        public int WidthEmpresa_EsLiteralE { get; set; }

        [DataMember]
        public bool Empresa_AccesoAppMovil { get; set; }
        [DataMember]
        public int WidthEmpresa_AccesoAppMovil { get; set; }

        [DataMember]
        public bool Empresa_PermitirCodigosRepetidos { get; set; }
        [DataMember]
        public int WidthEmpresa_PermitirCodigosRepetidos { get; set; }

        [DataMember]
        public bool Empresa_DebeEnviarTodosLosCfeADgi { get; set; }
        [DataMember]
        public int WidthEmpresa_DebeEnviarTodosLosCfeADgi { get; set; }

        [DataMember]
        public bool Empresa_ReceptorObligatorio { get; set; }
        [DataMember]
        public int WidthEmpresa_ReceptorObligatorio { get; set; }

        [DataMember]
        public bool Empresa_IntegracionConMercadoLibre { get; set; }
        /// <summary>
        /// Saved settings that lack this pair load with the flag false and the width at its
        /// InitializeWidths value of 250. The same holds for any pair missing from older saved
        /// data.
        /// </summary>
        [DataMember]
        public int WidthEmpresa_IntegracionConMercadoLibre { get; set; }

        /// <summary>
        /// Switches on the default column set: Rut, NombreFantasia, RazonSocial, Deshabilitada and
        /// FechaSalidaProduccion. It only sets these five to true and never clears the others, so
        /// any column already switched on stays on. The widths are not touched.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            // These five assignments do not depend on each other, so their order does not matter
            // and a second call changes nothing. For example, if only Empresa_Email is on, one
            // call leaves six flags true.
            Empresa_Rut                  = true;
            Empresa_NombreFantasia       = true;
            Empresa_RazonSocial          = true;
            Empresa_Deshabilitada        = true;
            Empresa_FechaSalidaProduccion= true;
		}
	}
}

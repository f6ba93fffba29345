/*
 * Holds one on/off switch per alert condition and converts the whole set to and from an XML string
 * with XmlSerializer. The constructor turns every switch on. XmlSerializer calls that constructor
 * before it reads any elements, so a stored string that lacks an element leaves that switch on.
 * Deserialize reads a string made by Serialize and falls back to the all-on defaults instead of
 * throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	public class AlertasFrecuenciaEnvioReporteEstado
	{
		[XmlElement]
		public bool VencimientoCertificadoDigital { get; set; }

		[XmlElement]
		public bool DisponibilidadVencimientoCAE { get; set; }

		[XmlElement]
		public bool ProblemasReportesDiarios { get; set; }

		[XmlElement]
		public bool SobresDGIPendientesError { get; set; }

		[XmlElement]
		public bool SobresEmisoresPendientesError { get; set; }

		[XmlElement]
		public bool CFEPendientesAprobacionComercial { get; set; }

		[XmlElement]
		public bool ProblemaCasillaCorreoIntercambio { get; set; }

		[XmlElement]
		public bool PuntosEmisionConProblemas { get; set; }

		[XmlElement]
		public bool ErroresBitacoraDeRecepcion { get; set; }

		[XmlElement]
		public bool ValidadoresCFEDeshabilitados { get; set; }

		[XmlElement]
		public bool FaltaCargarValorUnidadIndexada { get; set; }

		[XmlElement]
		public bool ProblemasInformacionEmisoresProvistaPorDGI { get; set; }

		[XmlElement]
		public bool ProblemasNotificacionesSistemasExternos { get; set; }

		/// <summary>
		/// Every switch defaults to true, so alerts are opt-out: only an element written as false
		/// turns one off.
		/// </summary>
		public AlertasFrecuenciaEnvioReporteEstado()
		{
			VencimientoCertificadoDigital = true;
			DisponibilidadVencimientoCAE = true;
			ProblemasReportesDiarios = true;
			SobresDGIPendientesError = true;
			SobresEmisoresPendientesError = true;
			CFEPendientesAprobacionComercial = true;
			ProblemaCasillaCorreoIntercambio = true;
			PuntosEmisionConProblemas = true;
			ErroresBitacoraDeRecepcion = true;
			ValidadoresCFEDeshabilitados = true;
			FaltaCargarValorUnidadIndexada = true;
			ProblemasInformacionEmisoresProvistaPorDGI = true;
			ProblemasNotificacionesSistemasExternos = true;
		}
		/// <summary>
		/// Any failure returns a new all-on instance, so the caller cannot tell a bad string from a
		/// default one. A null argument, malformed XML or a root element of the wrong name all end
		/// up here.
		/// </summary>
		public static AlertasFrecuenciaEnvioReporteEstado Deserialize(string xml)
		{
			try
			{
				var serializer = new XmlSerializer(typeof(AlertasFrecuenciaEnvioReporteEstado));
				using (var reader = new StringReader(xml))
				{
					return (AlertasFrecuenciaEnvioReporteEstado)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return new AlertasFrecuenciaEnvioReporteEstado();
			}
		}

		public string Serialize()
		{
			var serializer = new XmlSerializer(typeof(AlertasFrecuenciaEnvioReporteEstado));

			// A StringWriter reports UTF-16, so the XML declaration in the result names utf-16
			// whatever encoding later stores the string.
			var sb = new StringBuilder();
			using (var writer = new StringWriter(sb))
			{
				serializer.Serialize(writer, this);
				return sb.ToString();
			}
		}
	}
}

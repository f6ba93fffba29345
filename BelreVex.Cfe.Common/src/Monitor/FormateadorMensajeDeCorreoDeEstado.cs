/*
 * Turns a status message into HTML by wrapping it in a font tag colored by notification level; a
 * null message becomes an empty string.
 */
namespace BelreVex.Cfe.Common.Monitor
{
	public static class FormateadorMensajeDeCorreoDeEstado
	{
		public static string Formatear(NivelTipoDeNotificacion tipo, string mensaje)
		{
			if (tipo == NivelTipoDeNotificacion.Informativo)
			{
				return "<font color=\"#F88017\">" + (mensaje ?? string.Empty) + "</font>";
			}
			// AlertaNivelBaja and SinMonitorear share one color.
			if (tipo == NivelTipoDeNotificacion.AlertaNivelBaja || tipo == NivelTipoDeNotificacion.SinMonitorear)
			{
				return "<font color=\"#347C2C\">" + (mensaje ?? string.Empty) + "</font>";
			}
			if (tipo == NivelTipoDeNotificacion.AlertaNivelMedia)
			{
				return "<font color=\"#FF0080\">" + (mensaje ?? string.Empty) + "</font>";
			}
			if (tipo == NivelTipoDeNotificacion.AlertaNivelAlta)
			{
				return "<font color=\"#800517\">" + (mensaje ?? string.Empty) + "</font>";
			}
			// Any level not matched above returns the text without markup.
			return mensaje ?? string.Empty;
		}
	}
}

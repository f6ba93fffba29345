/*
 * Records one XML export run of documents: its state, how many documents it covers and how many
 * are done, when it started, who started it and its type.
 */
using System;

namespace BelreVex.Cfe.Common.Exportation
{
	public class ExportacionCfe
	{
		/// <summary>
		/// Starts a run in ExportandoDatos with Fecha set to the local current time.
		/// CantidadCfeExportados is left at 0 here.
		/// </summary>
		public ExportacionCfe(int cantidad, string usuario, TipoExportacionXml tipo)
		{
			Estado = EstadoExportacionCfe.ExportandoDatos;
			CantidadTotalCfe = cantidad;
			Fecha = DateTime.Now;
			Usuario = usuario;
			Tipo = tipo;
		}

		public ExportacionCfe()
		{
		}
		public int Id { get; set; }
		public EstadoExportacionCfe Estado { get; set; }
		public int CantidadTotalCfe { get; set; }
		public int CantidadCfeExportados { get; set; }
		public DateTime Fecha { get; set; }
		public string Usuario { get; set; }
		public TipoExportacionXml Tipo { get; set; }
	}
}

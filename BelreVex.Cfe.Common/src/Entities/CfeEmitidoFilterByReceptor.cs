/*
 * Extends CfeEmitidoFilter with criteria on the receptor document, signing dates, hours and an
 * etiqueta, all exposed as data contract properties. Values are stored exactly as given. Nothing
 * here checks that FechaFirmaFrom precedes FechaFirmaTo, that HoraFrom precedes HoraTo, or that
 * DocRecep matches TipoDocRecep.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterByReceptor : CfeEmitidoFilter
	{
		#region Members

		/// <summary>
		/// TipoDocRecep is a plain int, so an instance that never sets it carries 0, not null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int mintTipoDocRecep;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mstrDocRecep;
		/// <summary>
		/// Each date bound and each hour bound is nullable, so either end can be null independently
		/// of the other.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<DateTime> mfecFechaFirmaFrom;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<DateTime> mfecFechaFirmaTo;
		/// <summary>
		/// Defaults to false when the caller never sets it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool mbolCargarEtiquetasCfe;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> mintIdEtiqueta;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<TimeSpan> mtsHoraFrom;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<TimeSpan> mtsHoraTo;

		#endregion

		#region Properties

		[DataMember]
		public int TipoDocRecep
		{
			get { return this.mintTipoDocRecep; }
			set { this.mintTipoDocRecep = value; }
		}

		[DataMember]
		public string DocRecep
		{
			get { return this.mstrDocRecep; }
			set { this.mstrDocRecep = value; }
		}

		[DataMember]
		public Nullable<DateTime> FechaFirmaFrom
		{
			get { return this.mfecFechaFirmaFrom; }
			set { this.mfecFechaFirmaFrom = value; }
		}

		[DataMember]
		public Nullable<DateTime> FechaFirmaTo
		{
			get { return this.mfecFechaFirmaTo; }
			set { this.mfecFechaFirmaTo = value; }
		}

		[DataMember]
		public bool CargarEtiquetasCfe
		{
			get { return this.mbolCargarEtiquetasCfe; }
			set { this.mbolCargarEtiquetasCfe = value; }
		}

		[DataMember]
		public Nullable<int> IdEtiqueta
		{
			get { return this.mintIdEtiqueta; }
			set { this.mintIdEtiqueta = value; }
		}

		[DataMember]
		public Nullable<TimeSpan> HoraFrom
		{
			get { return this.mtsHoraFrom; }
			set { this.mtsHoraFrom = value; }
		}

		[DataMember]
		public Nullable<TimeSpan> HoraTo
		{
			get { return this.mtsHoraTo; }
			set { this.mtsHoraTo = value; }
		}

		#endregion
	}
}

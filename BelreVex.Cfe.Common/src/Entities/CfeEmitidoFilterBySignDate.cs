/*
 * Extends CfeEmitidoFilter with a required signing-date range and a set of optional criteria: CFE
 * type, several status flags, caja and sucursal, etiqueta, hour range, amount bounds, a
 * PagoTerceros flag and a user name. Every property is a plain pass-through to its field, so no
 * range is validated and no value is normalized here. Optional criteria are nullable types, while
 * the two signing dates and CargarEtiquetasCfe are value types that always carry a value. Only the
 * properties are serialized, under their own names.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterBySignDate : CfeEmitidoFilter
	{
		#region Members

		/// <summary>
		/// Unlike the nullable bounds in the receptor filter, both signing dates are plain
		/// DateTime, so an unset bound holds DateTime.MinValue rather than null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime mfecFechaFirmaFrom;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime mfecFechaFirmaTo;
		/// <summary>
		/// Nullable enum: null is distinct from every CfeTypes value, including the one whose value
		/// is zero.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<CfeTypes> menmTipoCfe;
		/// <summary>
		/// Each status flag has three states (true, false, null), so null can be told apart from an
		/// explicit false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolCobranza;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolAnulado;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolRechazadoPorDGI;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolObservadoPorDGI;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolRechazadoPorReceptor;
		/// <summary>
		/// IdCaja and IdSucursal are independent nullables; nothing here ties a caja to its
		/// sucursal.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> missIdCaja;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> missIdSucursal;
		/// <summary>
		/// A plain bool, so it is false unless set, with no null state like the status flags.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool mbolCargarEtiquetasCfe;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> mintIdEtiqueta;
		/// <summary>
		/// The hour bounds are TimeSpan values stored apart from the signing dates; a TimeSpan can
		/// exceed one day or be negative, and nothing here limits them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<TimeSpan> mtsHoraFrom;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<TimeSpan> mtsHoraTo;
		/// <summary>
		/// No check keeps ImporteMayorA below ImporteMenorA; for example 500 and 100 are both
		/// stored as given.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<decimal> mdecImporteMayorA;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<decimal> mdecImporteMenorA;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> mbolPagoTerceros;
		/// <summary>
		/// Usuario stays null until set, and an empty string is stored as is.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mstrUsuario;

		#endregion

		#region Properties

		[DataMember]
		public DateTime FechaFirmaFrom
		{
			get { return this.mfecFechaFirmaFrom; }
			set { this.mfecFechaFirmaFrom = value; }
		}

		[DataMember]
		public DateTime FechaFirmaTo
		{
			get { return this.mfecFechaFirmaTo; }
			set { this.mfecFechaFirmaTo = value; }
		}

		[DataMember]
		public Nullable<CfeTypes> TipoCfe
		{
			get { return this.menmTipoCfe; }
			set { this.menmTipoCfe = value; }
		}

		[DataMember]
		public Nullable<bool> Cobranza
		{
			get { return this.mbolCobranza; }
			set { this.mbolCobranza = value; }
		}

		[DataMember]
		public Nullable<bool> Anulado
		{
			get { return this.mbolAnulado; }
			set { this.mbolAnulado = value; }
		}

		[DataMember]
		public Nullable<bool> RechazadoPorDgi
		{
			get { return this.mbolRechazadoPorDGI; }
			set { this.mbolRechazadoPorDGI = value; }
		}

		[DataMember]
		public Nullable<bool> ObservadoPorDgi
		{
			get { return this.mbolObservadoPorDGI; }
			set { this.mbolObservadoPorDGI = value; }
		}

		[DataMember]
		public Nullable<bool> RechazadoPorReceptor
		{
			get { return this.mbolRechazadoPorReceptor; }
			set { this.mbolRechazadoPorReceptor = value; }
		}

		[DataMember]
		public Nullable<int> IdCaja
		{
			get { return this.missIdCaja; }
			set { this.missIdCaja = value; }
		}

		[DataMember]
		public Nullable<int> IdSucursal
		{
			get { return this.missIdSucursal; }
			set { this.missIdSucursal = value; }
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

		[DataMember]
		public Nullable<decimal> ImporteMayorA
		{
			get { return this.mdecImporteMayorA; }
			set { this.mdecImporteMayorA = value; }
		}

		[DataMember]
		public Nullable<decimal> ImporteMenorA
		{
			get { return this.mdecImporteMenorA; }
			set { this.mdecImporteMenorA = value; }
		}

		[DataMember]
		public Nullable<bool> PagoTerceros
		{
			get { return this.mbolPagoTerceros; }
			set { this.mbolPagoTerceros = value; }
		}


		[DataMember]
		public string Usuario
		{
			get { return this.mstrUsuario; }
			set { this.mstrUsuario = value; }
		}


		#endregion
	}
}

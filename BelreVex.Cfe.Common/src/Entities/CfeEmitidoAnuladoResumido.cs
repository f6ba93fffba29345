/*
 * Holds the scalar values of one record for transport through the data contract serializer. Each
 * private field backs exactly one public property with a plain get and set, so no value is
 * checked, converted or derived here. Only the properties carry DataMember, so the serialized
 * names are the property names, not the field names.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// DataContract makes serialization opt-in: a property added later without DataMember will not
	/// be written or read.
	/// </summary>
	[DataContract]
	public class CfeEmitidoAnuladoResumido
	{
		#region Members

		/// <summary>
		/// Hiding every backing field from the debugger makes each value appear once, under its
		/// property name.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int missIdEmpresa;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> missIdSucursal;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> missIdCaja;
		/// <summary>
		/// FechaComprobante is a plain DateTime, so an instance never given one holds
		/// DateTime.MinValue instead of null, unlike FechaFirma.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.DateTime mfecFechaComprobante;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CfeTypes menmTipoCfe;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mstrSerie;
		/// <summary>
		/// Numero is a plain int and defaults to 0 when unset, while Serie stays null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int mintNumero;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<System.DateTime> mfecFechaFirma;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> mintCodigoCasaDGI;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<decimal> mdecIvaTasaMinima;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<decimal> mdecIvaTasaBasica;

		#endregion

		#region Properties

		[DataMember]
		public int IdEmpresa
		{
			get { return this.missIdEmpresa; }
			set { this.missIdEmpresa = value; }
		}

		[DataMember]
		public Nullable<int> IdSucursal
		{
			get { return this.missIdSucursal; }
			set { this.missIdSucursal = value; }
		}

		[DataMember]
		public Nullable<int> IdCaja
		{
			get { return this.missIdCaja; }
			set { this.missIdCaja = value; }
		}

		[DataMember]
		public System.DateTime FechaComprobante
		{
			get { return this.mfecFechaComprobante; }
			set { this.mfecFechaComprobante = value; }
		}

		[DataMember]
		public CfeTypes TipoCfe
		{
			get { return this.menmTipoCfe; }
			set { this.menmTipoCfe = value; }
		}

		[DataMember]
		public string Serie
		{
			get { return this.mstrSerie; }
			set { this.mstrSerie = value; }
		}

		[DataMember]
		public int Numero
		{
			get { return this.mintNumero; }
			set { this.mintNumero = value; }
		}

		[DataMember]
		public Nullable<System.DateTime> FechaFirma
		{
			get { return this.mfecFechaFirma; }
			set { this.mfecFechaFirma = value; }
		}

		[DataMember]
		public Nullable<int> CodigoCasaDgi
		{
			get { return this.mintCodigoCasaDGI; }
			set { this.mintCodigoCasaDGI = value; }
		}

		[DataMember]
		public Nullable<decimal> IvaTasaMinima
		{
			get { return this.mdecIvaTasaMinima; }
			set { this.mdecIvaTasaMinima = value; }
		}

		[DataMember]
		public Nullable<decimal> IvaTasaBasica
		{
			get { return this.mdecIvaTasaBasica; }
			set { this.mdecIvaTasaBasica = value; }
		}

		#endregion
	}
}

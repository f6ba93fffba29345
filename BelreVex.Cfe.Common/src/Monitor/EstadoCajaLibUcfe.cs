/*
 * Holds one register's reporting status as a data contract whose [DataMember] properties carry
 * branch, register id, terminal and merchant codes, the last report time and the oldest queued
 * time. The constructor sets the identity and time fields through private setters, starts the base
 * result as neutral, and derives the minutes since the last report from the local clock. Only the
 * notification level and the description can be set after construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Diagnostics;
namespace BelreVex.Cfe.Common.Monitor
{
	[DataContract]
	public class EstadoCajaLibUcfe : MonitorResult
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string nombreSucursal;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int idCaja;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string codigoTerminal;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string codigoComercio;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime? fechaUltimoInforme;

		/// <summary>
		/// Null whenever no last report time was given, because the constructor computes it only
		/// from FechaUltimoInforme.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? cantidadDeMinutosSinReportar;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime? fechaEncoladoMasAntiguo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private NivelTipoDeNotificacion nivelTipoNotificacion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string descripcion;

		[DataMember]
		public string NombreSucursal
		{
			get
			{
				return nombreSucursal;
			}
			private set
			{
				nombreSucursal = value;
			}
		}

		[DataMember]
		public int IdCaja
		{
			get
			{
				return idCaja;
			}
			private set
			{
				idCaja = value;
			}
		}

		[DataMember]
		public string CodigoTerminal
		{
			get
			{
				return codigoTerminal;
			}
			private set
			{
				codigoTerminal = value;
			}
		}

		[DataMember]
		public string CodigoComercio
		{
			get
			{
				return codigoComercio;
			}
			private set
			{
				codigoComercio = value;
			}
		}

		[DataMember]
		public DateTime? FechaUltimoInforme
		{
			get
			{
				return fechaUltimoInforme;
			}
			private set
			{
				fechaUltimoInforme = value;
			}
		}

		[DataMember]
		public double? CantidadDeMinutosSinReportar
		{
			get
			{
				return cantidadDeMinutosSinReportar;
			}
			private set
			{
				cantidadDeMinutosSinReportar = value;
			}
		}

		[DataMember]
		public DateTime? FechaEncoladoMasAntiguo
		{
			get
			{
				return fechaEncoladoMasAntiguo;
			}
			private set
			{
				fechaEncoladoMasAntiguo = value;
			}
		}

		/// <summary>
		/// This setter is public, unlike the ones above, so the level can be assigned after the
		/// object is built; until then it holds the enum's default (zero) value.
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion NivelTipoDeNotificacion
		{
			get
			{
				return nivelTipoNotificacion;
			}
			set
			{
				nivelTipoNotificacion = value;
			}
		}

		[DataMember]
		public string Descripcion
		{
			get
			{
				return descripcion;
			}
			set
			{
				descripcion = value;
			}
		}

		public EstadoCajaLibUcfe(string nombreSucursal, int idCaja, string codigoTerminal, string codigoComercio, DateTime? fechaUltimoInforme, DateTime? fechaEncoladoMasAntiguo)
			: base(MonitorStatus.Neutral)
		{
			NombreSucursal = nombreSucursal;
			IdCaja = idCaja;
			FechaUltimoInforme = fechaUltimoInforme;
			FechaEncoladoMasAntiguo = fechaEncoladoMasAntiguo;
			CodigoTerminal = codigoTerminal;
			CodigoComercio = codigoComercio;
			if (FechaUltimoInforme.HasValue)
			{
				DateTime now = DateTime.Now;
				// Elapsed minutes, with fractions, measured against DateTime.Now: a last report at
				// 10:00 read at 10:45:30 gives 45.5, and a last report later than now gives a
				// negative value.
				CantidadDeMinutosSinReportar = now.Subtract(FechaUltimoInforme.Value).TotalMinutes;
			}
		}
	}
}
